/*
 * An enemy bullet that deals 100 damage to any BarrierBlock it hits and then calls Dead; when it
 * touches the Field it destroys itself.
 */
using UnityEngine;

public class BarriarBlockKiller : EnemyBullet
{

    protected override void OnCollisionEnter2D(Collision2D col)
    {
        if(col.gameObject.tag == "BarrierBlock"){
            var block = col.gameObject.GetComponent<BarrierBlock>();
            block.TakeDamage(100);
            Dead();
        }
        if(col.gameObject.tag == "Field"){
            Destroy(this.gameObject);
            Dead();
        }
    }


}
