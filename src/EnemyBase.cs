/*
 * Shared base for enemies. Awake finds the player and, outside VS mode, the StageManager.
 * Initialize runs the subclass's EnemyInit, then a difficulty hook, and rescales hitDamage. Each
 * frame, Update sets activity from the distance to the player and calls EnemyUpdate only when
 * active, unpaused and not in LevelClear, while FixedUpdate passes moveDir to Move. On death the
 * enemy is disabled, drops an item and runs a kidnap coroutine that lifts the body while a shadow
 * copy stays behind; the body is then hidden and registered with the StageManager.
 */
using UnityEngine;
using System.Collections;

public class EnemyBase : CharcterBase, IEnemy, IAirObject
{

    //敵の本体用影（独自に持っている【キャラの影とは別】）のソーティングレイヤー名
    protected const string CHARSHADOW_SORTINGLAYER_NAME = "CharShadow";

    //空中にいるゲームオブジェクトが存在するレイヤー
    protected const string AIR_LAYER_NAME = "Air";

    //VSモードの場合は StageManager が存在しないため、ゲームモードをほかのスクリプトから参照してかまわないのがこの変数
    protected bool isVSmode = false;

    //倒された時のドロップアイテム。
    [SerializeField]
    GameObject[] normalDropItem;

    //それぞれのレベルで出るかどうか
    [SerializeField]
    Difficulity appearLevel;

    //自身の状態の情報
    #region 状態のフラグ
    //カメラに映っているかどうか
    protected bool isRendered = false;
    #endregion 状態のフラグ

    //自分が攫われているかどうかのフラグ
    protected bool isKidnapped = false;

    //プレイヤーのゲームオブジェクト
    protected GameObject player;

    //ゲームをマネージするやつ
    protected StageManager gameMgr;
    /// <summary>
    /// Cached in Awake from the Player object; all damage to the player goes through it.
    /// </summary>
    protected Player playerScript;

    //影のゲームオブジェクト
    protected GameObject enemyShadow;

    //アクティブになる範囲。これよりプレイヤーと近くならないと行動を始めない
    protected float activeRadius = 90;

    //獲得スコアを示す
    [SerializeField]
    protected int scorePoint = 10;

    //プレイヤーに与えるダメージ量
    protected int hitDamage = 10;

    //ノックバック力
    protected float knockBackPower = 10;

    //攫われる処理の時のスピード
    protected float kidnapSpeedPersec = 12;

    //攫われる処理の時間
    protected float kidnapTimeLength = 2;

    //攫われる時の色
    protected Color kidnapColor = new Color(5, 5, 5, 0.5f);

    //影の色
    protected Color shadowColor = new Color(0, 0, 0, .5f);

    public int ScorePoint
    {
        get { return scorePoint; }
        protected set { scorePoint = value; }
    }

    public string EnemyId { get; protected set; }
    public bool IsMuteki { get; protected set; }

    #region 初期化
    //継承先のAwakeの直前、そして独自処理初期化の直前に呼び出される処理を書く所。
    //この時点ではAwakeが全て終了していないため注意。
    protected virtual void DoBeforeAwake()
    {

    }

    protected void Awake()
    {
        //継承先用
        DoBeforeAwake();

        // Awake needs an object tagged Player that has a Player component. Outside VS mode it also
        // needs one tagged StageManager that has a StageManager component.
        player = GameObject.FindWithTag("Player");

        // isVSmode only takes effect if a subclass sets it in DoBeforeAwake. When it is true,
        // gameMgr stays null, and every gameMgr use below checks for that.
        if(isVSmode==false)
        {
            gameMgr = GameObject.FindWithTag("StageManager").GetComponent<StageManager>();
        }

        playerScript = player.GetComponent<Player>();

        EnemyAwake();
    }

    protected virtual void EnemyAwake()
    {

    }

