/*
 * A falling bomb that is invincible, drops from a set height and flashes faster as its fuse runs
 * down. Once the fuse time has passed, it spawns an explosion object, plays a sound and removes
 * itself and its shadow. The fuse is measured from creation with Time.fixedTime against
 * explosionTimeLimit, which the flash coroutine also reads on each cycle. Landing adds drag. A
 * touching object tagged Explosion can set it off early, but only when induced explosion is
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
///落ちてきて、一定時間たつと爆発する爆弾
/// </summary>
 
public class Bomb : FlyingEnemyBase
{
    [SerializeField]
    private float firstHight;
    [SerializeField]
    private GameObject bombExplosion;

    //爆発して誘爆するか
    protected bool enableInducedExplosion;
    [SerializeField]
    private float explosionTimeLimit=10f;
    private float createdTime;
    private float onFieldDragValue = 1.5f;

    private bool isFlashing;
    private SpriteRenderer spr;

    protected override void FlyingEnemyInit()
    {
        IsMuteki = true;
        hightOfEnemy = firstHight;
        DropStart();
        createdTime = Time.fixedTime;
        spr = GetComponent<SpriteRenderer>();
    }

    protected override void EnemyUpdate()
    {
        base.EnemyUpdate();
       
        // Fraction of the fuse used so far. With the default 10 s limit, flashing starts after 3 s
        // and the bomb explodes after 10 s.
        float rate = (Time.fixedTime - createdTime) / explosionTimeLimit;
        if (rate > 0.3f && !isFlashing)
        {
            StartCoroutine(Flash());
            isFlashing = true;
        }
        if (Time.fixedTime-createdTime>explosionTimeLimit)
        {
            Explode();
        }
        
   }

    public void SetHight(float hight)
    {
        hightOfEnemy = hight;
    }

    private void Explode()
    {
        Instantiate(bombExplosion).transform.position = transform.position;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boom", 1f);
        Destroy(shadow);
        Destroy(gameObject);
    }
    public override void OnHitPlayer()
    {
    }

    private IEnumerator Flash()
    {
        // Loops between white and red, holding each colour for 0.5 s, and drops to 0.1 s once 70%
        // of the fuse has passed (7 s of 10 s). It has no exit of its own and stops when the
        // object is destroyed.
        float flashtime = 0.5f;
        while (true)
        {
            spr.color = new Color(1f, 1f, 1f);
            float rate = (Time.fixedTime - createdTime) / explosionTimeLimit;
            
            if (rate >= 0.7f)
            {
                flashtime = 0.1f;
            }
            yield return new WaitForSeconds(flashtime);
            spr.color = Color.red;
            yield return new WaitForSeconds(flashtime);


        }
    }

    protected override void OnRanding()
    {
        base.OnRanding();
        // After landing, a drag of 1.5 makes the bomb slow down and come to rest.
        rb2D.drag = onFieldDragValue;

    }

    public override void OnSurroundedByLine()
    {
        Dead();
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.gameObject.tag == "Explosion" && enableInducedExplosion)
        {
            Debug.Log("InducedExplosion" + enableInducedExplosion);
            Explode();   
        }
    }

    private void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.tag == "Explosion" && enableInducedExplosion)
        {
            Debug.Log("InducedExplosion" + enableInducedExplosion);
            Explode();
        }
    }
    public void SetExplodeTimeLength(float timeLimit)
    {
        explosionTimeLimit = timeLimit;
    }

    
}
