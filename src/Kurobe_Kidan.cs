/*
 * Bullet enemy that moves along tmpMoveD on each physics step until EnableKansei is called. From
 * then on Move does nothing, so the bullet keeps only its physics motion. It can then be
 * surrounded by the line, and it is destroyed 10 s later, measured by Time.time. Touching the
 * player's trigger deals 5, 10 or 15 damage on Easy, Normal or Hard.
 */
using UnityEngine;
/// <summary>
/// 一定の速度で移動する弾
/// 慣性移動が有効になると自分では動かなくなり、囲えるようになる
/// 慣性移動が始まってから一定時間で消える
/// </summary>
public class Kurobe_Kidan : EnemyBase
{
    bool enableKanseiMove;
    public Vector2 tmpMoveD = Vector2.zero;

    private float kanseiStartTime;
    private float exsistTimeLimitAfterKMoveStart=10f;

    private void Start()
    {
        rb2D = GetComponent<Rigidbody2D>();
    }

    protected override void InitOnEasy()
    {
        hitDamage = 5;
    }

    protected override void InitOnHard()
    {
        hitDamage = 15;
    }
    protected override void InitOnNormal()
    {
        hitDamage = 10;
    }
    protected override void EnemyUpdate()
    {
        if (enableKanseiMove)
        {
            if (Time.time - kanseiStartTime > exsistTimeLimitAfterKMoveStart)
            {
                Destroy(gameObject);
            }
        }
    }

    protected override void FixedUpdate()
    {
        // tmpMoveD is copied into moveDir on every physics step, so a change to it takes effect on
        // the next step.
        moveDir = tmpMoveD;
        Move(moveDir);
    }

    protected override void Move(Vector2 dir)
    {
        if (enableKanseiMove) { return; }
        base.Move(dir);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player") { playerScript.TakeDamage(hitDamage); }
    }

    public override void OnSurroundedByLine()
    {
        //慣性移動が有効だったら基底クラスの処理を実行する
        if (!enableKanseiMove) { return; }
        base.OnSurroundedByLine();

    }

    /// <summary>
    /// 慣性移動を有効にして、囲った時の動作をできるようにする
    /// </summary>
    public void EnableKansei()
    {
        enableKanseiMove = true;
        kanseiStartTime = Time.time;
    }
}
