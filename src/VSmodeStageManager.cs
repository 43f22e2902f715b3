/*
 * Runs one versus round. Start reads the time limit and the panic-bomb switch from
 * VSmodeDataManager, records the start time and the bombing bounds, and starts StartEffect, which
 * freezes time for 60 frames before the GUI begins the game. FixedUpdate derives TimeLeft from
 * scaled fixed time, ends the round at zero and drops bombs while panic is on. Update handles
 * pause, turns panic on when fewer than 40 seconds are left, and ends the round when only one
 * player still has HP. Both end paths share IsFinish and GetWinner and pass
 * VSmodeGUIManager.SetWinner a player number, or 0 when there is no winner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VSmodeStageManager : MonoBehaviour {

    /// <summary>
    /// World-space edges of the bombing collider, filled once in Start and used as the ranges for
    /// random bomb positions.
    /// </summary>
    private class Area{
        public float up;
        public float down;
        public float left;
        public float right;
    }
    // ゲームのタイマー
    public float TimeLeft{get;protected set;}

    // ゲーム中か終了後かを受け渡す変数
    private bool IsFinish{
        get{ return isFinish;}
        // Setting the flag also stamps clearTime, so Update can wait waitOfAfterFighting seconds
        // after the end before it accepts the button that leaves the scene.
        set{ isFinish = value;clearTime = Time.time;}
    }

    
    #region inspectorから設定する変数
    [SerializeField]
    private GameObject guiMgr;
    #endregion

    #region ゲーム開始時に設定できる変数
    // 全プレイヤー人数
    private int allPlayerNum = 2;

    // 制限時間
    private float timeLimit = 100f;

    // 激闘時間モードのon/off
    private bool isEnabledPanicTime = true;
    #endregion

    #region ゲーム中に用いる変数
    // 時間制限で勝利した際に用いる時間
    private float waitOfAfterFighting = 3f;
    // パニック状態かどうか
    private bool isInPanicTime;
    // パニック状態が開始したときの残り時間
    private float panicTimeStartTimeLeft = 40f;
    // ゲーム開始の時間
    private float stageStartTime;
    // ボムの高さ
    private float bombHight = 10f;
    // パニック時の爆弾投下間隔
    private float bombingInterval = 1.2f;
    // 一つ前に爆弾を投下した時間
    private float lastBombingTime;
    // 爆弾を投下できるエリア
    private Area bombingArea = new Area();
    // プレイヤーのオブジェクト配列
    private GameObject[] players;
    // 死んだプレイヤー数
    private int loserCounter;
    // ポーズ中かどうか
    public bool isPause;
    // 勝敗が決まっているかどうか
    private bool isFinish;
    // ゲームが終了した際に勝者のオブジェクト
    private GameObject winner;
    // ゲームが終了した時間
    private float clearTime;
    #endregion

    #region unity参照変数
    [SerializeField]
    private GameObject bombingAreaObject;
    [SerializeField]
    private GameObject bombPrefab;
    #endregion

	
	/// <summary>
	/// Overwrites the field defaults with the menu settings, so the values written in the
	/// declarations only apply if the data manager holds the same ones.
	/// </summary>
	void Start () {
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AUDIO.BGM_K32);
        // プレイヤーのオブジェクトをfindで検索
        players = GameObject.FindGameObjectsWithTag("Player");

        // DataManagerから設定情報をもとに変数を書き換え
        timeLimit = SingletonMonoBehaviour<VSmodeDataManager>.Instance.timeLimit;
        isEnabledPanicTime = SingletonMonoBehaviour<VSmodeDataManager>.Instance.isEnablePanicBomb;
        TimeLeft = timeLimit;


        // 現在時刻を記録
        stageStartTime = Time.fixedTime;

        // 爆弾投下範囲の初期化
        bombingArea.up = bombingAreaObject.GetComponent<BoxCollider2D>().bounds.max.y;
        bombingArea.down = bombingAreaObject.GetComponent<BoxCollider2D>().bounds.min.y;
        bombingArea.right = bombingAreaObject.GetComponent<BoxCollider2D>().bounds.max.x;
        bombingArea.left = bombingAreaObject.GetComponent<BoxCollider2D>().bounds.min.x;
        
        // The coroutine sets timeScale to 0 straight away, so the round clock, which reads
        // Time.fixedTime, does not advance during the intro.
        StartCoroutine(StartEffect());
    }
    /// <summary>
    /// Per-frame input and outcome checks. The order matters: leaving the result screen is checked
    /// before the finished guard, and pause is handled before the panic and death checks so that
    /// both are skipped while paused.
    /// </summary>
    private void Update(){
        // リザルト中に移行する処理
        if(IsFinish && Input.GetButton("KakomiButton") && Time.time - clearTime > waitOfAfterFighting)
            SceneManager.LoadScene("VSModeMenu");

        // リザルト中は処理を行わない
        if(IsFinish == true)
            return;

        // ポーズ処理
        if(Input.GetButtonDown("Pause") && !IsFinish){
            if(!isPause){
                isPause = true;
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pause");
                // With timeScale at 0, FixedUpdate stops and Time.fixedTime stops advancing, so
                // TimeLeft and the bomb interval resume where they were when play continues.
                Time.timeScale = 0;
            }
            else{
                isPause = false;
                Time.timeScale = 1;
            }
        }
        if(isPause)
            return;
        
        // 残り時間がPanicモード開始時間を下回った場合
        if(isEnabledPanicTime && !isInPanicTime && panicTimeStartTimeLeft > TimeLeft){
            isInPanicTime = true;
            // Restarting the bomb clock here makes the first bomb wait a full interval after panic
            // begins.
            lastBombingTime = Time.fixedTime;
        }
        // プレイヤー死亡確認
        foreach(GameObject player in players){
            if(IsFinish == true)
                break;
            // With two players, the first one found at 0 HP or less makes allPlayerNum minus
            // loserCounter equal 1 and ends the round in the same frame.
            if(player.GetComponent<Player_VS>().HP <= 0){
                loserCounter ++;
                // もし合計j人数の引く死者数が1ならば決着
                if(allPlayerNum - loserCounter == 1){
                    IsFinish = true;
                    winner = GetWinner();
                    // GetWinner returns null when no one qualifies, and the GUI is then given 0 in
                    // place of a player number.
                    if(winner != null)
                        guiMgr.GetComponent<VSmodeGUIManager>().SetWinner(winner.GetComponent<Player_VS>().GetPlayerNum());
                    else
                        guiMgr.GetComponent<VSmodeGUIManager>().SetWinner(0);
                    SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AUDIO.BGM_KGAMEOVER);
                    break;
                }
            }
        }
    }

    // ゲーム開始時に行われる演出。60フレームほどゲームを一時停止し、Readyとgoを画面に出現させ、演出終了時にゲームを再開する
    private IEnumerator StartEffect(){
        // ゲームを一時停止
        Time.timeScale = 0;
        // 待機時間をフレーム数で計算
        int flameCounter = 0;
        // Frames still pass while timeScale is 0, so this counts 60 rendered frames regardless of
        // the pause, and the game then starts with timeScale set back to 1 unless pause was
        // pressed meanwhile.
        while(flameCounter < 60){
            flameCounter ++;
            yield return null;
        }
        // 画面にReady、Goを出現させる
        guiMgr.GetComponent<VSmodeGUIManager>().StartGame();
        
        // ゲームを再開
        Time.timeScale = isPause ? 0 : 1;

        yield return null;
    }
    
    // 爆弾(隕石モデルプレハブ)を生成するメソッド
    private void InstantiateBomb(){
        // 爆弾投下するエリアから、範囲を指定してランダムに座標を指定する
        // この際エリアが大きく可変であるため、初期化ではなくupdate連続プロセスにて行う
        float x = Random.Range(bombingArea.left , bombingArea.right);
        // The position is uniform over the collider's bounding box, which can include points
        // outside a non-rectangular play area.
        float y = Random.Range(bombingArea.down ,bombingArea.up);
        // プレハブから爆弾を生成し、ランダムな座標を設定
        GameObject bombObject = Instantiate(bombPrefab);
        // The bomb is given a fixed starting height of bombHight (10) before it is placed at the
        // random x, y.
        bombObject.GetComponent<Bomb>().SetHight(bombHight);
        bombObject.transform.position = new Vector2(x , y);

        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(AUDIO.SE_FALL);
    }  
    /// <summary>
    /// Drives the round clock and the bomb timing. The gap between bombs is 1.2 × (TimeLeft / 40 +
    /// 0.1): at 40 seconds left it is 1.32 s, at 20 seconds 0.72 s, and at 0 seconds 0.12 s.
    /// </summary>
    private void FixedUpdate() {
        // タイムアップの管理
        // ゲーム中ではない場合タイマーには干渉しない
        if(IsFinish == false )
            TimeLeft = timeLimit - (Time.fixedTime - stageStartTime);

        // 制限時間が0以下の場合
        if(IsFinish == false && TimeLeft < 0){
            Debug.Log("TimeUp!!");
            // Clamping TimeLeft to 0 sends GetWinner down its HP-comparison branch instead of its
            // survivor branch.
            TimeLeft = 0;
            IsFinish = true;
            
            // Here the winner is held in a local variable, so on a time-up the winner field is not
            // assigned.
            GameObject winner = GetWinner();
            if(winner != null){
                guiMgr.GetComponent<VSmodeGUIManager>().SetWinner(winner.GetComponent<Player_VS>().GetPlayerNum());
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AUDIO.BGM_KGAMEOVER);
            }
            else{
                guiMgr.GetComponent<VSmodeGUIManager>().SetWinner(0);
                SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(AUDIO.BGM_KGAMEOVER);
            }
        }
        // panic状態時に処理
        if(isInPanicTime && IsFinish == false && Time.fixedTime - lastBombingTime > bombingInterval * (TimeLeft / panicTimeStartTimeLeft + 0.1f)){
            // 爆弾を生成する
            InstantiateBomb();
            // 爆弾を生成した時間を記録する
            lastBombingTime = Time.fixedTime;
        }
    }
    // ゲームの終了で勝者が決まっていた場合に、勝者オブジェクトを返す。
    private GameObject GetWinner(){
        // Gives a result only after the round has ended. With time left, the first player whose HP
        // is above 0 wins. Otherwise the players are ranked by HP.
        if(IsFinish == true){
            if(TimeLeft > 0){
                foreach(GameObject player in players){
                    if(player.GetComponent<Player_VS>().HP > 0){
                        return player;
                    }
                }
            }
            else{
                    // The scan starts from players[0]. With HP 30 and 20, isDraw becomes false and
                    // players[0] wins. With 25 and 25, nothing changes and the method returns
                    // null, meaning a draw.
                    GameObject t_winner = players[0];
                    int t_hp = players[0].GetComponent<Player_VS>().HP;
                    bool isDraw = true;
                if(TimeLeft <= 0){
                    foreach(GameObject player in players){
                        if(t_hp != player.GetComponent<Player_VS>().HP){
                            isDraw = false;
                        }
                        if(t_hp < player.GetComponent<Player_VS>().HP){
                            t_hp = player.GetComponent<Player_VS>().HP;
                            t_winner = player;
                        }
                    }
                    if(isDraw)
                        return null;
                    return t_winner;
                }
            }
        }
        // Also reached when every player has 0 HP or less while time remains, so that case is
        // reported as no winner.
        return null;
    }


}
