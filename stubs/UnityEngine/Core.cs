// Stand-in for the game engine (UnityEngine): objects, components, transforms, the script life
// cycle and the frame loop, with only what the game's scripts call. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        static bool Alive(Object item) => !ReferenceEquals(item, null) && !item.destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        // Takes effect at the end of the frame.
        public static void Destroy(Object item)
        {
            if (Alive(item)) Engine.pending.Add(item);
        }

        /// <summary>
        /// Only a shallow MemberwiseClone here: a cloned GameObject is not added to the scene and
        /// shares its component list. Unity instead copies the object with its components and
        /// children.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)original.Clone();

        internal virtual Object Clone() => (Object)MemberwiseClone();

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object =>
            Engine.objects.Where(item => item.activeInHierarchy)
                .SelectMany(item => item.components).OfType<T>().ToArray();
    }

    public enum FindObjectsSortMode { None }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
            foreach (Type type in components) AddComponent(type);
        }

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag changes here. Unity also calls OnEnable or OnDisable on the object's
        /// scripts at once, and wakes a script that has not yet woken immediately rather than at
        /// the next frame's Awake pass.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine.behaviours.Add(behaviour);
                Engine.Wake(behaviour);
            }
            return component;
        }

        Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInParent<T>()
        {
            for (Transform level = transform; level != null; level = level.parent)
                if (level.gameObject.GetComponent(typeof(T)) is Component found) return (T)(object)found;
            return default;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            Type collider = type == PrimitiveType.Sphere ? typeof(SphereCollider)
                : type == PrimitiveType.Capsule ? typeof(CapsuleCollider) : typeof(BoxCollider);
            // The primitive gets a MeshRenderer and a collider but no MeshFilter, unlike Unity's
            // primitives, which also have one.
            return new GameObject(type.ToString(), typeof(MeshRenderer), collider);
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cube }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this calls neither OnEnable nor OnDisable in this stub, unlike Unity.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        internal IEnumerable<Transform> Children => children.ToArray();

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) SetPositionAndRotation(oldPosition, oldRotation);
        }

        public void SetPositionAndRotation(Vector3 newPosition, Quaternion newRotation)
        {
            position = newPosition;
            rotation = newRotation;
        }

        internal Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localRotation * Vector3.Scale(point, localScale) + localPosition;
            return parent == null ? local : parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parent != null) point = parent.InverseTransformPoint(point);
            return Vector3.Unscale(Quaternion.Inverse(localRotation) * (point - localPosition), localScale);
        }

        internal Vector3 InverseTransformVector(Vector3 vector)
        {
            if (parent != null) vector = parent.InverseTransformVector(vector);
            return Vector3.Unscale(Quaternion.Inverse(localRotation) * vector, localScale);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type type) => this.type = type;
        public Type type { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order) => this.order = order;
        public int order { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : Attribute
    {
        public MinAttribute(float min) { }
    }

    /// <summary>
    /// The stand-in's player loop, which the host calls: one frame at a time with its input, and
    /// what the frame drew and played.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pending = new List<Object>();
        internal static List<GuiRecord> drawing = new List<GuiRecord>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Every GUI call of the last frame, in draw order.</summary>
        public static IReadOnlyList<GuiRecord> Drawn { get; private set; } = new List<GuiRecord>();

        /// <summary>The names of the clips played, until the host clears it.</summary>
        public static List<string> Sounds { get; } = new List<string>();

        /// <summary>
        /// Runs one frame: a mouse movement, a left click at a screen pixel (y down), a key and a
        /// typed character, each for this frame only.
        /// </summary>
        public static void RunFrame(Vector2 mouseDelta = default, Vector2? click = null, KeyCode key = KeyCode.None,
            char character = '\0')
        {
            // Time advances by a fixed sixtieth of a second each frame, scaled by timeScale,
            // instead of Unity's measured frame time, so runs are repeatable.
            Time.time += FrameTime * Time.timeScale;
            Time.unscaledTime += FrameTime;
            InputSystem.Mouse.current.delta.value = mouseDelta;
            InputSystem.Mouse.current.leftButton.wasPressedThisFrame = click.HasValue;
            InputSystem.Keyboard.current.escapeKey.wasPressedThisFrame = key == KeyCode.Escape;

            foreach (MonoBehaviour behaviour in behaviours.ToArray()) Wake(behaviour);
            for (MonoBehaviour next; (next = behaviours.FirstOrDefault(item => !item.started && Runs(item))) != null;)
            {
                next.started = true;
                Call(next, "Start");
            }
            MonoBehaviour[] running = behaviours.Where(item => item.started)
                .OrderBy(item => item.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToArray();
            foreach (MonoBehaviour behaviour in running) if (Runs(behaviour)) Call(behaviour, "Update");
            foreach (MonoBehaviour behaviour in running) if (Runs(behaviour)) Call(behaviour, "LateUpdate");

            // As in the engine, OnGUI runs once for the frame's input event, then once to repaint.
            if (click.HasValue || key != KeyCode.None || character != '\0')
            {
                if (click.HasValue) GUI.focusedField = -1;
                // Unity also sends a Layout event before each of these; this stub sends none, so
                // OnGUI sees only the input and Repaint events.
                DrawGui(new Event(click.HasValue ? EventType.MouseDown : EventType.KeyDown, key, character, click ?? default));
            }
            Drawn = DrawGui(new Event(EventType.Repaint, KeyCode.None, '\0', default));

            InputSystem.Mouse.current.delta.value = default;
            InputSystem.Mouse.current.leftButton.wasPressedThisFrame = false;
            InputSystem.Keyboard.current.escapeKey.wasPressedThisFrame = false;
            EndFrame();
        }

        /// <summary>Destroys every object of the scene, as when the player quits.</summary>
        public static void Quit()
        {
            foreach (GameObject root in objects.Where(item => item.transform.parent == null).ToArray())
                Object.Destroy(root);
            EndFrame();
            Drawn = new List<GuiRecord>();
        }

        static List<GuiRecord> DrawGui(Event frameEvent)
        {
            Event.current = frameEvent;
            drawing = new List<GuiRecord>();
            GUI.fieldCount = 0;
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
                if (behaviour.started && Runs(behaviour)) Call(behaviour, "OnGUI");
            return drawing;
        }

        static bool Runs(MonoBehaviour behaviour) =>
            !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;

        internal static void Wake(MonoBehaviour behaviour)
        {
            if (behaviour.awoken || !behaviour.gameObject.activeInHierarchy) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, method), out MethodInfo found))
                methods[(type, method)] = found = type.GetMethod(method,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            found?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void EndFrame()
        {
            while (pending.Count > 0)
            {
                Object[] batch = pending.ToArray();
                pending.Clear();
                foreach (Object item in batch) Remove(item);
            }
        }

        static void Remove(Object item)
        {
            if (item.destroyed) return;
            if (item is GameObject gameObject)
            {
                foreach (Transform child in gameObject.transform.Children) Remove(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) Remove(component);
                gameObject.transform.SetParent(null, false);
                objects.Remove(gameObject);
            }
            else if (item is Component component)
            {
                if (component is MonoBehaviour behaviour && behaviour.awoken)
                {
                    if (Runs(behaviour)) Call(behaviour, "OnDisable");
                    Call(behaviour, "OnDestroy");
                }
                behaviours.Remove(component as MonoBehaviour);
                component.gameObject.components.Remove(component);
            }
            item.destroyed = true;
        }
    }
}
