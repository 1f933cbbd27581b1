/*
 * Builds one lighting rig per training background on demand and switches the scene's sun, trilight
 * ambient colors and reflection intensity to match the chosen background. Initialize must run
 * first: it records the scene's original render settings and sun state, and it picks or creates
 * the directional light that Apply drives. Apply turns on only the selected rig, sets the lights
 * from constants or from the outdoor profile, and queues that rig's reflection probe. LateUpdate
 * renders the queued probe with a throttle. OnDestroy writes the recorded values back.
 */
using UnityEngine;
using UnityEngine.Rendering;

namespace AimTraining
{
    /// <summary>
    /// Configures an isolated lighting rig for each training background.
    /// </summary>
    public sealed class TrainingLighting : MonoBehaviour
    {
        /// <summary>
        /// Intensity given to every indoor ceiling spotlight, both when the spotlights are created
        /// and again on each indoor Apply, so changes to this value take effect on the next Apply.
        /// </summary>
        [SerializeField, Min(0f)] private float indoorLampIntensity = 18f;
        /// <summary>
        /// Base sun intensity for the desert, multiplied by the profile's SunIntensityScale; with a
        /// scale of 0.5 the sun gets 1.8 × 0.5 = 0.9.
        /// </summary>
        [SerializeField, Min(0f)] private float desertSunIntensity = 1.8f;
        [SerializeField, Min(0f)] private float rainforestSunIntensity = 0.85f;

        /// <summary>
        /// One rig GameObject per background, created by CreateRig on the first Apply for that
        /// background and kept afterwards; Apply activates only the entry whose key matches.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<TrainingBackground, GameObject> rigs =
            new System.Collections.Generic.Dictionary<TrainingBackground, GameObject>();
        /// <summary>
        /// The reflection probe inside each rig, keyed the same way as rigs, so RefreshReflections
        /// can find the probe for the active background.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<TrainingBackground, ReflectionProbe> probes =
            new System.Collections.Generic.Dictionary<TrainingBackground, ReflectionProbe>();
        /// <summary>
        /// Only the ceiling spotlights are added here, so the indoor accent point light keeps its
        /// own fixed intensity when Apply rescales the lamps.
        /// </summary>
        private readonly System.Collections.Generic.List<Light> indoorLamps = new System.Collections.Generic.List<Light>();
        /// <summary>
        /// Single slot for the probe waiting to be rendered; later requests overwrite earlier ones,
        /// so several refreshes inside one throttle window become one render.
        /// </summary>
        private ReflectionProbe pendingProbe;
        /// <summary>
        /// Unscaled time before which LateUpdate will not render another probe; zero means the next
        /// frame may render.
        /// </summary>
        private float nextReflectionTime;
        private TrainingBackground activeBackground;
        private Light sun;
        /// <summary>
        /// True only when Initialize created the sun itself, which tells OnDestroy not to restore
        /// sun properties that never had scene values.
        /// </summary>
        private bool ownsSun;
        private bool initialized;

        /// <summary>
        /// Values captured by Initialize and written back by OnDestroy so the scene's lighting
        /// looks as it did before this component changed it.
        /// </summary>
        private bool originalSunEnabled;
        private Light originalRenderSun;
        private Color originalSunColor;
        private Color originalAmbient;
        private Color originalSky;
        private Color originalEquator;
        private Color originalGround;
        private float originalSunIntensity;
        private float originalShadowStrength;
        private float originalReflectionIntensity;
        private Quaternion originalSunRotation;
        private LightShadows originalShadows;
        private AmbientMode originalAmbientMode;

        /// <summary>
        /// Must be called before Apply, which does nothing until initialized is set. Calling it
        /// again would record the values left by this component as the originals.
        /// </summary>
        public void Initialize()
        {
            originalRenderSun = RenderSettings.sun;
            originalAmbientMode = RenderSettings.ambientMode;
            originalAmbient = RenderSettings.ambientLight;
            originalSky = RenderSettings.ambientSkyColor;
            originalEquator = RenderSettings.ambientEquatorColor;
            originalGround = RenderSettings.ambientGroundColor;
            originalReflectionIntensity = RenderSettings.reflectionIntensity;

            // The sun comes from RenderSettings.sun first, then from the first directional light
            // found in the scene, and only if both are missing is a new one created.
            sun = RenderSettings.sun;
            if (sun == null)
            {
                // The search is unsorted, so with several directional lights in the scene the one
                // picked is not fixed.
                foreach (Light candidate in Object.FindObjectsByType<Light>(FindObjectsSortMode.None))
                {
                    if (candidate.type == LightType.Directional)
                    {
                        sun = candidate;
                        break;
                    }
                }
            }

            // A created sun is parented to this object without keeping world position, and it is
            // marked as owned so OnDestroy leaves its properties alone.
            if (sun == null)
            {
                GameObject sunObject = new GameObject("Training Sun");
                sunObject.transform.SetParent(transform, false);
                sun = sunObject.AddComponent<Light>();
                sun.type = LightType.Directional;
                ownsSun = true;
            }

            // The sun's state is captured after the sun is chosen, so a created sun records the
            // defaults of a fresh Light.
            originalSunEnabled = sun.enabled;
            originalSunColor = sun.color;
            originalSunIntensity = sun.intensity;
            originalSunRotation = sun.transform.rotation;
            originalShadows = sun.shadows;
            originalShadowStrength = sun.shadowStrength;
            initialized = true;
        }