    protected override void Initialize()
    {
        // EnemyInit runs first, so the damage it sets is scaled below. The difficulty hooks run
        // after it and can override its values.
        EnemyInit();

        switch (GameDataManager.Instance.difficulity)
        {
            case Difficulity.Easy:
                InitOnEasy();
                // Easy halves, truncates, then adds 1: 10 becomes 6, 5 becomes 3, and 1 stays 1.
                hitDamage = (int)(hitDamage * 0.5f) + 1;
                break;
            case Difficulity.Normal:
                InitOnNormal();
                break;

            case Difficulity.Hard:
                InitOnHard();
                // Hard doubles the damage: 10 becomes 20.
                hitDamage = hitDamage * 2;
                break;
        }
    }

    protected virtual void InitOnEasy()
    {

    }

    protected virtual void InitOnNormal()
    {

    }

    protected virtual void InitOnHard()
    {

    }

    /// <summary>
    /// 「敵ごと」に初期化処理を行う関数
    /// </summary>
    protected virtual void EnemyInit()
    {

    }
    #endregion 初期化

    #region Update関数内の処理

    /// <summary>
    /// Sealed so every enemy passes through the same gate; per-enemy logic belongs in EnemyUpdate.
    /// Only negative HP stops it, so at exactly 0 the update still runs.
    /// </summary>
    protected sealed override void Update()
    {
        //死んでいる場合
        if (HP < 0) { return; }


        //player との距離で Active かどうかを決める
        if (Vector3.Magnitude(player.transform.position - transform.position) > activeRadius)
        {
            // Outside activeRadius both EnemyUpdate and Move stop. IsActive is refreshed even
            // during LevelClear, before the early return below.
            IsActive = false;
        }
        else
        {
            IsActive = true;
        }

        //レベルクリア/オーバーして画面遷移中だったら処理を終了する
        //ゲームモードか、ゲームステージ中の場合は、StageManager のstateOfGameを見ておく
        if (gameMgr != null && gameMgr.StateOfGame == GameState.LevelClear) { return; }

        // A Time.timeScale of 0 skips EnemyUpdate, while activity keeps being tracked.
        if (IsActive == true && Time.timeScale != 0)
        {
            EnemyUpdate();
        }
    }

    protected override void FixedUpdate()
    {
        if (gameMgr != null && gameMgr.StateOfGame == GameState.LevelClear) { return; }

        //Active かどうかの時だけ動く
        if (IsActive == false)
            return;

        // moveDir is not cleared here, so a value set once keeps being applied each physics step
        // until an update changes it.
        Move(moveDir);
    }

    /// <summary>
    /// 「敵ごとの」Update処理
    /// </summary>
    protected virtual void EnemyUpdate()
    {


    }
    #endregion 

    /// <summary>
    /// プレイヤー側から呼ばれる、敵がヒットした際の処理
    /// </summary>
    public virtual void OnHitPlayer()
    {
        playerScript.TakeDamage(hitDamage);
    }


    /// <summary>
    /// プレイヤーからの描画線で取り囲まれた時に呼ばれる
    /// </summary>
    public virtual void OnSurroundedByLine()
    {
        //無敵じゃない場合はダメージを与える
        if (IsMuteki == false)
        {
            // The damage amount comes from the player's KakomiDamage.
            TakeDamage(playerScript.KakomiDamage);
        }
        
    }

    //プレイヤーが自分に重なっている線を描いている場合の処理
    //継承してない敵には、プレイヤーが線を重ねても何も起こらない
    public virtual void OnHitLineWhileWriting()
    {

    }

    //死んだ時処理を行う
    protected override void Dead()
    {
        //当たり判定しないようにする
        IsActive = false;
        // The body is made non-kinematic so the coroutine's velocity resets act on it. Its
        // collider becomes a trigger, so it stops colliding physically while it rises.
        rb2D.isKinematic = false;
        DeadAction();
        DropItem();
        GetComponent<Collider2D>().isTrigger = true;
        // isKidnapped is set before the coroutine starts, so subclass updates that check it stop
        // at once.
        isKidnapped = true;
        StartCoroutine("KidnappedAction");
    }



    #region Dead時に呼ばれる関数
    //Deadした時の処理を記述する場所
    protected virtual void DeadAction()
    {

    }

