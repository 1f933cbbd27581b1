/*
 * Checks the rules that play rests on: hit regions, the spawn grid, the round timer, the stats,
 * the outdoor hour, localization and the ranges of the settings. Most tests call those types
 * directly with chosen numbers. A few go through the test Scene, where the rule only shows in
 * play. Each number is picked to sit on a limit or just past it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace AimTraining.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void HitRegionsCountTheCentreRadiusAsCentreAndGiveDiagonalTiesToUpperOrLower()
        {
            // 0.35 is the centre radius and still counts as Center, while 0.36 falls outside it
            // and goes to the side the larger coordinate points to.
            Assert.Equal(TargetHitRegion.Center, TargetHitRegions.Classify(0.35f, 0f));
            Assert.Equal(TargetHitRegion.Right, TargetHitRegions.Classify(0.36f, 0f));
            // Here |x| = 0.5 beats |y| = 0.49, so the hit is Left; when the sizes are equal, as in
            // the next two lines, the vertical region wins.
            Assert.Equal(TargetHitRegion.Left, TargetHitRegions.Classify(-0.5f, 0.49f));
            Assert.Equal(TargetHitRegion.Upper, TargetHitRegions.Classify(0.5f, 0.5f));
            Assert.Equal(TargetHitRegion.Lower, TargetHitRegions.Classify(-0.5f, -0.5f));
        }

        [Fact]
        public void SpawnLayoutRefusesAnAreaTooSmallForTheGridAndKeepsEachBallInItsCell()
        {
            // An x range of −2 to 2 is too narrow for the grid; the next call fails on a last
            // argument of 0 instead.
            Assert.Throws<ArgumentException>(() => new TargetSpawnLayout(-2f, 2f, 0.7f, 4.5f, 0.7f));
            Assert.Throws<ArgumentException>(() => new TargetSpawnLayout(-4f, 4f, 0.7f, 4.5f, 0f));
            // x from −4 to 4 in six columns 8/6 wide, and y from 0.7 to 4.5 in rows 0.95 high,
            // give 4 rows and 24 cells.
            var layout = new TargetSpawnLayout(-4f, 4f, 0.7f, 4.5f, 0.7f);
            // Cell 7 is row 1, column 1, and fractions of 0.5 put the ball at the cell's centre: x
            // = −4 + 1.5 × 8/6 = −2, y = 0.7 + 1.5 × 0.95.
            TargetSpawnLayout.Position centre = layout.GetPosition(7, 0.5f, 0.5f);
            Assert.Equal(-2f, centre.X, 4);
            Assert.Equal(0.7f + 1.5f * 0.95f, centre.Y, 4);
            // Fractions outside 0 to 1 are held at the edges, so a 0.78-wide footprint stays
            // inside the cell: the ball moves right by half the spare width and down by half the
            // spare height.
            TargetSpawnLayout.Position corner = layout.GetPosition(7, 5f, -5f);
            Assert.Equal(centre.X + (8f / 6f - 0.78f) / 2f, corner.X, 4);
            Assert.Equal(centre.Y - (0.95f - 0.78f) / 2f, corner.Y, 4);
            // Index 24 is one past the last cell.
            Assert.Throws<ArgumentOutOfRangeException>(() => layout.GetPosition(24, 0f, 0f));
        }

        [Fact]
        public void TimerPausesWithWhatIsLeftAndEndsInsteadOfPausingOnceTimeIsUp()
        {
            // 400 is cut to the 300-second maximum, NaN gives the 60-second default, and 20.125
            // rounds up to 20.13.
            Assert.Equal((300d, 60d, 20.13d), (TrainingTimer.ValidateDuration(400), TrainingTimer.ValidateDuration(double.NaN),
                TrainingTimer.ValidateDuration(20.125)));
            var timer = new TrainingTimer();
            // A 15-second round begun at time 0, with a 3-second countdown first.
            timer.Begin(15, 0);
            Assert.Equal(3d, timer.CountdownRemaining(0));
            // The tick at 3.5 finds the countdown over and starts the round, which then runs until
            // 18.5.
            timer.Tick(3.5);
            Assert.Equal(TrainingPhase.Running, timer.Phase);
            timer.Pause(18.4);
            // Paused at 18.4 with 0.1 left; that amount stays fixed however late it is read.
            Assert.Equal(0.1, timer.Remaining(50), 6);
            timer.Resume(100);
            // Resumed at 100, only 0.05 of the 0.1 has gone, so the round is still running.
            timer.Tick(100.05);
            Assert.Equal(TrainingPhase.Running, timer.Phase);
            timer.Pause(100.2);
            // By 100.2 the time is up, so the pause ends the round instead of pausing it.
            Assert.Equal(TrainingPhase.Finished, timer.Phase);
        }

        [Fact]
        public void CancellingACountdownGoesBackToReadyBeforeAnyRoundAndToFinishedAfterOne()
        {
            var timer = new TrainingTimer();
            timer.Begin(15, 0);
            // Cancelled before any round has run, the timer goes back to Ready.
            timer.CancelCountdown();
            Assert.Equal(TrainingPhase.Ready, timer.Phase);
            timer.Begin(15, 10);
            timer.Tick(13);
            // The round starts at the tick at 13, and its 15 seconds end at 28.
            timer.Tick(28);
            Assert.Equal(TrainingPhase.Finished, timer.Phase);
            timer.Begin(15, 30);
            timer.CancelCountdown();
            // Cancelled after a finished round, the timer returns to Finished, so that round's
            // results stay.
            Assert.Equal(TrainingPhase.Finished, timer.Phase);
        }

        [Fact]
        public void StatsAverageReactionOverHitsAndShareRegionsAmongHits()
        {
            var stats = new TrainingStats();
            // With no shots, every ratio is 0 rather than a division by zero.
            Assert.Equal((0f, 0f, 0f), (stats.Accuracy, stats.AverageReactionTime, stats.GetRegionHitPercentage(TargetHitRegion.Center)));
            stats.RecordHit(0.5f, TargetHitRegion.Center);
            stats.RecordHit(1f, TargetHitRegion.Center);
            stats.RecordHit(1.5f, TargetHitRegion.Left);
            stats.RecordMiss();
            // Three hits and one miss give 4 shots, 3/4 = 75% accuracy, a mean reaction of (0.5 +
            // 1 + 1.5) / 3 = 1 and a score of 300.
            Assert.Equal((4, 75f, 1f, 300), (stats.Shots, stats.Accuracy, stats.AverageReactionTime, stats.Score));
            // Region shares are of hits, not of shots: 2 Center hits out of 3 give 66.67%.
            Assert.Equal(200f / 3f, stats.GetRegionHitPercentage(TargetHitRegion.Center), 4);
            stats.Reset();
            Assert.Equal((0, 0), (stats.Shots, stats.GetRegionHits(TargetHitRegion.Left)));
        }

        [Fact]
        public void OutdoorHourIsClampedAndRoundedToWholeMinutes()
        {
            // 7.51 h is 450.6 minutes, which rounds to 451, so the hour becomes 451/60.
            Assert.Equal(451f / 60f, OutdoorTimeOfDay.ValidateHour(7.51f), 5);
            // Hours are held to 0–23, and NaN gives noon.
            Assert.Equal((0f, 23f, 12f), (OutdoorTimeOfDay.ValidateHour(-3f), OutdoorTimeOfDay.ValidateHour(30f),
                OutdoorTimeOfDay.ValidateHour(float.NaN)));
            // Clock shows the checked hour: 7.51 as 07:31, 99 held to 23:00, and infinity, like
            // NaN, as 12:00.
            Assert.Equal(("07:31", "23:00", "12:00"), (OutdoorTimeOfDay.Clock(7.51f), OutdoorTimeOfDay.Clock(99f),
                OutdoorTimeOfDay.Clock(float.PositiveInfinity)));
        }

        [Fact]
        public void LocalizationFallsBackToEnglishAndToTheKeyNameAndFormatsInvariantly()
        {
            // Language 7 has no table, so English is used.
            Assert.Equal("Start", TrainingLocalization.Text((GameLanguage)7, UiText.Start));
            // An unknown key falls back to its number written as text.
            Assert.Equal("999", TrainingLocalization.Text(GameLanguage.Korean, (UiText)999));
            CultureInfo culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            CultureInfo.CurrentCulture = comma;
            try
            {
                // The number keeps its decimal point even though the current culture writes a
                // decimal comma.
                Assert.Equal("Mouse sensitivity: 1.50x", TrainingLocalization.Format(GameLanguage.English, UiText.MouseSensitivity, 1.5f));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SettingsBringValuesIntoRangeWhenLoadedOrSetAndRaiseChangedOnlyOnAChange()
        {
            string prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
            // Written straight to the file the scene loads, so these out-of-range values are
            // checked as they load.
            File.WriteAllLines(prefs, new[] { "AimTraining.TargetCount=99", "AimTraining.MouseSensitivity=-4", "AimTraining.Language=12" });
            using var scene = new Scene(prefs);
            TrainingSettings settings = scene.Settings;
            // 99 balls are held to 16, a sensitivity of −4 is held to 0.01, and an unknown
            // language falls back to English.
            Assert.Equal((16, 0.01f, GameLanguage.English), (settings.TargetCount, settings.MouseSensitivity, settings.Language));
            int changes = 0;
            settings.Changed += () => changes++;
            // A NaN sensitivity gives the default of 1, not a clamped value.
            settings.MouseSensitivity = float.NaN;
            settings.TargetBrightness = 0f;
            settings.TargetCount = 0;
            // Setting 1 again when the count is already 1 changes nothing and raises no Changed;
            // each of the other seven setters raises one.
            settings.TargetCount = 1;
            settings.TargetColorIndex = 99;
            settings.CrosshairSize = 1000f;
            settings.TrainingDuration = 400;
            settings.SetOutdoorHour(TrainingBackground.Desert, 30f);
            // Each value is held at its limit: brightness at 0.1, count at 1, colour index at 7,
            // crosshair size at its maximum, duration at 300 s and the desert hour at 23.
            Assert.Equal((1f, 0.1f, 1, 7, TrainingSettings.MaxCrosshairSize, 300d, 23f),
                (settings.MouseSensitivity, settings.TargetBrightness, settings.TargetCount, settings.TargetColorIndex,
                    settings.CrosshairSize, settings.TrainingDuration, settings.GetOutdoorHour(TrainingBackground.Desert)));
            Assert.Equal(7, changes);
        }

        [Fact]
        public void SpawnerNeverPutsTwoBallsInOneCell()
        {
            using var scene = new Scene();
            scene.Settings.TargetCount = 16;
            scene.StartRound();
            // Maps a position to its cell index on the layout's grid: rows 0.95 high from y = 0.7,
            // and six columns 8/6 wide from x = −4.
            int Slot(Vector3 point) => (int)((point.y - 0.7f) / 0.95f) * 6 + (int)((point.x + 4f) / (8f / 6f));
            for (int shot = 0; shot < 30; shot++)
            {
                // Before every shot, the 16 balls must sit in 16 different cells.
                Assert.Equal(16, scene.Balls.Select(ball => Slot(ball.transform.position)).Distinct().Count());
                // Cycles through the balls by index; each hit replaces its ball, so every shot
                // meets a ball.
                scene.Shoot(scene.Balls[shot % 16].transform.position);
            }
            Assert.Equal(30, scene.Session.Stats.Hits);
            Engine.Sounds.Clear();
        }

        [Fact]
        public void ClicksDuringTheCountdownOrAPauseFireNothing()
        {
            using var scene = new Scene();
            scene.Click("Start");
            // A click at the screen's centre while the countdown runs must fire nothing.
            Engine.RunFrame(click: new Vector2(640, 360));
            // 3.05 s takes the countdown past its 3 seconds, so the round is running when Esc
            // pauses it.
            scene.Wait(3.05f);
            scene.Key(KeyCode.Escape);
            Engine.RunFrame(click: new Vector2(40, 40));
            Assert.Equal(0, scene.Session.Stats.Shots);
            // No shot sound either; this relies on earlier tests having cleared the static
            // Engine.Sounds.
            Assert.Empty(Engine.Sounds);
        }

        [Fact]
        public void SettingsPanelRefusesTextThatIsNoNumberAndChangesNothing()
        {
            using var scene = new Scene();
            scene.Click("SETTINGS");
            scene.Type(scene.First("field"), "abc");
            scene.Click("Apply duration");
            // The duration keeps its value, and the message gives an example in the field's own
            // format.
            Assert.Contains("Enter a valid duration, for example 60.00.", scene.Texts);
            Assert.Equal(60d, scene.Settings.TrainingDuration);
            scene.Click("Controls");
            scene.Type(scene.First("field"), "abc");
            scene.Click("Apply speed");
            Assert.Contains("Enter a valid number, for example 1.00.", scene.Texts);
            Assert.Equal(1f, scene.Settings.MouseSensitivity);
        }
    }
}
