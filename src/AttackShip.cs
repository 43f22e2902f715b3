/*
 * Runs a flying boss with three durability stages that alternates a vertical patrol with a bombing
 * run. EnemyUpdate drives each frame: it handles death first, then returns early while stunned or
 * bombing, and otherwise fires the pattern for the current level and calls MoveUpdate. MoveUpdate
 * bounces the ship between the top and bottom of the move area. After five seconds of normal
 * action it starts the StartBombing coroutine, which flies off to the left, spawns a BombingShip,
 * waits for it to vanish and then returns. OnTriggerEnter2D lowers the hit counter, and
 * DamageReaction flashes the sprite and clears the stun and hit-lock flags when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AttackShip : FlyingBossBase
{

    /*==================================================*/
    /* 列挙型の定義
    /*==================================================*/
    private enum EnemyActionLevel{Level1, Level2, Level3}
    /// <summary>
    /// While the type is Bombing, EnemyUpdate returns before the level switch, so no shots are
    /// fired and no level change happens during a bombing run.
    /// </summary>
    private enum AttackType{Normal, Bombing, Dead}

    /*==================================================*/
    /* enemy系の変数の宣言と定義
    /*==================================================*/
    private const string eID = "AttackShip";

    /*==================================================*/
    /* 標準ヘッダで取ることができる変数の宣言と定義
    /*==================================================*/
    private Vector3 firstPosition;

    /*==================================================*/
    /* SerializeField付き変数
    /*==================================================*/
    [SerializeField]
    private float upLimit;//移動上限
    [SerializeField]
    private float downLimit;//移動下限
    [SerializeField]
    private float leftLimit;//移動左下限
    [SerializeField]
    private float rightLimit;//移動右下限
    [SerializeField]
    private GameObject moveArea;//移動範囲を決めるCuoberオブジェクト
    [SerializeField]
    private GameObject bomb;//下方投下用の特殊弾
    [SerializeField]
    private GameObject missle;//下方に拡散する弾
    [SerializeField]
    private GameObject enemyBullet;//通常弾
    [SerializeField]
    private int normalShootInterval = 30;//弾の射撃間隔
    [SerializeField]
    private GameObject bombingShip;//爆撃するプレハブ
    [SerializeField]
    private GameObject bombAnimation;

    /*==================================================*/
    /* 関数外から宣言と定義
    /*==================================================*/
    private int missileShotInterval = 90;//弾の射撃間隔
    private Color normalColor;//通常時の色
    /// <summary>
    /// Hits left: Level2 begins at 2, Level3 at 1, and the boss dies at 0.
    /// </summary>
    private int taikyuuti = 3;//耐久値
    private float shotSpeed = 10f;//撃つときの速度
    private float missleShotSpeed = 5f;//下方に飛ばす弾の速度
    private EnemyActionLevel actionLevel;//行動レベル
    private AttackType nowAttackType;//現在の行動タイプ
    private float bombTimeLimit = 8f;//とどまる時間
    private float normalAttackTimeLength = 5f;//一定時間飛んだら爆撃する
    private SpriteRenderer sprRen;

    /*==================================================*/
    /* 関数外から宣言、関数内で定義する変数
    /*==================================================*/
    private bool isDamaging;
    private bool isMovingUpSide;
    private int shootCounter;
    private int tripleShotInterval = 90;
    private float stayXpointFromLeftLimit = 2f;
    private int shotNumInOneTime = 6;
    private bool isStopMove;
    private bool enableAddForceMode;
    private int bombingIntervalFlame = 15;//サブユニットの爆撃の間隔、15をデフォ値とする
    private float normalActionStartTime = 5f;
    private bool isDead;
    private float deadTimeLen = 3f;
    private float deadTime;
    private int triShotCount;

    /*==================================================*/
    /* 関数の実装
    /*==================================================*/
    protected override void FlyingEnemyInit()
    {
        //難易度セット
        GameDataManager.Instance.SetDifficulty(Difficulity.Hard);
        
        //ステータスセット
        HP = 5;
        ScorePoint = 1000;
        
        //行動レベルセット
        actionLevel = EnemyActionLevel.Level1;
        nowAttackType = AttackType.Normal;
        // Starts the normal-phase clock that MoveUpdate compares against, also in fixedTime.
        normalActionStartTime = Time.fixedTime;
        
        //画像処理
        sprRen = GetComponent<SpriteRenderer>();
        normalColor = sprRen.color;
        
        //移動関連の処理
        upLimit = moveArea.GetComponent<Collider2D>().bounds.max.y;
        // The serialized limits are replaced by the world bounds of the moveArea collider, so
        // moveArea must carry a Collider2D.
        downLimit = moveArea.GetComponent<Collider2D>().bounds.min.y;
        rightLimit = moveArea.GetComponent<Collider2D>().bounds.max.x;
        leftLimit = moveArea.GetComponent<Collider2D>().bounds.min.x;
        // Already scaled by moveSpeed, because the Move override sets it as velocity without
        // normalizing; starting downward matches isMovingUpSide starting false.
        moveDir = Vector2.down * moveSpeed;

        //初期位置を記録
        firstPosition = this.transform.position;

        EnemyId = eID;
       
    }

    /// <summary>
    /// Shortens both fire intervals by a fifth and speeds up missiles: 90 frames becomes 72, and
    /// speed 5 becomes 8.5.
    /// </summary>
    protected override void InitOnHard()
    {
        tripleShotInterval = (int)(tripleShotInterval * 0.8f);
        missileShotInterval = (int)(missileShotInterval * 0.8f);
        missleShotSpeed *= 1.7f;
    }

    /// <summary>
    /// Order matters: death handling first, then the base update, then the stun and bombing early
    /// returns, so a stunned or bombing boss still runs the base update but neither fires nor
    /// changes level.
    /// </summary>
    protected override void EnemyUpdate()
    {
        /////////////////////////
        //死んだとき
        if(isDead == true){

            // While dead, the shadow is kept directly below the falling ship, offset by
            // hightOfEnemy, and the battle is flagged over three seconds after OnDead, before the
            // five-second destroy.
            shadow.gameObject.transform.position
            = new Vector2
            (this.transform.position.x,
                    -hightOfEnemy + this.transform.position.y);
            if(Time.time - deadTime > deadTimeLen){
                IsEndBattle = true;
            }
            return;
        }

        // Checked before the stun and bombing returns, so those returns cannot skip the death
        // path.
        if(taikyuuti <= 0){
            OnDead();
        }

        /////////////////////////
        //Enemyの基本行動
        //影用ゲームオブジェクトのアップデートを行う
        base.EnemyUpdate();
        //行動停止中は終了
        if(isStopMove == true ){
            return;
        }
        //爆撃中は終了
        if(nowAttackType == AttackType.Bombing){
            return;
        }


        /////////////////////////
        //レベルごとのアクションを書いてくよー
        switch(actionLevel){

            case EnemyActionLevel.Level1:

                // At 2 hits left the boss freezes until DamageReaction clears isStopMove, then
                // moves up a level: the fire interval goes from 30 to 20, and moveSpeed rises by
                // 0.9 for later moveDir assignments.
                if(taikyuuti <= 2){
                    isStopMove = true;
                    enableAddForceMode = false;
                    moveDir = Vector2.zero;
                    this.StartCoroutine(DamageReaction());
                    actionLevel = EnemyActionLevel.Level2;
                    normalShootInterval -= 10;
                    moveSpeed += 0.9f;
                }
                
                // Counts EnemyUpdate calls; with an interval of 30 the volley fires on the 31st
                // call.
                shootCounter ++;
                
                if(shootCounter > normalShootInterval)
                {
                    // Fires an aimed shot from the shadow toward the player plus a seven-bullet
                    // fan of normal bullets.
                    Shot(player.transform.position - shadow.transform.position, enemyBullet);
                    Shotmany(enemyBullet, shotSpeed);
                    shootCounter = 0;
                }     
                
                break;

            case EnemyActionLevel.Level2:

                shootCounter ++;
        
                // Level2 uses the missile interval (90, or 72 on Hard) for a missile fan plus an
                // aimed bullet.
                if(shootCounter > missileShotInterval)
                {
                    Shotmany(missle, missleShotSpeed);
                    Shot(player.transform.position - shadow.transform.position, enemyBullet);
                    shootCounter = 0;
                }

                if(taikyuuti <= 1){
                    isStopMove = true;
                    enableAddForceMode = false;
                    moveDir = Vector2.zero;
                    this.StartCoroutine(DamageReaction());
                    actionLevel = EnemyActionLevel.Level3;
                    // The interval is 20 after Level1; 20 * 0.9 truncates to 18.
                    normalShootInterval = (int)(normalShootInterval * 0.9f);
                }
                
                
                break;

            case EnemyActionLevel.Level3:

            
                // Uses two independent counters: the aimed missile follows missileShotInterval and
                // the fan follows tripleShotInterval, and each resets only itself.
                shootCounter ++;
                triShotCount ++;
        
                if(shootCounter > missileShotInterval)
                {
                    Shot(player.transform.position - shadow.transform.position, missle);
                    AudioManager.Instance.PlaySE("shot1",1f);
                    shootCounter = 0;
                }

                if (triShotCount > tripleShotInterval)
                {
                    // The fan fires on Normal and on Hard; on any other difficulty it is skipped,
                    // but the counter still resets.
                    if (GameDataManager.Instance.difficulity == Difficulity.Normal)
                    {
                        Shotmany(missle, missleShotSpeed);
                        AudioManager.Instance.PlaySE("shot1",1f);
                    }
                    if (GameDataManager.Instance.difficulity == Difficulity.Hard)
                    {
                        Shotmany(missle, missleShotSpeed);
                        AudioManager.Instance.PlaySE("shot1",1f);
                    }
                    triShotCount = 0;
                }


                // Returning here skips MoveUpdate on the frame of death.
                if(taikyuuti <= 0)
                {
                    this.OnDead();
                    return;
                }

                break;
        }

        /////////////////////////
        //MoveUpdate
        MoveUpdate();
    }

    /// <summary>
    /// From the next call, EnemyUpdate takes its isDead branch. The ship drifts down and to the
    /// right, ScorePoint is added to the score, and the object is destroyed after five seconds,
    /// which also ends its coroutines.
    /// </summary>
    private void OnDead()
    {
        nowAttackType = AttackType.Dead;
        isDead = true;
        deadTime = Time.time;
        moveDir = new Vector2(1,-1);
        gameMgr.AddPointToScore(ScorePoint,1);
        
        Destroy(this.gameObject,5f);
    }

    /// <summary>
    /// Gives twelve red/white flashes of 0.1 s each (1.2 s in all), each with a boom sound and an
    /// explosion effect within 2 units of the ship, then restores the color and clears isStopMove
    /// and isDamaging. Once isDead is set, the counter keeps being reset, so the flashing goes on
    /// until the object is destroyed.
    /// </summary>
    IEnumerator DamageReaction()
    {
        for(int i = 0 ; i < 12 ; i++){
            sprRen.color = Color.red;
            AudioManager.Instance.PlaySE("boom",1f);
            Instantiate(bombAnimation).transform.position
            = this.transform.position 
            + new Vector3(Random.Range(-2f,2f),Random.Range(-2f,2f));
            yield return new WaitForSeconds(0.05f);
            sprRen.color = Color.white;
            yield return new WaitForSeconds(0.05f);
            if(isDead == true){
                i = 0;
            }    
        }
        
        sprRen.color = normalColor;
        isStopMove = false;
        isDamaging = false;
    }

    /// <summary>
    /// The bounce checks the shadow's y together with the direction flag, so the direction flips
    /// once per crossing and not on every frame spent beyond a limit.
    /// </summary>
    private void MoveUpdate()
    {
        switch(nowAttackType){

            case AttackType.Bombing:

                return;

            default:

                //最初の位置について、射撃を行い続ける
                
                if(shadow.transform.position.y > upLimit && isMovingUpSide ){
                    isMovingUpSide = false;
                    moveDir = Vector2.down * moveSpeed;
                }

                if(shadow.transform.position.y < downLimit && !isMovingUpSide){
                    isMovingUpSide = true;
                    moveDir = Vector2.up * moveSpeed;
                }

                // After 5 s of normal action it switches to Bombing; that state stops EnemyUpdate
                // from reaching MoveUpdate, so the coroutine starts only once per cycle.
                if(Time.fixedTime - normalActionStartTime > normalAttackTimeLength){
                    nowAttackType = AttackType.Bombing;
                    AudioManager.Instance.PlaySE("kidnap",1f);
                    this.StartCoroutine(StartBombing());
                }

                break;
        }//switch

    }

    /// <summary>
    /// A hit counts only if the collider is tagged Enemy and appears in the shadow's
    /// FlyingEnemyShadow candidate list; null entries are skipped. isDamaging ignores further hits
    /// until DamageReaction ends, about 1.2 s later.
    /// </summary>
    protected override void OnTriggerEnter2D(Collider2D col)
    {
        if(shadow == null){
            return;
        }
        if(col.gameObject.tag == "Enemy"){
            if(isDamaging){return;}

            foreach(var obj in shadow.GetComponent<FlyingEnemyShadow>().candidateObject){
                if(obj == null){
                    continue;
                }
                if(col.gameObject == obj){
                    taikyuuti --;
                    isDamaging = true;
                    this.StartCoroutine(DamageReaction());
                }
            }
        }
        
    }
    /// <summary>
    /// 移動を加算モードと置換モードの両方作れるように設計してある
    /// </summary>
    /// <param name="dir"></param>
    protected override void Move(Vector2 dir)
    {
        // Add-force mode accelerates by dir on each call and is used for the bombing exit;
        // otherwise dir is set directly as velocity, so moveDir must already include moveSpeed.
        if(enableAddForceMode)
        {
            rb2D.AddForce(dir);
        }
        else
        {
            rb2D.velocity = dir;
        }
    }

    /// <summary>
    /// Fires only on Hard difficulty; the bullet starts at the shadow and flies along dir at
    /// shotSpeed, whatever the length of dir.
    /// </summary>
    private void Shot(Vector2 dir,GameObject bullet)
    {
        if(GameDataManager.Instance.difficulity != Difficulity.Hard){return;}
        var bul = Instantiate(bullet);
        bul.transform.position = shadow.transform.position ;
        bul.GetComponent<Rigidbody2D>().velocity = dir.normalized * shotSpeed;
    }

    /// <summary>
    /// 弾をいっせいにいくつか発射する関数
    /// </summary>
    private void Shotmany(GameObject bullet,float speed)
    {
        // The inclusive loop gives shotNumInOneTime + 1 bullets. With 6, the angles (3+i)·30° run
        // from 90° to 270°, a fan from straight up, through left, to straight down, 30° apart.
        for( int i = 0; i <= shotNumInOneTime; i++ )
        {
            var bul = Instantiate(bullet);
            bul.transform.position = shadow.transform.position ;
            bul.GetComponent<Rigidbody2D>().velocity
                = new Vector2(Mathf.Cos((3+i)*Mathf.PI/6),
                            Mathf.Sin((3+i)*Mathf.PI/6)) * speed;
        }
    }

    //爆撃行動を起動するコルーチン
    IEnumerator StartBombing()
    {
        // The invincibility flag stays set for the whole run and is cleared at the end.
        this.IsMuteki = true;
        
        enableAddForceMode = true;
        
        //左端へ移動
        moveDir = Vector2.left * moveSpeed;
        // Accelerates left until the shadow is one sprite width past the left edge of the area; if
        // the boss dies meanwhile, the coroutine quits without restoring state.
        while(leftLimit - sprRen.bounds.size.x < shadow.transform.position.x){
            
            if(isDead == true){
                yield break;
            }

            yield return null;
        }
        
        //左端に移動後サブユニットが飛来してくる
        yield return new WaitForSeconds(0.5f);
        enableAddForceMode = false;
        moveDir = Vector2.zero;
        // Teleports, stopped, to one unit plus one sprite width right of the start position, so
        // the return leg approaches the start from the right.
        this.transform.position = firstPosition + new Vector3(1+sprRen.bounds.size.x,0);

        //1フレーム待つ
        yield return null;

        //もう一つのオブジェクトが現れる
        GameObject bombShip = Instantiate(this.bombingShip);
        // The sub-unit starts at the left limit at height 0 and drops a bomb every 16 of its
        // updates, because its counter must exceed 15.
        bombShip.transform.position 
        = new Vector3(leftLimit, 0);
        bombShip.GetComponent<BombingShip>()
            .SetBombingInterval(bombingIntervalFlame);

        // A destroyed Unity object compares equal to null, so this waits until the sub-unit
        // removes itself.
        while(bombShip != null){
            //サブユニットが消滅するのを待つ
            yield return null;
        }

        //左側に初期位置まで戻る
        moveDir = Vector2.left * moveSpeed;
        // In velocity mode the ship moves left at moveSpeed until it passes the recorded start x,
        // then resumes the upward patrol and restarts the normal-phase timer.
        while(true){
            if(this.transform.position.x < firstPosition.x){
                break;
            }

            yield return null;
        }

        moveDir = Vector2.up * moveSpeed;
        isMovingUpSide = true;

        //通常攻撃に戻してオッケー
        nowAttackType = AttackType.Normal;
        normalActionStartTime = Time.fixedTime;
        this.IsMuteki = false;


        yield break;
        
    }

    /// <summary>
    /// Drops one bomb with this ship's height and an 8 s explode time; its position is left as the
    /// prefab's.
    /// </summary>
    private void Bombing()
    {
        AudioManager.Instance.PlaySE("fall",1f);
        var obj = Instantiate(bomb);
        obj.GetComponent<Bomb>().SetHight(this.hightOfEnemy);
        obj.GetComponent<Bomb>().SetExplodeTimeLength(bombTimeLimit);
    }
}