    /// <summary>
    /// アイテムをドロップする処理
    /// </summary>
    protected void DropItem()
    {
        // An empty array drops nothing.
        if (normalDropItem.Length <= 0)
        {
            return;
        }

        // A null entry means no drop, and Easy gets a second roll. With 4 slots of which 2 are
        // null, the drop chance is 50 percent, or 75 percent on Easy.
        int selectNum = UnityEngine.Random.Range(0, normalDropItem.Length);


        if (normalDropItem[selectNum] != null)
        {
            GameObject flower = Instantiate(normalDropItem[selectNum]);
            flower.transform.position = transform.position;
        }
        else if (GameDataManager.Instance.difficulity == Difficulity.Easy)
        {
            selectNum = UnityEngine.Random.Range(0, normalDropItem.Length);
            if (normalDropItem[selectNum] != null)
            {
                GameObject flower = Instantiate(normalDropItem[selectNum]);
                flower.transform.position = transform.position;
            }
        }
    }

    #region Dead時の攫われる演出

    /// <summary>
    /// Dead状態から、攫われた状態になる時の処理
    /// 描画線で取り囲まれた時と、HPが0になった時に呼ばれる
    /// </summary>
    protected virtual IEnumerator KidnappedAction()
    {
        SpriteRenderer spr = GetComponent<SpriteRenderer>();

        //重力を切って、浮遊しているかのように見せる
        rb2D.gravityScale = 0;

        //Shadow のゲームオブジェクトを作る。Shadow 自体は、継承したくないので、Destroyする。
        enemyShadow = Instantiate(gameObject);
        enemyShadow.name = "ShadowOf" + this.gameObject.name;
        enemyShadow.transform.position = transform.position;
        enemyShadow.layer = LayerMask.NameToLayer(AIR_LAYER_NAME);
        // GetComponent<EnemyBase> also finds subclass components, so the copy loses this enemy's
        // behaviour and gets KidnapedEnemyShadow in its place.
        Destroy(enemyShadow.GetComponent<EnemyBase>());

        //敵のShadow独自の処理コンポーネントを追加する
        enemyShadow.AddComponent<KidnapedEnemyShadow>().SetBodyObject(gameObject);

        //影のスプライトを設定する
        SpriteRenderer shadowRenderer = enemyShadow.GetComponent<SpriteRenderer>();
        shadowRenderer.sprite = spr.sprite;
        shadowRenderer.flipX = spr.flipX;
        shadowRenderer.flipY = spr.flipY;
        // Animation state is copied only when an Animator exists; the base CopyAnimationState does
        // nothing.
        if (GetComponent<Animator>() != null)
        {
            CopyAnimationState(enemyShadow.GetComponent<Animator>());
        }
        shadowRenderer.color = shadowColor;

        //影のほうのコライダーをトリガーにする
        enemyShadow.GetComponent<Collider2D>().isTrigger = true;

        //影側にタグを付けて、本体の描画線とぶつかった時に、本体の描画線とごっちゃにならないようにする
        enemyShadow.tag = "Shadow";

        //影の描画レイヤーを設定
        enemyShadow.GetComponent<SpriteRenderer>().sortingLayerName = CHARSHADOW_SORTINGLAYER_NAME;

        //空を飛んでいるキャラクタと同じ描画レイヤーにする
        spr.sortingLayerName = "FlyingEnemy";
        spr.material.color = kidnapColor;

        //本体を空中のレイヤーに移す
        gameObject.layer = LayerMask.NameToLayer(AIR_LAYER_NAME);

        //攫われる効果音
        AudioManager.Instance.PlaySE("kidnap");

        //上昇し始める時の時間（開始時刻）
        float startTime = Time.fixedTime;
        // The starting position fixes the shadow's height for the whole lift.
        Vector3 enemyPos = transform.position;

        //物理停止処理
        rb2D.velocity = Vector2.zero;
        // Timing uses Time.fixedTime, but the loop steps once per frame with Time.deltaTime. The
        // body rises kidnapSpeedPersec per second, about 12 x 2 = 24 units with the defaults.
        while ((Time.fixedTime - startTime) < kidnapTimeLength)
        {
            //物理停止処理
            rb2D.velocity = Vector2.zero;

            //影を元の場所に置いておく
            enemyShadow.transform.position = enemyPos;

            //上に上昇する処理
            transform.position = transform.position + new Vector3(0, kidnapSpeedPersec * Time.deltaTime);

            //影と残してと攫われるキャラクタを切り離す
            enemyShadow.transform.position = new Vector3(transform.position.x, enemyShadow.transform.position.y);

            //攫われる演出時にうろうろしない用の処理
            moveDir = Vector2.zero;

            //影だけ小さくする演出
            float rateOfKidnap = 1 - ((Time.fixedTime - startTime) / kidnapTimeLength);
            // The shadow's scale falls linearly from 1 to 0 over the lift; halfway through, at 1
            // s, it is 0.5.
            shadowRenderer.transform.localScale = new Vector3(rateOfKidnap, rateOfKidnap);


            yield return null;
        }




        //リザルトの敵図鑑に登録する
        ResistResultEnemyList();

        // Subclass hook, called after the body has been hidden and registered.
        OnEndKidnap();
    }


