/*
 * Declares the four language choices and keys naming user-interface strings; the keys hold no text
 * themselves and only identify strings.
 */
namespace AimTraining
{
    /// <summary>
    /// Chinese is value 0, so it is what default(GameLanguage) yields.
    /// </summary>
    public enum GameLanguage { Chinese, Japanese, Korean, English }

    /// <summary>
    /// Some keys share names with CrosshairStyle, TrainingBackground and TargetHitRegion members
    /// but are separate values; inserting a key shifts the integer of every later key.
    /// </summary>
    public enum UiText
    {
        Settings, General, Controls, Targets, Appearance, RestoreDefaults, Back, Language,
        LanguageHint, MouseSensitivity, SlowerFaster, AppliedSaved,
        SensitivityRange, BallColor, Glow, SimultaneousBalls, BallsRange, CrosshairColor, WallColor,
        CrosshairSize, Cross, Dot, GappedCross, Circle,
        Red, Orange, Yellow, Green, Cyan, Blue, Pink, White, Slate, Charcoal, Sand, Purple, Brown,
        Indoor, Desert, Rainforest, Background, ReadyTitle, PausedTitle,
        ResultsTitle, Instructions, Start, Resume, TrainAgain, HudStats,
        HudHints, SummaryStats, HitLocation, HitsHeader, PercentHeader, Center, Upper, Lower, Left, Right,
        RegionNote, TrainingDuration, DurationRange, DurationNextRound, Apply,
        EnterValidDuration, GetReady, CountdownSeconds, CancelCountdown,
        BallBrightness, ApplySensitivity, EnterValidSensitivity, ManualSensitivityHint,
        OutdoorTime
    }
}
