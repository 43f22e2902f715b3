using UnityEngine;

public class titleBGMStarter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlayBGM("KClear",0.9f);
    }

}
