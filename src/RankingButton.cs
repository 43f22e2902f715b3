/*
 * Button handlers on the ranking screens that switch between the three ranking scenes or return to
 * the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RankingButton : MonoBehaviour
{
    public void Change_Normal ()
    {
        SceneManager.LoadScene ("RankingNormal");
    }

    public void Change_Hard ()
    {
        SceneManager.LoadScene ("RankingHard");
    }

    public void Change_Easy ()
    {
        SceneManager.LoadScene ("RankingEasy");
    }

    public void Return_Title ()
    {
        SceneManager.LoadScene ("Title_Scene");
    }
}
