/*
 * Holds one BGM track's file name, start time and loop time. audioClip is left out of
 * serialization and starts unset.
 */
using UnityEngine;

[System.Serializable]
public class BGMdefine
{
    public float startTime;
    public float loopTime;
    public string fileName;
    [System.NonSerialized]
    public AudioClip audioClip;

    public BGMdefine(float st, float loop, string filename)
    {
        startTime = st;
        loopTime = loop;
        fileName = filename;
    }
}
