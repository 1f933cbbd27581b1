/*
 * Plays the firing clip as non-positional one-shots on the required AudioSource. Awake configures
 * the source, and Initialize supplies the clip. If the clip is null, PlayShot does nothing.
 * Disabling the component stops any sound still playing.
 */
using UnityEngine;

namespace AimTraining
{
    [RequireComponent(typeof(AudioSource))]
    public sealed class ShotAudioPlayer : MonoBehaviour
    {
        [SerializeField, Range(0f, 1f)] private float volume = 0.7f;

        private AudioSource source;
        private AudioClip shotClip;

        private void Awake()
        {
            source = GetComponent<AudioSource>();
            source.playOnAwake = false;
            source.loop = false;
            // A spatial blend of 0 makes the source fully 2D, and turning off doppler keeps the
            // pitch steady.
            source.spatialBlend = 0f;
            source.dopplerLevel = 0f;
            source.priority = 64;
        }

        public void Initialize(AudioClip clip)
        {
            shotClip = clip;
            if (shotClip == null)
                Debug.LogWarning("Assign a firing AudioClip to Aim Training / TrainingBootstrap.", this);
        }

        public void PlayShot()
        {
            if (shotClip != null)
                source.PlayOneShot(shotClip, volume);
        }

        private void OnDisable()
        {
            if (source != null)
                source.Stop();
        }
    }
}
