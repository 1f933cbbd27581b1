/*
 * Drives the whole game through a test Scene, one test per thing a player does. Each test clicks
 * buttons found by their text, presses keys, moves the mouse or waits, through Scene's helpers or
 * Engine.RunFrame. It then reads back the drawn texts, the balls, the session's stats, the cursor
 * and the engine's camera and render settings. Engine.Sounds, Engine.Drawn, Time, Cursor and
 * RenderSettings are static, so state can carry from one test to the next. For that reason the
 * tests that fire a shot clear Engine.Sounds when they end.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace AimTraining.Tests
{
    /// <summary>One test a job, played through the host's scene and the frame loop.</summary>
    public class JobTests
    {
        [Fact]
        public void MenuShowsTitleInstructionsStartBackgroundsAndSettings()
        {
            using var scene = new Scene();
            // Keeps only non-empty one-line texts, so the multi-line instructions drop out; the
            // expected order is the order in which the menu draws them.
            Assert.Equal(new[] { "AIM TRAINING", "Start", "Background", "Indoor", "Desert", "Rainforest", "SETTINGS" },
                scene.Texts.Where(text => text.Length > 0 && !text.Contains('\n')));
            // Texts[2] is expected to be the instructions block, which quotes the default duration
            // with two decimals.
            Assert.Contains("Training duration: 60.00 seconds.", scene.Texts[2]);
        }

        [Fact]
        public void ChoosingABackgroundChangesSkyColourFogAndLightingAndTheHintNamesIt()
        {
            using var scene = new Scene();
            // Kept to prove that an outdoor background changes the clear colour and not only the
            // skybox.
            Color indoor = Camera.main.backgroundColor;
            scene.Click("Rainforest");
            Assert.Equal(CameraClearFlags.Skybox, Camera.main.clearFlags);
            Assert.Equal("Rainforest panorama", RenderSettings.skybox.name);
            Assert.NotEqual(indoor, Camera.main.backgroundColor);
            // The fog is expected to match the camera's clear colour exactly.
            Assert.Equal(Camera.main.backgroundColor, RenderSettings.fogColor);
            Assert.True(RenderSettings.sun.enabled);
            scene.StartRound();
            // The last text is taken to be the in-round status line, which names the background
            // before the ball count, with three spaces between fields.
            Assert.StartsWith("Rainforest   Balls: 1", scene.Texts.Last());
        }

        [Fact]
        public void CountdownFallsCanBeCancelledAndThenStartsTheRound()
        {
            using var scene = new Scene();
            scene.Click("Start");
            // Right after Start only the countdown shows: an empty text, the heading, the seconds
            // left with two decimals and the cancel hint.
            Assert.Equal(new[] { "", "Get ready", "3.00s", "Esc: cancel countdown" }, scene.Texts);
            scene.Wait(1f);
            Assert.Equal("2.00s", scene.Texts[2]);
            scene.Key(KeyCode.Escape);
            Assert.Contains("AIM TRAINING", scene.Texts);
            // Cancelling the countdown gives the cursor back for the menu.
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            scene.StartRound();
            // Texts[1] is expected to be the round's status line; just after StartRound the timer
            // reads 59.9 and every stat is zero, with fixed decimals.
            Assert.StartsWith("Time 59.9", scene.Texts[1]);
            Assert.Contains("Hits 0   Misses 0   Acc 0.0%   Avg 0.00s   Score 0", scene.Texts[1]);
            Assert.Equal(2, Engine.Drawn.Count(drawn => drawn.Kind == "texture"));
            Assert.Single(scene.Balls);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        }

        [Fact]
        public void MouseTurnsTheCameraByPointTwelveDegreesTimesSensitivityWithPitchHeldWithin80()
        {
            using var scene = new Scene();
            // Before a round starts, the mouse does not turn the view: 100 pixels across leave the
            // yaw at 0.
            Engine.RunFrame(new Vector2(100f, 50f));
            Assert.Equal(0f, scene.View.x, 3);
            scene.StartRound();
            scene.Settings.MouseSensitivity = 2f;
            // With sensitivity 2, an x movement of 100 gives 100 × 0.12 × 2 = 24 degrees of yaw,
            // and a y movement of 50 gives 12 degrees with the sign flipped, so the pitch is −12.
            Engine.RunFrame(new Vector2(100f, 50f));
            Assert.Equal(24f, scene.View.x, 3);
            Assert.Equal(-12f, scene.View.y, 3);
            // A y movement of −10000 would push the pitch far past 80 degrees; it stops at 80.
            Engine.RunFrame(new Vector2(0f, -10000f));
            Assert.Equal(80f, scene.View.y, 3);
        }

        [Fact]
        public void ShootingABallCountsAHitAndReplacesItWhileNothingCountsAMiss()
        {
            using var scene = new Scene();
            scene.StartRound();
            TrainingTarget ball = scene.Balls.Single();
            float spawned = ball.SpawnTime;
            // A shot at the ball's centre is expected to land in the Center region, with the game
            // time since the ball spawned as the one reaction time.
            scene.Shoot(ball.transform.position);
            Assert.Equal(1, scene.Session.Stats.Hits);
            Assert.Equal(Time.time - spawned, scene.Session.Stats.AverageReactionTime, 4);
            Assert.Equal(1, scene.Session.Stats.GetRegionHits(TargetHitRegion.Center));
            Assert.Equal(new[] { "Suppressed USP" }, Engine.Sounds);
            // The shot ball is expected to compare equal to null once destroyed, with a new ball
            // already in its place.
            Assert.True(ball == null);
            Assert.Single(scene.Balls);
            // Turns the view far from the ball, so the click at the screen's centre (640, 360 on
            // the 1280 × 720 screen) hits nothing.
            Engine.RunFrame(new Vector2(0f, -1000f));
            Engine.RunFrame(click: new Vector2(640, 360));
            Assert.Equal(1, scene.Session.Stats.Misses);
            // A miss still plays the shot sound, so the list now holds two entries.
            Assert.Equal(2, Engine.Sounds.Count);
            // Accuracy is hits over shots: 1 of 2 gives 50.0%.
            Assert.Contains("Hits 1   Misses 1   Acc 50.0%", scene.Texts[1]);
            // Engine.Sounds is static; clearing it keeps later tests' sound checks from seeing
            // these shots.
            Engine.Sounds.Clear();
        }

        [Fact]
        public void EscPausesTheClockAndEscOrResumeContinues()
        {
            using var scene = new Scene();
            scene.StartRound();
            scene.Key(KeyCode.Escape);
            Assert.Contains("TRAINING PAUSED", scene.Texts);
            Assert.Contains("Resume", scene.Texts);
            Assert.Contains("Shots: 0\nHits: 0", scene.Texts[2]);
            // Read while paused; two seconds of waiting must leave it exactly the same.
            double remaining = scene.Session.Remaining;
            scene.Wait(2f);
            Assert.Equal(remaining, scene.Session.Remaining);
            scene.Key(KeyCode.Escape);
            scene.Wait(1f);
            // After Esc resumes the round, one second of waiting must take about one second off,
            // within 0.05.
            Assert.Equal(remaining - 1, scene.Session.Remaining, 0.05);
            scene.Key(KeyCode.Escape);
            scene.Click("Resume");
            Assert.False(scene.Session.IsPaused);
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            // The reaction time leaves the pauses out: only the time the round has run counts.
            scene.Shoot(scene.Balls.Single().transform.position);
            // The ball has stood since the round began, so its reaction time must equal 60 −
            // Remaining.
            Assert.Equal(60 - scene.Session.Remaining, scene.Session.Stats.AverageReactionTime, 0.001);
            Engine.Sounds.Clear();
        }

        [Fact]
        public void RoundEndsOnTimeWithResultsHitMapAndTrainAgain()
        {
            using var scene = new Scene();
            scene.StartRound();
            // A shot 0.2 above the ball's centre is expected to count in the Upper region, which
            // the hit map later shows as 100.0%.
            scene.Shoot(scene.Balls.Single().transform.position + new Vector3(0f, 0.2f, 0f));
            // The results read the same on a machine whose culture writes a decimal comma.
            CultureInfo culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            // The round ends during the following 60-second wait, so the results are written while
            // the comma culture is current.
            CultureInfo.CurrentCulture = comma;
            scene.Wait(60f);
            CultureInfo.CurrentCulture = culture;
            Assert.Contains("TRAINING RESULTS", scene.Texts);
            Assert.Contains("Shots: 1\nHits: 1\nMisses: 0\nAccuracy: 100.0%", scene.Texts[2]);
            // The hit map gives each region its share of hits: Upper holds the one hit and Center
            // none.
            Assert.Contains("Upper\n100.0%", scene.Texts);
            Assert.Contains("Center\n0.0%", scene.Texts);
            Assert.Contains("100.0%", scene.Texts);
            Assert.Contains("Hit location", scene.Texts);
            Assert.Empty(scene.Balls);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // A countdown cancelled after a round keeps that round's results.
            scene.Click("Train again (60.00 seconds)");
            scene.Key(KeyCode.Escape);
            Assert.Contains("Shots: 1\nHits: 1", scene.Texts[2]);
            Engine.Sounds.Clear();
        }

        [Fact]
        public void SettingsPanelChangesEachSettingAndTheyAreKeptAcrossARestart()
        {
            string prefs;
            using (var scene = new Scene())
            {
                // The path of this scene's preference file, handed to the later scenes so that
                // they start from what this one saved.
                prefs = scene.Prefs;
                scene.Click("SETTINGS");
                // Types into the first text field on the panel, which on the opening tab is the
                // duration.
                scene.Type(scene.First("field"), "90");
                scene.Click("Apply duration");
                scene.Click("Controls");
                scene.Type(scene.First("field"), "2.5");
                // Return is expected to apply the typed sensitivity without a button.
                scene.Key(KeyCode.Return);
                scene.Click("Targets");
                scene.Click("Blue");
                scene.Click("Glow (self illumination)");
                scene.Click("Appearance");
                scene.Click("Dot");
                scene.Click("Purple");
                Assert.Equal(TrainingSettings.WallPalette[6], scene.Settings.WallColor);
                scene.Click("Back");
                Assert.Contains("AIM TRAINING", scene.Texts);
            }
            using (var scene = new Scene(prefs))
            {
                TrainingSettings settings = scene.Settings;
                // Blue is target colour index 5 and Purple is wall colour index 6; all six values
                // must come back after the restart.
                Assert.Equal((90d, 2.5f, 5, true, CrosshairStyle.Dot, 6),
                    (settings.TrainingDuration, settings.MouseSensitivity, settings.TargetColorIndex, settings.TargetGlow,
                        settings.Style, settings.WallColorIndex));
                Assert.Contains("Training duration: 90.00 seconds.", scene.Texts[2]);
                scene.Click("SETTINGS");
                scene.Click("한국어");
                // Restoring defaults resets duration, sensitivity, target count and glow, but the
                // language chosen just before stays Korean.
                scene.Click("기본값 복원");
                Assert.Equal((60d, 1f, 1, false, GameLanguage.Korean), (settings.TrainingDuration, settings.MouseSensitivity,
                    settings.TargetCount, settings.TargetGlow, settings.Language));
            }
            // The sensitivity slider saves at once, as its tab says, so it is kept without Back.
            using (var scene = new Scene(prefs))
            {
                // The buttons now carry their Korean names, because the saved language was Korean.
                scene.Click("설정");
                scene.Click("조작");
                // A click at the slider's centre sets the sensitivity, and the scene is then
                // disposed without Back.
                Engine.RunFrame(click: scene.First("slider").Rect.center);
            }
            using (var scene = new Scene(prefs))
                Assert.Equal(5.005f, scene.Settings.MouseSensitivity, 3);
        }

        [Fact]
        public void SettingsChangedDuringAPauseRecolourAndRecountTheBallsAndSetTheHour()
        {
            using var scene = new Scene();
            scene.Click("Desert");
            scene.StartRound();
            scene.Key(KeyCode.Escape);
            scene.Click("SETTINGS");
            scene.Click("Targets");
            scene.Click("Blue");
            // The first slider on the Targets tab is taken to be the ball count.
            GuiRecord count = scene.First("slider");
            // A click one pixel inside the slider's right end sets the count to its maximum of 16,
            // and the paused round gets that many balls at once.
            Engine.RunFrame(click: new Vector2(count.Rect.x + count.Rect.width - 1, count.Rect.center.y));
            Assert.Equal(16, scene.Balls.Length);
            // Each ball's shared material is recoloured to palette entry 5, the Blue just chosen.
            Assert.All(scene.Balls, ball => Assert.Equal(TrainingSettings.Palette[5], ball.GetComponent<Renderer>().sharedMaterial.color));
            scene.Click("Appearance");
            Color noon = Camera.main.backgroundColor;
            // The last slider on the Appearance tab is taken to be the outdoor hour.
            GuiRecord hour = Engine.Drawn.Last(drawn => drawn.Kind == "slider");
            // A click at its left edge sets the hour to 0, shown as 00:00, and the sky's clear
            // colour changes with it.
            Engine.RunFrame(click: new Vector2(hour.Rect.x, hour.Rect.center.y));
            Assert.Contains("Desert time: 00:00 (0–23 h)", scene.Texts);
            Assert.NotEqual(noon, Camera.main.backgroundColor);
        }

        [Fact]
        public void ALanguageButtonSwitchesEveryTextAndTheFontAtOnceAndIsSaved()
        {
            string prefs;
            using (var scene = new Scene())
            {
                prefs = scene.Prefs;
                scene.Click("SETTINGS");
                scene.Click("日本語");
                // Texts[1] is taken to be the panel's heading, which switches to Japanese in the
                // same frame.
                Assert.Equal("設定", scene.Texts[1]);
                // Every label, not only the new heading, is drawn with the Japanese font.
                Assert.All(Engine.Drawn.Where(drawn => drawn.Kind == "label"), drawn => Assert.Equal("Noto Sans CJK JP", drawn.Font));
            }
            using (var scene = new Scene(prefs))
                Assert.Contains("エイムトレーニング", scene.Texts);
        }

        [Fact]
        public void QuitRunsOnDestroyAndPutsBackTheRenderSettings()
        {
            // Captures the static render settings before the scene touches them.
            var before = (RenderSettings.skybox, RenderSettings.fog, RenderSettings.fogColor, RenderSettings.fogDensity,
                RenderSettings.sun, RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.reflectionIntensity);
            var scene = new Scene();
            scene.Click("Desert");
            // Dispose stands for quitting: the teardown must put every render setting back and
            // leave no object with a transform.
            scene.Dispose();
            Assert.Equal(before, (RenderSettings.skybox, RenderSettings.fog, RenderSettings.fogColor, RenderSettings.fogDensity,
                RenderSettings.sun, RenderSettings.ambientMode, RenderSettings.ambientSkyColor, RenderSettings.reflectionIntensity));
            Assert.Empty(Object.FindObjectsByType<Transform>(FindObjectsSortMode.None));
        }
    }
}
