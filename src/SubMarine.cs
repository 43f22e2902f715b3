/*
 * Boss that runs a state machine with three actions: a horizontal patrol, a patrol while firing
 * bullet rings, and a charged tackle toward the player. In ThinkAction it picks the next action at
 * random. Coroutines do the timed work and report back by setting state to ThinkAction and
 * clearing their busy flags (isCalledShotM, isTackling). EnemyUpdate checks these flags so that
 * each coroutine is started only once. While the player is within 9 units, the boss also fires
 * lead-aimed missiles, at most one per second. Taking damage starts an invincible flash that halts
 * it and aborts any tackle; at zero HP it stops moving and reacting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SubMarine : BossBase {

    //弾速
    private float bulletSpeed = 5f;
    //自機狙い拡散弾発動半径
    private float zikiShootRadius = 9f;
    //弾の打つ間隔
    private float shotInterval = 1f;
    //一回あたりの弾の数
    private int bulletNum = 8;
    //弾の打つ回数
    private int shotNumInOneTime = 3;
    //自機狙いのインターバル
    private float hensaShotInterval = 1f;

    [SerializeField]
    private GameObject normalBullet;
    [SerializeField]
    private GameObject missle;

    //体当たりの速度
    private const float tackleSpeed = 10f;
    //体当たりが連続して行われる時間
    private float tackleLimitTime = 5f;
    //体当たりの前の停止する時間
    private float stopTimeBeforeTackle = 1f;

    //Normal状態の秒数
    private float normalActionTimeLen = 3f;
    //通常色
    private Color defaultColor;

    //ダメージを受けた時、棒立ちになる時間
    private float damageStopTime = 2f;
    private bool isDamaging;

    //ボスの行動の状態
    private BossState state;
    //ボスの直前の行動状態
    private BossState lastState;

    //何かにぶつかったかどうか
    private bool isHitSomeThing;
    //弾を打つルーチンが呼ばれたかどうか
    private bool isCalledShotM;
    //体当たりしているかどうか（ルーチン呼ばれているかどうか）
    private bool isTackling;
    //自機狙い拡散弾を打った
    private bool isHensaShooting;

    //スプライトレンダラー
    private SpriteRenderer sprRen;

    //体当たりを始めた時間
    private float tackleStartTime;
    //Normal状態を始めた時間
    private float normalActionStartTime;
    //壁など動けない所で張り付いてしまう対策のカウンター
    private int stopCounter;
    //壁で張り付くと判定するストップの上限フレーム数
    private int maxStopLimit = 10;

    protected override void EnemyInit()
    {
        moveSpeed = 3f;
        sprRen = GetComponent<SpriteRenderer>();
        defaultColor = sprRen.color;
        //HPと、スコアポイントの設定
        maxHP = 100;
        ScorePoint = 100;

        // HP starts at 30 and only Hard raises it, so Easy and Normal both get 30. Hard also fires
        // 12 bullets per ring (8 × 1.5) and 10 rings per volley.
        HP = 30;
        state = BossState.Normal;
        normalActionStartTime = Time.time;
        //難易度によってHPを決める
        if (GameDataManager.Instance.difficulity == Difficulity.Easy)
        {
            HP = 30;
        }
        else if (GameDataManager.Instance.difficulity == Difficulity.Hard)
        {
            HP = 50;
            bulletNum = (int)(bulletNum * 1.5f);
            shotNumInOneTime = 10;
        }

        // The first patrol heads right at moveSpeed 3.
        moveDir = new Vector2(1f, 0f) * moveSpeed;
    }

    protected override void EnemyUpdate()
    {
        //もしダメージを受けてたら以降の処理はしない
        if (isDamaging||HP<=0)
        {
            return;
        }
        //もし自機狙いの拡散弾を出す範囲内なら
        if (GetPlayerDirection().magnitude < zikiShootRadius)
        {
            // HensaShot is started on every frame the player is in range. Its isHensaShooting flag
            // makes all but one call per interval return at once.
            StartCoroutine(HensaShot(missle));
        }

        switch (state)
        {
            case BossState.ThinkAction:
                // Picks at random one of the two actions other than the previous one;
                // Random.Range(0, 2) returns 0 or 1.
                if (lastState == BossState.Normal)
                {
                    int r = Random.Range(0, 2);
                    if (r == 0)
                    {
                        state = BossState.Shooting;
                    }
                    if (r == 1)
                    {
                        state = BossState.Tackle;
                    }
                }
                if (lastState == BossState.Shooting)
                {
                    int r = Random.Range(0, 2);
                    if (r == 0)
                    {
                        state = BossState.Normal;
                        normalActionStartTime = Time.time;
                    }
                    if (r == 1)
                    {
                        state = BossState.Tackle;
                    }
                }
                if (lastState == BossState.Tackle)
                {
                    int r = Random.Range(0, 2);
                    if (r == 0)
                    {
                        state = BossState.Normal;
                        normalActionStartTime = Time.time;
                    }
                    if (r == 1)
                    {
                        state = BossState.Shooting;
                    }
                }
                break;

                //左右に移動
            case BossState.Normal:
                // A collision reported by OnCollisionEnter2D reverses the patrol direction.
                if (isHitSomeThing)
                {
                    isHitSomeThing = false;
                    moveDir *= -1;
                }
                //張り付きストップ対策カウンター
                if (rb2D.velocity == Vector2.zero)
                {
                    stopCounter++;
                    if (stopCounter > maxStopLimit)
                    {
                        stopCounter = 0;
                        moveDir *= -1;
                    }

                }else
                {
                    stopCounter = 0;
                }
                //一定時間経ったら次の行動を決める
                if(Time.time-normalActionStartTime>normalActionTimeLen)
                {
                    state = BossState.ThinkAction;
                }
                break;
            case BossState.Shooting:
                //壁にぶつかったら反対方向に進む
                if (isHitSomeThing)
                {
                    isHitSomeThing = false;
                    moveDir*=-1;
                }
                //張り付き防止
                if (rb2D.velocity == Vector2.zero)
                {
                    stopCounter++;
                    if (stopCounter > maxStopLimit)
                    {
                        stopCounter = 0;
                        moveDir *= -1;
                    }

                }
                else
                {
                    stopCounter = 0;
                }
                //弾を打ってなかったら打つ
                if (!isCalledShotM)
                {
                    // The coroutine sets isCalledShotM at once and sets ThinkAction when it
                    // finishes. This gives one volley per Shooting state while the boss keeps
                    // patrolling.
                    StartCoroutine(ShotAllDirSub(normalBullet, bulletNum, shotNumInOneTime, shotInterval));
                }
                break;
            //自機めがけて直線移動
            case BossState.Tackle:
                
                if (!isTackling)
                {
                    StartCoroutine(Tackle());
                }
                break;
        }

        //思考の状態遷移以外ならNowStateを遷移元として保存
        if (state != BossState.ThinkAction)
        {
            lastState = state;
        }

    }

    /// <summary>
    /// Fires shotNum rings, shotInterval seconds apart. With the defaults this is 3 rings of 8
    /// bullets, 1 s apart, after which the boss returns to ThinkAction.
    /// </summary>
    protected IEnumerator ShotAllDirSub(GameObject bullet,int bulletNum, int shotNum = 1, float shotInterval = 0.2f)
    {
        isCalledShotM = true;
        for (int i = 0; i < shotNum; i++)
        {
            ShotAllDir(bullet,bulletSpeed, bulletNum, shotNum);
            yield return new WaitForSeconds(shotInterval);
        }
        state = BossState.ThinkAction;
        isCalledShotM = false;
    }

    protected IEnumerator HensaShot(GameObject bullet)
    {
        //もし自機狙い弾がインターバル中だったら打たない
        if (isHensaShooting)
        {
            yield break;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1",1f);
        isHensaShooting = true;
        GameObject b = Instantiate(bullet);
        b.transform.position = transform.position;
        // Aims at the player's position plus the player's velocity as a simple lead. Example: a
        // player 3 units right and moving up at 2 gives (3, 2), which is normalised and scaled to
        // speed 5.
        Vector2 dir = GetPlayerDirection() + player.GetComponent<Rigidbody2D>().velocity;
        if (dir != Vector2.zero)
        {
            b.GetComponent<Rigidbody2D>().velocity = dir.normalized * bulletSpeed;
        }else
        {
            b.GetComponent<Rigidbody2D>().velocity = Vector3.Normalize(GetPlayerDirection()) * bulletSpeed;
        }
        yield return new WaitForSeconds(hensaShotInterval);
        isHensaShooting = false;
    }

    private void OnCollisionEnter2D(Collision2D col)
    {
        //もし死んでいたら何もしない
        if(HP<=0)
        {
            return;
        }
        // Any collision is only recorded as a flag, which the patrol and tackle logic then
        // consume.
        isHitSomeThing = true;
    }

    //壁に当たるまで直進
    private IEnumerator Tackle()
    {
        //動かないようにして、体当たりしている判定にする
        moveDir = Vector2.zero;
        // The tackle has three phases. First a 1 s red wind-up standing still, then a dash at
        // speed 10 toward where the player was when the wind-up ended, lasting until any
        // collision, then a 1 s pause. Each phase checks isDamaging every frame. On damage it
        // resets the colour and flags, picks a random horizontal direction and returns to
        // ThinkAction.
        isTackling = true;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear",1f);

        sprRen.color = Color.red;
        //溜め動作
        float wst = Time.time;
        while (Time.time - wst < stopTimeBeforeTackle)
        {
            if (isDamaging)
            {
                state = BossState.ThinkAction;
                sprRen.color = defaultColor;
                isTackling = false;
                moveDir = new Vector2(Random.Range(0,2) == 1 ? -1 : 1, 0f);
                yield break;
            }
            yield return null;
        }

        moveDir = GetPlayerDirection().normalized * tackleSpeed;
        // Clearing the flag here stops a collision from before the dash from ending the dash at
        // once.
        isHitSomeThing = false;
        //壁に当たるまで進む
        while (!isHitSomeThing)
        {
            if (isDamaging)
            {
                state = BossState.ThinkAction;
                sprRen.color = defaultColor;
                isTackling = false;
                moveDir = new Vector2(Random.Range(0, 2) == 1 ? -1 : 1, 0f) * moveSpeed;
                yield break;
            }
            yield return null;
        }
        //壁に当たった

        //動かないようにして少し待つ
        moveDir = Vector2.zero;
        float waitStartTime = Time.time;
        while (Time.time-waitStartTime<1f)
        {
            if (isDamaging)
            {
                state = BossState.ThinkAction;
                sprRen.color = defaultColor;
                isTackling = false;
                moveDir = new Vector2(Random.Range(0, 2) == 1 ? -1 : 1, 0f) * moveSpeed;
                yield break;
            }
            yield return null;
        }
        isHitSomeThing = false;
        state = BossState.ThinkAction;
        sprRen.color = defaultColor;
        isTackling = false;
        moveDir = new Vector2(Random.Range(0, 2) == 1 ? -1 : 1, 0f) * moveSpeed;


    }

    protected override void Move(Vector2 dir)
    {
        //死んでいたら動かない
        if(HP<=0)
        {
            return;
        }
        // Velocity is set directly to the given vector, so moveDir already carries the speed: for
        // example (±3, 0) on patrol, or 10 along the player direction during a tackle.
        rb2D.velocity = dir;
    }


    public override void TakeDamage(int damage)
    {
        //もしダメージを受けている間か死んでたら何もしない
        if (isDamaging||HP<=0)
        {
            return;
        }
        // Damage is ignored during the recovery flash and after death. Otherwise the base handling
        // applies and, if HP remains, the recovery starts.
        base.TakeDamage(damage);
        if (HP > 0)
        {
            //ダメージを受けた時の動作
            StartCoroutine(DamageAction());
        }
        else
        {
                moveDir = Vector2.zero;

        }
    }
    private IEnumerator DamageAction()
    {
        isDamaging = true;
        IsMuteki = true;
        moveDir = Vector2.zero;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("punchhigh1",1f);
        // Five blinks of red then the default colour, 0.1 s each, for about 1 s of standing still
        // and invincibility. After that the boss resumes patrol in a random horizontal direction.
        for (int i = 0; i < 5; i++) 
        {
            sprRen.color = Color.red;
            yield return new WaitForSeconds(0.1f);
            sprRen.color = defaultColor;
            yield return new WaitForSeconds(0.1f);
        }
        
            isDamaging = false;
            IsMuteki = false;
        moveDir = new Vector2(Random.Range(0, 2) == 1 ? -1 : 1, 0f) * moveSpeed;
    }

    protected override void Dead()
    {
        Debug.Log("Submarine is dead");
        base.Dead();
    }

    //ボスのステート
    private enum BossState
    {
        Normal,  //左右に直進移動
        Shooting, //左右に移動しながら全方位に弾を打つ
        Tackle,   //自機に体当たり
        ThinkAction,   //どんな行動をするか決める
    }
}
