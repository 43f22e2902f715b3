using UnityEngine;

public class Stage2BGMStarter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlayBGM("K21",0.9f);
    }
}
