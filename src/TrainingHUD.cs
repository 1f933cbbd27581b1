/*
 * Draws the immediate-mode training interface on each OnGUI pass, showing a countdown, live stats
 * with the crosshair, the settings panel, or a start, pause and results menu depending on session
 * state. A copy of the GUI skin with larger text is made once, and its fonts are switched to the
 * current language's font on every pass. Layout uses a 1280 by 720 virtual space that is scaled to
 * the screen, and the caller's skin and matrix are put back at the end. Nothing is drawn until
 * Initialize has supplied the session and settings.
 */
using UnityEngine;

namespace AimTraining
{
    public sealed class TrainingHUD : MonoBehaviour
    {
        readonly TrainingSettingsPanel settingsPanel = new TrainingSettingsPanel();
        readonly TrainingResultsPanel resultsPanel = new TrainingResultsPanel();
        TrainingSession session;
        TrainingEnvironment environment;
        TrainingSettings settings;
        CrosshairRenderer crosshair;
        /// <summary>
        /// Set by the Settings button; cleared when the panel's Draw returns true, or when a round
        /// starts running again.
        /// </summary>
        bool showingSettings;
        TrainingInterfaceFonts fonts;
        GUISkin skin;
        GUIStyle textStyle, countdownStyle;

        public void Initialize(TrainingSession training, TrainingEnvironment scenery, TrainingSettings appearance,
            TrainingInterfaceFonts interfaceFonts)
        {
            session = training;
            environment = scenery;
            settings = appearance;
            fonts = interfaceFonts;
            crosshair = new CrosshairRenderer();
        }

        void OnGUI()
        {
            if (session == null || settings == null) return;
            GUISkin previous = GUI.skin;
            // The skin is copied lazily here because GUI.skin can only be read inside OnGUI.
            // Instantiate leaves the default skin untouched, and OnDestroy destroys the copy.
            if (skin == null)
            {
                skin = Instantiate(GUI.skin);
                skin.button.fontSize = 18;
                skin.button.wordWrap = true;
                skin.toggle.fontSize = 18;
                skin.label.fontSize = 14;
                skin.textField.fontSize = 22;
                skin.textField.alignment = TextAnchor.MiddleCenter;
            }
            Font selectedFont = fonts.Get(settings.Language);
            skin.font = selectedFont;
            skin.button.font = selectedFont;
            skin.toggle.font = selectedFont;
            skin.label.font = selectedFont;
            skin.textField.font = selectedFont;
            GUI.skin = skin;
            // Created once from the skin's label style; only its font is replaced on later passes.
            if (textStyle == null) textStyle = new GUIStyle(skin.label) { fontSize = 22, alignment = TextAnchor.MiddleCenter, wordWrap = true };
            // Keep the style's pixel size; only change the font asset.
            textStyle.font = selectedFont;
            Matrix4x4 originalMatrix = GUI.matrix;
            // Scales virtual coordinates to the screen; at 1920 by 1080 both factors are 1.5, so
            // the point 640, 360 lands at the screen centre. Other aspect ratios stretch the
            // layout.
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
                new Vector3(Screen.width / 1280f, Screen.height / 720f, 1f));
            var stats = session.Stats;
            GameLanguage language = settings.Language;
            // Close the settings screen once a round is live again.
            if (session.IsRunning && !session.IsPaused && showingSettings)
            {
                showingSettings = false;
                // Settings left open into a running round are saved as the screen closes.
                settings.Save();
            }

