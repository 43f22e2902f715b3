/*
 * Holds data that must outlive scene loads: score, difficulty, the stage and checkpoint to
 * continue from, and the next scene name. The first instance marks its GameObject
 * DontDestroyOnLoad, and any later copy removes its own component in Awake. Stages write score and
 * checkpoint progress here and read them back when they load.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameDataManager : SingletonMonoBehaviour<GameDataManager>
{

    public int score { get; protected set; }
    public Difficulity difficulity { get; protected set; }
    public string ContinueStageName { get; protected set; }
    public int LastCheckPointNumber { get; protected set; }
    public string NextSceneName { get; protected set; }
    [SerializeField]
    private bool SetScore_Debug;
    private List<string> capturedEnemies = new List<string>();
    [SerializeField]
    private int debug_Score = 1000;
    public bool owataMode;
    void Awake ()
    {
        // Only the instance returned by Instance survives; Destroy(this) removes just the
        // component, not its GameObject.
        if (this != SingletonMonoBehaviour<GameDataManager>.Instance)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);
        difficulity = Difficulity.Normal;
        score = 0;
        // This inspector debug switch applies debug_Score once and then clears itself, both here
        // at startup and in Update while the game runs.
        if (SetScore_Debug)
        {
            SetScore_Debug = false;
            SetScore(debug_Score);
        }
        // -1 means no checkpoint; IsThereContinuePoint tests for values of 0 and above.
        LastCheckPointNumber = -1;
    }

    public void SetScore(int sc)
    {
        score = sc;
    }
    public void SetDifficulty(Difficulity dif)
    {
        difficulity = dif;
    }
    public void SetLastStageName(string name)
    {
        ContinueStageName = name;
    }
    public void SetLastContinuePointNumber(int number)
    {
        // Numbers only ever increase, so touching an earlier checkpoint again does not move the
        // continue point back; for example, 2 then 1 keeps 2.
        if (LastCheckPointNumber < number)
        {
            Debug.Log("CheckPointResistered:" + number);
            LastCheckPointNumber = number;
        }
    }
    //リセットしないとタイトルに戻ったときにも引き継がれてしまう。
    public void ResetContinuePoint()
    {
        LastCheckPointNumber = -1;
    }
    public void AddCapturedEnemyList(string enemyId)
    {
        capturedEnemies.Add(enemyId);
    }
    public void ResetCapturedEnemyList()
    {
        capturedEnemies.Clear();
    }
    void Update()
    {
        if (SetScore_Debug)
        {
            SetScore_Debug = false;
            SetScore(debug_Score);
        }
    }
    public bool IsThereContinuePoint()
    {
        return LastCheckPointNumber >= 0;
    }
    public void InitGameData()
    {
        NextSceneName = null;
        ResetContinuePoint();
        ResetCapturedEnemyList();
        ContinueStageName = null;
        score = 0;
    }
}
