/*
 * Launcher-attached projectile that hurts the player on trigger contact and knocks them away from
 * its parent's position. Its FixedUpdate replaces the base one, so the base Move call never runs.
 */
using UnityEngine;

//発射台から分離するためのもの
public class EnergyBullet : EnemyBase
{

    private float angle = 1;

    #region Start
    protected override void EnemyInit()
    {
        knockBackPower = 10f;
    }
    #endregion

    #region イベントUpdate処理

    protected override void FixedUpdate()
    {

        if (transform.parent == null)
            return;
    }
    #endregion

    #region EnemyからのイベントUpdate
    //プレイヤーにヒットした時の処理
    public override void OnHitPlayer()
    {
        playerScript.TakeDamage(hitDamage);
    }

    public override void OnSurroundedByLine()
    {
        Dead();
    }
    #endregion

    #region collider関係処理
    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            playerScript.TakeDamage(hitDamage);
            // The knockback points from the parent's position toward this object, so a parent is
            // required here.
            playerScript.TakeKnockBack(transform.position - transform.parent.position, knockBackPower);
        }
    }

    #endregion
}
