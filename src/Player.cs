/*
 * Drives the player character: Update reads the move axes into moveDir and runs the enclosure and
 * camera logic, while FixedUpdate advances the damage timers and turns moveDir into a Rigidbody2D
 * velocity through Move. Holding the kakomi button fixes a start corner and draws a rectangle to
 * the current position each frame, draining energy. Releasing it collects the colliders inside,
 * sorts them with FilteringTargetObjectOnKakomi and KakomiValidJudge, then notifies enemies and
 * items or, when nothing qualifies, spawns a barrier block. Taking damage sets knockback and
 * invulnerability flags that FixedUpdate clears on timers. Initialize must run before the first
 * Update, because Update relies on the camera, line renderers and clips it sets up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Player : CharcterBase
{
    /// <summary>
    /// プレイヤーの最大HP
    /// </summary>
    public int MaxPlayerHP
    {
        get { return maxHP; }
        protected set { maxHP = value; }
    }

    /// <summary>
    /// 囲みエネルギーの最大値
    /// </summary>
    public float MaxKakomiEnergy
    {
        get { return maxKakomiEnergy; }
        protected set { maxKakomiEnergy = value; }
    }
    /// <summary>
    /// Damage dealt by CheckLineTouchObjectDuringDrawing to an enemy touching the line while
    /// isMutekiMode is true.
    /// </summary>
    public int KakomiDamage
    {
        get { return kakomiDamage; }
        private set { kakomiDamage = value; }
    }
    /// <summary>
    /// When true, stageMgr is never looked up and no score is reported, so every stageMgr access
    /// below is guarded by this flag or a null check.
    /// </summary>
    protected bool isVsMode;                        // 対戦モードならtrue

    [SerializeField]
    private bool infinityEnergy;                    // 無限エネルギーモードであればtrue

    float playerMoveSpeed = 8.5f;                   // 移動速度
    float drawingMoveSpeed = 7.9f;                    // 囲み中の移動速度
    float knockBackTime = 0.1f;                         // ノックバックでプレイヤーを動かせない時間
    float mutekiTime = 1f;                              // 無敵時間
    int kakomiDamage = 10;                              // 囲い中に敵に当たったときに与えるダメージ
    float knockBackPower = 10f;                         // ノックバック時にプレイヤーに与える力
    float maxKakomiEnergy = 100f;                       // 囲みの最大エネルギー
    /// <summary>
    /// Scaled by difficulty in Initialize: Easy gives 25.2 per second, so a full 100 energy lasts
    /// about 4 seconds instead of about 2.4 on Normal.
    /// </summary>
    float kakomiEneDecreasingRatePsec = 42f;            // 囲み時の1秒ごとのエネルギーの減少量
    /// <summary>
    /// Also scaled by difficulty: 200 per second on Easy, 70 on Hard, 100 on Normal.
    /// </summary>
    float kakomiEneHealRatePsec = 100f;                 // ボタンを押していない時に徐々に回復するエネルギー量
    /// <summary>
    /// KakomiUpdate starts the alarm at or below this value, and DrawBox starts flickering the line
    /// strictly below it.
    /// </summary>
    float alarmStartEnergyLimit = 50f;                  // アラームを鳴らし始めるエネルギーの最大値(またこの値が囲み色の変化開始エネルギー)
    protected bool isActiveCameraFollow = true;               // カメラがプレイヤーを追従するかどうか。
    protected string xAxisInputName = "Horizontal";     // 横移動キーの名前
    protected string yAxisInputName = "Vertical";           // 縦移動キーの名前
    protected string kakomiButtonName = "KakomiButton"; // Jump&Enterキーの名前

    float firstCameraSize = 7.9f;                       // 開始時のカメラの表示範囲の大きさ
    float minSizeOfBarriarBlock = 0.1f;                 // 生成するBlockの最小の大きさ
    float gapBetweenPlayerAndBlock = 0.01f;             // バリアブロックとプレイヤーの間の大きさ
    /// <summary>
    /// Distance by which KakomiValidJudge pushes each corner of the enclosure outward before
    /// casting its edge lines.
    /// </summary>
    float marginSizeInKakomiJudge = 0.3f;               // 囲み判定視の判定の余白
    protected int firstHP = 100;                                // 開始時のHP

    /// <summary>
    /// Result of FilteringTargetObjectOnKakomi: valid enemies and items, plus exeption for enemies
    /// that touch the enclosure edge; otherPlayer is not filled by the filter in this class.
    /// </summary>
    public class TargetObjectList
    {
        public List<GameObject> enemies = new List<GameObject>();
        public List<GameObject> items = new List<GameObject>();
        public List<GameObject> otherPlayer = new List<GameObject>();
        public List<GameObject> exeption = new List<GameObject>();
    }

    [SerializeField]
    UnityEngine.Font damageFont;                        // ダメージテキストのフォント
    [SerializeField]
    AudioSource drawingSEsourse;                        // 囲み中に鳴らすＳＥのＡｕｄｉｏＳｏｕｒｃｅ
    [SerializeField]
    AudioSource energyAlarmSESourse;                     // ＨＰ低下中のアラーム音のＡｕｄｉｏＳｏｕｒｃｅ

    GameObject mainCamera;
    Animator animator;
    SpriteRenderer spriteRenderer;                      // プレイヤーのスプライトを扱うコンポーネント
    CircleCollider2D circleCol2D;
    StageManager stageMgr;
    GameObject damageCanvas;                            //ダメージテキスト用キャンバス
    AudioClip drawingSE;                                // 囲み音
    AudioClip energyAlarmSE;                            // HP低下中のアラーム

    LineRenderer leftSideLineRenderer;
    LineRenderer rightSideLineRenderer;
    LineRenderer upSideLineRenderer;
    LineRenderer downSideLineRenderer;

    [SerializeField]
    GameObject linePrefab;                                          // 線のプレファブ

    [SerializeField]
    GameObject blockPrefab;                             // 生成するブロックのプレファブ

    bool prevIsDrawingLine;                             // 1フレーム前において線を書いている状態ならtrue
    bool isDrawingLine;                                 // 線を書いている状態ならtrue
    bool isDamaged;                                     // ダメージを受けた直後のノックバック中ならtrue
    bool isMuteki;                                      //  無敵状態など、ダメージを受けない状態ならtrue
    bool isDead;                                        // 死亡アニメーション中ならtrue
    bool isEnergyAlarmStart;                             // HP低下中のアラームがなっているならtrue
    protected bool isTakingKnockBack;                           // ノックバック中はtrue
    bool isMutekiMode;                                  // 囲い中の無敵モードならtrue

    float kakomiEnergy;                                 // 現在の囲みエネルギー
    float startTimeOfDamage;                                    // ダメージを受けた時の時間を格納する変数
    float startTimeOfMutekiAfterDamage;                         // 無敵アニメ開始の時間を格納する変数

    protected Vector2 kakomiStartPos;                   // 囲みの開始地点
    protected Vector2 kakomiEndPos;                     // 囲みの終了地点
    int lineAnimateCounter;                             // 線のアニメーションのフレームをカウント

    /// <summary>
    /// 現在の囲みエネルギー
    /// </summary>
    public float KakomiEnergy
    {
        get { return kakomiEnergy; }
        private set
        {
            // Clamping keeps energy within 0 and the maximum for every heal, drain and cure, which
            // is what lets KakomiUpdate test for exactly zero.
            kakomiEnergy = Mathf.Clamp(value, 0, maxKakomiEnergy);
        }
    }

    /// <summary>
    /// プレイヤー固有の初期化
    /// </summary>
    protected override void Initialize()
    {
        // The main camera is resized once here; CameraUpdate later moves it.
        mainCamera = GameObject.FindWithTag("MainCamera");
        mainCamera.GetComponent<Camera>().orthographicSize = firstCameraSize;
        animator = this.GetComponent<Animator>();
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        circleCol2D = this.GetComponent<CircleCollider2D>();
        damageCanvas = GameObject.FindWithTag("DamageCanvas");

        drawingSE = SingletonMonoBehaviour<AudioManager>.Instance.GetSEAudioClip("drawing");
        energyAlarmSE = SingletonMonoBehaviour<AudioManager>.Instance.GetSEAudioClip("alart");

        // In vs mode stageMgr stays null.
        if (!isVsMode)
        {
            stageMgr = GameObject.FindWithTag("StageManager").GetComponent<StageManager>();
        }

        // Four separate line objects form the rectangle's sides; they must exist before InitLine
        // runs.
        leftSideLineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();
        rightSideLineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();
        upSideLineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();
        downSideLineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();
        InitLine();
        // Energy starts full; the difficulty switch below changes only the per-second rates, not
        // the starting values.
        HP = firstHP;
        KakomiEnergy = maxKakomiEnergy;

        switch (SingletonMonoBehaviour<GameDataManager>.Instance.difficulity)
        {
            case Difficulity.Easy:
                kakomiEneDecreasingRatePsec *= 0.6f;
                kakomiEneHealRatePsec *= 2.0f;
                break;

            case Difficulity.Normal:
                break;

            case Difficulity.Hard:
                kakomiEneHealRatePsec *= 0.7f;
                break;

            default:
                break;
        }
    }

    protected override void Update()
    {
        // ボス戦ではカメラを追従させない
        if (!isVsMode && stageMgr.StateOfGame == GameState.BossBattle)
        {
            isActiveCameraFollow = false;
        }
        // Pause, death, level clear and game over all return before input is read, so moveDir
        // keeps its last value and energy neither heals nor drains.
        if (Time.timeScale == 0 || isDead) // ポーズ画面でカメラの移動を止めるための処理
        {
            return;
        }
        if (stageMgr != null && stageMgr.StateOfGame == GameState.LevelClear)
        {
            return;
        }
        if (!isVsMode && stageMgr.StateOfGame == GameState.GameOver) // ゲームオーバー時は移動できないようにする
        {
            return;
        }

        // Only stored here; FixedUpdate applies it through Move so velocity is changed on the
        // physics step.
        moveDir = new Vector2(Input.GetAxis(xAxisInputName), Input.GetAxis(yAxisInputName));

        KakomiUpdate();

        CameraUpdate();
    }

    protected override void FixedUpdate()
    {
        // Reset every physics step, so any change to moveSpeed elsewhere lasts at most one step.
        moveSpeed = playerMoveSpeed;

        // ダメージを受けたらノックバック、すぐに動けるようになるが無敵状態
        if (isDamaged && Time.fixedTime - startTimeOfDamage > knockBackTime)
        {
            startTimeOfDamage = 0;
            isDamaged = false;
            isTakingKnockBack = false;
            animator.SetBool("OnDamage", false);
            animator.SetBool("OnMuteki", true);
            startTimeOfMutekiAfterDamage = Time.fixedTime;
        }

        // 無敵状態の終わりを定める
        if (isMuteki && !isDamaged && Time.fixedTime - startTimeOfMutekiAfterDamage > mutekiTime)
        {
            startTimeOfMutekiAfterDamage = 0;
            isMuteki = false;
            animator.SetBool("OnMuteki", false);
        }

        Move(moveDir);
    }

    /// <summary>
    /// 囲みに関する処理
    /// </summary>
    void KakomiUpdate()
    {
        // Both snapshots must be taken before anything changes, so the press, release and alarm
        // edges below compare this frame against the last.
        prevIsDrawingLine = isDrawingLine;
        var isAlarmStart = isEnergyAlarmStart;

        // 線を書いていなければ囲みエネルギーは溜まる
        if (!isDrawingLine && !Input.GetButton(kakomiButtonName))
        {
            KakomiEnergy += kakomiEneHealRatePsec * Time.deltaTime;
        }

        // ボタンを押している間は線を書く
        if (Input.GetButtonDown(kakomiButtonName))
        {
            isDrawingLine = true;
        }

        // ボタンを離したとき線を書いていない
        if (Input.GetButtonUp(kakomiButtonName))
        {
            isDrawingLine = false;
        }

        // Damage or empty energy cancels drawing even while the button is held; since the end test
        // below requires the button to be released, such a cancelled rectangle is discarded
        // without KakomiEndProcess.
        if (isDamaged || KakomiEnergy == 0)
        {
            isDrawingLine = false;
            this.drawingSEsourse.Stop();
        }

        // ＨＰが一定以下になったときアラームを鳴らし始める
        if (KakomiEnergy <= alarmStartEnergyLimit)
        {
            isEnergyAlarmStart = true;
        }
        else
        {
            isEnergyAlarmStart = false;
        }

        // 以下アラーム開始・終了処理
        if (isEnergyAlarmStart && !isAlarmStart)
        {
            energyAlarmSESourse.clip = energyAlarmSE;
            energyAlarmSESourse.loop = true;
            this.energyAlarmSESourse.Play();
        }

        if (!isEnergyAlarmStart && isAlarmStart)
        {
            this.energyAlarmSESourse.Stop();
        }

        // 左ボタンを押した瞬間囲み開始地点をプレイヤーの現在地にする
        if (!prevIsDrawingLine && isDrawingLine)
        {
            kakomiStartPos = transform.position;
            drawingSEsourse.clip = drawingSE;
            drawingSEsourse.loop = true;
            
            drawingSEsourse.Play();
        }

        // 左ボタンを押し続けているとき線を表示
        if (prevIsDrawingLine && isDrawingLine)
        {
            DrawBox(kakomiStartPos, transform.position);
            CheckLineTouchObjectDuringDrawing();

            if (!infinityEnergy)
            {
                KakomiEnergy -= kakomiEneDecreasingRatePsec * Time.deltaTime;
            }
        }

        // 囲みの終了処理
        if (prevIsDrawingLine && !isDrawingLine && !isDamaged && !Input.GetButton(kakomiButtonName))
        {
            KakomiEndProcess();
            drawingSEsourse.Stop();
        }

        // 線を書かなかったときの処理
        if (prevIsDrawingLine && !isDrawingLine )
        {
            InitLine();
        }
    }

    /// <summary>
    /// 囲んだ範囲にバリアブロックを生成する
    /// </summary>
    protected void CreateBarriarBlock()
    {
        // Inner size excludes the collider diameter and a small gap; with corners (0,0) and (3,2)
        // and a radius of 0.5, width is 3-1-0.01 = 1.99 and height 0.99, both above 0.1, so a 1.99
        // by 0.99 block is placed at (1.5,1).
        float width = Mathf.Abs(kakomiStartPos.x - kakomiEndPos.x) - circleCol2D.radius * 2 -
                        gapBetweenPlayerAndBlock;
        float height = Mathf.Abs(kakomiStartPos.y - kakomiEndPos.y) - circleCol2D.radius * 2 -
                        gapBetweenPlayerAndBlock;

        // A rectangle too thin on either axis spawns nothing and plays no sound.
        if (width > minSizeOfBarriarBlock && height > minSizeOfBarriarBlock)
        {
            GameObject bari = Instantiate(blockPrefab);
            bari.transform.position = new Vector3((kakomiStartPos.x + kakomiEndPos.x) / 2, (kakomiStartPos.y + kakomiEndPos.y) / 2, 0);
            bari.GetComponent<SpriteRenderer>().size = new Vector2(width, height);
            bari.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("brockAppear", 1f);
        }
    }

    /// <summary>
    /// 囲みが終了したときにおこなう処理
    /// </summary>
    protected virtual void KakomiEndProcess()
    {
        kakomiEndPos = transform.position;

        // The two corners are the press and release positions, in any order.
        Collider2D[] targetCols = Physics2D.OverlapAreaAll(kakomiStartPos, kakomiEndPos);
        var targetObjects = FilteringTargetObjectOnKakomi(targetCols);
        int point = 0;
        int count = 0;
        // A barrier only appears when nothing was validly enclosed and no enemy touched the edge;
        // invalid items and filtered-out layers do not prevent it.
        if (targetObjects.enemies.Count == 0 && targetObjects.items.Count == 0 && targetObjects.exeption.Count == 0)
        {
            CreateBarriarBlock();
        }
        else
        {
            foreach (GameObject enemy in targetObjects.enemies)
            {
                enemy.GetComponent<IEnemy>().OnSurroundedByLine();

                // HP is read after OnSurroundedByLine, so only enemies it brought to zero or below
                // add their score, while count includes every enclosed enemy.
                if (enemy.GetComponent<EnemyBase>().HP <= 0)
                {
                    point += enemy.GetComponent<EnemyBase>().ScorePoint;
                }

                count++;
            }

            foreach (GameObject item in targetObjects.items)
            {
                item.GetComponent<IItem>().OnSurroundedByLine();
            }

            // Score is reported only outside vs mode and only when at least one enemy was
            // enclosed, even if point is zero.
            if (!isVsMode && targetObjects.enemies.Count > 0)
            {
                stageMgr.AddPointToScore(point, count);
            }

        }
    }

    /// <summary>
    /// 誤爆判定を行ったCollider2Dから適切なものだけを取り出した。
    /// 具体的にはTargetObjectListインスタンスに登録される。
    /// </summary>
    /// <param name="targetCols">誤爆判定を行ったCollider2D</param>
    /// <returns></returns>
    protected virtual TargetObjectList FilteringTargetObjectOnKakomi(Collider2D[] targetCols)
    {
        var targetObjects = new TargetObjectList();
        foreach (Collider2D col in targetCols)
        {
            if (col.gameObject.tag == "Enemy")
            {
                // Enemies on the Air or DroppingObject layers are dropped entirely; others go to
                // enemies when validly enclosed and to exeption otherwise.
                if (col.gameObject.layer != LayerMask.NameToLayer("Air") &&
                    col.gameObject.layer != LayerMask.NameToLayer("DroppingObject") &&
                    KakomiValidJudge(col))
                {
                    targetObjects.enemies.Add(col.gameObject);
                }
                else if (col.gameObject.layer != LayerMask.NameToLayer("Air") &&
                        col.gameObject.layer != LayerMask.NameToLayer("DroppingObject"))
                {
                    targetObjects.exeption.Add(col.gameObject);
                }
            }

            if (col.gameObject.tag == "Item")
            {
                // Items crossing the edge are simply ignored rather than placed in exeption.
                if (KakomiValidJudge(col))
                {
                    targetObjects.items.Add(col.gameObject);
                }
            }
        }

        return targetObjects;
    }

    /// <summary>
    /// targetColが有効に囲まれているかレイを飛ばして判別する。
    /// </summary>
    /// <param name="targetCol">判定を行いたいCollider2Dの登録</param>
    /// <returns></returns>
    protected bool KakomiValidJudge(Collider2D targetCol)
    {
        // Each offset points away from the rectangle at the corner it is paired with below, so all
        // four corners move 0.3 outward on both axes.
        Vector2 rightDownMarginofStart = new Vector2(-marginSizeInKakomiJudge, marginSizeInKakomiJudge);
        Vector2 leftDownMarginofStart = new Vector2(marginSizeInKakomiJudge, marginSizeInKakomiJudge);
        Vector2 rightUpMarginofStart = new Vector2(-marginSizeInKakomiJudge, -marginSizeInKakomiJudge);
        Vector2 leftUpMarginofStart = new Vector2(marginSizeInKakomiJudge, -marginSizeInKakomiJudge);

        var endMarginPos = leftDownMarginofStart;
        var sideMarginPos1 = rightDownMarginofStart;
        var sideMarginPos2 = rightUpMarginofStart;
        var startMarginPos = leftUpMarginofStart;
        //始点と終点の位置関係で右下、左下、右上、左上のマージンを分岐させる。
        if (kakomiStartPos.x <= kakomiEndPos.x && kakomiStartPos.y <= kakomiEndPos.y)
        {
            endMarginPos = kakomiEndPos + leftDownMarginofStart;
            sideMarginPos1 = new Vector2(kakomiStartPos.x, kakomiEndPos.y) + rightDownMarginofStart;
            sideMarginPos2 = kakomiStartPos + rightUpMarginofStart;
            startMarginPos = new Vector2(kakomiEndPos.x, kakomiStartPos.y) + leftUpMarginofStart;
        }
        if (kakomiStartPos.x > kakomiEndPos.x && kakomiStartPos.y <= kakomiEndPos.y)
        {
            endMarginPos = new Vector2(kakomiStartPos.x, kakomiEndPos.y) + leftDownMarginofStart;
            sideMarginPos1 = kakomiEndPos + rightDownMarginofStart;
            sideMarginPos2 = new Vector2(kakomiEndPos.x, kakomiStartPos.y) + rightUpMarginofStart;
            startMarginPos = kakomiStartPos + leftUpMarginofStart;
        }
        if (kakomiStartPos.x <= kakomiEndPos.x && kakomiStartPos.y > kakomiEndPos.y)
        {
            endMarginPos = new Vector2(kakomiEndPos.x, kakomiStartPos.y) + leftDownMarginofStart;
            sideMarginPos1 = kakomiStartPos + rightDownMarginofStart;
            sideMarginPos2 = new Vector2(kakomiStartPos.x, kakomiEndPos.y) + rightUpMarginofStart;
            startMarginPos = kakomiEndPos + leftUpMarginofStart;
        }
        if (kakomiStartPos.x > kakomiEndPos.x && kakomiStartPos.y > kakomiEndPos.y)
        {
            endMarginPos = kakomiStartPos + leftDownMarginofStart;
            sideMarginPos1 = new Vector2(kakomiEndPos.x, kakomiStartPos.y) + rightDownMarginofStart;
            sideMarginPos2 = kakomiEndPos + rightUpMarginofStart;
            startMarginPos = new Vector2(kakomiStartPos.x, kakomiEndPos.y) + leftUpMarginofStart;
        }

        // These casts trace the left, right, top and bottom edges of the enlarged rectangle; with
        // corners (0,0) and (4,3) they run along x -0.3, x 4.3, y 3.3 and y -0.3.
        RaycastHit2D[] leftToRight = Physics2D.LinecastAll(sideMarginPos1, sideMarginPos2);
        RaycastHit2D[] rightToLeft = Physics2D.LinecastAll(endMarginPos, startMarginPos);
        RaycastHit2D[] rightUpToLeftUp = Physics2D.LinecastAll(endMarginPos, sideMarginPos1);
        RaycastHit2D[] rightDownToLeftDown = Physics2D.LinecastAll(sideMarginPos2, startMarginPos);

        // Any cast hitting the target means it straddles the boundary, so it counts as not
        // enclosed.
        var isExecepted = new RaycastHit2D[][] { leftToRight, rightToLeft, rightUpToLeftUp, rightDownToLeftDown }.SelectMany(x => x).Any(x => x.collider.gameObject == targetCol.gameObject);

        return !isExecepted;
    }
    private void CheckLineTouchObjectDuringDrawing()
    {
        Collider2D[] nowCols = Physics2D.OverlapAreaAll(kakomiStartPos, transform.position);
        // When exactly one collider overlaps the current rectangle, no collider is checked.
        if (nowCols.Length != 1)
        {
            foreach (Collider2D col in nowCols)
            {
                if (col.tag == "Enemy" || col.tag == "BounceBall")
                {
                    // With isMutekiMode an enemy or bouncing ball is damaged while its HP is above
                    // zero; otherwise it is only told it hit the line.
                    if (isMutekiMode)
                    {
                        if (col.GetComponent<EnemyBase>().HP > 0)
                        {
                            col.GetComponent<EnemyBase>().TakeDamage(kakomiDamage);
                        }
                    }
                    else
                    {
                        col.GetComponent<IEnemy>().OnHitLineWhileWriting();
                    }
                }
            }
        }
    }

    // 囲みの線を表示する関数
    private void DrawBox(Vector2 stPos, Vector2 endPos)
    {
        // All sides sit at z -1; the corners come straight from the two positions, so the
        // rectangle follows the player in any direction.
        Vector3[] upSide = new Vector3[] { new Vector3(stPos.x, stPos.y, -1), new Vector3(endPos.x, stPos.y, -1) };
        Vector3[] downSide = new Vector3[] { new Vector3(stPos.x, endPos.y, -1), new Vector3(endPos.x, endPos.y, -1) };
        Vector3[] leftSide = new Vector3[] { new Vector3(stPos.x, stPos.y, -1), new Vector3(stPos.x, endPos.y, -1) };
        Vector3[] rightSide = new Vector3[] { new Vector3(endPos.x, stPos.y, -1), new Vector3(endPos.x, endPos.y, -1) };

        // Same size test as CreateBarriarBlock without the gap, so red warns during the alarm that
        // releasing now would spawn no block.
        float inkakomiWidth = Mathf.Abs(stPos.x - endPos.x) - circleCol2D.radius * 2;
        float inkakomiHeight = Mathf.Abs(stPos.y - endPos.y) - circleCol2D.radius * 2;
        // 囲む領域の大きさがブロックの最小サイズ(包囲領域が取られるので少し大きい数値にしている)より
        // 小さくアラーム発動中の場合は囲み色を赤くする。
        if (isEnergyAlarmStart && (inkakomiWidth <= minSizeOfBarriarBlock || inkakomiHeight <= minSizeOfBarriarBlock))
        {
            upSideLineRenderer.material.color = Color.red * 10;
            downSideLineRenderer.material.color = Color.red * 10;
            rightSideLineRenderer.material.color = Color.red * 10;
            leftSideLineRenderer.material.color = Color.red * 10;
        }
        else
        {
            upSideLineRenderer.material.color = Color.blue * 10;
            downSideLineRenderer.material.color = Color.blue * 10;
            rightSideLineRenderer.material.color = Color.blue * 10;
            leftSideLineRenderer.material.color = Color.blue * 10;
        }

		// HPが一定以下の時に囲み色の変化表現をする。
		if (kakomiEnergy < alarmStartEnergyLimit) {
			if (lineAnimateCounter >= 0 && lineAnimateCounter < 2) {
				upSideLineRenderer.material.color = Color.black * 10;
				downSideLineRenderer.material.color = Color.black * 10;
				rightSideLineRenderer.material.color = Color.black * 10;
				leftSideLineRenderer.material.color = Color.black * 10;
			} else if (lineAnimateCounter < 4) {
				upSideLineRenderer.material.color = Color.red * 10;
				downSideLineRenderer.material.color = Color.red * 10;
				rightSideLineRenderer.material.color = Color.red * 10;
				leftSideLineRenderer.material.color = Color.red * 10;
			} else {
				lineAnimateCounter = 0;
			}

			lineAnimateCounter++;
		}

        // 囲み線を描く
        leftSideLineRenderer.SetPositions(leftSide);
        rightSideLineRenderer.SetPositions(rightSide);
        upSideLineRenderer.SetPositions(upSide);
        downSideLineRenderer.SetPositions(downSide);
    }

    /// <summary>
    /// DrawBox overwrites these colours on every drawing frame, so a colour set here lasts only
    /// until the next DrawBox call.
    /// </summary>
    public void ChangeLineColorOnce(Color c)
    {
        upSideLineRenderer.material.color = c * 10;
        downSideLineRenderer.material.color = c * 10;
        rightSideLineRenderer.material.color = c * 10;
        leftSideLineRenderer.material.color = c * 10;
    }

    private void InitLine()
    {
        // Both points are put at the origin, collapsing every side to zero length so nothing is
        // visible until DrawBox runs again.
        leftSideLineRenderer.positionCount = 2;
        rightSideLineRenderer.positionCount = 2;
        upSideLineRenderer.positionCount = 2;
        downSideLineRenderer.positionCount = 2;

        Vector3[] p = new Vector3[] { new Vector3(0, 0, 0), new Vector3(0, 0, 0)};
        leftSideLineRenderer.SetPositions(p);
        rightSideLineRenderer.SetPositions(p);
        upSideLineRenderer.SetPositions(p);
        downSideLineRenderer.SetPositions(p);
    }

    void CameraUpdate()
    {
        if (isActiveCameraFollow)
        {
            // The camera keeps its own z so the orthographic view stays in front of the scene.
            mainCamera.transform.position = new Vector3(transform.position.x, transform.position.y, mainCamera.transform.position.z);
        }
    }
    protected override void Move(Vector2 dir)
    {
        // Diagonal input such as (1,1) has magnitude about 1.41 and is normalized to about
        // (0.71,0.71), so speed never exceeds the chosen rate; smaller analog input is kept.
        if (dir.magnitude > 1)
        {
            dir = dir.normalized;
        }
        // Velocity is left alone while dead or knocked back so the knockback impulse is not
        // overwritten.
        if (!isDead && !isTakingKnockBack)
        {
            if (isDrawingLine)
                rb2D.velocity = dir * drawingMoveSpeed;
            else
                rb2D.velocity = dir * moveSpeed;
        }
    }

    /// <summary>
    /// 敵に当たったあとノックバックする
    /// </summary>
    /// <param name="col"></param>
	protected virtual void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.tag == "Enemy")
        {
            // Comparing HP before and after OnHitPlayer detects whether damage was applied, so
            // contacts while invulnerable cause no knockback.
            int prevHP = HP;
            col.gameObject.GetComponent<IEnemy>().OnHitPlayer();

            // 通常状態でダメージを受けたならノックバック
            if (prevHP > HP)
            {
                // The direction points from the enemy to the player, pushing the player away.
                TakeKnockBack((transform.position - col.transform.position), knockBackPower);
            }
        }
    }

    /// <summary>
    /// プレイヤーがダメージを受けた時の処理
    /// </summary>
    /// <param name="damage"></param>
	public void DamageReaction(int damage)
    {
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("damage", 1.0f);

        // These flags and the time are what FixedUpdate uses to end knockback and then
        // invulnerability.
        isDamaged = true;
        isTakingKnockBack = true;
        startTimeOfDamage = Time.fixedTime;
        animator.SetBool("OnDamage", true); // アニメーションを移行させる
        isMuteki = true;

        // ライフポイントがマイナスされるテキストを表示
        GameObject lifePointText = CreateLifePointText(-1 * damage, Color.red);
        Destroy(lifePointText, 1f);

    }

    /// <summary>
    /// ライフポイントに関するテキストを生成
    /// </summary>
    /// <param name="point">テキストで表示したい量</param>
    /// <param name="color">色</param>
    /// <returns></returns>
    GameObject CreateLifePointText(int point, Color color)
    {
        GameObject textObj = new GameObject();
        // Parented without keeping world position, then placed at the screen point one unit above
        // the player.
        textObj.transform.SetParent(damageCanvas.transform, false);
        textObj.transform.position = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0, 1, 0));

        Text text = textObj.AddComponent<Text>();
        text.font = damageFont;
        text.alignment = TextAnchor.MiddleCenter;
        text.fontSize = 30;
        text.color = color;
        text.text = string.Empty + point;
        // Only positive values get a plus sign; zero and negatives keep their own form.
        if (point > 0)
        {
            text.text = "+" + point;
        }
        textObj.AddComponent<Outline>();

        return textObj;
    }
    
    /// <summary>
    /// アイテムに当たった時の処理
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Item")
        {
            col.GetComponent<IItem>().OnHitPlayer();
        }
    }

    /// <summary>
    ///  Player専用ノックバック
    /// </summary>
    /// <param name="forceDir"></param>
    /// <param name="power"></param>
    public void TakeKnockBack(Vector2 forceDir, float power)
    {
        // The direction is normalized so power alone sets the impulse size.
        rb2D.AddForce(Vector3.Normalize(forceDir) * power, ForceMode2D.Impulse);
    }

    /// <summary>
    /// 体力が0以下になったら倒れる
    /// </summary>
    protected override void Dead()
    {
        Debug.Log("Player died");
        // Guarded so repeated calls run the shutdown only once; isDead also makes Update return
        // early and Move skip.
        if (!isDead)
        {
            InitLine();
            animator.SetBool("IsDead", true);
            drawingSEsourse.Stop();
            energyAlarmSESourse.Stop();
            isDead = true;
            // Releasing rotation lets the body tip over.
            rb2D.freezeRotation = false;
        }
    }

    IEnumerator StartEnergyAlarm()
    {
        // The flag is rechecked only after each half-second wait, so one more sound can play after
        // it turns false.
        while(isEnergyAlarmStart)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("alart", 1.0f);
            yield return new WaitForSeconds(0.5f);
        }
    }

    IEnumerator StartDrawingSE()
    {
        if (!isVsMode)
        {
            // Outside vs mode the loop also ends once the game is over.
            while (isDrawingLine && stageMgr.StateOfGame != GameState.GameOver)
            {
                drawingSEsourse.PlayOneShot(SingletonMonoBehaviour<AudioManager>.Instance.GetSEAudioClip("drawing"),SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume());
                yield return new WaitForSeconds(0.5f);
            }
        }
        else
        {
            while (isDrawingLine)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("drawing", 1.0f);
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    public override void TakeDamage(int damage)
    {
        // Ignored while invulnerable or after level clear, so no HP change, sound or reaction
        // occurs.
        if (isMuteki)
        {
            return;
        }
        if (stageMgr != null && stageMgr.StateOfGame == GameState.LevelClear)
        {
            return;
        }

        // This mode plays a sound and replaces any incoming damage with 9999.
        if (SingletonMonoBehaviour<GameDataManager>.Instance.owataMode)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("boom", 1.0f);
            damage = 9999;
        }
        base.TakeDamage(damage);
        // Zero or negative damage skips knockback, invulnerability and the damage text.
        if (damage > 0)
        {
            DamageReaction(damage);
        }
    }

    public override void CureLife(int curePoint)
    {
        base.CureLife(curePoint);

        // ライフポイントがプラスされるテキストを表示
        GameObject lifePointText = CreateLifePointText(curePoint, Color.green);
        Destroy(lifePointText, 1f);

    }

    public void CureEnergy(int curePoint)
    {
        // The property clamps the total, yet the text below shows the requested amount even when
        // clamping adds less.
        KakomiEnergy += curePoint;

        // ライフポイントがプラスされるテキストを表示
        GameObject lifePointText = CreateLifePointText(curePoint, Color.blue);
        Destroy(lifePointText, 1f);
    }
}
