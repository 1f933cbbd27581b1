/*
 * Draws the settings window in immediate mode: Draw runs on every OnGUI event and rebuilds every
 * control from the current settings each time. The tab grid picks one of four drawing methods.
 * Sliders, grids and toggles write straight into the TrainingSettings setters, which clamp the
 * values. The duration and sensitivity text fields keep their own strings until applied, and a
 * null string means the field is read again from the settings; Reset sets that state after Restore
 * defaults and Back. Only the language buttons, the Apply buttons, sensitivity slider moves and
 * Back save to PlayerPrefs.
 */
using System.Globalization;
using UnityEngine;

namespace AimTraining
{
    /// <summary>
    /// Draws the settings screen in the HUD's 1280x720 layout, one tab at a time. Every control
    /// changes its setting at once; Back saves them and leaves.
    /// </summary>
    public sealed class TrainingSettingsPanel
    {
        /// <summary>
        /// One SettingsSlider draws every slider on the panel; Dispose releases it.
        /// </summary>
        private readonly SettingsSlider slider = new SettingsSlider();
        /// <summary>
        /// Indexes TrainingLocalization.Tabs and is kept when the panel closes, so the panel
        /// reopens on the same tab.
        /// </summary>
        private int tab;
        /// <summary>
        /// Copied from the settings at the start of each Draw, so a language picked during a pass
        /// changes the text from the next pass on.
        /// </summary>
        private GameLanguage language;
        /// <summary>
        /// Created on the first call, inside OnGUI, where GUI.skin may be used.
        /// </summary>
        private GUIStyle hintStyle, languageStyle;
        /// <summary>
        /// The text being typed into each field, read from the settings when it is null.
        /// </summary>
        private string durationText, sensitivityText;
        /// <summary>
        /// Keep the error line showing until the next apply attempt or Reset.
        /// </summary>
        private bool invalidDuration, invalidSensitivity;

        /// <summary>Returns true when the user leaves with Back.</summary>
        public bool Draw(TrainingSettings settings, CrosshairRenderer crosshair, GUIStyle textStyle,
            TrainingInterfaceFonts fonts, TrainingBackground background)
        {
            language = settings.Language;
            if (hintStyle == null) hintStyle = new GUIStyle(textStyle) { fontSize = 16 };
            // The font is copied again on every pass, since the text style's font can change with
            // the language.
            hintStyle.font = textStyle.font;
            // Two-decimal text, so a duration of 60 shows as 60.00.
            if (durationText == null) durationText = Number(settings.TrainingDuration);
            if (sensitivityText == null) sensitivityText = Number(settings.MouseSensitivity);

            GUI.Box(new Rect(140, 40, 1000, 640), GUIContent.none);
            GUI.Label(new Rect(160, 50, 960, 40), Text(UiText.Settings), textStyle);
            tab = GUI.SelectionGrid(new Rect(160, 100, 960, 40), tab, TrainingLocalization.Options(language, TrainingLocalization.Tabs), 4);
            // Any tab other than the first three keys draws Appearance.
            switch (TrainingLocalization.Tabs[tab])
            {
                case UiText.General: DrawGeneral(settings, textStyle, fonts); break;
                case UiText.Controls: DrawControls(settings, textStyle); break;
                case UiText.Targets: DrawTargets(settings, textStyle); break;
                default: DrawAppearance(settings, crosshair, textStyle, background); break;
            }

            if (GUI.Button(new Rect(160, 620, 300, 40), Text(UiText.RestoreDefaults)))
            {
                settings.RestoreDefaults();
                // Clears the typed texts so the fields show the restored defaults.
                Reset();
            }
            // Returns true only on the pass where Back is clicked; before that it saves every
            // setting and clears the typed texts.
            if (!GUI.Button(new Rect(820, 620, 300, 40), Text(UiText.Back))) return false;
            settings.Save();
            Reset();
            return true;
        }

