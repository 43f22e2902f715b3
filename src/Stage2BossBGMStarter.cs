/*
 * When BGMStart is called, asks AudioManager to play track "K22" at 0.9.
 */
using UnityEngine;

public class Stage2BossBGMStarter : MonoBehaviour, IBGMStarter
{
    public void BGMStart()
    {
        AudioManager.Instance.PlayBGM("K22",0.9f);
    }
}
