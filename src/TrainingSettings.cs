/*
 * Keeps the player's aim-training settings, each behind a setter that clamps or validates the new
 * value and raises Changed through Change only when the stored value actually differs. Awake fills
 * the fields from PlayerPrefs by handing the PlayerPrefs getters to Read. RestoreDefaults reuses
 * Read with functions that return each fallback, so loading and resetting share one set of keys,
 * defaults and checks. Save writes the same keys back and flushes them. Only a language change
 * saves by itself; every other change stays in memory until Save is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AimTraining
{
    /// <summary>
    /// The player's settings. They are loaded from PlayerPrefs when the component is added, and
    /// Save writes them back; a language change is saved at once. Every change raises Changed.
    /// </summary>
    public sealed class TrainingSettings : MonoBehaviour
    {
        /// <summary>
        /// The setters, Read and the panel's sliders all use these bounds, so changing one changes
        /// both what is stored and what the panel offers.
        /// </summary>
        public const float MinSensitivity = 0.01f;
        public const float MaxSensitivity = 10f;
        public const float DefaultSensitivity = 1f;
        public const float MinBrightness = 0.1f;
        public const float MaxBrightness = 2f;
        public const int MaxTargetCount = 16;
        public const float MinCrosshairSize = 8f;
        public const float MaxCrosshairSize = 64f;
        public const float DefaultCrosshairSize = 24f;
        /// <summary>
        /// An index into Palette, so a new player's crosshair uses the fourth entry.
        /// </summary>
        const int DefaultCrosshairColor = 3;
        /// <summary>
        /// Starts every PlayerPrefs key, giving keys such as AimTraining.MouseSensitivity. The rest
        /// of each key is a property name, so renaming one of those properties loses the value
        /// saved under the old name.
        /// </summary>
        const string Prefix = "AimTraining.";

        /// <summary>Ball and crosshair colours, in the order of TrainingLocalization.Colors.</summary>
        public static readonly Color[] Palette =
        {
            new Color(0.92f, 0.16f, 0.14f), new Color(1f, 0.55f, 0.1f), new Color(1f, 0.9f, 0.15f),
            new Color(0.2f, 0.85f, 0.3f), new Color(0.1f, 0.85f, 0.95f), new Color(0.2f, 0.42f, 1f),
            new Color(1f, 0.45f, 0.75f), Color.white
        };
        /// <summary>Indoor wall colours, in the order of TrainingLocalization.WallColors.</summary>
        public static readonly Color[] WallPalette =
        {
            new Color(0.36f, 0.42f, 0.5f), new Color(0.86f, 0.87f, 0.88f), new Color(0.2f, 0.21f, 0.23f),
            new Color(0.76f, 0.68f, 0.52f), new Color(0.24f, 0.35f, 0.58f), new Color(0.3f, 0.45f, 0.32f),
            new Color(0.42f, 0.32f, 0.55f), new Color(0.45f, 0.32f, 0.22f)
        };

        /// <summary>
        /// Written only through the setters or Read, so they always hold values that are already
        /// clamped or validated.
        /// </summary>
        float mouseSensitivity, targetBrightness, crosshairSize;
        int targetColorIndex, crosshairColorIndex, wallColorIndex, targetCount;
        bool targetGlow;
        CrosshairStyle style;
        GameLanguage language;
        double trainingDuration;
        /// <summary>Indexed by TrainingBackground; only the outdoor entries are used.</summary>
        readonly float[] outdoorHours = new float[3];

        /// <summary>
        /// Raised once for each setter call that changes a value, and once by RestoreDefaults. The
        /// load in Awake raises nothing.
        /// </summary>
        public event Action Changed;

        public float MouseSensitivity
        {
            get => mouseSensitivity;
            // NaN or infinity gives 1, and anything else is clamped: 20 stores 10 and 0 stores
            // 0.01.
            set => Change(ref mouseSensitivity, Validate(value, MinSensitivity, MaxSensitivity, DefaultSensitivity));
        }
        /// <summary>
        /// Out-of-range indices are clamped into the eight palette entries: -1 stores 0 and 99
        /// stores 7.
        /// </summary>
        public int TargetColorIndex { get => targetColorIndex; set => Change(ref targetColorIndex, Index(value, Palette)); }
        public Color TargetColor => Palette[targetColorIndex];
        public float TargetBrightness
        {
            get => targetBrightness;
            set => Change(ref targetBrightness, Validate(value, MinBrightness, MaxBrightness, 1f));
        }
        public bool TargetGlow { get => targetGlow; set => Change(ref targetGlow, value); }
        /// <summary>
        /// Clamped to 1..16, so 0 stores 1.
        /// </summary>
        public int TargetCount { get => targetCount; set => Change(ref targetCount, Math.Clamp(value, 1, MaxTargetCount)); }
        public int CrosshairColorIndex { get => crosshairColorIndex; set => Change(ref crosshairColorIndex, Index(value, Palette)); }
        public Color CrosshairColor => Palette[crosshairColorIndex];
        public float CrosshairSize
        {
            get => crosshairSize;
            set => Change(ref crosshairSize, Validate(value, MinCrosshairSize, MaxCrosshairSize, DefaultCrosshairSize));
        }
        /// <summary>
        /// Casting to int lets an undefined enum value be clamped into the range from 0 to Circle.
        /// </summary>
        public CrosshairStyle Style { get => style; set => Change(ref style, (CrosshairStyle)Math.Clamp((int)value, 0, (int)CrosshairStyle.Circle)); }
        public int WallColorIndex { get => wallColorIndex; set => Change(ref wallColorIndex, Index(value, WallPalette)); }
        public Color WallColor => WallPalette[wallColorIndex];
        public double TrainingDuration
        {
            get => trainingDuration;
            set => Change(ref trainingDuration, TrainingTimer.ValidateDuration(value));
        }

        public GameLanguage Language
        {
            get => language;
            set
            {
                // Saves every setting, not just the language, and only when the language really
                // changed, so picking the current one writes nothing.
                if (Change(ref language, (GameLanguage)Math.Clamp((int)value, 0, (int)GameLanguage.English))) Save();
            }
        }

        /// <summary>
        /// The enum value indexes the array directly, so the indoor entry is read and saved like
        /// the others even though it goes unused.
        /// </summary>
        public float GetOutdoorHour(TrainingBackground background) => outdoorHours[(int)background];

        /// <summary>
        /// Passing the array element by ref lets Change compare and store it in place and then
        /// raise Changed.
        /// </summary>
        public void SetOutdoorHour(TrainingBackground background, float hour) =>
            Change(ref outdoorHours[(int)background], OutdoorTimeOfDay.ValidateHour(hour));

        /// <summary>
        /// PlayerPrefs.GetFloat and GetInt return the given fallback for a missing key, so a first
        /// run gets every default.
        /// </summary>
        void Awake() => Read(PlayerPrefs.GetFloat, PlayerPrefs.GetInt);

        /// <summary>Brings back every default but the language, which stays as chosen.</summary>
        public void RestoreDefaults()
        {
            GameLanguage chosen = language;
            // Handing back each fallback makes Read set every default through the same checks as a
            // load.
            Read((key, fallback) => fallback, (key, fallback) => fallback);
            // Read also reset the language, so the chosen one is put back without raising Changed
            // a second time.
            language = chosen;
            // Raised once even if nothing differed. Nothing is saved here, so the defaults persist
            // only after a later Save.
            Changed?.Invoke();
        }

        /// <summary>Reads every value through the same validation as its setter.</summary>
        void Read(Func<string, float, float> readFloat, Func<string, int, int> readInt)
        {
            mouseSensitivity = Validate(readFloat(Prefix + nameof(MouseSensitivity), DefaultSensitivity),
                MinSensitivity, MaxSensitivity, DefaultSensitivity);
            // The key uses the name TargetColor rather than the index property's name, and Save
            // writes under the same key.
            targetColorIndex = Index(readInt(Prefix + nameof(TargetColor), 0), Palette);
            targetBrightness = Validate(readFloat(Prefix + nameof(TargetBrightness), 1f), MinBrightness, MaxBrightness, 1f);
            // Stored as an int; any nonzero value reads as on.
            targetGlow = readInt(Prefix + nameof(TargetGlow), 0) != 0;
            targetCount = Math.Clamp(readInt(Prefix + nameof(TargetCount), 1), 1, MaxTargetCount);
            crosshairColorIndex = Index(readInt(Prefix + nameof(CrosshairColor), DefaultCrosshairColor), Palette);
            crosshairSize = Validate(readFloat(Prefix + nameof(CrosshairSize), DefaultCrosshairSize),
                MinCrosshairSize, MaxCrosshairSize, DefaultCrosshairSize);
            style = (CrosshairStyle)Math.Clamp(readInt(Prefix + nameof(Style), 0), 0, (int)CrosshairStyle.Circle);
            wallColorIndex = Index(readInt(Prefix + nameof(WallColor), 0), WallPalette);
            // A new player starts in English.
            language = (GameLanguage)Math.Clamp(readInt(Prefix + nameof(Language), (int)GameLanguage.English), 0, (int)GameLanguage.English);
            // The duration is stored in PlayerPrefs as a float, so a saved value comes back with
            // float precision.
            trainingDuration = TrainingTimer.ValidateDuration(
                readFloat(Prefix + nameof(TrainingDuration), (float)TrainingTimer.DefaultDuration));
            // Each key is the prefix, then the background's enum name, then Hour. All three
            // entries are read, the indoor one included.
            for (int background = 0; background < outdoorHours.Length; background++)
                outdoorHours[background] = OutdoorTimeOfDay.ValidateHour(
                    readFloat(Prefix + (TrainingBackground)background + "Hour", OutdoorTimeOfDay.DefaultHour));
        }

        public void Save()
        {
            PlayerPrefs.SetFloat(Prefix + nameof(MouseSensitivity), mouseSensitivity);
            PlayerPrefs.SetInt(Prefix + nameof(TargetColor), targetColorIndex);
            PlayerPrefs.SetFloat(Prefix + nameof(TargetBrightness), targetBrightness);
            PlayerPrefs.SetInt(Prefix + nameof(TargetGlow), targetGlow ? 1 : 0);
            PlayerPrefs.SetInt(Prefix + nameof(TargetCount), targetCount);
            PlayerPrefs.SetInt(Prefix + nameof(CrosshairColor), crosshairColorIndex);
            PlayerPrefs.SetFloat(Prefix + nameof(CrosshairSize), crosshairSize);
            PlayerPrefs.SetInt(Prefix + nameof(Style), (int)style);
            PlayerPrefs.SetInt(Prefix + nameof(WallColor), wallColorIndex);
            PlayerPrefs.SetInt(Prefix + nameof(Language), (int)language);
            PlayerPrefs.SetFloat(Prefix + nameof(TrainingDuration), (float)trainingDuration);
            for (int background = 0; background < outdoorHours.Length; background++)
                PlayerPrefs.SetFloat(Prefix + (TrainingBackground)background + "Hour", outdoorHours[background]);
            // Writes the values set above to disk.
            PlayerPrefs.Save();
        }

        /// <summary>NaN or infinity falls back to the default; anything else is clamped to the range.</summary>
        static float Validate(float value, float min, float max, float fallback) =>
            float.IsNaN(value) || float.IsInfinity(value) ? fallback : Mathf.Clamp(value, min, max);

        static int Index(int value, Color[] palette) => Math.Clamp(value, 0, palette.Length - 1);

        /// <summary>Raises Changed only when the value really changes.</summary>
        bool Change<T>(ref T field, T value)
        {
            // Returns false and raises nothing when the value is unchanged; the language setter
            // relies on this to skip saving.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            // The field is updated before the handlers run, so they read the new value.
            Changed?.Invoke();
            return true;
        }
    }
}
