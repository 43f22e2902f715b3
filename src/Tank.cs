/*
 * A shooting tank that acts only while the player is within 10 units. It replaces ShootEnemy's
 * firing timer with a cycle. First it drives to the nearest of eight points 7 units from the
 * player, on the compass and diagonal directions. Then it stands still for stopflame updates,
 * fires toward the player through its turret, and cools down for cooltimeflame updates before
 * picking a new goal. A move ends on reaching the goal within 0.1, after maxMoveTime seconds, or
 * on any collision. The TankHoutou turret receives the bullet settings and the aim direction and
 * does the firing. The hull sprite follows moveDir.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Tank : ShootEnemy
{
    [SerializeField]
    private Sprite yokoSprite;
    [SerializeField]
    private Sprite tateSprite;
    [SerializeField]
    private Sprite leftUpSprite;
    [SerializeField]
    private Sprite rightUpSprite;

    [SerializeField]
    private GameObject houtou;
    private TankHoutou houtouComp;

    private SpriteRenderer sprRen;

    [SerializeField]
    private float firedistance = 7f;
    [SerializeField]
    private int stopflame = 30; //次のプレイヤー位置に行くときに止まるフレーム
    [SerializeField]
    private int cooltimeflame = 120;

    private float maxMoveTime = 3;

    private float activePlayerDistance = 10f;

    private Vector2 goal;

    private Vector2[] dir = new Vector2[8];
    private bool isMove;
    private bool isStop;
    private bool isCooltime;
    private int flame; //停止時間をカウントする
    private int mindisindex; //目的地までの距離の最小値をとるdirのインデックス
    private float moveStartTime;

    private float damageFlashTime = 1f;

    protected override void EnemyInit()
    {
        HP = 20;
        ScorePoint = 10;
        hitDamage = 5;

        // With firedistance 7: i=0 gives (7,0), i=1 about (4.95,4.95), i=2 (0,7), and so on around
        // the circle.
        for (int i = 0; i < 8; i++)
        {
            dir[i] = new Vector2(Mathf.Cos(i * Mathf.PI / 4) * firedistance, Mathf.Sin(i * Mathf.PI / 4) * firedistance);
        }

        // houtou must carry a TankHoutou, which is given ShootEnemy's bullet prefab and
        // bulletSpeed.
        houtouComp = houtou.GetComponent<TankHoutou>();
        houtouComp.SetBullet(bullet);
        houtouComp.SetBulletSpeed(bulletSpeed);

        sprRen = GetComponent<SpriteRenderer>();
    }

    protected override void EnemyUpdate()
    {
        //プレイヤーが一定範囲内に入らないと動かない
        if ((GetPlayerDirection().magnitude > activePlayerDistance))
            return;

        //プレイヤーのいる8つの方向のうち、現在の位置から最も近いものを探す
        if (!isMove && !isStop && !isCooltime)
        {
            // Picks the offset point closest to the tank; IndexOf returns the first index on ties.
            // Example: a tank directly left of the player gets index 4, the point (-7,0) from the
            // player.
            float[] magnitude = new float[8];
            for (int i = 0; i < 8; i++)
            {
                magnitude[i]
                    = Vector2.Distance(this.transform.position, (Vector2)player.transform.position + dir[i]);
            }
            mindisindex
                = System.Array.IndexOf(magnitude, magnitude.Min());
            goal = (Vector2)player.transform.position + dir[mindisindex];
            isMove = true;
            moveDir = goal - (Vector2)transform.position;
            // The turret faces -dir, from the goal toward the player's position at the time the
            // goal was chosen.
            houtouComp.nowDirection = -dir[mindisindex];
            moveStartTime = Time.fixedTime;
        }
        
        if(isMove && Vector2.Distance(goal, this.transform.position) < 0.1)
        {
            isMove = false;
            moveDir = Vector2.zero;
            isStop = true;
            flame = stopflame;
        }

        // After 3 s of moving, the tank stops and continues to its shot as if it had arrived.
        if(isMove && Time.fixedTime-moveStartTime>maxMoveTime)
        {
            isMove = false;
            moveDir = Vector2.zero;
            isStop = true;
            flame = stopflame;
        }

        // The countdowns only end when flame hits exactly 0, so stopflame and cooltimeflame must
        // be at least 1. The cooldown's first decrement happens in the same update as the shot.
        if(isStop)
        {
            flame--;
            if(flame == 0)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1", 1);
                Shot(-dir[mindisindex]);
                isStop = false;
                isCooltime = true;
                flame = cooltimeflame;
            }
        }
        if(isCooltime)
        {
            flame--;
            if(flame == 0)
            {
                isCooltime = false;
            }
        }
        
        // While stopped, the hull keeps its last sprite.
        if (moveDir == Vector2.zero) return;
        //画像の更新
        float angle = Mathf.Atan2(moveDir.y, moveDir.x);
        if((angle < Mathf.PI / 6 && angle > - Mathf.PI / 6) || (angle > Mathf.PI * 5 / 6 && angle < Mathf.PI * 7 / 6) || angle < -Mathf.PI * 5 / 6)
        {
            sprRen.sprite = yokoSprite;
        }
        if((angle > Mathf.PI / 3 && angle < Mathf.PI*2 / 3) || (angle < -Mathf.PI / 3 && angle > -Mathf.PI*2 / 3))
        {
            sprRen.sprite = tateSprite;
        }
        if((angle >= Mathf.PI / 6 && angle <= Mathf.PI/3) || (angle <= -Mathf.PI*2 / 3 && angle >= -Mathf.PI*5 / 6))
        {
            sprRen.sprite = rightUpSprite;
        }
        if ((angle > Mathf.PI*2 / 3 && angle < Mathf.PI*5 / 6) || (angle <= -Mathf.PI / 6 && angle >= -Mathf.PI/3))
        {
            sprRen.sprite = leftUpSprite;
        }
    }

    /// <summary>
    /// Any collision while moving ends the move early and starts the stop countdown toward a shot.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D col)
    {
        if(isMove)
        {
            isMove = false;
            moveDir = Vector2.zero;
            Debug.Log("Stacked");
            isStop = true;
            flame = stopflame;
        }
    }

    protected override void Shot(Vector2 dir)
    {
        houtouComp.TankShot(dir);
    }

    protected override void DeadAction()
    {
        // Removes the turret object immediately, since it is a separate object.
        DestroyImmediate(houtou);
    }

    public override void TakeDamage(int damage)
    {
        // The flash and hit sound happen only if HP stays above 0. Overlapping hits run separate
        // coroutines.
        base.TakeDamage(damage);
        if(HP > 0)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("punchhigh1",1);
            StartCoroutine(DamageFlash());
        }
    }

    /// <summary>
    /// Each pass shows red for 0.5 s and then white for 0.5 s. The time limit is checked only after
    /// a full pass, so the sprite always ends white.
    /// </summary>
    private IEnumerator DamageFlash()
    {
        float stTime = Time.time;
        while(Time.time-stTime<=damageFlashTime)
        {
            sprRen.color = Color.red;
            yield return new WaitForSeconds(0.5f);
            sprRen.color = Color.white;
            yield return new WaitForSeconds(0.5f);
        }
    }
}
