/*
 * Draws the versus-mode HUD by reading both players' Player_VS components and the
 * VSmodeStageManager on every frame, so nothing has to push values into it. StartGame and
 * SetWinner let other code show the start message and the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class VSmodeGUIManager : MonoBehaviour {
    [SerializeField]
    Slider player1HP;
    [SerializeField]
    Text player1HPtxt;
    [SerializeField]
    Slider player1Ene;
    [SerializeField]
    Text player1Enetxt;
    [SerializeField]
    Slider player2HP;
    [SerializeField]
    Text player2HPtxt;
    [SerializeField]
    Slider player2Ene;
    [SerializeField]
    Text player2Enetxt;
    [SerializeField]
    Text timeLeft;
    [SerializeField]
    Text pauseTxt;
    [SerializeField]
    Text winner;
    [SerializeField]
    GameObject player1;
    [SerializeField]
    GameObject player2;
    [SerializeField]
    VSmodeStageManager stgMgr;
    public Text startText;
    Player_VS player1Sc;
    Player_VS player2Sc;
    void Start()
    {
        player1Sc = player1.GetComponent<Player_VS>();
        player2Sc = player2.GetComponent<Player_VS>();
        player1HP.maxValue = player1Sc.MaxPlayerHP;
        player2HP.maxValue = player2Sc.MaxPlayerHP;
        player1Ene.maxValue = player1Sc.MaxKakomiEnergy;
        player2Ene.maxValue = player2Sc.MaxKakomiEnergy;
        timeLeft.text = "Time:" + stgMgr.TimeLeft;
        pauseTxt.text = string.Empty;
        winner.text = string.Empty;
    }

    void Update()
    {
        // Max HP is re-read each frame, so a change to a player's maximum shows up on the bar.
        player1HP.maxValue = player1Sc.MaxPlayerHP;
        player2HP.maxValue = player2Sc.MaxPlayerHP;
        // The pause text appears only when time is stopped and the stage manager reports a pause,
        // so other time stops don't display it.
        if(Time.timeScale == 0 && stgMgr.isPause)
        {
            pauseTxt.text = "-Pause-";
        }
        else
        {
            pauseTxt.text = string.Empty;
        }
        // The time is shown with two decimals, so 12.345 appears as Time:12.35.
        timeLeft.text = "Time:" + stgMgr.TimeLeft.ToString("f2");
        player1HP.value = player1Sc.HP;
        player2HP.value = player2Sc.HP;
        player1Ene.value = player1Sc.KakomiEnergy;
        player2Ene.value = player2Sc.KakomiEnergy;
        player1HPtxt.text = player1HP.value + "/" + player1HP.maxValue;
        player2HPtxt.text = player2HP.value + "/" + player2HP.maxValue;
        player1Enetxt.text = player1Ene.value + "/" + player1Ene.maxValue;
        player2Enetxt.text = player2Ene.value + "/" + player2Ene.maxValue;
    }

    public void SetWinner(int num)
    {
        // 0 means a draw; any other number is taken as the winning player.
        if(num == 0)
        {
            winner.text = "Draw!!!";
            return;
        }
        winner.text = "Player" + num + " Win!!";
    }
    public void StartGame()
    {
        startText.text = "GO!!!";
        // Only the Text component is destroyed after 2 s; its GameObject stays.
        Destroy(startText, 2.0f);
    }
}
