using UnityEngine;

public class Stage3BGMStarter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlayBGM("K31",0.9f);
    }
}
