/*
 * Stationary hazard: its Move does nothing, and its FixedUpdate replaces the base one and only
 * checks a 20 s lifetime counted from Awake. Touching the player, the field or a barrier block, or
 * being surrounded, destroys it at once instead of running the base kidnap sequence.
 */
using UnityEngine;

public class EnemyBullet : EnemyBase
{
    private Animator animator;

    bool isDead = false;

    private float bornTime;



    /// <summary>
    /// Lifetime in seconds, measured with Time.fixedTime from the moment EnemyAwake stored
    /// bornTime.
    /// </summary>
    private float exsistTimeLimit = 20;

    protected override void EnemyAwake()
    {
        bornTime = Time.fixedTime;
    }

    //存在時間を超えたら消える
    protected override void FixedUpdate()
    {

        if (Time.fixedTime - bornTime > exsistTimeLimit)
        {
            Dead();
        }

        return;
    }


    protected override void EnemyInit()
    {
        //難易度ごとのダメージで初期化
        switch (GameDataManager.Instance.difficulity)
        {
            case Difficulity.Easy:
                // EnemyBase.Initialize scales these values again after EnemyInit: Easy 3 becomes
                // 2, Hard 8 becomes 16, and Normal stays 5.
                hitDamage = 3;
                break;

            case Difficulity.Normal:
                hitDamage = 5;
                break;

            case Difficulity.Hard:
                hitDamage = 8;
                break;
        }
        

        animator = GetComponent<Animator>();

        transform.position = new Vector3(transform.position.x, transform.position.y, -1f);

        isDead = false;
    }



    /// <summary>
    /// 移動処理はしない。
    /// </summary>
    /// <param name="dir"></param>
    protected override void Move(Vector2 dir)
    {
        return;
    }

    /// <summary>
    /// プレイヤーにヒットした時の処理
    /// </summary>
    public override void OnHitPlayer()
    {
        player.GetComponent<Player>().TakeDamage(hitDamage);

        Destroy(gameObject);
    }

    /// <summary>
    /// 描画線で囲まれた時の処理
    /// </summary>
    public override void OnSurroundedByLine()
    {
        HP = 0;
        Debug.Log("Surrounded:Bullet");

        if (isDead == false)
        {
            Dead();
        }
    }

    protected virtual void OnCollisionEnter2D(Collision2D col)
    {
        //フィールドかバリアブロックに当たった場合
        if (col.gameObject.tag == "Field")
        {
            rb2D.velocity = Vector2.zero;
            Dead();
        }

        if (col.gameObject.tag == "BarrierBlock")
        {
            // The barrier takes the same scaled damage the player would.
            col.gameObject.GetComponent<BarrierBlock>().TakeDamage(hitDamage);
            Dead();
        }
    }

    protected override void Dead()
    {
        // Destroy is deferred to the end of the frame, so isDead is still set and later calls in
        // this frame see it.
        Destroy(gameObject);

        isDead = true;
    }

    //消す
    void Delete()
    {
        Destroy(gameObject);
    }

}
