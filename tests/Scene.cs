using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps the scene in global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AimTraining.Tests
{
    /// <summary>The game's scene as the host example loads it, with its own preferences file.</summary>
    sealed class Scene : IDisposable
    {
        public Scene(string prefs = null)
        {
            Prefs = prefs ?? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            PlayerPrefs.FilePath = Prefs;
            Host.LoadScene();
            Engine.RunFrame();
        }

        public string Prefs { get; }
        public TrainingSettings Settings => Object.FindObjectsByType<TrainingSettings>(FindObjectsSortMode.None).Single();
        public TrainingSession Session => Object.FindObjectsByType<TrainingSession>(FindObjectsSortMode.None).Single();
        public TrainingTarget[] Balls => Object.FindObjectsByType<TrainingTarget>(FindObjectsSortMode.None);
        public string[] Texts => Engine.Drawn.Select(drawn => drawn.Text).ToArray();
        public Vector2 View => Host.Angles(Camera.main.transform.forward);

        public GuiRecord Find(string text) => Engine.Drawn.First(drawn => drawn.Text == text);

        public GuiRecord First(string kind) => Engine.Drawn.First(drawn => drawn.Kind.TrimEnd('*') == kind);

        public void Click(string text) => Engine.RunFrame(click: Find(text).Rect.center);

        public void Key(KeyCode key) => Engine.RunFrame(key: key);

        public void Wait(float seconds) => Host.Run(FormattableString.Invariant($"wait {seconds}"));

        /// <summary>Focuses a field, empties it and types the text.</summary>
        public void Type(GuiRecord field, string text)
        {
            Engine.RunFrame(click: field.Rect.center);
            for (int left = field.Text.Length; left > 0; left--) Key(KeyCode.Backspace);
            foreach (char character in text) Engine.RunFrame(character: character);
        }

        public void StartRound()
        {
            Click("Start");
            Wait(3.05f);
        }

        /// <summary>Turns the view onto a point with the mouse and shoots.</summary>
        public void Shoot(Vector3 point)
        {
            Vector2 offset = Host.Offset(Camera.main, point);
            float degrees = 0.12f * Settings.MouseSensitivity;
            Engine.RunFrame(new Vector2(offset.x / degrees, -offset.y / degrees));
            Engine.RunFrame(click: new Vector2(640, 360));
        }

        public void Dispose() => Engine.Quit();
    }
}
