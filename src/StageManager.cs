/*
 * Runs one stage as a state machine over GameState. LevelStart switches to PlayingLevel on the
 * first frame, then the timer, player HP and SetGameState drive it into GameOver or LevelClear,
 * after which a key press loads the next scene. The class owns score and combo and pushes them,
 * together with player HP, energy and time left, into GUIManager every frame. Score and checkpoint
 * progress pass through the GameDataManager singleton, which is read in Awake and Start and
 * written when the stage ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StageManager : MonoBehaviour
{

    private int score;
    //scoreOfTimeは１秒カウントダウンするスコア
    private int scoreOfTime = 100;
    private float timeLeft;
    /// <summary>
    /// This is the cap on the combo score multiplier; GUIManager also reads it to colour the combo
    /// count.
    /// </summary>
    public const int maxCombo = 30;
    private float maxComboKeepTime = 10.0f;
    private float minComboKeepTime = 3.0f;
    /// <summary>
    /// This is the combo count at which the keep time has fallen all the way from maxComboKeepTime
    /// to minComboKeepTime.
    /// </summary>
    private int firstComboNumReachMinCKT = 300;
    private float comboStartTime;
    private int nowCombo = 0;
    private float gameOverPauseTime = 1.0f;
    private float stageClearPauseTime = 3.0f;
    private float startOfGameOverTime;
    [SerializeField]
    private float timeLimit = 100.0f;
    [SerializeField]
    private float alartStartTimeLeft = 50.0f;
    public GameState StateOfGame { get; protected set; }
    private float stageStartTime;
    private float stageClearTime;
    private bool isTimerAlartStarted;
    private List<GameObject> capturedEnemy = new List<GameObject>();
    //コンボボーナス
    private int additionalComboBonus = 50;
    //コンボスコア
    private int scoreOfCombo = 100;
    //最後にわさわさするギミックの長さ
    private float clearGimmicLength = 10;

    private Player playerScript;
    private GameObject gameDataManager;
    private GUIManager guiMgr;
    [SerializeField]
    private GameObject gameOverImage;
    [SerializeField]
    private GameObject stageClearImage;
    [SerializeField]
    private string nextScenePath;
    [SerializeField]
    private Camera mainCamera;

    void Awake()
    {
        score = 0;
        // A score left in GameDataManager by an earlier stage is carried over; a stored zero
        // leaves the fresh start.
        if(SingletonMonoBehaviour<GameDataManager>.Instance.score != 0)
        {
            score = SingletonMonoBehaviour<GameDataManager>.Instance.score;
        }
        StateOfGame = GameState.LevelStart;
        playerScript = GameObject.FindWithTag("Player").GetComponent<Player>();
        gameDataManager = GameObject.FindWithTag("GameDataManager");
        guiMgr = GameObject.FindWithTag("GUIManager").GetComponent<GUIManager>();
        SingletonMonoBehaviour<GameDataManager>.Instance.SetLastStageName(SceneManager.GetActiveScene().name);
        timeLeft = timeLimit;
        // This is the timer baseline; Update always measures the remaining time from here.
        stageStartTime = Time.fixedTime;
    }

    void Start ()
    {
        // When a checkpoint was reached earlier, the player is moved to the CheckPoint whose
        // number matches; if none matches, the player keeps its scene start position.
        if (SingletonMonoBehaviour<GameDataManager>.Instance.IsThereContinuePoint())
        {
            
            Debug.Log("continuePoint!");
            var points = GameObject.FindGameObjectsWithTag("CheckPoint");
            foreach(var point in points)
            {
                var script = point.GetComponent<CheckPoint>();
                if(script == null)
                {
                    Debug.LogError(point.name + "dont have CheckPoint Component, but have checkpoint tag.");
                    continue;
                }
                if(script.CheckPointNumber == SingletonMonoBehaviour<GameDataManager>.Instance.LastCheckPointNumber)
                {
                    playerScript.gameObject.transform.position = script.transform.position;
                    break;
                }
            }
        }
    }
	
	void Update ()
    {
        guiMgr.playerHP = playerScript.HP;
        guiMgr.playerKakomiEnergy = playerScript.KakomiEnergy;
        guiMgr.score = score;
        guiMgr.nowCombo = nowCombo;
        guiMgr.timeLeft = timeLeft;
        switch (StateOfGame)
        {
            case (GameState.LevelStart):
                // Clears a zero time scale left over from a pause or another scene before play
                // begins.
                if(Time.timeScale == 0)
                {
                    Time.timeScale = 1;
                }
                StateOfGame = GameState.PlayingLevel;
                break;

            case (GameState.PlayingLevel):
            case (GameState.BossBattle):
                if (nowCombo > 0)
                {
                    // Keep time shrinks linearly with combo, as 10 - clamp(n/300) * 7 seconds.
                    // Example: combo 150 gives 10 - 0.5*7 = 6.5 s, and combo 300 or more gives 3
                    // s.
                    float keepTime = maxComboKeepTime - Mathf.Clamp((float)nowCombo / firstComboNumReachMinCKT, 0.0f, 1.0f) * (maxComboKeepTime - minComboKeepTime);
                    // The gauge runs from 1 just after a hit down to 0 when the keep time runs
                    // out; each AddPointToScore resets comboStartTime.
                    guiMgr.comboTimeLeftRate = 1 - (Time.fixedTime - comboStartTime) / keepTime;
                    if (Time.fixedTime - comboStartTime > keepTime)
                    {
                        nowCombo = 0;
                    }
                }
                // Update still runs at time scale 0, so the same button both pauses and resumes.
                if(Input.GetButtonDown("Pause") && Time.timeScale != 0)
                {
                    SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("pause", 1);
                    guiMgr.isPaused = true;
                    Time.timeScale = 0;
                }
                else if(Input.GetButtonDown("Pause") && Time.timeScale == 0)
                {
                    guiMgr.isPaused = false;
                    Time.timeScale = 1;
                }
                // Time.fixedTime follows the time scale, so the countdown freezes while the game
                // is paused.
                timeLeft = timeLimit - (Time.fixedTime - stageStartTime);
                // The flag makes the alarm coroutine start only once per stage, the first time
                // fewer than alartStartTimeLeft seconds remain.
                if(timeLeft < alartStartTimeLeft && !isTimerAlartStarted)
                {
                    isTimerAlartStarted = true;
                    StartCoroutine(StartTimerAlart());
                }
                if (timeLeft < 0 && StateOfGame != GameState.GameOver)
                {
                    SetGameState(GameState.GameOver);
                }
                if (playerScript.HP <= 0 && StateOfGame != GameState.GameOver)
                {
                    SetGameState(GameState.GameOver);
                }
                break;

            case (GameState.GameOver):
                // Input is ignored for gameOverPauseTime (1 s) after game over, so a key pressed
                // at that moment doesn't skip the screen.
                if (Time.fixedTime - startOfGameOverTime > gameOverPauseTime && Input.anyKeyDown)
                {
                    // LoadScene takes effect after this frame, so the lines below still run and
                    // GetActiveScene still names this stage.
                    SceneManager.LoadScene("GameOver");
                    var BGMTemp = SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume();
                    var SETemp = SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume();
                    // Doubling undoes the halving of SE volume done when the game entered
                    // GameOver.
                    SingletonMonoBehaviour<AudioManager>.Instance.ChangeVolume(BGMTemp, SETemp * 2);
                    //タイトルに戻った時に最初から始めたときに不味いので、リセットしておく。
                    SingletonMonoBehaviour<GameDataManager>.Instance.ResetCapturedEnemyList();
                    //最後にプレイしていたステージの名前を登録しておく。
                    SingletonMonoBehaviour<GameDataManager>.Instance.SetLastStageName(SceneManager.GetActiveScene().name);
                }
                break;

            case (GameState.LevelClear):
                if (Time.fixedTime - stageClearTime > stageClearPauseTime && Input.anyKeyDown)
                {
                    // The time scale is reset before leaving, and the continue point is cleared so
                    // the next stage starts from its beginning.
                    Time.timeScale = 1f;
                    SingletonMonoBehaviour<GameDataManager>.Instance.ResetContinuePoint();
                    SceneManager.LoadScene(nextScenePath);
                }
                break;
        }
    }

    IEnumerator StartTimerAlart()
    {
        // Remembers the current track so it can resume after the one-shot alarm. The coroutine
        // polls each frame until the alarm stops, then restarts the track at a raised pitch.
        string nowPlayingBGM = SingletonMonoBehaviour<AudioManager>.Instance.GetPlayingBGMName();
        SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGMOnce("alart2");
        while (SingletonMonoBehaviour<AudioManager>.Instance.isPlayingBGM())
        {
            yield return null;
        }
        SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM(nowPlayingBGM, 0.9f);
        SingletonMonoBehaviour<AudioManager>.Instance.ChangeBGMPitch(1.2f);
    }

    public void AddPointToScore(int point,int combo = 1)
    {
        nowCombo += combo;
        // The score gains a multi-hit bonus plus the points times the capped combo. Example: at
        // combo 4, AddPointToScore(10, 3) makes the combo 7 and adds 3*50 = 150 and 10*7 = 70, so
        // +220, which is also the popup value.
        score += ((combo > 1) ? combo * additionalComboBonus : 0); 
        score += point * ((nowCombo > maxCombo) ? maxCombo : nowCombo);
        comboStartTime = Time.fixedTime;
        // Calls with zero points still extend the combo and its timer but show no popup.
        if(point != 0)
        {
            guiMgr.PrintGotPoint(point * ((nowCombo > maxCombo) ? maxCombo : nowCombo) + ((combo > 1) ? combo * additionalComboBonus : 0));
        }
    }

    public void SetGameState(GameState gs)
    {
        // GameOver and LevelClear are final: later calls, such as a timeout after clearing, are
        // ignored.
        if(StateOfGame == GameState.GameOver || StateOfGame == GameState.LevelClear)
        {
            return;
        }
        StateOfGame = gs;

        if (StateOfGame == GameState.GameOver)
        {
            GameObject camera = GameObject.FindWithTag("MainCamera");
            GameObject GOI = Instantiate(gameOverImage);
            GOI.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, -1);
            startOfGameOverTime = Time.fixedTime;
            SingletonMonoBehaviour<GameDataManager>.Instance.SetScore(score);
            SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("KGameOver",0.9f);
            var BGMTemp = SingletonMonoBehaviour<AudioManager>.Instance.GetBGMVolume();
            var SETemp = SingletonMonoBehaviour<AudioManager>.Instance.GetSEVolume();
            // SE volume is halved for the game over screen and doubled back when the game leaves
            // it.
            SingletonMonoBehaviour<AudioManager>.Instance.ChangeVolume(BGMTemp, SETemp * 0.5f);
        }
        if(StateOfGame == GameState.LevelClear)
        {
            stageClearTime = Time.fixedTime;
            // Zeroing the combo first makes the multiplier 1 for both bonuses. Example: 42.8 s
            // left and combo 12 add 42*100 = 4200, then 12*100 = 1200. The second call passes
            // combo 0, so it adds no bonus and no further combo step.
            int comboTemp = nowCombo;
            nowCombo = 0;
            AddPointToScore((int)timeLeft * scoreOfTime);
            AddPointToScore(comboTemp * scoreOfCombo, 0);
            StartCoroutine(StartClearGimmic());
            // The score is saved after the bonuses, so the next stage's Awake picks up the final
            // score.
            SingletonMonoBehaviour<GameDataManager>.Instance.SetScore(score);
            SingletonMonoBehaviour<AudioManager>.Instance.StopBGM();
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM("KClear", 0.9f);
            GameObject camera = GameObject.FindWithTag("MainCamera");
            GameObject SCI = Instantiate(stageClearImage);
            SCI.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, -1);
        }
    }

    public void AddToCapturedEnemyList(GameObject enemy)
    {
        capturedEnemy.Add(enemy);
    }

    IEnumerator StartClearGimmic()
    {
        // Destroyed enemies show up as null and are skipped. Entries without a Rigidbody2D are
        // skipped too, and neither kind costs any wait.
        foreach(var obj in capturedEnemy)
        {
            if(obj == null)
            {
                continue;
            }
            var enerb2 = obj.GetComponent<Rigidbody2D>();
            if(enerb2 != null)
            {
                obj.SetActive(true);
                // Negative gravity makes each enemy float upward from a random point on the bottom
                // edge of the camera view, with z reset to 0 and its size doubled.
                enerb2.gravityScale = -0.5f;
                obj.transform.position = mainCamera.ViewportToWorldPoint(new Vector3(UnityEngine.Random.Range(0.0f, 1), 0.0f));
                obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);
                obj.transform.localScale = obj.transform.localScale * 2;
                // The spacing spreads the whole parade over clearGimmicLength seconds; for
                // example, 5 enemies appear 2 s apart.
                yield return new WaitForSeconds(clearGimmicLength / capturedEnemy.Count);
            }
        }
    }
}
