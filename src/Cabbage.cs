/*
 * Enemy bullet that simply destroys its object when it dies.
 */
using UnityEngine;

public class Cabbage : EnemyBullet
{


    protected override void Dead()
    {
        //死んだらオブジェクトを削除
        Destroy(gameObject);
    }
}
