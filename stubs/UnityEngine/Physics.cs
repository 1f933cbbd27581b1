// Stand-in for the game engine's colliders, renderers and ray casts (UnityEngine), with only what
// the game's scripts call. A collider is tested against its transform as it is at the time of the
// cast; nothing is simulated.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>Where a ray in the collider's local space enters it, if it does.</summary>
        internal abstract bool Enter(Vector3 origin, Vector3 direction, out float distance);

        /// <summary>The entry of a ray into a box centred on the origin.</summary>
        internal static bool EnterBox(Vector3 origin, Vector3 direction, Vector3 size, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] half = { size.x / 2f, size.y / 2f, size.z / 2f };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    // Parallel to this pair of faces: inside the slab, or no hit at all.
                    if (Math.Abs(o[axis]) > half[axis]) far = float.NegativeInfinity;
                    continue;
                }
                float a = (-half[axis] - o[axis]) / d[axis], b = (half[axis] - o[axis]) / d[axis];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            distance = near;
            return near <= far && near >= 0f;
        }
    }

    public sealed class SphereCollider : Collider
    {
        internal override bool Enter(Vector3 origin, Vector3 direction, out float distance)
        {
            // The sphere has radius 0.5 in its own space.
            float a = Vector3.Dot(direction, direction), b = Vector3.Dot(origin, direction);
            float c = Vector3.Dot(origin, origin) - 0.25f, discriminant = b * b - a * c;
            distance = discriminant < 0f ? -1f : (-b - Mathf.Sqrt(discriminant)) / a;
            return distance >= 0f;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Enter(Vector3 origin, Vector3 direction, out float distance) =>
            EnterBox(origin, direction, size, out distance);
    }

    /// <summary>Tested as its bounding box.</summary>
    public sealed class CapsuleCollider : Collider
    {
        internal override bool Enter(Vector3 origin, Vector3 direction, out float distance) =>
            EnterBox(origin, direction, new Vector3(1f, 2f, 1f), out distance);
    }

    public class Renderer : Component
    {
        public Material sharedMaterial { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
    }

    public enum QueryTriggerInteraction { Ignore = 1 }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>Finds the nearest enabled collider of an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            foreach (Collider collider in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
            {
                // The local ray keeps the world's parameter, since the direction is not normalized again.
                Transform t = collider.transform;
                if (!collider.enabled || !collider.Enter(t.InverseTransformPoint(ray.origin),
                        t.InverseTransformVector(ray.direction), out float distance) ||
                    distance > maxDistance || hitInfo.collider != null && distance >= hitInfo.distance)
                    continue;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = collider, distance = distance };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Nothing to do: colliders always read their transforms.</summary>
        public static void SyncTransforms()
        {
        }
    }
}
