/*
 * Draws the end-of-round results with immediate-mode GUI at fixed screen positions. It shows the
 * localized summary text, the hit-location diagram drawn by HitDistributionTargetRenderer, and a
 * table with one row per hit region giving a color swatch, a name, a hit count and a percentage.
 * Draw only reads TrainingStats. Dispose passes cleanup to the diagram renderer.
 */
using System.Globalization;
using UnityEngine;

namespace AimTraining
{
    /// <summary>Draws the post-round statistics panel and standardized hit-location diagram.</summary>
    public sealed class TrainingResultsPanel
    {
        private readonly HitDistributionTargetRenderer distributionTarget = new HitDistributionTargetRenderer();
        private GUIStyle tableStyle;
        private GUIStyle noteStyle;

        /// <summary>Renders the current round summary without mutating session state.</summary>
        public void Draw(TrainingStats stats, GUIStyle summaryStyle, GameLanguage language)
        {
            // Styles are built once from the first summaryStyle, so later changes to its size or
            // colors aren't copied; only the font is refreshed below.
            if (tableStyle == null)
            {
                tableStyle = new GUIStyle(summaryStyle) { fontSize = 20 };
                noteStyle = new GUIStyle(summaryStyle) { fontSize = 16 };
            }
            // The font is copied on every call, so a font change in summaryStyle reaches the table
            // and the note.
            tableStyle.font = summaryStyle.font;
            noteStyle.font = summaryStyle.font;

            GUI.Label(new Rect(160f, 155f, 260f, 235f), TrainingLocalization.Format(language,
                UiText.SummaryStats, stats.Shots, stats.Hits, stats.Misses, stats.Accuracy,
                stats.AverageReactionTime, stats.Score), summaryStyle);
            distributionTarget.Draw(new Rect(450f, 160f, 230f, 230f), stats, summaryStyle, language);

            GUI.Box(new Rect(720f, 150f, 390f, 245f), GUIContent.none);
            GUI.Label(new Rect(750f, 155f, 140f, 30f), TrainingLocalization.Text(language, UiText.HitLocation), tableStyle);
            GUI.Label(new Rect(890f, 155f, 70f, 30f), TrainingLocalization.Text(language, UiText.HitsHeader), tableStyle);
            GUI.Label(new Rect(975f, 155f, 120f, 30f), TrainingLocalization.Text(language, UiText.PercentHeader), tableStyle);

            // The row index is cast to TargetHitRegion and also indexes
            // TrainingLocalization.Regions, so both must list regions in the same order.
            for (int rowIndex = 0; rowIndex < TargetHitRegions.Count; rowIndex++)
            {
                TargetHitRegion region = (TargetHitRegion)rowIndex;
                // Rows are 33 pixels apart starting at 190, so a fifth row (index 4) sits at 322,
                // above the note at 355.
                float y = 190f + rowIndex * 33f;
                // GUI.color is saved and restored so the region tint affects only the swatch and
                // not the labels that follow.
                Color previous = GUI.color;
                GUI.color = HitDistributionTargetRenderer.RegionColor(region);
                GUI.DrawTexture(new Rect(738f, y + 6f, 14f, 18f), Texture2D.whiteTexture);
                GUI.color = previous;
                GUI.Label(new Rect(760f, y, 120f, 30f), TrainingLocalization.Text(language, TrainingLocalization.Regions[rowIndex]), tableStyle);
                GUI.Label(new Rect(890f, y, 70f, 30f), stats.GetRegionHits(region).ToString(), tableStyle);
                // The percentage is formatted with the invariant culture to one decimal, so 33.333
                // shows as "33.3%".
                GUI.Label(new Rect(975f, y, 120f, 30f), string.Format(CultureInfo.InvariantCulture, "{0:F1}%", stats.GetRegionHitPercentage(region)), tableStyle);
            }
            GUI.Label(new Rect(735f, 355f, 360f, 40f), TrainingLocalization.Text(language, UiText.RegionNote), noteStyle);
        }

        /// <summary>Releases generated UI textures if the owning component is destroyed.</summary>
        public void Dispose()
        {
            distributionTarget.Dispose();
        }
    }
}
