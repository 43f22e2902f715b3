/*
 * When BGMStart is called, asks AudioManager to play track "K12" at 0.9.
 */
using UnityEngine;

public class Stage1BossBGMStarter : MonoBehaviour, IBGMStarter
{
    public void BGMStart()
    {
        AudioManager.Instance.PlayBGM("K12", 0.9f);
    }
}
