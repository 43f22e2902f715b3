/*
 * Plays the music and the sound effects, kept across scene loads like GameDataManager. Clips are
 * loaded by name from Resources/BGM and Resources/SE (the names are AUDIO's keys); one
 * AudioSource plays the music, looping or once, and another plays the effects over it. The BGM
 * and SE volumes are the option sliders' values and scale every later play.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : SingletonMonoBehaviour<AudioManager>
{
    /// <summary>
    /// Music clips are keyed by clip name. Each entry starts at 0 and runs for the clip's length.
    /// </summary>
    private Dictionary<string, BGMdefine> bgmDict = new Dictionary<string, BGMdefine>();
    private Dictionary<string, AudioClip> seDict = new Dictionary<string, AudioClip>();
    private AudioSource bgmSource;
    private AudioSource seSource;
    private string playingBGMName;
    /// <summary>
    /// The volume given to the current track is kept apart from the slider volume, so ChangeVolume
    /// can rescale the track while it plays.
    /// </summary>
    private float bgmTrackVolume = 1f;
    private float bgmVolume = 1f;
    private float seVolume = 1f;

    void Awake()
    {
        // A duplicate destroys only this component, so its GameObject stays in the scene.
        if (this != SingletonMonoBehaviour<AudioManager>.Instance)
        {
            Destroy(this);
            return;
        }
        // Only the kept instance survives scene loads and gets the two AudioSources: the first
        // plays music and the second plays effects.
        DontDestroyOnLoad(gameObject);
        bgmSource = gameObject.AddComponent<AudioSource>();
        seSource = gameObject.AddComponent<AudioSource>();
        foreach (AudioClip clip in Resources.LoadAll<AudioClip>("BGM"))
        {
            // If two clips share a name, the one loaded later replaces the earlier one.
            bgmDict[clip.name] = new BGMdefine(0, clip.length, clip.name) { audioClip = clip };
        }
        foreach (AudioClip clip in Resources.LoadAll<AudioClip>("SE"))
        {
            seDict[clip.name] = clip;
        }
    }

    public void PlayBGM(string name)
    {
        PlayBGM(name, 1f);
    }

    public void PlayBGM(string name, float volume)
    {
        StartBGM(name, volume, true);
    }

    public void PlayBGMOnce(string name)
    {
        StartBGM(name, 1f, false);
    }

    private void StartBGM(string name, float volume, bool loop)
    {
        // An unknown name logs an error and leaves the current music playing.
        if (!bgmDict.ContainsKey(name))
        {
            Debug.LogError("BGM " + name + " is nothing");
            return;
        }
        bgmSource.Stop();
        // The name is recorded before playing, and StopBGM does not clear it.
        playingBGMName = name;
        bgmTrackVolume = volume;
        bgmSource.clip = bgmDict[name].audioClip;
        // Playback starts at the entry's startTime, which Awake sets to 0.
        bgmSource.time = bgmDict[name].startTime;
        bgmSource.loop = loop;
        // Pitch is reset on every start, so a ChangeBGMPitch lasts only until the next track
        // starts.
        bgmSource.pitch = 1f;
        // PlayBGM(name, 0.5f) with a BGM slider of 0.8 plays at 0.4.
        bgmSource.volume = bgmTrackVolume * bgmVolume;
        bgmSource.Play();
    }

    public void StopBGM()
    {
        bgmSource.Stop();
    }

    public bool isPlayingBGM()
    {
        // This turns false once a PlayBGMOnce track ends or StopBGM is called.
        return bgmSource.isPlaying;
    }

    public string GetPlayingBGMName()
    {
        return playingBGMName;
    }

    public void ChangeBGMPitch(float pitch)
    {
        bgmSource.pitch = pitch;
    }

    public void PlaySE(string name)
    {
        PlaySE(name, 1f);
    }

    public void PlaySE(string name, float volume)
    {
        AudioClip clip = GetSEAudioClip(name);
        // An unknown name has already logged an error, and nothing plays.
        if (clip != null)
        {
            // Each shot takes the effect volume at the moment it is played. A later ChangeVolume
            // does not change shots already playing.
            seSource.PlayOneShot(clip, volume * seVolume);
        }
    }

    public AudioClip GetSEAudioClip(string name)
    {
        if (!seDict.ContainsKey(name))
        {
            Debug.LogError("SE " + name + " is nothing");
            return null;
        }
        return seDict[name];
    }

    public float GetBGMVolume()
    {
        return bgmVolume;
    }

    public float GetSEVolume()
    {
        return seVolume;
    }

    public void ChangeVolume(float bgm, float se)
    {
        bgmVolume = bgm;
        seVolume = se;
        // Only the music source is rescaled at once: a track started at 0.5, with the slider moved
        // to 0.6, plays at 0.3.
        bgmSource.volume = bgmTrackVolume * bgmVolume;
    }
}
