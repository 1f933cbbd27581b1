// Stand-in for the engine's Input System package (UnityEngine.InputSystem), with only what the
// game's scripts call. Engine.RunFrame sets each control for one frame.
namespace UnityEngine.InputSystem
{
    public sealed class ButtonControl
    {
        public bool wasPressedThisFrame { get; internal set; }
    }

    public sealed class Vector2Control
    {
        internal Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public sealed class Keyboard
    {
        public static Keyboard current { get; } = new Keyboard();
        public ButtonControl escapeKey { get; } = new ButtonControl();
    }

    public sealed class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control delta { get; } = new Vector2Control();
        public ButtonControl leftButton { get; } = new ButtonControl();
    }
}
