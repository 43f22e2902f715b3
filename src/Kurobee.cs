/*
 * Runs a three-level boss: each frame ActionUpdate drops barrier objects and, once the state
 * machine reaches ThinkingAction, starts an attack coroutine, while MoveUpdate picks a movement
 * mode. The attack coroutines share ActionState and give control back by setting it to Resting,
 * which returns to ThinkingAction after a short rest. A hit from a BounceBall-tagged object starts
 * a faint that stops movement, cancels the attacks that poll for Faint and destroys the barriers.
 * Taking damage plays a flash, may raise the level based on the HP ratio, and summons minions.
 * Higher levels add random movement and more kinds of attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Kurobee : BossBase
{
    //Prefoabs
    [SerializeField]
    private GameObject barrier;
    [SerializeField]
    private GameObject normalBullet;
    [SerializeField]
    private GameObject bounceBall;
    [SerializeField]
    private GameObject barrierBlockKiller;
    [SerializeField]
    private GameObject kidan;
    [SerializeField]
    private GameObject appearEffect;
    [SerializeField]
    private GameObject drone;
    [SerializeField]
    private GameObject kurage;
    [SerializeField]
    private GameObject sakana;

    //Components
    private CircleCollider2D circleCol;
    private SpriteRenderer sprRen;
    private Animator animator;

    [SerializeField]
    private Sprite chargeAnime;

    //Parameters
    private float restingTimeLength = 0.1f;
    private float bounceBallShotSpeed = 5;
    private float normalShotSpeed = 5;
    private float BounceBallShotWait = 2;
    private int bulletNumInOneShot = 10;
    private int normalShotNumOnce = 5;
    private float normalShotInterval = 0.8f;
    /// <summary>
    /// Starting HP; InitOnHard doubles it, so hard mode starts at 70.
    /// </summary>
    private int firstHP = 35;
    private float faintTimeLength = 10;
    private float barriarCreateInterval = 0.5f;
    private float barriarCreateIntervalOnTackle = 0.2f;
    private float tackleTimeLimit = 3;
    private Color faintColor = Color.blue;
    private float tackleSpeedCoefficient = 4;
    private int kidanShotNum = 8;
    private float lv1MoveSpeed;
    private int bounceBallShotNum = 3;
    private int damageScore = 100;
    private float kidanShotInterval = 0.5f;
    private float coolTimeBeforekidanShot = 2;
    private float kidanShotSpeed = 7.3f;
    /// <summary>
    /// Passed as degrees to RotateAround, so each orbiting kidan moves about 4.7 degrees around the
    /// boss per physics step.
    /// </summary>
    private float kidanRotateDeltaAngle = Mathf.PI * 3.0f / 2.0f;
    /// <summary>
    /// The level rises when HP / maxHP drops below these ratios; with 35 max HP, level 2 begins at
    /// 27 HP (0.771) and level 3 at 13 HP (0.371).
    /// </summary>
    private float lv2StartLifeRatio = 0.8f;
    private float lv3StartLifeRatio = 0.4f;
    private float lv2MoveSpeed = 3;
    private float lv3MoveSpeed = 4;
    private float lv1OneMoveLength = 30;
    private float lv2OneMoveLength = 30;
    private float lv3OneMoveLength = 5;
    private float maxRandomMoveTimeLen = 10;
    private float minRandomMoveTimeLen = 2;

    //Internal Prameters
    [SerializeField]
    private BossState _as;
    /// <summary>
    /// The setter records restingStartTime only on a change into Resting, so assigning Resting
    /// again does not restart the rest timer that ActionUpdate checks.
    /// </summary>
    private BossState ActionState
    {
        get
        {
            return _as;
        }

        set
        {
            if (value == BossState.Resting && _as != BossState.Resting)
            {
                restingStartTime = Time.time;
            }

            _as = value;
        }
    }
    /// <summary>
    /// The previous decision; levels 2 and 3 use it so the same attack is not picked twice in a
    /// row.
    /// </summary>
    private BossState lastState = BossState.ShootingBounceBall;
    [SerializeField]
    private BossLevel bosslevel;
    private bool isDamaging = false;
    private bool isShootingBullet = false;
    [SerializeField]
    private MoveMode nowMoveMode = MoveMode.ThinkingMove;
    private bool isHitSomething = false;
    private float restingStartTime;
    private float lastBarriarCreateTime;
    /// <summary>
    /// Every barrier created goes here so FaintAction can destroy them all at once.
    /// </summary>
    private List<GameObject> barriarBlockList = new List<GameObject>();
    private float waitBeforeShotBounceB = 1;
    private float bounceBallShotInterval = 0.8f;
    /// <summary>
    /// DecideAction forces a bounce-ball attack once bounceShotNotCallCou exceeds this (or this
    /// plus 2 at level 3); InitOnHard doubles it to 10.
    /// </summary>
    private int maxBounceBallShotNotCallCou = 5;
    private int bounceShotNotCallCou;
    private float oneMoveStartTime;
    /// <summary>
    /// Stays 0 until DamageAction raises the level; MoveUpdate ends a movement mode once it has run
    /// longer than this.
    /// </summary>
    private float oneMoveLen;
    private bool isTackling = false;
    private float coolTimeAfterKidanShot = 3;
    /// <summary>
    /// Frame count between colour toggles while fainted; after 80% of the faint it is divided by 4
    /// for a faster blink.
    /// </summary>
    private int faintAnimInterval = 20;
    private Color defaultColor;
    private float tackleWaitTime = 1;

    protected override void EnemyInit()
    {
        // Going into Resting through the setter stamps restingStartTime, so the first action is
        // decided after restingTimeLength.
        ActionState = BossState.Resting;
        maxHP = firstHP;
        HP = maxHP;
        circleCol = GetComponent<CircleCollider2D>();
        sprRen = GetComponent<SpriteRenderer>();
        defaultColor = sprRen.color;
        ScorePoint = 5000;
        moveSpeed = lv1MoveSpeed;
        animator = GetComponent<Animator>();
    }

    protected override void InitOnHard()
    {
        bulletNumInOneShot = 30;
        tackleSpeedCoefficient = tackleSpeedCoefficient * 1.4f;
        normalShotInterval = 0.5f;
        maxBounceBallShotNotCallCou = maxBounceBallShotNotCallCou * 2;
        kidanShotSpeed = kidanShotSpeed * 1.3f;
        bounceBallShotSpeed = bounceBallShotSpeed * 2.0f;
        faintTimeLength = 6;
        kidanShotInterval = kidanShotInterval * 1.2f;
        kidanShotNum = kidanShotNum * 2;
        firstHP = firstHP * 2;
        // Resets maxHP and HP from the doubled firstHP so the hard-mode values replace whatever
        // was set earlier.
        maxHP = firstHP;
        HP = maxHP;

    }

    protected override void EnemyUpdate()
    {
        // Action runs before movement, so a state change made this frame (for example, into
        // Tackling) is seen by MoveUpdate in the same frame.
        ActionUpdate();
        MoveUpdate();
    }

    private void MoveUpdate()
    {
        // Tackle and ShotBounceBall set moveDir themselves, so this only resets the mode;
        // switching to ThinkingMove also ends any running RandomMove loop.
        if (ActionState == BossState.Tackling || ActionState == BossState.ShootingBounceBall)
        {
            nowMoveMode = MoveMode.ThinkingMove;
            return;
        }

        if (ActionState == BossState.Faint)
        {
            moveDir = Vector2.zero;
            nowMoveMode = MoveMode.ThinkingMove;
            return;
        }

        // Only level 2 and 3 choose a mode here; at level 1 DecideMoveMode changes nothing, so the
        // mode stays ThinkingMove.
        if (nowMoveMode == MoveMode.ThinkingMove)
        {
            DecideMoveMode();
        }

        switch (nowMoveMode)
        {
            // Follow recomputes the direction every frame, so the boss keeps chasing the player;
            // Random gets its direction from the RandomMove coroutine instead.
            case MoveMode.Follow: moveDir = GetPlayerDirection() * moveSpeed; break;
        }



        // Once the mode has lasted oneMoveLen seconds it goes back to ThinkingMove, so the next
        // frame picks a new mode; for example, at level 3 this happens after 5 s.
        if (nowMoveMode != MoveMode.ThinkingMove && (Time.time - oneMoveStartTime > oneMoveLen))
        {
            nowMoveMode = MoveMode.ThinkingMove;
        }


    }
    /// <summary>
    /// Sets a new random direction after a random 2–10 s span or after any collision, and runs
    /// until the mode returns to ThinkingMove or the boss faints.
    /// </summary>
    IEnumerator RandomMove()
    {
        float stTime = Time.time;
        moveDir = GetRandomVector().normalized * moveSpeed;

        float nowMoveTimeLen = Random.Range(minRandomMoveTimeLen, maxRandomMoveTimeLen);

        while (nowMoveMode != MoveMode.ThinkingMove)
        {
            if ((Time.time - stTime) > nowMoveTimeLen)
            {
                moveDir = GetRandomVector().normalized * moveSpeed;
                stTime = Time.time;
            }

            // OnCollisionEnter2D sets this on any non-ball collision, so the boss turns away after
            // bumping into something.
            if (isHitSomething)
            {
                moveDir = GetRandomVector().normalized * moveSpeed;
                isHitSomething = false;
            }

            if (ActionState == BossState.Faint)
            {
                yield break;
            }


            yield return null;
        }

    }

    /// <summary>
    /// At level 3, Random.Range(0, 4) gives 0–3: 0 picks Follow (1 in 4) and 1–3 pick Random. The
    /// start time is stamped only when a mode was actually chosen.
    /// </summary>
    private void DecideMoveMode()
    {
        switch (bosslevel)
        {
            case BossLevel.Level1:
                break;
            case BossLevel.Level2:
                nowMoveMode = MoveMode.Random;
                StartCoroutine(RandomMove());
                break;
            case BossLevel.Level3:
                var rand2 = Random.Range(0, 4);
                if (rand2 == 0)
                {
                    nowMoveMode = MoveMode.Follow;
                }

                if (rand2 == 3 || rand2 == 2 || rand2 == 1)
                {
                    nowMoveMode = MoveMode.Random;
                    StartCoroutine(RandomMove());
                }
                break;
        }

        if (nowMoveMode != MoveMode.ThinkingMove)
        {
            oneMoveStartTime = Time.time;
        }
    }

    private Vector2 GetRandomVector()
    {
        // Picks both components in -1..1 and normalises them, so the result is a unit vector with
        // a random direction.
        return new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
    }

    private void ActionUpdate()
    {
        // While the damage flash runs, no barriers are made and no action is decided; DamageAction
        // sets Resting when it finishes.
        if (isDamaging)
        {
            return;
        }
        if (ActionState == BossState.Resting && (Time.time - restingStartTime > restingTimeLength))
        {
            ActionState = BossState.ThinkingAction;
        }

        if (ActionState != BossState.Faint)
        {
            // Barriers are laid every 0.5 s normally and every 0.2 s while tackling, which leaves
            // a denser trail during a charge.
            if (Time.time - lastBarriarCreateTime > (isTackling ? barriarCreateIntervalOnTackle : barriarCreateInterval))
            { //バリアブロック生成
                CreateBarriar();
            }
        }


        if (ActionState == BossState.ThinkingAction)
        {
            DecideAction();
        }


    }

    /// <summary>
    /// Stops the boss, charges for waitBeforeShotBounceB seconds, fires shotNum aimed shots
    /// bounceBallShotInterval apart, waits BounceBallShotWait, then restores the old direction.
    /// With 3 shots that is 1 + 2 × 0.8 + 2 = 4.6 s. A faint at any check point ends it early.
    /// </summary>
    IEnumerator ShotBounceBall(int shotNum = 1)
    {
        // Kept so the boss resumes its earlier motion after the attack.
        Vector2 lastMoveDir = moveDir;
        moveDir = Vector2.zero;

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("magicGravity1");

        //Animation切り替え
        animator.SetBool("isCharging", true);
        sprRen.sprite = chargeAnime;

        yield return new WaitForSeconds(waitBeforeShotBounceB);
        animator.SetBool("isCharging", false);

        if (ActionState == BossState.Faint)
        {
            yield break;
        }

        for (int i = 0; i < shotNum; i++)
        {
            Shot(bounceBall, bounceBallShotSpeed);

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1");

            // No wait after the last shot; the final pause is handled by the BounceBallShotWait
            // loop below.
            if (i < shotNum - 1)
            {
                float shotWaitStTime = Time.time;
                while ((Time.time - shotWaitStTime) < bounceBallShotInterval)
                {
                    if (ActionState == BossState.Faint)
                    {
                        yield break;
                    }

                    yield return null;
                }
            }
        }

        animator.speed = 1;

        // The waits are polled loops instead of WaitForSeconds so a faint can cut them short.
        float waitStTime = Time.time;

        while ((Time.time - waitStTime) < BounceBallShotWait)
        {

            if (ActionState == BossState.Faint)
            {
                yield break;
            }

            yield return null;
        }

        moveDir = lastMoveDir;
        ActionState = BossState.Resting;
    }

    void OnCollisionEnter2D(Collision2D col)
    {

        // A BounceBall hitting the boss is the only thing that starts a faint; the ball is
        // destroyed so it cannot trigger again.
        if (col.gameObject.tag == "BounceBall")
        {
            StartCoroutine(FaintAction());
            Destroy(col.gameObject);
        }
        else
        {
            // Read and cleared by RandomMove (to pick a new direction) and by Tackle (to end the
            // charge).
            isHitSomething = true;
        }
    }

    private void DecideAction()
    {


        if (ActionState == BossState.Faint)
        {
            return;
        }



        //まずはボスレベル1
        switch (bosslevel)
        {
            case BossLevel.Level1:
                // Level 1 always fires bounce balls, so the only attack there is the one that can
                // make the boss faint.
                ActionState = BossState.ShootingBounceBall;
                StartCoroutine(ShotBounceBall(bounceBallShotNum));
                break;


            case BossLevel.Level2:
                // Example: on normal, once six decisions in a row were not bounce balls, the
                // counter is 6 > 5 and this decision forces one.
                if (bounceShotNotCallCou > maxBounceBallShotNotCallCou)
                {
                    //バウンドボールを放つ
                    ActionState = BossState.ShootingBounceBall;
                    StartCoroutine(ShotBounceBall(bounceBallShotNum));
                    bounceShotNotCallCou = 0;
                    break;
                }

                // The loop repeats until a branch changes ActionState. At level 2, Random.Range(0,
                // 8) gives 0–7: 2 or 7 tackle, 1, 3 or 4 bounce balls, 5 or 6 all-direction
                // bullets. A 0, or a pick equal to lastState, rolls again.
                while (ActionState == BossState.ThinkingAction)
                {
                    var rand = Random.Range(0, 8);

                    if ((rand == 2 || rand == 7) && (lastState != BossState.Tackling))
                    {
                        ActionState = BossState.Tackling;

                        StartCoroutine(Tackle());
                    }

                    if ((rand == 3 || rand == 4 || rand == 1))
                    {
                        if (lastState != BossState.ShootingBounceBall)
                        {
                            ActionState = BossState.ShootingBounceBall;
                            StartCoroutine(ShotBounceBall(bounceBallShotNum));
                        }
                    }

                    if ((rand == 6 || rand == 5))
                    {
                        if (lastState != BossState.ShootingBullet)
                        {
                            ActionState = BossState.ShootingBullet;
                            StartCoroutine(ShotAllDirSub(normalBullet, normalShotSpeed, bulletNumInOneShot, normalShotNumOnce, normalShotInterval));
                        }
                    }

                }


                break;

            case BossLevel.Level3:
                // Level 3 allows two more non-bounce decisions before forcing a bounce ball.
                if (bounceShotNotCallCou > maxBounceBallShotNotCallCou + 2)
                {
                    //バウンドボールを放つ
                    ActionState = BossState.ShootingBounceBall;
                    StartCoroutine(ShotBounceBall(bounceBallShotNum));
                    bounceShotNotCallCou = 0;
                    break;
                }

                while (ActionState == BossState.ThinkingAction)
                {
                    // Random.Range(0, 9) gives 0–8: 2 or 3 tackle, 4 bounce balls, 6 or 7
                    // all-direction bullets, 1, 5 or 8 kidan. A 0 or a repeat of lastState rolls
                    // again.
                    var rand = Random.Range(0, 9);

                    if (rand == 2 || rand == 3)
                    {
                        //停止して突撃
                        if (lastState != BossState.Tackling)
                        {
                            ActionState = BossState.Tackling;
                            StartCoroutine(Tackle());
                        }

                    }

                    if (rand == 4)
                    {
                        //バウンドボール狙撃
                        if (lastState != BossState.ShootingBounceBall)
                        {
                            ActionState = BossState.ShootingBounceBall;
                            StartCoroutine(ShotBounceBall(bounceBallShotNum));
                        }

                    }

                    if (rand == 6 || rand == 7)
                    {
                        //全方位に複数回狙撃
                        if (lastState != BossState.ShootingBullet)
                        {
                            ActionState = BossState.ShootingBullet;
                            StartCoroutine(ShotAllDirSub(normalBullet, normalShotSpeed, bulletNumInOneShot, normalShotNumOnce, normalShotInterval));
                        }

                    }

                    if (rand == 1 || rand == 5 || rand == 8)
                    {
                        //奇弾狙撃
                        if (lastState != BossState.KidanShot)
                        {

                            ActionState = BossState.KidanShot;
                            StartCoroutine(KidanShot());


                        }
                    }

                }
                break;
        }



        // Recorded after the switch, so it holds the action just chosen and the next decision
        // avoids repeating it.
        lastState = ActionState;

        //バウンドボールを放っていないなら１増やす
        if (lastState != BossState.ShootingBounceBall)
        {
            bounceShotNotCallCou++;
        }
        else
        {
            bounceShotNotCallCou = 0;
        }

    }

    /// <summary>
    /// Fires shotNum rings, each shotInterval apart and each turned by a further π/3 (60°) from the
    /// last, then returns the state to Resting. It stops early if the boss faints.
    /// </summary>
    IEnumerator ShotAllDirSub(GameObject bullet, float shotSpeed, int bulletNum, int shotNum = 1, float shotInterval = 0.5f)
    {
        Debug.Log("ShotAllDirSub Is Called");
        isShootingBullet = true;
        for (int i = 0; i < shotNum; i++)
        {
            if (ActionState == BossState.Faint)
            {
                isShootingBullet = false;
                yield break;
            }

            ShotAllDir(bullet, shotSpeed, bulletNum, shotNum, i * Mathf.PI / 3);
            // With a single ring the loop exits without waiting shotInterval.
            if (shotNum == 1)
            {
                break;
            }

            yield return new WaitForSeconds(shotInterval);
        }
        isShootingBullet = false;
        ActionState = BossState.Resting;
    }

    /// <summary>
    /// Spawns bulletNum bullets spaced evenly round a circle starting at -π + firstAngle. For
    /// example, 10 bullets are 36° apart. Each one starts just outside both colliders (radius sum +
    /// 0.05) and moves outward at bulletSpeed.
    /// </summary>
    protected void ShotAllDir(GameObject bullet, float bulletSpeed, int bulletNum, int shotNum = 1, float firstAngle = 0f)
    {
        int i;

        float myRad = -Mathf.PI + firstAngle;
        float deltaRad = 2 * Mathf.PI / bulletNum;

        for (i = 0; i < bulletNum; i++)
        {
            var obj = Instantiate(bullet);
            CircleCollider2D cirCol = obj.GetComponent<CircleCollider2D>();

            obj.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(myRad), Mathf.Sin(myRad)) * bulletSpeed;
            obj.transform.position = this.transform.position + new Vector3(Mathf.Cos(myRad), Mathf.Sin(myRad)) * (circleCol.radius + cirCol.radius + 0.05f);

            myRad += deltaRad;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1");
    }


    /// <summary>
    /// 球を全方位に奇弾する狙撃方法
    /// </summary>
    IEnumerator KidanShot()
    {
        // Holds the orbiting kidan that have not been fired; the loop below runs until it is
        // empty.
        List<GameObject> kidanList = new List<GameObject>();

        float sita = 0f;
        float deltaSita = (Mathf.PI * 2f) / (kidanShotNum);

        for (int i = 0; i < kidanShotNum; i++)
        {
            var kid = Instantiate(kidan);
            // Parenting to the boss makes the ring follow the boss while it moves.
            kid.transform.parent = this.gameObject.transform;
            Vector3 pos = new Vector3(Mathf.Cos(sita), Mathf.Sin(sita)) * (circleCol.radius + kid.GetComponent<CircleCollider2D>().radius) + this.transform.position;
            kid.transform.position = pos;
            kidanList.Add(kid);

            sita += deltaSita;
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");

        float createTime = Time.fixedTime;
        float kidanLastShotTime = Time.fixedTime;

        while (kidanList.Count > 0)
        {
            foreach (var k in kidanList)
            {
                k.transform.RotateAround(this.transform.position, new Vector3(0f, 0f, 1f), kidanRotateDeltaAngle);
            }

            // Firing starts only after coolTimeBeforekidanShot, then one kidan leaves every
            // kidanShotInterval. With 8 kidan at 0.5 s, the last leaves about 2 + 7 × 0.5 = 5.5 s
            // after creation.
            if (Time.fixedTime - createTime > coolTimeBeforekidanShot && Time.fixedTime - kidanLastShotTime > kidanShotInterval)
            {
                //Shot
                int lastIndex = kidanList.Count - 1;

                // The newest kidan (last in the list) is fired first, then removed so the rest
                // keep orbiting.
                var kid = kidanList[kidanList.Count - 1];

                kid.GetComponent<Kurobe_Kidan>().EnableKansei();
                // Aimed at the player's position at firing time; it does not steer after that.
                kid.GetComponent<Rigidbody2D>().velocity = (player.transform.position - kid.transform.position).normalized * kidanShotSpeed;

                kidanList.RemoveAt(lastIndex);
                kidanLastShotTime = Time.fixedTime;
                // Unparented so the fired kidan is no longer carried along by the boss.
                kid.transform.parent = null;

                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1");

            }

            if (ActionState == BossState.Faint)
            {
                // Kidan not yet fired are removed on faint; ones already fired are not in the list
                // and stay.
                foreach (var k in kidanList)
                {
                    Destroy(k);
                }

                yield break;
            }

            // Steps on physics updates, which is why the timing uses Time.fixedTime.
            yield return new WaitForFixedUpdate();
        }

        // Set before the trailing wait, so the next decision does not wait for
        // coolTimeAfterKidanShot.
        ActionState = BossState.Resting;

        yield return new WaitForSeconds(coolTimeAfterKidanShot);
    }

    public override void TakeDamage(int damage)
    {
        base.TakeDamage(damage);
        // The flash is started only once at a time, only while the boss is still alive, and only
        // for positive damage.
        if (!isDamaging && HP > 0 && damage > 0)
        {
            StartCoroutine(DamageAction());
        }
    }

    IEnumerator DamageAction()
    {
        isDamaging = true;
        // Kept on for the whole flash and set back off at the end.
        IsMuteki = true;
        nowMoveMode = MoveMode.ThinkingMove;

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("punchhigh1");

        if (HP > 0)
        {
            gameMgr.AddPointToScore(damageScore, 1);
        }

        // Three red/default blinks of 0.1 s each, about 0.6 s in total, before the level check.
        for (int i = 0; i < 3; i++)
        {
            sprRen.color = Color.red;
            yield return new WaitForSeconds(0.1f);
            sprRen.color = defaultColor;
            yield return new WaitForSeconds(0.1f);
        }


        Debug.Log("HP/MAXHP =" + (double)HP / maxHP);

        switch (bosslevel)
        {
            case BossLevel.Level1:
                // For example, with 35 max HP, a hit that leaves 27 HP gives 0.771 < 0.8, so the
                // boss moves to level 2 with longer move spans and faster movement, and summons 2
                // sakana.
                if ((double)HP / maxHP < lv2StartLifeRatio)
                {
                    bosslevel = BossLevel.Level2;
                    oneMoveLen = lv2OneMoveLength;
                    moveSpeed = lv2MoveSpeed;
                    StartCoroutine(SummonEnemy(sakana, 2));
                }
                else
                {
                    // While still at level 1, every hit summons 4 minions; hard mode uses kurage
                    // instead of sakana.
                    if (SingletonMonoBehaviour<GameDataManager>.Instance.difficulity == Difficulity.Hard)
                    {
                        StartCoroutine(SummonEnemy(kurage, 4));
                    }
                    else
                    {
                        StartCoroutine(SummonEnemy(sakana, 4));
                    }
                }
                break;

            case BossLevel.Level2:
                if ((double)HP / maxHP < lv3StartLifeRatio)
                {
                    bosslevel = BossLevel.Level3;
                    oneMoveLen = lv3OneMoveLength;
                    moveSpeed = lv3MoveSpeed;
                    if (SingletonMonoBehaviour<GameDataManager>.Instance.difficulity == Difficulity.Hard)
                    {
                        StartCoroutine(SummonEnemy(kurage, 4));

                    }
                    else
                    {
                        StartCoroutine(SummonEnemy(kurage, 2));
                    }
                    // Forces a new movement mode to be picked under level 3's rules on the next
                    // frame.
                    nowMoveMode = MoveMode.ThinkingMove;
                }

                break;
        }
        isDamaging = false;
        IsMuteki = false;
        // Every damage sequence ends in Resting, which also resumes an action that the isDamaging
        // check in ActionUpdate had paused.
        ActionState = BossState.Resting;

    }

    IEnumerator FaintAction()
    {
        animator.SetBool("isCharging", false);

        // A second ball hit during a faint does nothing, so the faint timer does not restart.
        if (ActionState == BossState.Faint)
        {
            yield break;
        }

        foreach (var bb in barriarBlockList)
        {
            Destroy(bb);
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boom");

        // Coroutines that poll ActionState for Faint stop once they see this, and MoveUpdate holds
        // the boss still.
        ActionState = BossState.Faint;
        float faintStartTime = Time.time;

        sprRen.color = faintColor;
        int faintCounter = 0;
        while ((Time.time - faintStartTime) <= faintTimeLength)
        {
            // If damage begins during the faint, the faint ends here and DamageAction sets the
            // next state.
            if (isDamaging)
            {
                yield break;
            }

            faintCounter++;

            // A frame counter, not a timer, sets the blink rate. For the first 80% of the faint
            // the colour toggles every 21 frames, and for the rest every 6 frames, so the quick
            // blink signals the boss is about to recover.
            if (((Time.time - faintStartTime) / faintTimeLength <= 0.8f) && faintCounter > faintAnimInterval)
            {
                if (sprRen.color == faintColor)
                {
                    sprRen.color = defaultColor;
                }
                else
                {
                    sprRen.color = faintColor;
                }

                faintCounter = 0;
            }
            else if (((Time.time - faintStartTime) / faintTimeLength > 0.8f) && faintCounter > (faintAnimInterval / 4))
            {
                if (sprRen.color == faintColor)
                {
                    sprRen.color = defaultColor;
                }
                else
                {
                    sprRen.color = faintColor;
                }

                faintCounter = 0;
            }

            yield return null;
        }


        sprRen.color = defaultColor;

        // Goes straight to ThinkingAction instead of Resting, so a new action is picked on the
        // next update.
        ActionState = BossState.ThinkingAction;

        CreateBarriar();
    }

    private void CreateBarriar()
    {

        GameObject barriar = Instantiate(barrier);
        barriar.transform.position = this.transform.position;

        // Resets the interval timer that ActionUpdate checks, including for the barrier dropped at
        // the end of a faint.
        lastBarriarCreateTime = Time.time;
        barriarBlockList.Add(barriar);
    }

    private void Shot(GameObject bullet, float speed)
    {
        GameObject obj = Instantiate(bullet);
        var cirCol = obj.GetComponent<CircleCollider2D>();

        Vector3 direction = GetPlayerDirection().normalized;
        obj.GetComponent<Rigidbody2D>().velocity = GetPlayerDirection().normalized * speed;
        // The spawn point is pushed along the aim direction past both colliders (radius sum + 0.1)
        // so the projectile does not begin inside the boss.
        obj.transform.position = this.transform.position + direction * (circleCol.radius + cirCol.radius + 0.1f);
    }

    /// <summary>
    /// Fires time single bullets from the boss centre, one every interval seconds, each turned a
    /// further deltaRad radians from the last.
    /// </summary>
    IEnumerator DanmakuShot(GameObject bullet, float bulletSpeed, float deltaRad, int time, float interval)
    {
        isShootingBullet = true;
        float sita = 0f;
        for (int i = 0; i < time; i++)
        {
            if (ActionState == BossState.Faint)
            {
                isShootingBullet = false;
                ActionState = BossState.Resting;
            }
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1");
            GameObject obj = Instantiate(bullet);
            obj.transform.position = this.transform.position;
            obj.GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Cos(sita), Mathf.Sin(sita)) * bulletSpeed;
            sita += deltaRad;
            yield return new WaitForSeconds(interval);
        }
        isShootingBullet = false;
        ActionState = BossState.Resting;
    }

    /// <summary>
    /// Holds still for tackleWaitTime while charging, then dashes toward the player at moveSpeed ×
    /// tackleSpeedCoefficient (4, or 5.6 on hard). The dash ends at the first collision or after
    /// tackleTimeLimit seconds.
    /// </summary>
    IEnumerator Tackle()
    {
        // Keeps two tackles from running at once, which would stack the speed multiplier.
        if (isTackling)
        {
            yield break;
        }
        isTackling = true;
        //まずは静止
        moveDir = Vector2.zero;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");

        animator.SetBool("isCharging", true);

        yield return new WaitForSeconds(tackleWaitTime);
        animator.SetBool("isCharging", false);

        // The original speed is restored on every way out, so the multiplier never stays after the
        // tackle.
        float lastms = moveSpeed;
        moveSpeed *= tackleSpeedCoefficient;
        float tackleStTime = Time.time;

        // The direction is fixed at launch; the boss does not steer toward the player during the
        // dash.
        moveDir = GetPlayerDirection().normalized;
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");

        // Cleared so a collision from before the dash does not end it at once.
        isHitSomething = false;
        while (!isHitSomething)
        {
            if (ActionState == BossState.Faint)
            {
                isTackling = false;
                moveSpeed = lastms;
                yield break;
            }

            if ((Time.time - tackleStTime) > tackleTimeLimit)
            {
                break;
            }
            yield return null;
        }


        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boom");
        isTackling = false;
        ActionState = BossState.Resting;
        isHitSomething = false;
        moveSpeed = lastms;
    }

    /// <summary>
    /// Places summonNum enemies evenly on a circle just outside the boss collider (radius + 0.5),
    /// each with an appear effect. For example, 4 are placed at 0°, 90°, 180° and 270°. It then
    /// sets Resting.
    /// </summary>
    private IEnumerator SummonEnemy(GameObject summonEnemy, int summonNum, bool isSummonCenterOfBoss = false)
    {
        // Returns early for zero so the 2π / summonNum step is never computed.
        if (summonNum == 0)
        {
            this.ActionState = BossState.Resting;
            yield break;
        }

        float deltaRad = 2 * Mathf.PI / summonNum;
        float myRad = 0;
        for (int i = 0; i < summonNum; i++)
        {
            var obj = Instantiate(summonEnemy);
            Vector3 d = new Vector2(Mathf.Cos(myRad), Mathf.Sin(myRad)) * (circleCol.radius + 0.5f);
            obj.transform.position = transform.position + d;
            Instantiate(appearEffect).transform.position = transform.position + d;

            myRad += deltaRad;
        }

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");

        ActionState = BossState.Resting;
    }

    /// <summary>
    /// Action states; only Resting and ThinkingAction are entered by the state machine itself, and
    /// the rest are entered when an attack or a faint starts.
    /// </summary>
    enum BossState
    {
        Resting,
        ThinkingAction,
        ShootingBounceBall,
        SummoningEnemy,
        Tackling,
        Faint,
        ShootingBullet,
        KidanShot,
    }

    /// <summary>
    /// Movement modes; ThinkingMove means no mode is active and MoveUpdate will pick one.
    /// </summary>
    enum MoveMode
    {
        Follow,
        Random,
        Circle,
        ThinkingMove
    }


    /// <summary>
    /// Changes only go upward, from DamageAction, based on the HP ratio.
    /// </summary>
    enum BossLevel
    {
        Level1,
        Level2,
        Level3,
    }
}
