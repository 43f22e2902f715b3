/*
 * Fires and moves on its own 120-update cycle instead of the inherited distance-gated timer. At
 * counter 0 it shoots if rendered and picks a direction: toward the player when Random.Range(0,4)
 * gives 0 (one time in four), otherwise a random unit direction. From counter 5 down to 1 it
 * stands still.
 */
using UnityEngine;

public class Obachan : ShootEnemy
{
    protected int flame;

    protected override void EnemyInit()
    {
        HP = 5;
        ScorePoint = 10;
        hitDamage = 5;
    }
    protected override void EnemyUpdate()
    {
        if(flame == 0)
        {
            if(isRendered)
            {
                Shot();
            }
            //ランダム移動地点を決定
            if(Random.Range(0,4) == 0)
            {
                moveDir = player.transform.position - transform.position;
            }
            else
            {
                float rndAngle = Random.value;
                moveDir = new Vector2(Mathf.Cos(rndAngle*Mathf.PI*2), Mathf.Sin(rndAngle*Mathf.PI*2));
            }
            flame = 119;
        }
        else if(flame == 5)
        {
            moveDir = Vector2.zero;
            flame--;
        }
        else
        {
            flame--;
        }

    }
}
