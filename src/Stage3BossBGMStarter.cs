/*
 * When BGMStart is called, asks AudioManager to play track "K32" at 0.9.
 */
using UnityEngine;

public class Stage3BossBGMStarter : MonoBehaviour, IBGMStarter
{
    public void BGMStart()
    {
        AudioManager.Instance.PlayBGM("K32",0.9f);
    }
}
