/*
 * Walks in a random one of the four axis directions for idouflame+1 updates, then chooses again. A
 * collision also picks a new direction and restarts the count, at most once per 0.5 s of fixed
 * time. A lastHitTime of 0 means no collision has happened yet.
 */
using UnityEngine;

public class Salaryman : EnemyBase
{
    [SerializeField]
    private int idouflame; //同じ方向に動く長さ
    private int flame;

    private float limitTurnTime = 0.5f;
    private float lastHitTime;
    protected override void EnemyInit()
    {
        hitDamage = 5;

        HP = 5;
    }
    protected override void EnemyUpdate()
    {
        if (flame == 0)
        {
            //新たにランダム移動地点を決定
            int rnd = Random.Range(0, 4);
            // Random.Range(0,4) yields 0 to 3, giving angles 0°, 90°, 180° and 270°, so right, up,
            // left or down.
            moveDir = new Vector2(Mathf.Cos(rnd * Mathf.PI / 2), Mathf.Sin(rnd * Mathf.PI / 2));
            flame = idouflame;
        }
        else
        {
            flame--;
        }
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        if (lastHitTime==0||Time.fixedTime-lastHitTime>limitTurnTime)
        {
            lastHitTime = Time.fixedTime;
            //新たにランダム移動地点を決定
            int rnd = Random.Range(0, 4);
            moveDir = new Vector2(Mathf.Cos(rnd * Mathf.PI / 2), Mathf.Sin(rnd * Mathf.PI / 2));
            flame = idouflame;
        }
    }
}
