using UnityEngine;
using UnityEngine.SceneManagement;

public class EndRollManager : MonoBehaviour
{
    [SerializeField]
    GameObject Texts;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!Texts.GetComponent<TextScroll>().CheckScroll() && Input.GetButtonDown("KakomiButton"))
        {
            SceneManager.LoadScene("GameClear");
        }
    }
}
