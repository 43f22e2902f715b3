/*
 * Invincible enemy that never steers: it moves only by physics and blinks yellow. It hurts the
 * player on contact and when it hits a line being drawn. It disappears on hitting the player or
 * the field, or after 15 s. Hitting a barrier block destroys the block after 0.2 s and pushes the
 * ball faster along its current velocity.
 */
using UnityEngine;

public class BounceBall: EnemyBase {

    //バウンドするオブジェクトのスクリプト
    private int flashCounter;
    private Color defaultColor;
    private int flashFlame = 2;
    

    protected override void EnemyInit()
    {
        //当たったときのダメージ
        hitDamage = 5;
        //無敵に
        IsMuteki = true;
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
        defaultColor = GetComponent<SpriteRenderer>().color;


        Destroy(gameObject,15f);
    }

    protected override void EnemyUpdate()
    {
        flashCounter++;
        // The colour toggles once the counter passes 2, that is, on every third update.
        if (flashCounter > flashFlame)
        {
            Color tmpColor = GetComponent<SpriteRenderer>().color;    
            if (tmpColor != defaultColor)
            {
                tmpColor = defaultColor;
            }else
            {
                tmpColor = Color.yellow;
            }
            flashCounter = 0;
            GetComponent<SpriteRenderer>().color = tmpColor;
        }
    }

    public override void OnHitLineWhileWriting()
    {
        //囲う線に当たったら、プレイヤーにダメージを与える
        playerScript.TakeDamage(hitDamage);
    }

    public override void OnHitPlayer()
    {
        //プレイヤーにダメージを与える
        playerScript.TakeDamage(hitDamage);
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        
        //Playerかフィールドに当たったら削除
        if (col.gameObject.tag == "Player")
        {
            playerScript.TakeDamage(hitDamage);
            Destroy(gameObject);
        }
        if (col.gameObject.tag == "Field")
        {
            Destroy(gameObject);
        }
        if(col.gameObject.tag == "BarrierBlock")
        {
            Destroy(col.gameObject,0.2f);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("katanaClash1",1f);
            // A force of 50 times the velocity speeds the ball up in its direction of travel.
            rb2D.AddForce(rb2D.velocity * 50f);
        }
    }

    protected override void Move(Vector2 dir)
    {
        //動かないようにするために空のメソッドをオーバーライド
    }

}
