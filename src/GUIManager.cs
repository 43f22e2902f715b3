/*
 * Displays the stage HUD: other code writes the public non-serialized fields, and Update copies
 * them into the sliders and texts every frame. Start sizes the HP and energy bars from the Player
 * component's maxima. PrintGotPoint briefly shows a points popup through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class GUIManager : MonoBehaviour
{

    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text pauseText;
    [SerializeField]
    private Slider hpBar;
    [SerializeField]
    private Slider energyBar;
    [SerializeField]
    private Text comboCount;
    [SerializeField]
    private Slider comboTimeLeftGage;
    [SerializeField]
    private Text gotPointText;
    [SerializeField]
    private Text hpText;
    [SerializeField]
    private Text energyText;
    [SerializeField]
    private Text timerText;
    [NonSerialized]
    public int score;
    
    [NonSerialized]
    public int playerHP;
    [NonSerialized]
    public float playerKakomiEnergy;
    [NonSerialized]
    public float nowCombo;
    [NonSerialized]
    public float comboTimeLeftRate;
    [NonSerialized]
    public bool isPaused;
    [NonSerialized]
    public float timeLeft;
    GameObject player;
    void Start ()
    {
        player = GameObject.FindWithTag("Player");
        pauseText.text = string.Empty;
        hpBar.maxValue = player.GetComponent<Player>().MaxPlayerHP;
        energyBar.maxValue = player.GetComponent<Player>().MaxKakomiEnergy;
        comboTimeLeftGage.maxValue = 1.0f;
        gotPointText.text = string.Empty;
        // At this point the bars still hold their starting values; Update replaces these texts
        // with live values from the first frame on.
        hpText.text = hpBar.value + "/" + hpBar.maxValue;
        energyText.text = energyBar.value + "/" + energyBar.maxValue;
    }

    void Update ()
    {
        hpBar.value = playerHP;
        energyBar.value = playerKakomiEnergy;
        scoreText.text = "Score:" + score;
        comboCount.text = nowCombo + "Combo";
        comboTimeLeftGage.value = comboTimeLeftRate;
        hpText.text = hpBar.value + "/" + hpBar.maxValue;
        energyText.text = energyBar.value + "/" + energyBar.maxValue;
        // The cast truncates, so 12.7 seconds left shows as Time:12.
        timerText.text = "Time:" + (int)timeLeft;
        if (isPaused)
        {
            pauseText.text = "-Pause-";
        }
        else
        {
            pauseText.text = string.Empty;
        }
        // Combo colour is black at zero and white below StageManager.maxCombo (30). It turns
        // yellow once the combo reaches the cap where the score multiplier stops growing.
        if(nowCombo == 0)
        {
            comboCount.color = Color.black;
        }
        else if(StageManager.maxCombo > nowCombo)
        {
            comboCount.color = Color.white;
        }
        else
        {
            comboCount.color = Color.yellow;
        }
    }

    public void PrintGotPoint(int gotPoint)
    {
        StartCoroutine(_PrintGotPoint(gotPoint));
    }

    IEnumerator _PrintGotPoint(int gotPoint)
    {
        gotPointText.text = "+" + gotPoint;
        // WaitForSeconds runs on scaled time, so the popup stays visible while the game is paused
        // with timeScale 0.
        yield return new WaitForSeconds(0.9f);
        gotPointText.text = string.Empty;
    }
}