        /// <summary>
        /// Switches all scene lighting to the given background; panorama supplies the skybox
        /// rotation and profile supplies the outdoor colors and sun direction.
        /// </summary>
        public void Apply(TrainingBackground background, Material panorama, OutdoorTimeProfile profile)
        {
            if (!initialized) return;
            // Rigs are built lazily, so the first Apply for a background also creates its lamps
            // and probe.
            if (!rigs.ContainsKey(background)) CreateRig(background);
            // Every other rig is deactivated, so lamps and probes from earlier backgrounds don't
            // add to the active one.
            foreach (System.Collections.Generic.KeyValuePair<TrainingBackground, GameObject> rig in rigs)
                rig.Value.SetActive(rig.Key == background);
            // Resetting the throttle on a background change lets the new probe render on the very
            // next LateUpdate instead of waiting out the 0.2 s gap.
            if (activeBackground != background) nextReflectionTime = 0f;
            activeBackground = background;

            bool indoor = background == TrainingBackground.Indoor;
            bool desert = background == TrainingBackground.Desert;
            // Indoors the sun is disabled and removed from RenderSettings.sun, so only the rig's
            // lamps and the fixed ambient colors light the room.
            sun.enabled = !indoor;
            RenderSettings.sun = indoor ? null : sun;
            RenderSettings.ambientMode = AmbientMode.Trilight;

            if (indoor)
            {
                // Lamp intensities are reset on each indoor Apply so an edited indoorLampIntensity
                // reaches lamps that were created earlier.
                foreach (Light lamp in indoorLamps) lamp.intensity = indoorLampIntensity;
                RenderSettings.ambientSkyColor = new Color(0.26f, 0.31f, 0.38f);
                RenderSettings.ambientEquatorColor = new Color(0.30f, 0.34f, 0.40f);
                RenderSettings.ambientGroundColor = new Color(0.16f, 0.18f, 0.22f);
                RenderSettings.reflectionIntensity = 0.7f;
            }
            else
            {
                sun.color = profile.LightColor;
                // The desert uses stronger shadows (0.8) than the rainforest (0.45); each
                // background other than Indoor and Desert takes the rainforest values.
                sun.intensity = (desert ? desertSunIntensity : rainforestSunIntensity) * profile.SunIntensityScale;
                sun.shadows = LightShadows.Soft;
                sun.shadowStrength = desert ? 0.8f : 0.45f;
                Vector3 sunDirection = profile.LightDirection;
                // Materials without a _Rotation property, and a null panorama, count as unrotated.
                float panoramaRotation = panorama != null && panorama.HasProperty("_Rotation")
                    ? panorama.GetFloat("_Rotation") : 0f;
                // The sun direction is turned about the Y axis by the negative skybox rotation so
                // the light stays lined up with the sun drawn in the rotated panorama; with a
                // rotation of 90 the direction is turned by −90 degrees.
                sunDirection = Quaternion.Euler(0f, -panoramaRotation, 0f) * sunDirection.normalized;
                // LightDirection is taken as pointing from the scene toward the sun, so the light
                // faces the opposite way; a direction of (0, 1, 0) makes the light shine straight
                // down.
                sun.transform.rotation = Quaternion.LookRotation(-sunDirection, Vector3.up);
                RenderSettings.ambientSkyColor = profile.Sky;
                RenderSettings.ambientEquatorColor = profile.Equator;
                RenderSettings.ambientGroundColor = profile.Ground;
                RenderSettings.reflectionIntensity = profile.ReflectionIntensity;
            }

            // Queues a probe render so reflections pick up the new ambient colors and sun.
            RefreshReflections();
        }

        /// <summary>
        /// Marks the active background's probe for rendering; a background without a rig queues
        /// nothing.
        /// </summary>
        public void RefreshReflections()
        {
            ReflectionProbe active;
            if (probes.TryGetValue(activeBackground, out active)) pendingProbe = active;
        }

        private void LateUpdate()
        {
            // Unscaled time keeps the throttle running while the game's time scale is zero.
            if (pendingProbe == null || Time.unscaledTime < nextReflectionTime) return;
            pendingProbe.RenderProbe();
            pendingProbe = null;
            // At most one probe render every 0.2 s of real time.
            nextReflectionTime = Time.unscaledTime + 0.2f;
        }

