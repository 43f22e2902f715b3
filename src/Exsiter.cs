using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Exsiter : SingletonMonoBehaviour<Exsiter>
{
    // Start is called before the first frame update
    void Start()
    {
        if(this != Exsiter.Instance)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("Title_Scene");
            GameDataManager.Instance.SetScore(0);
            GameDataManager.Instance.ResetCapturedEnemyList();
        }
    }
}
