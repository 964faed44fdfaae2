// Stand-in for Unity's legacy UnityEngine.Input and KeyCode: plain; it reads the mouse that the Input System stand-in holds (the host moves it with Mouse.current.position.Set and presses with Mouse.current.leftButton.Set).
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325,
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { var m = Mouse.current; return m == null ? Vector3.zero : (Vector3)m.position.ReadValue(); }
        }

        /// <summary>0 = left, 1 = right.</summary>
        public static bool GetMouseButton(int button)
        {
            var m = Mouse.current;
            if (m == null) return false;
            return button switch { 0 => m.leftButton.isPressed, 1 => m.rightButton.isPressed, _ => false };
        }
    }
}