    /// <summary>
    /// Hook for subclasses to copy their current animation onto the shadow's Animator.
    /// </summary>
    protected virtual void CopyAnimationState(Animator targetAnimator)
    {

    }


    #endregion Dead時の攫われる演出


    /// <summary>
    /// リザルトの敵図鑑に載せて、破棄する処理
    /// </summary>
    protected void ResistResultEnemyList()
    {
        //敵の上に乗ってる影を破棄する
        Destroy(GetShadow());
        //敵の攫われるアニメーションで使われていたレイヤーを戻しておく
        GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";


        //gameMgrがnullの場合は、ステージモードではないため、ステージモードの図鑑処理を書かない
        if (gameMgr != null)
        {
            // Registration and reparenting happen only in stage mode. In either mode the object is
            // then deactivated rather than destroyed, so the captured list keeps a live reference.
            gameMgr.AddToCapturedEnemyList(gameObject);

            //AddToCapturedEnemyList関数でgameMgrのCapturedEnemiesListに自身のゲームオブジェクトを格納してから、その親を変更する処理
            transform.SetParent(gameMgr.transform);
        }

        //見えないようにする
        gameObject.SetActive(false);
    }


    #endregion

    #region イベント系
    /// <summary>
    /// カメラに写った時
    /// </summary>
    void OnWillRenderObject()
    {
        // Only the camera tagged MainCamera sets the flag. OnBecameInvisible clears it once no
        // camera sees the renderer.
        if (Camera.current.tag == "MainCamera")
        {
            isRendered = true;
        }
    }

    /// <summary>
    /// 攫われて演出が終わった瞬間
    /// </summary>
    protected virtual void OnEndKidnap()
    {
    }

    /// <summary>
    /// カメラに写っていないとき
    /// </summary>
    void OnBecameInvisible()
    {
        isRendered = false;
    }
    #endregion

    #region プロパティ

    /// <summary>
    /// アクティブにするか非アクティブにするか決める
    /// 敵の演出処理用
    /// </summary>
    /// <param name="state"></param>
    public void SetActiveState(bool state)
    {
        // Update recomputes IsActive from distance every frame, so this value lasts only until
        // then.
        IsActive = state;
    }

    /// <summary>
    /// 攫われている際の影を見つけるために必要な関数
    /// </summary>
    /// <returns></returns>
    public virtual GameObject GetShadow()
    {
        // FlyingEnemyBase overrides this to return its flying shadow instead of the kidnap shadow.
        return enemyShadow;
    }

    /// <summary>
    /// プレイヤーへの方向を返す関数
    /// </summary>
    /// <returns>プレイヤーへのベクトル</returns>
    protected Vector2 GetPlayerDirection()
    {
        // The z difference is dropped when the result is converted to Vector2.
        return player.transform.position - transform.position;
    }
    #endregion


}
