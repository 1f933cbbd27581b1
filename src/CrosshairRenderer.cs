/*
 * Builds two white circle textures when constructed, then draws the crosshair each IMGUI pass as a
 * filled disc, a ring, a gapped cross or a plain cross. The caller's colour tints the textures
 * through GUI.color, which is restored afterwards. The owner calls Dispose to destroy the
 * textures.
 */
using UnityEngine;

namespace AimTraining
{
    // Draws the crosshair in the chosen style with Unity's IMGUI.
    public sealed class CrosshairRenderer
    {
        /// <summary>
        /// Built once with the renderer and reused on every Draw; they stay white so GUI.color can
        /// tint them.
        /// </summary>
        private readonly Texture2D disc = MakeCircle(false);
        private readonly Texture2D ring = MakeCircle(true);

        public void Draw(Vector2 center, float size, Color color, CrosshairStyle style)
        {
            var previous = GUI.color;
            GUI.color = color;
            float half = size / 2f;
            // Bar width scales with size but stays between 1 and 4 pixels, e.g. size 14 gives 2
            // and size 35 is clamped to 4.
            float thickness = Mathf.Clamp(size / 7f, 1f, 4f);
            switch (style)
            {
                case CrosshairStyle.Dot:
                    GUI.DrawTexture(new Rect(center.x - half, center.y - half, size, size), disc);
                    break;
                case CrosshairStyle.Circle:
                    GUI.DrawTexture(new Rect(center.x - half, center.y - half, size, size), ring);
                    break;
                case CrosshairStyle.GappedCross:
                    float gap = size * 0.18f;
                    // Each arm runs from the outer edge to gap pixels short of the centre, e.g.
                    // size 20 gives gap 3.6 and arm 6.4, leaving a 7.2-pixel empty middle.
                    float arm = half - gap;
                    GUI.DrawTexture(new Rect(center.x - half, center.y - thickness/2f, arm, thickness), Texture2D.whiteTexture);
                    GUI.DrawTexture(new Rect(center.x + gap, center.y - thickness/2f, arm, thickness), Texture2D.whiteTexture);
                    GUI.DrawTexture(new Rect(center.x - thickness/2f, center.y - half, thickness, arm), Texture2D.whiteTexture);
                    GUI.DrawTexture(new Rect(center.x - thickness/2f, center.y + gap, thickness, arm), Texture2D.whiteTexture);
                    break;
                default:
                    // Any other style falls back to a solid cross made of one full-length
                    // horizontal bar and one full-length vertical bar.
                    GUI.DrawTexture(new Rect(center.x - half, center.y - thickness/2f, size, thickness), Texture2D.whiteTexture);
                    GUI.DrawTexture(new Rect(center.x - thickness/2f, center.y - half, thickness, size), Texture2D.whiteTexture);
                    break;
            }
            // Restoring the tint keeps later IMGUI drawing from inheriting the crosshair colour.
            GUI.color = previous;
        }

        private static Texture2D MakeCircle(bool outline)
        {
            const int size = 128;
            var texture = new Texture2D(size, size, TextureFormat.RGBA32, false)
            {
                name = outline ? "Crosshair ring" : "Crosshair dot",
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear
            };
            var pixels = new Color[size * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                {
                    float distance = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), new Vector2(size / 2f, size / 2f));
                    // Distance is measured from pixel centres, so alpha is 1 out to radius 62 and
                    // fades to 0 by 63, giving a one-pixel soft edge.
                    float alpha = Mathf.Clamp01((size / 2f - 1f) - distance);
                    // The ring cuts out everything within radius 48 and ramps to full alpha by 49.
                    if (outline) alpha *= Mathf.Clamp01(distance - 48f);
                    pixels[y * size + x] = new Color(1, 1, 1, alpha);
                }
            texture.SetPixels(pixels);
            // No mipmaps, and the CPU copy of the pixels is released after upload.
            texture.Apply(false, true);
            return texture;
        }

        /// <summary>
        /// Textures created at runtime stay alive until destroyed, so this must run when the
        /// renderer is no longer needed.
        /// </summary>
        public void Dispose()
        {
            Object.Destroy(disc);
            Object.Destroy(ring);
        }
    }
}
