/*
 * Keeps a set of sphere targets equal to settings.TargetCount, each in its own layout slot at a
 * fixed depth. Initialize builds the layout and two materials, subscribes to settings changes and
 * applies the appearance. Spawn clears the targets, marks training active and fills to the set
 * count. Replace swaps a target for a new one in a random free slot. Clear removes every target
 * and marks training inactive. The targets list, targetSlots and occupied change only in AddTarget
 * and Remove, which keep them in step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AimTraining
{
    public sealed class TargetSpawner : MonoBehaviour
    {
        [SerializeField] private Vector2 horizontalRange = new Vector2(-4f, 4f);
        [SerializeField] private Vector2 verticalRange = new Vector2(0.7f, 4.5f);
        [SerializeField] private float distance = 12f;
        [SerializeField] private float diameter = 0.7f;

        private Material surfaceMaterial;
        private Material glowingMaterial;
        private TrainingSettings settings;
        private TargetSpawnLayout layout;
        private readonly List<TrainingTarget> targets = new List<TrainingTarget>();
        private readonly Dictionary<TrainingTarget, int> targetSlots = new Dictionary<TrainingTarget, int>();
        /// <summary>
        /// The occupied array is indexed by slot number. An entry is true while a live target holds
        /// that slot.
        /// </summary>
        private readonly bool[] occupied = new bool[TargetSpawnLayout.SlotCount];
        /// <summary>
        /// While training is inactive, a settings change recolors existing targets but does not add
        /// or remove any.
        /// </summary>
        private bool trainingActive;

        public IReadOnlyList<TrainingTarget> ActiveTargets => targets;

        public void Initialize(TrainingMaterialFactory materials, TrainingSettings appearance)
        {
            settings = appearance;
            // The layout constructor throws if the serialized ranges cannot hold the 6×4 grid at
            // this diameter.
            layout = new TargetSpawnLayout(horizontalRange.x, horizontalRange.y, verticalRange.x, verticalRange.y, diameter);
            surfaceMaterial = materials.Create(settings.TargetColor, false);
            glowingMaterial = materials.Create(settings.TargetColor, true);
            settings.Changed += ApplyAppearance;
            ApplyAppearance();
        }

        private void ApplyAppearance()
        {
            // Brightness scales the color channels. The original alpha is restored afterward so
            // brightness never changes transparency.
            var color = settings.TargetColor * settings.TargetBrightness;
            color.a = settings.TargetColor.a;
            surfaceMaterial.color = color;
            glowingMaterial.color = color;
            // The emission is set to twice the surface color, so the glowing material outshines
            // the plain one.
            glowingMaterial.SetColor("_EmissionColor", color * 2f);
            foreach (var target in targets)
                target.GetComponent<Renderer>().sharedMaterial = settings.TargetGlow ? glowingMaterial : surfaceMaterial;
            if (trainingActive)
                SynchronizeCount();
        }

        public bool Contains(TrainingTarget target)
        {
            return target != null && targetSlots.ContainsKey(target);
        }

        private void OnDestroy()
        {
            if (settings != null)
                settings.Changed -= ApplyAppearance;
        }

        public void Spawn()
        {
            Clear();
            trainingActive = true;
            SynchronizeCount();
        }

        private void SynchronizeCount()
        {
            // Extra targets are removed from the end of the list, newest first.
            while (targets.Count > settings.TargetCount)
                Remove(targets[targets.Count - 1]);
            while (targets.Count < settings.TargetCount)
                AddTarget();

            // SyncTransforms pushes the new transforms to physics at once, so raycasts in the same
            // frame see the current targets.
            Physics.SyncTransforms();
        }

        public void Replace(TrainingTarget target)
        {
            // Targets that are unknown or already removed are ignored, so reporting the same
            // target twice replaces it only once.
            if (!trainingActive || !Contains(target))
                return;
            Remove(target);
            AddTarget();
            Physics.SyncTransforms();
        }

        private void AddTarget()
        {
            // At least one slot must be free, so the target count must not exceed the layout's 24
            // slots.
            var candidates = new List<int>();
            for (int index = 0; index < occupied.Length; index++)
                if (!occupied[index])
                    candidates.Add(index);
            int slot = candidates[Random.Range(0, candidates.Count)];
            var position = layout.GetPosition(slot, Random.value, Random.value);
            var ball = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            ball.name = "Training Ball";
            ball.transform.SetParent(transform);
            ball.transform.SetPositionAndRotation(new Vector3(position.X, position.Y, distance), Quaternion.identity);
            ball.transform.localScale = Vector3.one * diameter;
            ball.GetComponent<Renderer>().sharedMaterial = settings.TargetGlow ? glowingMaterial : surfaceMaterial;

            var target = ball.AddComponent<TrainingTarget>();
            target.Initialize();
            targets.Add(target);
            targetSlots.Add(target, slot);
            occupied[slot] = true;
        }

        private void Remove(TrainingTarget target)
        {
            occupied[targetSlots[target]] = false;
            targetSlots.Remove(target);
            targets.Remove(target);
            // Deactivating takes the ball out of rendering and raycasts immediately, because
            // Destroy only completes at the end of the frame.
            target.gameObject.SetActive(false);
            Destroy(target.gameObject);
        }

        public void Clear()
        {
            // The flag is cleared first, so a later settings change cannot refill the targets
            // until Spawn runs again.
            trainingActive = false;
            while (targets.Count > 0)
                Remove(targets[targets.Count - 1]);
        }
    }
}
