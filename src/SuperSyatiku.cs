/*
 * Boss that moves horizontally with a sine-wave vertical sway and keeps a ring of energy balls
 * parented around it. It moves up through three action levels as its HP fraction falls. When every
 * ball is gone, it stops for 2 s and spawns a new ring. Being surrounded by the line costs it
 * KakomiDamage, awards score, destroys the whole ring and starts a short invincible flash.
 * Collisions flip its horizontal direction, and further hits are ignored for 0.5 s. Levels 2 and 3
 * fire bullets in four directions, timed by a frame counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SuperSyatiku : BossBase {

    [SerializeField]
    private GameObject energyBullet;
    [SerializeField]
    private GameObject missle;
    [SerializeField]
    private GameObject normalBullet;
    [SerializeField]
    private GameObject appearParticle;

    /// <summary>
    ///ボスの行動レベル。HPを見ていって、レベルを上げていく 
    /// </summary>
    private enum BossActionLevel
    {
        Level1, //通常弾を打たない
        Level2, //通常弾を打つ
        Level3, //通常弾を打つ。移動と弾の間隔が速くなる
    }
    private List<GameObject> energyBallList = new List<GameObject>();   //エネルギー弾が消えたか判定用にボールのオブジェクトを入れるリスト
    [SerializeField]
    private BossActionLevel bossActionLevel;    //ボスのアクションレベル。HPが一定以下になったら上げる
    private float level2StartRateHP = 0.9f; //HPがこの割合以下になったら行動レベル２になる
    private float level3StartRateHP = 0.5f;    //HPがこの割合以下になったら行動レベル３になる
    private float radiusOfEneBall = 2f;         //エネルギー弾の中心からの半径
    private int numOfEnergyBall = 10;           //エネルギー弾の数
    private float lastHitTime = -1;             //最後にぶつかった時間。-1は未設定
    private bool isCharging;                    //エネルギー弾をチャージしているか
    private float chargeTime = 2f;              //エネルギー球発生するまでの時間
    private float hitIngnoreTime = 0.5f;        //跳ね返りを無視する時間
    private float sinpuku = 2f;
    [SerializeField]
    private float isouSpeed = 0.02f;            //Sin使って上下に動く位相計算するときの増加スピード

    private bool isGoingleft;                   //左方向に進んでいるか
    private int scorePointOnDamage = 100;       //ダメージを与えた時にもらえるスコア
    private bool isStopMoving;                  //移動をストップする
    private bool isDamaging;                    //ダメージを受けた時の動作をしている最中
    private float nowIsou;                      //現在の位相

    private int shotCounter;                    //ショットする間隔を追うカウンター
    private int shotInterval = 120;             //ショットの間隔
    private float startTimeOfCharge;            //チャージし始めた時間

    private float level1MoveSpeed = 2f;
    private float level2MoveSpeed = 4f;
    private float level3MoveSpeed = 6f;
    private float shotSpeed = 2f;

    protected override void EnemyInit()
    {
        EnemyId = "SuperSyatiku";
        bossActionLevel = BossActionLevel.Level1;
        nowIsou = 0;
        isGoingleft = true;
        moveSpeed = level1MoveSpeed;
        CreateEnergyBall();
    }


    protected override void InitOnEasy()
    {
        // Each difficulty starts the boss at full HP: 40, 50 or 60.
        maxHP = 40;
        HP = maxHP;
    }
    protected override void InitOnNormal()
    {
        maxHP = 50;
        HP = maxHP;
    }

    protected override void InitOnHard()
    {
        maxHP = 60;
        HP = maxHP;
    }
    protected override void EnemyUpdate()
    {
        BossActionUpdate();
    }

    /// <summary>
    /// ボスの行動アップデート
    /// </summary>
    private void BossActionUpdate()
    {
        // The phase grows by isouSpeed degrees per update and wraps back to 0 once it passes 360.
        nowIsou += isouSpeed;
        if (nowIsou > 360) { nowIsou = 0; }
        switch (bossActionLevel)
        {
            case BossActionLevel.Level1:
                // Levels only rise, by one step per update. Below 90% HP the boss goes to Level2
                // at speed 4; below 50% it goes to Level3 at speed 6, with the shot interval cut
                // from 120 to 110. Example with maxHP 50: HP 44 (0.88) reaches Level2, and HP 24
                // (0.48) reaches Level3.
                if ((float)HP / maxHP < level2StartRateHP)
                {
                    bossActionLevel = BossActionLevel.Level2;
                    moveSpeed = level2MoveSpeed;
                }
                break;
            case BossActionLevel.Level2:
                if ((float)HP / maxHP < level3StartRateHP)
                {
                    bossActionLevel = BossActionLevel.Level3;
                    moveSpeed = level3MoveSpeed;
                    shotInterval -= 10;
                }
                else
                {
                    // The counter must exceed shotInterval, so Level2 fires every 121 updates and
                    // Level3 every 111.
                    shotCounter++;
                    if (shotCounter > shotInterval)
                    {
                        ShotNormalBullet4Dirction();
                        shotCounter = 0;
                    }

                }
                break;
            case BossActionLevel.Level3:
                shotCounter++;
                if (shotCounter > shotInterval)
                {
                    ShotNormalBullet4Dirction();
                    shotCounter = 0;
                }
                break;
        }
        //左右の移動にSinで上下の揺れを加える
        //もし移動ストップフラグが立っていない場合のみ左右に動く
        if (!isStopMoving)
        {
            // Horizontal speed is +moveSpeed when isGoingleft is set and -moveSpeed otherwise.
            // Because -sin(-x) equals sin(x), the vertical sway (amplitude 2) is the same in both
            // directions.
            if (isGoingleft)
            {
                moveDir = new Vector2(moveSpeed, Mathf.Sin(Mathf.Deg2Rad * nowIsou) * sinpuku);
            }
            else
            {
                moveDir = new Vector2(-moveSpeed, -Mathf.Sin(-Mathf.Deg2Rad * nowIsou) * sinpuku);
            }
        }
        else
        {
            moveDir = Vector2.zero;
        }

        // Destroyed balls compare equal to null in Unity. Walking the list backward removes them
        // without skipping entries.
        for (int i = energyBallList.Count - 1; i >= 0; i--)
        {
            if (energyBallList[i] == null)
            {
                energyBallList.Remove(energyBallList[i]);
            }
        }
        // An empty ring starts a 2 s charge, timed with Time.fixedTime, during which the boss
        // stands still. After it, a new ring is created and movement resumes.
        if (energyBallList.Count == 0 && !isCharging)
        {
            isCharging = true;
            moveDir = Vector2.zero;
            startTimeOfCharge = Time.fixedTime;
            isStopMoving = true;
        }
        if (isCharging && Time.fixedTime - startTimeOfCharge > chargeTime)
        {
            CreateEnergyBall();
            
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear",1f);
            isCharging = false;
            isStopMoving = false;
        }
    }


    /// <summary>
    /// エネルギー弾を生成してリストに入れる
    /// </summary>
    private void CreateEnergyBall()
    {
        // Places numOfEnergyBall balls evenly on a circle. With 10 balls and radius 2, there is
        // one every 36°, at local z -2; parenting makes them follow the boss. Each ball gets an
        // appear particle at its spot.
        float nowTheta = 0;
        for (int i = 0; i < numOfEnergyBall; i++)
        {
            GameObject energyBall = Instantiate(energyBullet);
            energyBall.transform.parent = transform;
            energyBall.transform.localPosition = new Vector3(Mathf.Cos(Mathf.Deg2Rad * nowTheta), Mathf.Sin(Mathf.Deg2Rad * nowTheta), -1) * radiusOfEneBall;
            energyBallList.Add(energyBall);

            Instantiate(appearParticle).transform.position = energyBall.transform.position;
            nowTheta += 360f / numOfEnergyBall;
        }
    }

    /// <summary>
    /// ぶつかったら一定時間ごとに跳ね返る
    /// </summary>
    /// <param name="col"></param>
    private void OnCollisionEnter2D(Collision2D col)
    {
        // The first collision flips the direction and sets the time, so the check below sees zero
        // elapsed and does not flip it back. Later hits flip the direction only if more than 0.5 s
        // has passed since the last counted one.
        if (lastHitTime == -1)
        {
            lastHitTime = Time.fixedTime;
            isGoingleft = !isGoingleft;
        }
        if (Time.fixedTime - lastHitTime > hitIngnoreTime)
        {
            isGoingleft = !isGoingleft;
            lastHitTime = Time.fixedTime;
        }
    }

    /// <summary>
    /// 包囲された場合の動作
    /// </summary>
    public override void OnSurroundedByLine()
    {
        // A surround is ignored while the boss is invincible. Otherwise 100 points are added, the
        // ball list is emptied so that the next update starts recharging, and the damage flash
        // runs.
        if (IsMuteki) { return; }
        gameMgr.AddPointToScore(scorePointOnDamage, 1);

        isDamaging = true;
        //KakomiDamageを取ってきてダメージを与えて
        TakeDamage(playerScript.KakomiDamage);
        foreach (GameObject energyBall in energyBallList)
        {
            Destroy(energyBall);
        }
        energyBallList.Clear();
        StartCoroutine(DamageReaction());
    }

    private void ExecuteAction()
    {
    }

    public override void OnHitLineWhileWriting()
    {
    }

    /// <summary>
    /// ダメージを受けた時の反応
    /// </summary>
    /// <returns></returns>
    private IEnumerator DamageReaction()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("punchhigh1", 1f);
        isStopMoving = true;
        IsMuteki = true;
        // Three blinks of red then white, 0.05 s each. Movement then resumes only if no charge is
        // running, since a charge keeps isStopMoving set.
        for (int i = 0; i < 3; i++)
        {
            GetComponent<SpriteRenderer>().color = Color.red;
            yield return new WaitForSeconds(0.05f);
            GetComponent<SpriteRenderer>().color = Color.white;
            yield return new WaitForSeconds(0.05f);
        }
        IsMuteki = false;
        isStopMoving = isCharging;
    }

    /// <summary>
    /// 弾を打つ
    /// </summary>
    private void Shot()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1", 1f);
        GameObject b = Instantiate(missle);
        b.transform.position = transform.position;
        // Fires a missile straight at the player at shotSpeed 2.
        b.GetComponent<Rigidbody2D>().velocity = GetPlayerDirection().normalized * shotSpeed;
    }

    private void Shot(Vector2 dir, GameObject bullet)
    {
        GameObject b = Instantiate(bullet);
        b.transform.position = transform.position;
        b.GetComponent<Rigidbody2D>().velocity = dir.normalized * shotSpeed;
    }

    private void ShotNormalBullet4Dirction()
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("shot1", 1f);
       
        
        // Fires normal bullets up, down, left and right (negated left is right), each at shotSpeed
        // 2.
        for (int i = 0; i < 4; i++)
        {
            Vector2 dir = Vector2.zero;
            switch (i)
            {
                case 0:
                    dir = Vector2.up;
                    break;
                case 1:
                    dir = -Vector2.up;
                    break;
                case 2:
                    dir = Vector2.left;
                    break;
                case 3:
                    dir = -Vector2.left;
                    break;
                default:
                    break;
            }
            Shot(dir, normalBullet);
        }
    }

}
