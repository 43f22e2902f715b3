/*
 * Bullet that deals 5 damage and keeps the velocity it was given. It turns to face its direction
 * of travel and destroys itself on death.
 */
using UnityEngine;

public class YamaarasiBullet : EnemyBullet
{
    protected override void EnemyInit()
    {
        hitDamage = 5;
    }


    protected override void EnemyUpdate()
    { 
        CharactorAngleChanger.SetAngle(transform, rb2D.velocity);
    }
    protected override void Dead()
    {
        Destroy(gameObject);
    }

    protected override void Move(Vector2 dir)
    {
        //動かないため、動作を無効化
    }
}