        private void CreateRig(TrainingBackground background)
        {
            // The rig name is the enum name followed by " Lighting", and the rig is a child of
            // this object so activating or removing it affects all its lamps and its probe.
            GameObject rig = new GameObject(background + " Lighting");
            rig.transform.SetParent(transform, false);
            rigs.Add(background, rig);

            bool indoor = background == TrainingBackground.Indoor;
            if (indoor)
            {
                // Four downward spotlights at a height of 7.55, spaced 5 units apart along Z at
                // −6, −1, 4 and 9.
                for (int lamp = 0; lamp < 4; lamp++)
                {
                    Light ceilingLamp = AddLamp(rig.transform, "Ceiling lamp " + (lamp + 1),
                        new Vector3(0f, 7.55f, -6f + lamp * 5f), LightType.Spot,
                        new Color(0.82f, 0.91f, 1f), indoorLampIntensity, 19f);
                    // A rotation of 90 degrees about X turns the spotlight's forward axis to point
                    // down.
                    ceilingLamp.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                    ceilingLamp.spotAngle = 140f;
                    ceilingLamp.innerSpotAngle = 95f;
                    // Only the last lamp, at Z = 9, casts soft shadows; the other three keep the
                    // no-shadow setting from AddLamp.
                    ceilingLamp.shadows = lamp == 3 ? LightShadows.Soft : LightShadows.None;
                    ceilingLamp.shadowStrength = 0.5f;
                    indoorLamps.Add(ceilingLamp);
                }
                // Accent light near floor level at the far wall; it is not added to indoorLamps,
                // so Apply never changes its intensity.
                AddLamp(rig.transform, "Lower wall accent", new Vector3(0f, 0.5f, 12.45f),
                    LightType.Point, new Color(0.25f, 0.85f, 1f), 2f, 6f);
            }

            // Each background gets its own probe; it is rendered only from script, so it updates
            // only when RefreshReflections queues it.
            GameObject probeObject = new GameObject("Environment reflections");
            probeObject.transform.SetParent(rig.transform, false);
            probeObject.transform.localPosition = new Vector3(0f, 2.5f, 4f);
            ReflectionProbe probe = probeObject.AddComponent<ReflectionProbe>();
            probe.mode = ReflectionProbeMode.Realtime;
            probe.refreshMode = ReflectionProbeRefreshMode.ViaScripting;
            // All faces are rendered at once, so a single RenderProbe call finishes the cubemap in
            // one frame.
            probe.timeSlicingMode = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
            probe.resolution = 128;
            probe.hdr = true;
            probe.clearFlags = ReflectionProbeClearFlags.Skybox;
            // Indoors the probe box matches the room and uses box projection for positional
            // reflections; outdoors it uses a large box without projection.
            probe.size = indoor ? new Vector3(24f, 10f, 28f) : new Vector3(200f, 100f, 200f);
            probe.boxProjection = indoor;
            probe.blendDistance = 0f;
            probe.importance = 10;
            probes.Add(background, probe);
        }

        /// <summary>
        /// Creates a child light at a local position with shadows off; callers that want shadows
        /// enable them after the call.
        /// </summary>
        private static Light AddLamp(Transform parent, string lampName, Vector3 position, LightType type,
            Color color, float intensity, float range)
        {
            GameObject lampObject = new GameObject(lampName);
            lampObject.transform.SetParent(parent, false);
            lampObject.transform.localPosition = position;
            Light lamp = lampObject.AddComponent<Light>();
            lamp.type = type;
            lamp.color = color;
            lamp.intensity = intensity;
            lamp.range = range;
            lamp.shadows = LightShadows.None;
            return lamp;
        }

        /// <summary>
        /// Restores render settings only when Initialize ran, since the stored originals are empty
        /// before that.
        /// </summary>
        private void OnDestroy()
        {
            if (!initialized) return;
            RenderSettings.sun = originalRenderSun;
            RenderSettings.ambientLight = originalAmbient;
            RenderSettings.ambientSkyColor = originalSky;
            RenderSettings.ambientEquatorColor = originalEquator;
            RenderSettings.ambientGroundColor = originalGround;
            RenderSettings.ambientMode = originalAmbientMode;
            RenderSettings.reflectionIntensity = originalReflectionIntensity;
            // A sun this component created has no scene values to restore, so only a found sun
            // gets its properties back.
            if (sun != null && !ownsSun)
            {
                sun.enabled = originalSunEnabled;
                sun.color = originalSunColor;
                sun.intensity = originalSunIntensity;
                sun.transform.rotation = originalSunRotation;
                sun.shadows = originalShadows;
                sun.shadowStrength = originalShadowStrength;
            }
        }
    }
}
