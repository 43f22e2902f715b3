/*
 * A shooting enemy that paces back and forth on one axis: x, or y when moveY is set. It reverses
 * every 360 updates or on a collision and mirrors its sprite to face the way it goes. It keeps
 * ShootEnemy's distance-gated firing timer by calling base.EnemyUpdate first. Its Shot fires eight
 * bullets 45° apart instead of one aimed shot.
 */
using UnityEngine;

/// <summary>
/// ヤマアラシ型の"敵"です
/// </summary>
public class Yamaarasi : ShootEnemy
{
    [SerializeField]
    bool moveY;
    bool isMoveLeft;
    int moveCounter;
    int stopFlame=5;
    float lastHitTime;
    private float limitTurningTime = 0.01f;

    private Vector3 defaultScale;

    protected override void EnemyInit()
    {
        defaultScale = transform.localScale;
        hitDamage = 5;
    }
    protected override void InitOnHard()
    {
        // Doubles hitDamage, for example 5 to 10.
        hitDamage *= 2;
    }
    protected override void EnemyUpdate()
    {
        base.EnemyUpdate();
        // isMoveLeft false means moving left, or up on the y axis; true means right, or down.
        // moveDir is a unit vector, without moveSpeed.
        if(!isMoveLeft)
        {
            if(!moveY)
            {
                moveDir = Vector2.left;
            }
            else
            {
                moveDir = Vector2.up;
            }
        }
        else
        {
            if (!moveY)
            {
                moveDir = Vector2.right;
            }
            else
            {
                moveDir = Vector2.down;
            }
        }
        // Reverses after more than 360 updates without a collision, because collisions reset the
        // counter.
        moveCounter++;
        if(moveCounter>360)
        {
            isMoveLeft = !isMoveLeft;
            moveCounter = 0;
        }

        // Negative x scale mirrors the sprite while isMoveLeft is false.
        if(!isMoveLeft)
        {
            transform.localScale = new Vector3(-defaultScale.x, defaultScale.y, 0);
        }
        else
        {
            transform.localScale = new Vector3(defaultScale.x, defaultScale.y, 0);
        }
    }

    protected override void Shot()
    {
        // setta runs 0, π/4, …, 7π/4, giving one bullet per compass and diagonal direction at
        // bulletSpeed, with a single sound for the volley.
        var setta = 0.0f;
        for(var i=0;i<8;i++)
        {
            Vector2 shotDirection = new Vector2(Mathf.Cos(setta), Mathf.Sin(setta));
            GameObject obj = Instantiate(bullet);
            obj.GetComponent<Rigidbody2D>().velocity = (shotDirection * bulletSpeed);
            obj.transform.position = this.transform.position;
            setta += Mathf.PI / 4;
            Destroy(obj,10);
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1",1);
    }
    private Vector2 RandomDirection()
    {
        var x = Random.Range(-1.0f, 1.0f);
        var y = Random.Range(-1.0f, 1.0f);
        return new Vector2(x, y);
    }

    protected void OnCollisionEnter2D(Collision2D col)
    {
        // fixedTime is the same within one physics step, so several contacts in that step flip the
        // direction only once.
        if(Time.fixedTime-lastHitTime>limitTurningTime)
        {
            isMoveLeft = !isMoveLeft;
            lastHitTime = Time.fixedTime;
        }
        moveCounter = 0;
    }
}
