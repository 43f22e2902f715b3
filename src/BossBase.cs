/*
 * Base for bosses that marks the battle as ended when OnEndKidnap runs, and can fire a ring of
 * bullets from its own position.
 */
using UnityEngine;

public class BossBase : EnemyBase
{
    public bool IsEndBattle { get; private set; }
    protected override void OnEndKidnap()
    {
        IsEndBattle = true;   
    }
    protected virtual void ShotAllDir(GameObject bullet, float bulletSpeed, int bulletNum, int shotNum = 1)
    {
        // The first bullet points left (-π) and each next one is 2π/bulletNum further on, so 8
        // bullets come out 45° apart.
        float shotDir = -Mathf.PI;
        float angleW = Mathf.PI * 2 / bulletNum;
        for (int i = 0; i < bulletNum; i++)
        {
            GameObject b = Instantiate(bullet);
            b.transform.position = transform.position;
            b.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(shotDir), Mathf.Sin(shotDir)) * bulletSpeed;
            shotDir += angleW;
           
        }
    }
}
