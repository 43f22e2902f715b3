/*
 * Runs the versus-mode options screen. Slider and toggle changes are written straight into the
 * persistent VSmodeDataManager, and the two buttons load the battle scene or the title scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class VSModeOptionManager : MonoBehaviour {

    [SerializeField]
    private Slider time;
    [SerializeField]
    Text timeLimitText;
    [SerializeField]
    Toggle panicBombToggle;
    string battleSceneName = "VSmodeTest";
    string titleSceneName = "Title_Scene";

    public void StartBattle()
    {
        SceneManager.LoadScene(battleSceneName);
    }
    public void ReturnTitle()
    {
        SceneManager.LoadScene(titleSceneName);
    }

    public void Start()
    {
        // The listeners are added before the defaults are set. The direct calls below still write
        // the defaults when the slider already sits at 3.
        time.onValueChanged.AddListener(UpdateTimeValue);
        panicBombToggle.onValueChanged.AddListener(UpdatePanicBombValue);
        time.value = 3;
        UpdatePanicBombValue(true);
        UpdateTimeValue(3);
    }

    public void UpdateTimeValue(float value)
    {
        timeLimitText.text = value + " min";
        // The slider is in minutes and the value is stored in seconds, so 3 becomes 180.
        SingletonMonoBehaviour<VSmodeDataManager>.Instance.timeLimit = value * 60;
        Debug.Log("timer:" + value + "min");
    }
    public void UpdatePanicBombValue(bool value)
    {
        Debug.Log("timer:" + value + "min");
        SingletonMonoBehaviour<VSmodeDataManager>.Instance.isEnablePanicBomb = value;
    }
}
