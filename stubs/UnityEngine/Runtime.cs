// Stand-in for the Unity engine (not the engine itself): time, input set by the host, screen,
// application, log, random numbers and maths helpers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        internal static float unscaledTime { get; private set; }
        static float frameDeltaTime;

        internal static void Reset()
        {
            timeScale = 1f;
            time = deltaTime = fixedTime = unscaledTime = 0f;
        }

        internal static void BeginFrame()
        {
            // Every frame lasts exactly one sixtieth of a second here, unlike Unity, which
            // measures real frame time, so runs repeat exactly.
            unscaledTime += 1f / 60f;
            frameDeltaTime = deltaTime = timeScale / 60f;
            time += deltaTime;
        }

        internal static void BeginFixedStep()
        {
            fixedTime += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
        }

        internal static void EndFixedStep() => deltaTime = frameDeltaTime;
    }

    public enum KeyCode { None, E, O, P, R, S, U, Return, Escape }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); axes.Clear();
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        /// <summary>Host: a button (or a key, by its KeyCode name) goes down or up.</summary>
        public static void SetButton(string name, bool pressed)
        {
            if (pressed && held.Add(name)) down.Add(name);
            if (!pressed && held.Remove(name)) up.Add(name);
        }

        /// <summary>Host: an axis's value.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;

        public static bool anyKeyDown => down.Count > 0;
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static bool GetButtonUp(string name) => up.Contains(name);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        internal const int width = 1920, height = 1080;
    }

    public enum RuntimePlatform { LinuxPlayer, WindowsEditor, WindowsPlayer }

    public static class Application
    {
        /// <summary>
        /// The platform is always reported as LinuxPlayer here, unlike Unity, which reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            Engine.QuitRequested = true;
            Engine.Output("quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Output(message?.ToString());
        public static void LogError(object message) => Engine.Output("error: " + message);
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 1 at start and on Reset, unlike Unity, which seeds
        /// randomly, so the same calls give the same numbers every run.
        /// </summary>
        static System.Random generator = new System.Random(1);
        internal static void Reset() => generator = new System.Random(1);
        public static float value => (float)generator.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 180f / PI;
        public static float Sin(float f) => (float)Math.Sin(f);
        public static float Cos(float f) => (float)Math.Cos(f);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }
}
