/*
 * Draws an IMGUI horizontal slider with a custom look built from generated textures. The
 * constructor creates four 9×9 textures, each a colored fill inside a 2-pixel white frame, and
 * assigns them to the track and thumb style states. Draw must run inside OnGUI. It returns the new
 * value and centers a 12-pixel-high track vertically in the given area. Dispose destroys the
 * textures that both styles still refer to.
 */
using UnityEngine;

namespace AimTraining
{
    public sealed class SettingsSlider
    {
        private readonly Texture2D trackTexture;
        private readonly Texture2D thumbTexture;
        private readonly Texture2D hoverTexture;
        private readonly Texture2D activeTexture;
        private readonly GUIStyle track;
        private readonly GUIStyle thumb;

        public SettingsSlider()
        {
            trackTexture = MakeBorderedTexture("Slider track", new Color(0.06f, 0.07f, 0.09f));
            thumbTexture = MakeBorderedTexture("Slider thumb", new Color(0.38f, 0.42f, 0.48f));
            hoverTexture = MakeBorderedTexture("Slider thumb hover", new Color(0.65f, 0.70f, 0.78f));
            activeTexture = MakeBorderedTexture("Slider thumb active", new Color(0.15f, 0.65f, 0.85f));
            // A border of 2 matches the 2-pixel frame, so the frame keeps its width when the
            // texture is stretched. The fixed height of 12 matches the track rectangle built in
            // Draw.
            track = new GUIStyle { border = new RectOffset(2, 2, 2, 2), padding = new RectOffset(2, 2, 0, 0), fixedHeight = 12f };
            // The -6 vertical margins let the 24-pixel thumb overhang the 12-pixel track by 6
            // pixels above and below.
            thumb = new GUIStyle { border = new RectOffset(2, 2, 2, 2), margin = new RectOffset(0, 0, -6, -6), fixedWidth = 22f, fixedHeight = 24f };
            SetBackgrounds(track, trackTexture, trackTexture, trackTexture);
            SetBackgrounds(thumb, thumbTexture, hoverTexture, activeTexture);
        }

        public float Draw(Rect area, float value, float minimum, float maximum)
        {
            // Example: for an area 30 high, the track starts floor(18 / 2) = 9 pixels below the
            // top.
            var sliderArea = new Rect(area.x, area.y + Mathf.Floor((area.height - 12f) / 2f), area.width, 12f);
            return GUI.HorizontalSlider(sliderArea, value, minimum, maximum, track, thumb);
        }

        private static void SetBackgrounds(GUIStyle style, Texture2D normal, Texture2D hover, Texture2D active)
        {
            style.normal.background = normal;
            style.onNormal.background = normal;
            style.hover.background = hover;
            style.onHover.background = hover;
            style.active.background = active;
            style.onActive.background = active;
            // Focused states reuse the hover texture, so keyboard focus looks the same as
            // hovering.
            style.focused.background = hover;
            style.onFocused.background = hover;
        }

        private static Texture2D MakeBorderedTexture(string name, Color fill)
        {
            const int size = 9;
            // Point filtering keeps the white frame's edge hard instead of blurring it into the
            // fill.
            var texture = new Texture2D(size, size, TextureFormat.ARGB32, false) { name = name, filterMode = FilterMode.Point, wrapMode = TextureWrapMode.Clamp };
            var pixels = new Color[size * size];
            for (int y = 0; y < size; y++)
                for (int x = 0; x < size; x++)
                    pixels[y * size + x] = x < 2 || x >= size - 2 || y < 2 || y >= size - 2 ? Color.white : fill;

            texture.SetPixels(pixels);
            // Apply(false, true) skips mipmap updates and drops the CPU-side pixel copy once the
            // texture is uploaded.
            texture.Apply(false, true);
            return texture;
        }

        public void Dispose()
        {
            Object.Destroy(trackTexture);
            Object.Destroy(thumbTexture);
            Object.Destroy(hoverTexture);
            Object.Destroy(activeTexture);
        }
    }
}
