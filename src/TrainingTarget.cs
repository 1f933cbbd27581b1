/*
 * Records when a target was set up and maps a world hit point into the target's local space to
 * choose a hit region.
 */
using UnityEngine;

namespace AimTraining
{
    public sealed class TrainingTarget : MonoBehaviour
    {
        public float SpawnTime { get; private set; }

        public void Initialize()
        {
            SpawnTime = Time.time;
        }

        public TargetHitRegion GetHitRegion(Vector3 worldHitPoint)
        {
            var localHit = transform.InverseTransformPoint(worldHitPoint);

            // Local coordinates are doubled before classification, so a local offset of 0.5 is
            // passed as 1.
            return TargetHitRegions.Classify(localHit.x * 2f, localHit.y * 2f);
        }
    }
}
