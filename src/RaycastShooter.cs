/*
 * On a fresh left click, fires a shot when the cursor is locked and the session allows shooting.
 * It plays the shot sound, casts a ray from the screen center, and reports the target that was hit
 * (or null) and the hit point to the session. Until Initialize runs, the session is null and
 * Update returns early.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace AimTraining
{
    /// <summary>
    /// Runs after default-order scripts, the aim script among them, so the ray uses this frame's
    /// camera rotation.
    /// </summary>
    [DefaultExecutionOrder(20)]
    public sealed class RaycastShooter : MonoBehaviour
    {
        [SerializeField] private float range = 100f;

        private Camera aimCamera;
        private TrainingSession session;
        private ShotAudioPlayer shotAudio;

        public void Initialize(Camera camera, TrainingSession training, ShotAudioPlayer audio)
        {
            aimCamera = camera;
            session = training;
            shotAudio = audio;
        }

        private void Update()
        {
            var mouse = Mouse.current;
            // Mouse.current is null when no mouse is connected.
            if (session == null || mouse == null || !mouse.leftButton.wasPressedThisFrame || Cursor.lockState != CursorLockMode.Locked || !session.CanShoot())
                return;

            shotAudio.PlayShot();
            Ray ray = aimCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));
            TrainingTarget target = null;
            // Trigger colliders are ignored. GetComponentInParent also credits hits on child
            // colliders of a target.
            if (Physics.Raycast(ray, out RaycastHit hit, range, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
                target = hit.collider.GetComponentInParent<TrainingTarget>();

            // Misses are still reported, with a null target and hit.point at its default zero
            // vector.
            session.RecordShot(target, hit.point);
        }
    }
}