        private void DrawGeneral(TrainingSettings settings, GUIStyle textStyle, TrainingInterfaceFonts fonts)
        {
            GUI.Label(new Rect(160, 160, 960, 30), Text(UiText.Language), textStyle);
            // Each native name is drawn in its own language's font, whatever the current language.
            if (languageStyle == null) languageStyle = new GUIStyle(GUI.skin.button);
            // The buttons sit 225 pixels apart starting at x = 200, so the fourth is at 875. The
            // Language setter saves at once when the choice differs.
            for (int index = 0; index < TrainingLocalization.LanguageNames.Length; index++)
            {
                languageStyle.font = fonts.Get((GameLanguage)index);
                if (GUI.Button(new Rect(200 + index * 225, 200, 200, 45), TrainingLocalization.LanguageNames[index], languageStyle))
                    settings.Language = (GameLanguage)index;
            }
            GUI.Label(new Rect(160, 250, 960, 30), Text(UiText.LanguageHint), hintStyle);

            GUI.Label(new Rect(160, 310, 960, 30), TrainingLocalization.Format(language, UiText.TrainingDuration, settings.TrainingDuration), textStyle);
            // The field keeps whatever is typed; nothing reaches the settings until Apply is
            // clicked.
            durationText = GUI.TextField(new Rect(400, 350, 240, 45), durationText);
            if (GUI.Button(new Rect(660, 350, 220, 45), Text(UiText.Apply)))
            {
                // Parsed with the invariant culture and NumberStyles.Float, so 1.5 is accepted and
                // 1,5 is an error.
                invalidDuration = !double.TryParse(durationText, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds);
                if (!invalidDuration)
                {
                    settings.TrainingDuration = seconds;
                    settings.Save();
                    // The setter validates the number, so the text is rewritten to the value that
                    // was actually stored.
                    durationText = Number(settings.TrainingDuration);
                }
            }
            GUI.Label(new Rect(160, 405, 960, 30), Text(UiText.DurationRange), hintStyle);
            GUI.Label(new Rect(160, 440, 960, 30), Text(UiText.DurationNextRound), hintStyle);
            if (invalidDuration) GUI.Label(new Rect(160, 480, 960, 30), Text(UiText.EnterValidDuration), hintStyle);
        }

        private void DrawControls(TrainingSettings settings, GUIStyle textStyle)
        {
            GUI.Label(new Rect(160, 160, 960, 30), TrainingLocalization.Format(language, UiText.MouseSensitivity, settings.MouseSensitivity), textStyle);
            // The slider's value is compared exactly. Only a real move writes and saves the
            // setting, and it also resyncs the typed text so the field follows the slider.
            float sensitivity = slider.Draw(new Rect(240, 200, 800, 30), settings.MouseSensitivity,
                TrainingSettings.MinSensitivity, TrainingSettings.MaxSensitivity);
            if (sensitivity != settings.MouseSensitivity)
            {
                settings.MouseSensitivity = sensitivity;
                settings.Save();
                sensitivityText = Number(settings.MouseSensitivity);
            }
            GUI.Label(new Rect(160, 235, 960, 30), Text(UiText.SlowerFaster), hintStyle);

            sensitivityText = GUI.TextField(new Rect(400, 290, 240, 45), sensitivityText);
            Event current = Event.current;
            // Return or keypad Enter counts on any key-down event while this tab is drawn, not
            // only when the text field has focus.
            bool enter = current.type == EventType.KeyDown &&
                (current.keyCode == KeyCode.Return || current.keyCode == KeyCode.KeypadEnter);
            if (GUI.Button(new Rect(660, 290, 220, 45), Text(UiText.ApplySensitivity)) || enter)
            {
                // Using the event marks it consumed, so later controls in the same pass ignore
                // this key.
                if (enter) current.Use();
                // Out-of-range numbers are clamped by the setter, so typing 25 stores 10 and the
                // field shows 10.00. A parsed NaN or Infinity stores the default 1.
                invalidSensitivity = !float.TryParse(sensitivityText, NumberStyles.Float, CultureInfo.InvariantCulture, out float typed);
                if (!invalidSensitivity)
                {
                    settings.MouseSensitivity = typed;
                    settings.Save();
                    sensitivityText = Number(settings.MouseSensitivity);
                }
            }
            if (invalidSensitivity) GUI.Label(new Rect(160, 345, 960, 30), Text(UiText.EnterValidSensitivity), hintStyle);
            GUI.Label(new Rect(160, 385, 960, 30), Text(UiText.ManualSensitivityHint), hintStyle);
            // The range hint shows the default sensitivity.
            GUI.Label(new Rect(160, 420, 960, 30), TrainingLocalization.Format(language, UiText.SensitivityRange, TrainingSettings.DefaultSensitivity), hintStyle);
            GUI.Label(new Rect(160, 455, 960, 30), Text(UiText.AppliedSaved), hintStyle);
        }

