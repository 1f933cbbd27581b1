/*
 * Builds the whole scene in Start. It finds or creates a main camera, places it, and then adds and
 * wires the components in the order their Initialize calls depend on each other. Settings and the
 * material factory come first because the spawner uses both. The session needs the spawner. Aim,
 * audio and shooting go on the camera. The environment needs lighting and materials. The HUD comes
 * last and receives the session, environment, settings and fonts.
 */
using UnityEngine;

namespace AimTraining
{
    public sealed class TrainingBootstrap : MonoBehaviour
    {
        [SerializeField] private AudioClip suppressedUspClip;
        [SerializeField] private Texture2D indoorSurface;
        [SerializeField] private Material desertSkybox;
        [SerializeField] private Material rainforestSkybox;
        [SerializeField] private Material surfaceMaterialTemplate;
        [SerializeField] private Material emissionMaterialTemplate;
        [SerializeField] private Font chineseFont;
        [SerializeField] private Font japaneseFont;
        [SerializeField] private Font koreanFont;

        private void Start()
        {
            Camera aimCamera = Camera.main;
            // Camera.main finds only a camera tagged MainCamera, so a new one is created if none
            // exists.
            if (aimCamera == null)
            {
                var cameraObject = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
                aimCamera = cameraObject.GetComponent<Camera>();
                // Tagging the new camera lets later Camera.main lookups find it.
                aimCamera.tag = "MainCamera";
            }

            // The camera sits at eye height 1.7 and faces +Z, toward the targets the spawner
            // places at its distance along Z.
            aimCamera.transform.SetPositionAndRotation(new Vector3(0f, 1.7f, 0f), Quaternion.identity);
            aimCamera.fieldOfView = 70f;
            aimCamera.nearClipPlane = 0.05f;
            // An existing camera may lack a listener, and without one the shot sound would not be
            // heard.
            if (aimCamera.GetComponent<AudioListener>() == null)
                aimCamera.gameObject.AddComponent<AudioListener>();

            var settings = gameObject.AddComponent<TrainingSettings>();
            var materials = gameObject.AddComponent<TrainingMaterialFactory>();
            materials.Initialize(surfaceMaterialTemplate, emissionMaterialTemplate);
            var spawner = gameObject.AddComponent<TargetSpawner>();
            spawner.Initialize(materials, settings);
            var session = gameObject.AddComponent<TrainingSession>();
            session.Initialize(spawner, settings);
            aimCamera.gameObject.AddComponent<FirstPersonAim>().Initialize(session, settings);
            // RequireComponent adds the AudioSource, and Awake runs during AddComponent, so the
            // source is ready before Initialize.
            var shotAudio = aimCamera.gameObject.AddComponent<ShotAudioPlayer>();
            shotAudio.Initialize(suppressedUspClip);
            // The shooter is created after the audio player because it needs that player at
            // initialization.
            aimCamera.gameObject.AddComponent<RaycastShooter>().Initialize(aimCamera, session, shotAudio);
            var lighting = gameObject.AddComponent<TrainingLighting>();
            lighting.Initialize();
            var environment = gameObject.AddComponent<TrainingEnvironment>();
            environment.Initialize(aimCamera, settings, indoorSurface, desertSkybox, rainforestSkybox, lighting, materials);
            var interfaceFonts = new TrainingInterfaceFonts(chineseFont, japaneseFont, koreanFont);
            gameObject.AddComponent<TrainingHUD>().Initialize(session, environment, settings, interfaceFonts);
        }
    }
}
