/*
 * Wanders, choosing a new direction whenever its counter reaches 0. It heads toward the player one
 * time in four, otherwise in a random unit direction. The counter resets to Random.Range(0,59),
 * which gives 0 to 58, so each direction lasts 1 to 59 updates.
 */
using UnityEngine;

public class Syatiku : EnemyBase
{
    private int flame;

    protected override void EnemyInit()
    {
        hitDamage = 5;

        HP = 5;
    }
    protected override void EnemyUpdate()
    {
        if (flame == 0)
        {
            //ランダム移動地点を決定
            if (Random.Range(0, 4) == 0)
            {
                moveDir = player.transform.position - transform.position;
            }
            else
            {
                float rndAngle = Random.value;
                moveDir = new Vector2(Mathf.Cos(rndAngle * Mathf.PI * 2), Mathf.Sin(rndAngle * Mathf.PI * 2));
            }
            flame = Random.Range(0,59);
        }
        else
        {
            flame--;
        }
    }
}