        private void DrawTargets(TrainingSettings settings, GUIStyle textStyle)
        {
            GUI.Label(new Rect(160, 160, 960, 30), Text(UiText.BallColor), textStyle);
            // The grid returns its index on every pass, but the setter raises Changed only on a
            // real change. Nothing is saved until Back.
            settings.TargetColorIndex = GUI.SelectionGrid(new Rect(200, 195, 880, 80), settings.TargetColorIndex,
                TrainingLocalization.Options(language, TrainingLocalization.Colors), 4);
            settings.TargetGlow = GUI.Toggle(new Rect(200, 290, 880, 30), settings.TargetGlow, Text(UiText.Glow));
            GUI.Label(new Rect(160, 335, 960, 30), TrainingLocalization.Format(language, UiText.SimultaneousBalls, settings.TargetCount), textStyle);
            // The float slider value is rounded to a whole count, so 3.6 becomes 4.
            settings.TargetCount = Mathf.RoundToInt(slider.Draw(new Rect(240, 370, 800, 30), settings.TargetCount, 1, TrainingSettings.MaxTargetCount));
            GUI.Label(new Rect(160, 400, 960, 30), Text(UiText.BallsRange), hintStyle);
            // Brightness is shown as a percentage: 1.25 reads as 125.
            GUI.Label(new Rect(160, 445, 960, 30), TrainingLocalization.Format(language, UiText.BallBrightness, settings.TargetBrightness * 100f), textStyle);
            settings.TargetBrightness = slider.Draw(new Rect(240, 480, 800, 30), settings.TargetBrightness,
                TrainingSettings.MinBrightness, TrainingSettings.MaxBrightness);
        }

        private void DrawAppearance(TrainingSettings settings, CrosshairRenderer crosshair, GUIStyle textStyle,
            TrainingBackground background)
        {
            GUI.Label(new Rect(160, 155, 620, 30), Text(UiText.CrosshairColor), textStyle);
            settings.CrosshairColorIndex = GUI.SelectionGrid(new Rect(180, 185, 600, 70), settings.CrosshairColorIndex,
                TrainingLocalization.Options(language, TrainingLocalization.Colors), 4);
            GUI.Label(new Rect(160, 265, 620, 30), TrainingLocalization.Format(language, UiText.CrosshairSize, settings.CrosshairSize), textStyle);
            settings.CrosshairSize = slider.Draw(new Rect(200, 295, 540, 30), settings.CrosshairSize,
                TrainingSettings.MinCrosshairSize, TrainingSettings.MaxCrosshairSize);
            // The style enum is drawn as an int index and cast back, and the setter clamps it.
            settings.Style = (CrosshairStyle)GUI.SelectionGrid(new Rect(180, 335, 600, 40), (int)settings.Style,
                TrainingLocalization.Options(language, TrainingLocalization.CrosshairStyles), 4);
            GUI.Box(new Rect(860, 185, 220, 190), GUIContent.none);
            // The preview is centred in the box drawn just before it: 860 + 220/2 = 970 and 185 +
            // 190/2 = 280.
            crosshair.Draw(new Vector2(970, 280), settings.CrosshairSize, settings.CrosshairColor, settings.Style);

            GUI.Label(new Rect(160, 390, 960, 30), Text(UiText.WallColor), textStyle);
            settings.WallColorIndex = GUI.SelectionGrid(new Rect(180, 420, 920, 70), settings.WallColorIndex,
                TrainingLocalization.Options(language, TrainingLocalization.WallColors), 4);
            // The indoor background has no hour slider, so drawing stops here.
            if (background == TrainingBackground.Indoor) return;
            float hour = settings.GetOutdoorHour(background);
            // Backgrounds is indexed by the background's enum value, and the clock text comes from
            // the stored hour.
            GUI.Label(new Rect(160, 500, 960, 30), TrainingLocalization.Format(language, UiText.OutdoorTime,
                Text(TrainingLocalization.Backgrounds[(int)background]), OutdoorTimeOfDay.Clock(hour)), textStyle);
            settings.SetOutdoorHour(background, slider.Draw(new Rect(240, 535, 800, 30), hour,
                OutdoorTimeOfDay.MinHour, OutdoorTimeOfDay.MaxHour));
        }

        private string Text(UiText key) => TrainingLocalization.Text(language, key);

        /// <summary>
        /// Fixed two decimals in the invariant culture, so 0.5 gives 0.50 whatever the system
        /// locale.
        /// </summary>
        private static string Number(double value) => value.ToString("F2", CultureInfo.InvariantCulture);

        /// <summary>The fields are read again from the settings the next time they show.</summary>
        private void Reset()
        {
            // Null makes the next Draw reload both texts from the settings.
            durationText = sensitivityText = null;
            invalidDuration = invalidSensitivity = false;
        }

        public void Dispose()
        {
            slider.Dispose();
        }
    }
}
