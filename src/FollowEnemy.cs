/*
 * Each update aims moveDir along the unscaled offset to the player; it has 5 HP and 5 contact
 * damage before difficulty scaling.
 */
using UnityEngine;

public class FollowEnemy : EnemyBase {

    protected override void EnemyInit()
    {
        hitDamage = 5;

        HP = 5;
    }

    protected override void EnemyUpdate()
    {
        moveDir = player.transform.position - transform.position;
    }
}
