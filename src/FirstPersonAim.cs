/*
 * Turns the object's transform from mouse movement while the linked session is running or counting
 * down. Escape cancels a countdown or toggles pause. Initialize must supply the session and
 * settings before Update does anything.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace AimTraining
{
    // Mouse look: turns the camera by yaw and pitch while a session runs.
    public sealed class FirstPersonAim : MonoBehaviour
    {
        private TrainingSession session;
        private TrainingSettings settings;
        private float yaw, pitch;

        public void Initialize(TrainingSession training, TrainingSettings controls)
        {
            session = training;
            settings = controls;
        }

        private void Update()
        {
            // Returns when either reference is missing or when the session is neither running nor
            // counting down.
            if (session == null || settings == null || !session.IsRunning && !session.IsCountingDown) return;
            if (Keyboard.current != null && Keyboard.current.escapeKey.wasPressedThisFrame)
            {
                if (session.IsCountingDown) session.CancelCountdown();
                else if (session.IsPaused) session.Resume();
                else session.Pause();
                return;
            }
            // Looking is skipped while paused or whenever the cursor is not locked.
            if (session.IsPaused || Cursor.lockState != CursorLockMode.Locked || Mouse.current == null) return;

            // For example, 10 pixels of movement at sensitivity 1 gives 1.2 degrees.
            Vector2 mouseDelta = Mouse.current.delta.ReadValue() * (0.12f * settings.MouseSensitivity);
            yaw = (yaw + mouseDelta.x) % 360f;
            // Clamping pitch to ±80 degrees keeps the view from flipping over the vertical.
            pitch = Mathf.Clamp(pitch - mouseDelta.y, -80f, 80f);
            transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
        }
    }
}
