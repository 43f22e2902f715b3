// Stand-in for the Unity engine (not the engine itself): audio clips and sources. No sound is made:
// each play is printed as "sound: NAME". The clips are blank placeholders loaded by Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>A blank placeholder clip lasts one second.</summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public float time;
        [NonSerialized] float playingUntil = -1f;

        public bool isPlaying => clip != null && (loop ? playingUntil >= 0 : Time.unscaledTime < playingUntil);

        public void Play()
        {
            if (clip == null) return;
            playingUntil = Time.unscaledTime + clip.length;
            Engine.Output("sound: " + clip.name);
        }

        public void Stop() => playingUntil = -1f;

        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1f)
        {
            if (oneShot != null) Engine.Output("sound: " + oneShot.name);
        }
    }

    public static class Resources
    {
        static string Folder(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path);

        static T Make<T>(string file) where T : Object, new() => new T { name = Path.GetFileNameWithoutExtension(file) };

        public static T[] LoadAll<T>(string path) where T : Object, new() =>
            Directory.Exists(Folder(path)) ? Directory.GetFiles(Folder(path)).OrderBy(f => f).Select(Make<T>).ToArray() : new T[0];
    }
}
