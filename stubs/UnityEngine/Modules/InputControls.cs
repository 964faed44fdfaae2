// Stand-in for Unity's Input System devices and controls (InputControl, InputDevice, Pointer, Mouse, Keyboard, Gamepad, Joystick, ButtonControl, Vector2Control, HID, InputSystem): plain; controls hold the values the host sets (Set methods are stand-in only), a desktop starts with a mouse and a keyboard, and InputSystem.AddDevice adds others.
using System;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public abstract class InputControl
    {
        public string name { get; internal set; }
        public InputDevice device { get; internal set; }
        /// <summary>"/Device/control", as Unity writes control paths.</summary>
        public string path => device == null || ReferenceEquals(device, this) ? "/" + name : device.path + "/" + name;
        public virtual float magnitude => 0f;
        public override string ToString() => path;

        /// <summary>Input that the host makes between frames counts for the next frame.</summary>
        internal static int EventFrame => Time.frameCount + 1;
    }

    public abstract class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadValue();
    }

    public class InputDevice : InputControl
    {
        private readonly Dictionary<string, InputControl> m_Controls = new Dictionary<string, InputControl>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The device's control of that name (buttons and keys are made on first use).</summary>
        internal InputControl Control(string controlName)
        {
            if (!m_Controls.TryGetValue(controlName, out var c))
            {
                c = new ButtonControl { name = controlName, device = this };
                m_Controls[controlName] = c;
            }
            return c;
        }

        private protected T Add<T>(string controlName) where T : InputControl, new()
        {
            var c = new T { name = controlName, device = this };
            m_Controls[controlName] = c;
            return c;
        }
    }

    public class Pointer : InputDevice
    {
        public Vector2Control position { get; }
        public Vector2Control delta { get; }

        public Pointer()
        {
            position = Add<Vector2Control>("position");
            delta = Add<Vector2Control>("delta");
            delta.m_PerFrame = true;
            position.m_Delta = delta;
        }

        public static Pointer current => InputSystem.Current<Pointer>();
    }

    public class Mouse : Pointer
    {
        public ButtonControl leftButton { get; }
        public ButtonControl rightButton { get; }

        public Mouse()
        {
            leftButton = Add<ButtonControl>("leftButton");
            rightButton = Add<ButtonControl>("rightButton");
        }

        public static new Mouse current => InputSystem.Current<Mouse>();
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current => InputSystem.Current<Keyboard>();
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current => InputSystem.Current<Gamepad>();
    }

    public class Joystick : InputDevice
    {
        public static Joystick current => InputSystem.Current<Joystick>();
    }

    public static class InputSystem
    {
        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();

        static InputSystem()
        {
            UnityHost.ResetHooks += ResetState;
            ResetState();
        }

        private static void ResetState()
        {
            s_Devices.Clear();
            AddDevice<Mouse>();
            AddDevice<Keyboard>();
        }

        /// <summary>Adds a device (e.g. a Gamepad) and makes it the current one of its kind.</summary>
        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var d = new TDevice { name = name ?? typeof(TDevice).Name };
            d.device = d;
            s_Devices.Add(d);
            return d;
        }

        internal static T Current<T>() where T : InputDevice
        {
            for (int i = s_Devices.Count - 1; i >= 0; i--)
                if (s_Devices[i] is T t) return t;
            return null;
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class ButtonControl : InputControl<float>
    {
        private bool m_Pressed;

        public bool isPressed => m_Pressed;
        public override float ReadValue() => m_Pressed ? 1f : 0f;
        public override float magnitude => ReadValue();

        /// <summary>Stand-in only: the host presses or releases the button.</summary>
        public void Set(bool pressed) => m_Pressed = pressed;
    }

    public class Vector2Control : InputControl<Vector2>
    {
        private Vector2 m_Value;
        private int m_Frame = -1;
        internal Vector2Control m_Delta;
        internal bool m_PerFrame;

        /// <summary>A delta lasts for the frame it happens in; a position stays.</summary>
        public override Vector2 ReadValue() => m_PerFrame && m_Frame != Time.frameCount ? Vector2.zero : m_Value;
        public override float magnitude => ReadValue().magnitude;

        /// <summary>Stand-in only: the host moves the control (a pointer's delta follows its position).</summary>
        public void Set(Vector2 value)
        {
            if (m_Delta != null) m_Delta.Set(value - m_Value);
            m_Value = m_PerFrame && m_Frame == EventFrame ? m_Value + value : value;
            m_Frame = EventFrame;
        }
    }
}

namespace UnityEngine.InputSystem.HID
{
    /// <summary>A device reported over HID.</summary>
    public class HID : InputDevice { }
}
