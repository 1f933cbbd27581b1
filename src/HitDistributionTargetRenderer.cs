/*
 * Draws a cached sphere-shaded disc split into five coloured hit regions. Over each region it
 * places a label with that region's name and its hit percentage from the stats. Colours, label
 * offsets and localisation region names are all indexed by the TargetHitRegion value, so their
 * orders must match.
 */
using System.Globalization;
using UnityEngine;

namespace AimTraining
{
    // Draws the hit distribution over a cached target texture with IMGUI labels.
    public sealed class HitDistributionTargetRenderer
    {
        /// <summary>
        /// Indexed by casting a TargetHitRegion to int, both here and through RegionColor.
        /// </summary>
        private static readonly Color[] RegionColors = {
            new Color(.72f,.48f,.05f), new Color(.08f,.38f,.78f), new Color(.45f,.22f,.72f), new Color(.04f,.58f,.45f), new Color(.86f,.28f,.08f)
        };
        /// <summary>
        /// Offsets in units of the area's half width: the centre, then above, below, left and right
        /// of it.
        /// </summary>
        private static readonly Vector2[] LabelPositions = {
            Vector2.zero, new Vector2(0,-.66f), new Vector2(0,.66f), new Vector2(-.66f,0), new Vector2(.66f,0)
        };
        private Texture2D targetTexture; private GUIStyle labelStyle;

        public static Color RegionColor(TargetHitRegion region) { return RegionColors[(int)region]; }

        public void Draw(Rect area, TrainingStats stats, GUIStyle baseStyle, GameLanguage language)
        {
            // The texture and style are created lazily on first draw and reused after that.
            if (targetTexture == null) targetTexture = MakeTarget();
            if (labelStyle == null)
                labelStyle = new GUIStyle(baseStyle) { fontSize = 16, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleCenter };
            // The font is copied on every call, so font changes in the base style still take
            // effect.
            labelStyle.font = baseStyle.font;
            Color previous = GUI.color; GUI.color = Color.white;
            GUI.DrawTexture(area, targetTexture);
            for (int i = 0; i < LabelPositions.Length; i++)
            {
                TargetHitRegion region = (TargetHitRegion)i;
                // For example, a 400-wide area puts the second label 132 pixels above the centre.
                Vector2 center = area.center + LabelPositions[i] * (area.width * .5f);
                var badge = new Rect(center.x - 34, center.y - 20, 68, 40);
                string label = TrainingLocalization.Text(language, TrainingLocalization.Regions[i]) + "\n" +
                    stats.GetRegionHitPercentage(region).ToString("F1", CultureInfo.InvariantCulture) + "%";
                labelStyle.normal.textColor = Color.black;
                // A black copy offset by one pixel acts as a drop shadow under the white text.
                GUI.Label(new Rect(badge.x + 1, badge.y + 1, badge.width, badge.height), label, labelStyle);
                labelStyle.normal.textColor = Color.white; GUI.Label(badge, label, labelStyle);
            }
            GUI.color = previous;
        }

        private static Texture2D MakeTarget()
        {
            const int size = 512;
            var texture = new Texture2D(size, size, TextureFormat.RGBA32, false)
            {
                name = "Hit distribution sphere projection", filterMode = FilterMode.Bilinear,
                wrapMode = TextureWrapMode.Clamp
            };
            var pixels = new Color[size * size];
            for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                // Maps pixel centres to the range -1 to 1 around the texture centre.
                float nx = (x + .5f - size / 2f) / (size / 2f), ny = (y + .5f - size / 2f) / (size / 2f);
                // Pixels outside the unit disc keep the default transparent colour.
                float distance = Mathf.Sqrt(nx*nx + ny*ny); if (distance > 1f) continue;
                // Shading follows the height of a unit sphere, from 0.76 brightness at the rim to
                // 1.0 at the centre.
                Color c = RegionColors[(int)TargetHitRegions.Classify(nx, ny)] * (.76f + .24f * Mathf.Sqrt(Mathf.Max(0,1 - distance*distance)));
                // Distance from the diagonals where |x| equals |y|.
                float xyDiagonal = Mathf.Abs(Mathf.Abs(nx) - Mathf.Abs(ny)) / Mathf.Sqrt(2);
                // White outlines are drawn at the outer 3 pixels of the 256-pixel radius, in a
                // band about 1.5 pixels either side of the centre circle, and along the diagonals
                // outside that circle.
                if (distance >= .98828125f || Mathf.Abs(distance - TargetHitRegions.CenterRadius) <= .005859375f || (distance > TargetHitRegions.CenterRadius && xyDiagonal <= .005859375f)) c = Color.white;
                // Alpha fades over the last pixel of radius, softening the disc's edge.
                c.a = Mathf.Clamp01((1 - distance) * (size / 2)); pixels[y * size + x] = c;
            }
            texture.SetPixels(pixels); texture.Apply(false, true); return texture;
        }

        public void Dispose() { if (targetTexture != null) Object.Destroy(targetTexture); }
    }
}
