using UnityEngine;

public class Stage1Starter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        AudioManager.Instance.PlayBGM("K11",0.9f);
    }
}
