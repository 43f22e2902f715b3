/*
 * Base for enemies that fire at the player. EnemyUpdate does nothing while the player is more than
 * 20 units away. Otherwise it counts updates, enables firing once the counter passes
 * startIntervalF, then fires each time it passes shootIntervalF while IsActive. Touching the
 * player deals hitDamage. OnSurroundedByLine applies the player's KakomiDamage to this enemy.
 */
using UnityEngine;

public class ShootEnemy : EnemyBase
{
    [SerializeField]
    protected int shootIntervalF = 60;
    private int startIntervalF; //初期段階での弾を打ち出す間隔フレーム
    private int shootCounter;
    [SerializeField]
    protected GameObject bullet;
    [SerializeField]
    protected float bulletSpeed = 10;
    protected float activeDistanceFromPlayer = 20f;

    protected bool isStartShooting;

    protected override void EnemyInit()
    {
        HP = 5;
        ScorePoint = 10;
        hitDamage = 5;
    }

    /// <summary>
    /// プレイヤーに接触した時
    /// </summary>
    public override void OnHitPlayer()
    {
        playerScript.TakeDamage(hitDamage);
    }

    /// <summary>
    /// プレイヤー作成の囲いに囲まれた時
    /// </summary>
    public override void OnSurroundedByLine()
    {
        TakeDamage(playerScript.KakomiDamage);
    }

    protected override void EnemyUpdate()
    {
        if (GetPlayerDirection().magnitude > activeDistanceFromPlayer)
        {
            return;
        }
        shootCounter++;
        if (!isStartShooting && shootCounter > startIntervalF)
        {
            isStartShooting = true;
            shootCounter = 0;
        }
        // With shootIntervalF 60 the counter must reach 61, so shots come every 61 in-range
        // updates. The counter keeps rising while IsActive is false, so a shot can fire on the
        // first active update.
        if (shootCounter > shootIntervalF && isStartShooting&&IsActive)
        {
            Shot();
            shootCounter = 0;
        }
    }
    //球を打つメソッドです。
    protected virtual void Shot()
    {
        // Aims at the player's position at the moment of firing, moves at bulletSpeed, and is
        // destroyed after 10 seconds.
        GameObject obj = Instantiate(bullet);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1", 1);
        obj.transform.position = this.transform.position;
        obj.GetComponent<Rigidbody2D>().velocity
            = Vector3.Normalize(player.transform.position - transform.position) * bulletSpeed;
        Destroy(obj, 10);
    }
    protected virtual void Shot(Vector2 dir)
    {
        // Same as Shot, but along the given direction. dir is normalized, so its length does not
        // matter.
        GameObject obj = Instantiate(bullet);
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1", 1);
        obj.transform.position = this.transform.position;
        obj.GetComponent<Rigidbody2D>().velocity
            = Vector3.Normalize(dir) * bulletSpeed;
        Destroy(obj, 10);
    }

    protected override void DeadAction()
    {
    }
}
