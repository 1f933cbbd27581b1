/*
 * Turns an hour of the day into an outdoor lighting profile for the desert or rainforest
 * background. ValidateHour clamps the hour to 0–23, rounds it to whole minutes and replaces NaN or
 * infinity with noon. Clock and Evaluate both pass their input through ValidateHour first.
 * Evaluate derives a sun height from a cosine that peaks at noon. That height sets a smooth
 * daylight blend, which mixes fixed night values with per-background day values for colors, light
 * direction and intensities.
 */
using UnityEngine;

namespace AimTraining
{
    public static class OutdoorTimeOfDay
    {
        public const float MinHour = 0f;
        public const float MaxHour = 23f;
        public const float DefaultHour = 12f;

        public static float ValidateHour(float hour)
        {
            if (float.IsNaN(hour) || float.IsInfinity(hour))
                return DefaultHour;

            // Multiplying by 60 and rounding snaps the hour to whole minutes: 7.51 becomes 450.6,
            // then 451, then about 7.5167 (07:31). The clamp makes 23:00 the latest time.
            return Mathf.Round(Mathf.Clamp(hour, MinHour, MaxHour) * 60f) / 60f;
        }

        public static string Clock(float hour)
        {
            // Example: 13.25 becomes 795 minutes, which formats as "13:15". Because of the clamp,
            // the largest value is 1380, shown as "23:00".
            var totalMinutes = Mathf.RoundToInt(ValidateHour(hour) * 60f);
            return $"{(totalMinutes / 60):D2}:{(totalMinutes % 60):D2}";
        }

        public static OutdoorTimeProfile Evaluate(float hour, TrainingBackground background)
        {
            hour = ValidateHour(hour);
            bool desert = background == TrainingBackground.Desert;
            // The cycle angle is 0 at noon, -π at midnight and -π/2 at 06:00, so height is 1, -1
            // and 0 at those hours.
            float cycle = (hour - DefaultHour) * Mathf.PI / DefaultHour;
            float height = Mathf.Cos(cycle);
            // The daylight blend is 0 below a height of -0.15 and 1 above 0.2, eased in between.
            // At 06:00 the height is 0, InverseLerp gives about 0.43, and SmoothStep gives about
            // 0.39.
            float sunBlend = Mathf.SmoothStep(0f, 1f, Mathf.InverseLerp(-0.15f, 0.2f, height));
            float directLight = Mathf.Pow(Mathf.Max(0f, height), 0.65f);
            // The sunset warmth peaks at height 0 and reaches zero once |height| is 0.45 or more.
            // Multiplying by sunBlend removes it at night.
            float sunset = Mathf.Pow(Mathf.Clamp01(1f - Mathf.Abs(height) / 0.45f), 2f) * sunBlend;

            // The horizontal offset puts the sun arc on opposite sides for the two backgrounds.
            // The constant z of 1 keeps the direction pointing forward.
            var sunPath = new Vector3((desert ? 0.8f : -0.78f) + Mathf.Sin(cycle) * 1.1f, height * (desert ? 0.62f : 0.58f), 1f);
            Vector3 sunDirection = sunPath.normalized;
            // The moon mirrors the sun horizontally, and its height is held at 0.14 or more so it
            // never drops below the horizon.
            var moonReference = new Vector3(-sunDirection.x, Mathf.Max(0.14f, -sunDirection.y), 1f);
            Vector3 moonDirection = moonReference.normalized;

            Color dayLight = desert ? new Color(1f, 0.91f, 0.78f) : new Color(1f, 0.97f, 0.86f);
            var warmLight = new Color(1f, 0.55f, 0.3f);
            Color daySky = desert ? new Color(0.42f, 0.56f, 0.72f) : new Color(0.3f, 0.42f, 0.47f);
            Color dayEquator = desert ? new Color(0.63f, 0.55f, 0.42f) : new Color(0.31f, 0.4f, 0.3f);
            Color dayGround = desert ? new Color(0.32f, 0.24f, 0.16f) : new Color(0.14f, 0.22f, 0.12f);
            // Every field lerps from a fixed night value toward its day value by sunBlend. Tint
            // and light color also bend toward orange by the sunset amount.
            return new OutdoorTimeProfile
            {
                Daylight = sunBlend,
                NightBlend = 1f - sunBlend,
                Exposure = Mathf.Lerp(0.12f, 0.4f + 0.6f * directLight, sunBlend),
                SunIntensityScale = Mathf.Lerp(0.12f, directLight, sunBlend),
                Tint = Color.Lerp(new Color(0.36f, 0.52f, 0.86f), Color.Lerp(Color.white, new Color(1f, 0.7f, 0.43f), sunset), sunBlend),
                LightColor = Color.Lerp(new Color(0.48f, 0.64f, 1f), Color.Lerp(dayLight, warmLight, sunset), sunBlend),
                LightDirection = Vector3.Lerp(moonDirection, sunDirection, sunBlend).normalized,
                MoonDirection = moonDirection,
                Sky = Color.Lerp(new Color(0.055f, 0.075f, 0.14f), daySky, sunBlend),
                Equator = Color.Lerp(new Color(0.045f, 0.06f, 0.1f), dayEquator, sunBlend),
                Ground = Color.Lerp(new Color(0.025f, 0.035f, 0.065f), dayGround, sunBlend),
                ReflectionIntensity = Mathf.Lerp(0.22f, desert ? 0.9f : 0.65f, sunBlend),
            };
        }
    }
}
