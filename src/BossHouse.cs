/*
 * Turns a MonsterHouse into a boss arena. Entering it switches the stage to boss battle, reveals
 * the hidden children and plays the appear sound. It also starts the BGM through an IBGMStarter on
 * the same object and pans the camera to a fixed point while time is stopped. Each frame it polls
 * the boss, which must carry BossBase or FlyingBossBase, and sets LevelClear once that boss
 * reports IsEndBattle.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Reuses MonsterHouse.Start to hide and collect its children. It overrides Update without calling
/// the base, so the house is not cleared away when its enemies die.
/// </summary>
public class BossHouse : MonsterHouse
{
    [SerializeField]
    private GameObject cameraFixPoint;

    [SerializeField]
    private GameObject boss;

    private GameObject mainCamera;

    private StageManager stageManager;

    private BossBase bossBase;
    private FlyingBossBase flyingBossbase;

    private float cameraMoveSpeed = 0.5f;


    protected override void Start()
    {
        base.Start();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");

        stageManager = GameObject.FindGameObjectWithTag("StageManager").GetComponent<StageManager>();

        bossBase = boss.GetComponent<BossBase>();
        // If the boss has neither component, an error is logged, and this house never sets
        // LevelClear.
        if (bossBase == null)
        {
            if (boss.GetComponent<FlyingBossBase>() != null)
            {
                flyingBossbase = boss.GetComponent<FlyingBossBase>();
            }
            else
            {
                Debug.LogError("NOO!!");
            }
        }
    }

    protected override void Update()
    {
        // The flag is checked every frame, so SetGameState is called again on every frame while
        // IsEndBattle holds, not just once.
        if (bossBase != null && bossBase.IsEndBattle)
        {
            stageManager.SetGameState(GameState.LevelClear);
        }

        if (flyingBossbase != null && flyingBossbase.IsEndBattle)
        {
            stageManager.SetGameState(GameState.LevelClear);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Entry is ignored once the game is over.
        if (col.gameObject.tag == "Player" && stageManager.StateOfGame != GameState.GameOver)
        {
            stageManager.SetGameState(GameState.BossBattle);
            //隠れていたやつを表示
            foreach (GameObject o in hiddenObj)
            {
                o.SetActive(true);
            }
            //カメラをある位置に固定
            StartCoroutine(CameraApproachPoint(cameraFixPoint.transform.position));

            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("appear");

            //BGMを始める
            GetComponent<IBGMStarter>().BGMStart();

            //もうコライダは不要
            Destroy(gameObject.GetComponent<BoxCollider2D>());
        }

    }

    /// <summary>
    /// A hook for subclasses. It starts only after the camera has settled and time has resumed; by
    /// default it just waits one frame.
    /// </summary>
    protected virtual IEnumerator AppearAction()
    {
        yield return null;
    }

    IEnumerator CameraApproachPoint(Vector3 point)
    {
        // Keeps the camera's own z, so only x and y move.
        point = new Vector3(point.x, point.y, mainCamera.transform.position.z);
        Vector3 cameraMoveDirection = point - mainCamera.transform.position;

        //カメラが位置につくまでポーズ
        Time.timeScale = 0;

        //カメラ移動
        for (int i = 0; i < 5; i++)
        {
            // Moves exactly one unit per frame for five frames, and the line after the loop snaps
            // the camera to the point. For example, from 12 units away the camera moves 5 units
            // and then jumps the last 7. The yield still resumes each frame while timeScale is 0.
            mainCamera.transform.position += Vector3.Normalize(point - mainCamera.transform.position);
            yield return null;
        }
        mainCamera.transform.position = point;

        //ポーズ解除
        Time.timeScale = 1;

        //コルーチン開始
        StartCoroutine(AppearAction());

    }
}
