/*
 * Runs when a run is cleared. On start it asks the ranking store what place the current score
 * would take in the table for the chosen difficulty. If the rank is -1 it returns to the title;
 * otherwise it shows the score and the place and asks for a name. SaveText then stores that name
 * with the score. Score and difficulty both come from the GameDataManager singleton, so the rank
 * check and the save always use the same table path: Easy uses "Score/test1", Normal "Score/test2"
 * and Hard "Score/test3".
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameClear : MonoBehaviour
{
    public string str;
    [SerializeField]
    public InputField inputField;
    [SerializeField] private Text t_rankin;

    void Start()
    {
        // Computed once on start. The code treats -1 as "does not place", and that value skips the
        // name prompt.
        int Rank = Check_Rankin();
        int Score = SingletonMonoBehaviour<GameDataManager>.Instance.score;
        if (Rank != -1)
        {
            // The "th" text is written first and then replaced for ranks 1 to 3. For example, rank
            // 2 shows "2nd", while rank 5 keeps "5th".
            t_rankin.text = "Score  " + Score + "\n\nYou rankin " + Rank + "th !!\nPlease register name";
            if (Rank == 1)
            {
                t_rankin.text = "Score  " + Score + "\n\nYou rankin " + Rank + "st !!\nPlease register name";
            }
            else if (Rank == 2)
            {
                t_rankin.text = "Score  " + Score + "\n\nYou rankin " + Rank + "nd !!\nPlease register name";
            }
            else if (Rank == 3)
            {
                t_rankin.text = "Score  " + Score + "\n\nYou rankin " + Rank + "rd !!\nPlease register name";
            }
        }
        else
        {
            SceneManager.LoadScene("Title_Scene");
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Picks the table path from the difficulty and passes it to RankingBase.Return_Rankin. A
    /// difficulty outside the three cases leaves Rank at -1, so it is treated as not placing.
    /// </summary>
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

    /// <summary>
    /// Takes the typed name as it stands and saves it under the same path Check_Rankin used, so the
    /// entry lands in the table whose rank was just shown.
    /// </summary>
    public void SaveText()
    {
        str = inputField.text;
        Difficulity _difficulity = SingletonMonoBehaviour<GameDataManager>.Instance.difficulity;
        int Score = SingletonMonoBehaviour<GameDataManager>.Instance.score;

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

                // The score is read again here rather than cached from Start, so it is the
                // singleton's value at the moment of saving.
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

            default:
                SceneManager.LoadScene("Title_Scene");
                break;
        }
    }
}
