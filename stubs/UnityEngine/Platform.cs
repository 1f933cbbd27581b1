// Stand-in for the game engine's clock, screen, cursor, log, saved preferences and audio
// (UnityEngine), with only what the game's scripts call. The clock is advanced by Engine.RunFrame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>How fast Time.time runs; 0 stops it, as the game does while paused.</summary>
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void LogWarning(object message, Object context) =>
            Console.Error.WriteLine($"Warning: {message} ({context?.GetType().Name})");
    }

    /// <summary>Kept in memory and written by Save to a file, which the next start reads.</summary>
    public static class PlayerPrefs
    {
        static string filePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "AimTraining", "PlayerPrefs.txt");
        static Dictionary<string, string> values;

        /// <summary>The stand-in's own setting: where the preferences are kept.</summary>
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(filePath)
            ? File.ReadAllLines(filePath).Where(line => line.Contains('='))
                .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1))
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) =>
            Values.TryGetValue(key, out string text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value)
                ? value : defaultValue;

        public static float GetFloat(string key, float defaultValue) =>
            Values.TryGetValue(key, out string text) && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value)
                ? value : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetFloat(string key, float value) => Values[key] = value.ToString("R", CultureInfo.InvariantCulture);

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(filePath)));
            File.WriteAllLines(filePath, Values.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public sealed class AudioListener : Behaviour
    {
    }

    /// <summary>Plays nothing: each clip it is asked to play is recorded in Engine.Sounds.</summary>
    public sealed class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public bool loop { get; set; }
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public int priority { get; set; } = 128;

        public void PlayOneShot(AudioClip clip, float volumeScale) => Engine.Sounds.Add(clip.name);

        public void Stop()
        {
        }
    }
}