            // The branches are checked in priority order: the countdown, then a live round, then
            // the settings screen, then the menu.
            if (session.IsCountingDown)
            {
                if (countdownStyle == null) countdownStyle = new GUIStyle(textStyle) { fontSize = 72 };
                countdownStyle.font = selectedFont;
                GUI.Box(new Rect(390, 250, 500, 230), GUIContent.none);
                GUI.Label(new Rect(410, 270, 460, 40), TrainingLocalization.Text(language, UiText.GetReady), textStyle);
                GUI.Label(new Rect(410, 325, 460, 95), TrainingLocalization.Format(language, UiText.CountdownSeconds, session.CountdownRemaining), countdownStyle);
                GUI.Label(new Rect(390, 440, 500, 35), TrainingLocalization.Text(language, UiText.CancelCountdown), textStyle);
            }
            else if (session.IsRunning && !session.IsPaused)
            {
                GUI.Box(new Rect(20, 20, 1240, 65), GUIContent.none);
                GUI.Label(new Rect(20, 25, 1240, 55), TrainingLocalization.Format(language, UiText.HudStats,
                    session.Remaining, stats.Hits, stats.Misses, stats.Accuracy,
                    stats.AverageReactionTime, stats.Score), textStyle);
                crosshair.Draw(new Vector2(640, 360), settings.CrosshairSize, settings.CrosshairColor, settings.Style);
                GUI.Label(new Rect(20, 670, 1240, 35), TrainingLocalization.Format(language, UiText.HudHints,
                    TrainingLocalization.Text(language, TrainingLocalization.Backgrounds[(int)environment.Selected]),
                    session.Spawner.ActiveTargets.Count), textStyle);
            }
            else if (showingSettings)
            {
                if (settingsPanel.Draw(settings, crosshair, textStyle, fonts, environment.Selected))
                    showingSettings = false;
            }
            else
            {
                // Once a round has happened, the box grows to hold the results panel.
                GUI.Box(session.HasStarted ? new Rect(140, 75, 1000, 570) : new Rect(350, 100, 580, 520), GUIContent.none);
                GUI.Label(new Rect(370, session.HasStarted ? 90 : 115, 540, 50),
                    TrainingLocalization.Text(language, !session.HasStarted ? UiText.ReadyTitle :
                        session.IsPaused ? UiText.PausedTitle : UiText.ResultsTitle), textStyle);
                if (session.HasStarted)
                {
                    resultsPanel.Draw(stats, textStyle, language);
                }
                else
                {
                    GUI.Label(new Rect(380, 165, 520, 135), TrainingLocalization.Format(language,
                        UiText.Instructions, settings.TrainingDuration), textStyle);
                    if (GUI.Button(new Rect(490, 335, 300, 50), TrainingLocalization.Text(language, UiText.Start)))
                        session.StartTraining();
                }

                GUI.Label(new Rect(370, session.HasStarted ? 400 : 410, 540, 35),
                    TrainingLocalization.Text(language, UiText.Background), textStyle);
                // SelectionGrid returns the clicked index in a three-column grid; a different
                // index is cast back to the enum and selected, which builds that theme on first
                // use.
                int selected = GUI.SelectionGrid(new Rect(380, session.HasStarted ? 440 : 450, 520, 45),
                    (int)environment.Selected, TrainingLocalization.Options(language, TrainingLocalization.Backgrounds), 3);
                if (selected != (int)environment.Selected) environment.Select((TrainingBackground)selected);
                if (GUI.Button(new Rect(490, session.HasStarted ? 495 : 530, 300, 30),
                    TrainingLocalization.Text(language, UiText.Settings)))
                    showingSettings = true;
                if (session.HasStarted)
                {
                    // The same button resumes a paused round, or otherwise starts a new round of
                    // the configured duration.
                    if (GUI.Button(new Rect(490, 550, 300, 50), session.IsPaused ?
                        TrainingLocalization.Text(language, UiText.Resume) : TrainingLocalization.Format(language, UiText.TrainAgain, settings.TrainingDuration)))
                    {
                        if (session.IsPaused) session.Resume();
                        else session.StartTraining();
                    }
                }
            }

            // Restoring the matrix and skin keeps other OnGUI code from inheriting this scaling
            // and skin.
            GUI.matrix = originalMatrix;
            GUI.skin = previous;
        }

        void OnDestroy()
        {
            settingsPanel.Dispose();
            resultsPanel.Dispose();
            // The crosshair is null if Initialize never ran.
            crosshair?.Dispose();
            if (skin != null) Destroy(skin);
        }
    }
}
