/*
 * Drives the game-over screen, which first offers Continue and Title and keeps the name-entry
 * widgets hidden. Widgets are shown and hidden by name through OptionManager2. Continue reloads
 * the stored continue stage with half the score. Title checks the rank for the current difficulty.
 * If the score places, the screen switches to name entry, and the Return key then goes to SaveText
 * through Update. If it does not place, the game goes to the title and the game data is reset.
 * OnGUI draws the current score on every GUI pass.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    public string str;
    [SerializeField]
    public InputField inputField;
    [SerializeField] private Text t_rankin;

    [SerializeField] private Button B_continue;
    [SerializeField] private GUIStyle customGUI;
    /// <summary>
    /// Set only by G_Title. It gates the Return key, so Return submits a name only after the title
    /// path was chosen and never while the Continue and Title buttons are showing.
    /// </summary>
    private bool isSelectTitle;
    // Use this for initialization
    void Start()
    {
        OptionManager2.Active_Change("Register", false);
        OptionManager2.Active_Change("InputField", false);
        OptionManager2.Active_Change("rankin", false);
        OptionManager2.Active_Change("Continue", true);
        OptionManager2.Active_Change("Title", true);

        // Gives the continue button initial focus, so keyboard navigation starts on it.
        B_continue.Select();
    }

    // Update is called once per frame
    void Update()
    {
        if (isSelectTitle)
        {
            if (Input.GetKeyDown(KeyCode.Return))
            {
                SaveText();
            }
        }
    }

    public void Continue()
    {
        Debug.Log("Continue");
        int score = SingletonMonoBehaviour<GameDataManager>.Instance.score;
        string loadStageName = SingletonMonoBehaviour<GameDataManager>.Instance.ContinueStageName;
        // With no continue stage stored, the run restarts from "Stage1".
        if (loadStageName == null)
        {
            loadStageName = "Stage1";
        }
        SceneManager.LoadScene(loadStageName);
        // The halved score is truncated to an int. For example, 1001 becomes 500.5, which is
        // stored as 500.
        SingletonMonoBehaviour<GameDataManager>.Instance.SetScore((int)(score * 0.5));
    }

    public void G_Title()
    {
        // Set before the rank check, so Return is live as soon as the name field appears.
        isSelectTitle = true;
        OptionManager2.Active_Change("Continue", false);
        OptionManager2.Active_Change("Title", false);
        int Rank = Check_Rankin();
        if (Rank != -1)
        {
            OptionManager2.Active_Change("Register", true);
            OptionManager2.Active_Change("InputField", true);
            // Focuses the input field so typing goes straight into the name.
            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            OptionManager2.Active_Change("rankin", true);
            // The suffix is chosen the same way as on the clear screen: 1st, 2nd, 3rd, otherwise
            // "th".
            t_rankin.text = "You rankin " + Rank + "th !!\nPlease register name";
            if (Rank == 1)
            {
                t_rankin.text = "You rankin " + Rank + "st !!\nPlease register name";
            }
            else if (Rank == 2)
            {
                t_rankin.text = "You rankin " + Rank + "nd !!\nPlease register name";
            }
            else if (Rank == 3)
            {
                t_rankin.text = "You rankin " + Rank + "rd !!\nPlease register name";
            }
        }
        else
        {
            SceneManager.LoadScene("Title_Scene");
            // Clears the game data as the title is requested, so the next run starts fresh.
            SingletonMonoBehaviour<GameDataManager>.Instance.InitGameData();
        }
    }

    public int Check_Rankin()
    {
        Difficulity _difficulity = SingletonMonoBehaviour<GameDataManager>.Instance.difficulity;
        int Score = SingletonMonoBehaviour<GameDataManager>.Instance.score;
        int Rank = -1;
        switch (_difficulity)
        {
            case Difficulity.Easy:
                string RankingPath = "Score/test1";
                Rank = RankingBase.Return_Rankin(RankingPath, Score);
                break;
            case Difficulity.Normal:
                RankingPath = "Score/test2";
                Rank = RankingBase.Return_Rankin(RankingPath, Score);
                break;
            case Difficulity.Hard:
                RankingPath = "Score/test3";
                Rank = RankingBase.Return_Rankin(RankingPath, Score);
                break;
        }

        return Rank;
    }

    public void SaveText()
    {
        str = inputField.text;
        // An empty name is rejected. The "damage" sound plays and focus returns to the field;
        // nothing is saved and the scene stays.
        if (str.Length == 0)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE("damage");
            EventSystem.current.SetSelectedGameObject(inputField.gameObject);
            return;
        }
        Difficulity _difficulity = SingletonMonoBehaviour<GameDataManager>.Instance.difficulity;
        int Score = SingletonMonoBehaviour<GameDataManager>.Instance.score;

        // Uses the same per-difficulty path as Check_Rankin, then opens the ranking scene for that
        // difficulty.
        switch (_difficulity)
        {
            case Difficulity.Easy:

                string RankingPath;
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    RankingPath = "Score/test1";
                }
                else
                {
                    RankingPath = "Score/test1";
                }
                RankingBase.SaveRanking(Score, str, RankingPath);
                SceneManager.LoadScene("RankingEasy");
                break;

            case Difficulity.Normal:
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    RankingPath = "Score/test2";
                }
                else
                {
                    RankingPath = "Score/test2";
                }
                RankingBase.SaveRanking(Score, str, RankingPath);
                SceneManager.LoadScene("RankingNormal");
                break;

            case Difficulity.Hard:
                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                    RankingPath = "Score/test3";
                }
                else
                {
                    RankingPath = "Score/test3";
                }
                RankingBase.SaveRanking(Score, str, RankingPath);
                SceneManager.LoadScene("RankingHard");
                break;
        }

    }

    /// <summary>
    /// Unity can call OnGUI several times a frame. Each pass lays out the live score with
    /// customGUI.
    /// </summary>
    public void OnGUI()
    {
        int score = SingletonMonoBehaviour<GameDataManager>.Instance.score;
        string text = "Score  " + score;

        GUILayout.Label(text, customGUI);
    }
}
