/*
 * Blast left by a bomb. A Player entering its trigger takes 20 damage and is knocked back from the
 * blast centre with power 20, and a BarrierBlock takes 20 damage. It removes itself once more than
 * 1 s has passed by Time.fixedTime, or earlier when OnAnimationEnd is called.
 */
using UnityEngine;
/// <summary>
/// 爆弾が爆発したときの爆風。当たったプレイヤーやバリアにダメージを与え、一定時間で消える
/// </summary>
 
public class BombExplosion : MonoBehaviour
{
    float createdTime;
    private CircleCollider2D col2D;

    //爆発したときに当たったプレイヤーに与えるダメージと速度
    [SerializeField]
    private int damageOfExplosion = 20;
    private float powerOfExplosion=20;

    //爆発が持続する時間
    private float explosionKeepTime = 1f;

    private void Start()
    {
        col2D = GetComponent<CircleCollider2D>();
        createdTime = Time.fixedTime;
    }

    private void Update()
    {
        if(Time.fixedTime-createdTime > explosionKeepTime) {
            Destroy(gameObject);
       
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            col.gameObject.GetComponent<Player>().TakeDamage(damageOfExplosion);
            // The knockback direction is the player's position minus the blast's, so it points
            // outward from the centre.
            col.gameObject.GetComponent<Player>().TakeKnockBack(col.transform.position - transform.position, powerOfExplosion);
            
        }
        if (col.gameObject.tag == "Enemy")
        {
        }
        if (col.gameObject.tag == "BarrierBlock")
        {
            col.gameObject.GetComponent<BarrierBlock>().TakeDamage(damageOfExplosion);
        }
    }

    private void OnAnimationEnd()
    {
        Destroy(gameObject);
    }


}
