/*
 * Keeps versus-mode settings across scene loads. Duplicate instances remove their component in
 * Awake, so values set on the options screen reach the battle scene.
 */
using UnityEngine;

public class VSmodeDataManager : SingletonMonoBehaviour<VSmodeDataManager>
{
    [System.NonSerialized]
    public int allPlayerNum = 2;
    [System.NonSerialized]
    public float timeLimit = 120;
    [System.NonSerialized]
    public bool isEnablePanicBomb = true;

    private enum InputMode
    {
        joy,
        key
    }
    void Awake()
    {
        if (this != SingletonMonoBehaviour<VSmodeDataManager>.Instance)
        {
            Destroy(this);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }
    void InitData()
    {

    }
}
