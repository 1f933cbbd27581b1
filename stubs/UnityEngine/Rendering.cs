// Stand-in for the game engine's rendering API (UnityEngine, UnityEngine.Rendering), with only what
// the game's scripts call. Nothing is drawn in 3D: cameras, lights, probes, materials and textures
// keep the values they are given, so that the game's settings can be read back.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None)
            .FirstOrDefault(camera => camera.enabled && camera.tag == "MainCamera");

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);

        /// <summary>The ray from the near plane through a point of the view (0 to 1 on each axis).</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            float height = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2f) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2f);
            var local = new Vector3((position.x * 2f - 1f) * height * Screen.width / Screen.height,
                (position.y * 2f - 1f) * height, 1f);
            Vector3 direction = transform.rotation * local;
            return new Ray(transform.position + direction * nearClipPlane, direction);
        }
    }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
        public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f);
        public static float fogDensity { get; set; } = 0.01f;
        public static Light sun { get; set; }
        public static AmbientMode ambientMode { get; set; }
        public static Color ambientLight { get; set; } = new Color(0.21f, 0.23f, 0.26f);
        public static Color ambientSkyColor { get; set; } = new Color(0.21f, 0.23f, 0.26f);
        public static Color ambientEquatorColor { get; set; } = new Color(0.11f, 0.13f, 0.13f);
        public static Color ambientGroundColor { get; set; } = new Color(0.05f, 0.04f, 0.03f);
        public static float reflectionIntensity { get; set; } = 1f;
    }

    public enum LightType { Spot, Directional, Point }

    public enum LightShadows { None, Hard, Soft }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float spotAngle { get; set; } = 30f;
        public float innerSpotAngle { get; set; } = 21.8f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        int renders;

        public ReflectionProbeMode mode { get; set; }
        public ReflectionProbeRefreshMode refreshMode { get; set; }
        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; }
        public int resolution { get; set; } = 128;
        public bool hdr { get; set; }
        public ReflectionProbeClearFlags clearFlags { get; set; }
        public Vector3 size { get; set; } = new Vector3(10f, 10f, 10f);
        public bool boxProjection { get; set; }
        public float blendDistance { get; set; }
        public int importance { get; set; } = 1;

        /// <summary>Counts the renders; the count is the render's id.</summary>
        public int RenderProbe() => ++renders;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// This stub always returns a new shader with the requested name, while Unity's Shader.Find
        /// returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public sealed class Material : Object
    {
        readonly Dictionary<string, object> properties;

        public Material(Shader shader)
        {
            name = shader?.name;
            properties = new Dictionary<string, object>();
        }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public Color color
        {
            get => properties.TryGetValue("_Color", out object value) ? (Color)value : Color.white;
            set => properties["_Color"] = value;
        }

        /// <summary>
        /// This stub returns true only for properties set through it; Unity also reports properties
        /// that the material's shader declares but that were never set.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
        /// <summary>
        /// In this stub an unset property reads as 0, where Unity gives the shader's default value.
        /// A name last set to a colour, vector or texture throws InvalidCastException on the cast.
        /// </summary>
        public float GetFloat(string name) => properties.TryGetValue(name, out object value) ? (float)value : 0f;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;
        public void SetVector(string name, Vector3 value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public void SetTextureScale(string name, Vector2 value) => properties[name + "_ST"] = value;
    }

    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

    public enum TextureWrapMode { Repeat, Clamp }

    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
        }

        public static Texture2D whiteTexture { get; } = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = "white" };
        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }

        /// <summary>Nothing is drawn, so the pixels are not kept.</summary>
        public void SetPixels(Color[] colors)
        {
        }

        /// <summary>
        /// Does nothing in this stub; in Unity, Apply uploads the pixels set since the last call to
        /// the graphics card.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    public sealed class Font : Object
    {
        public Font(string name) => this.name = name;
    }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox, Trilight, Flat = 3 }

    public enum ReflectionProbeMode { Baked, Realtime }

    public enum ReflectionProbeRefreshMode { OnAwake, EveryFrame, ViaScripting }

    public enum ReflectionProbeTimeSlicingMode { AllFacesAtOnce }

    public enum ReflectionProbeClearFlags { Skybox = 1 }
}
