// Stand-in for Unity's Input System actions (InputActionAsset, InputActionMap, InputAction, InputBinding, PlayerInput, InputSystemUIInputModule): plain and working; the game's actions come from its input actions file (Resources "InputActions"), and the host performs actions (stand-in-only Perform/Press/Release), which fires started, performed and canceled.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string action { get; set; }

        /// <summary>The bound control's name as shown to a player: a usage without braces, first letter upper case (e.g. "escape" shows "Escape").</summary>
        public string ToDisplayString()
        {
            if (string.IsNullOrEmpty(path)) return "";
            string s = path.Substring(path.LastIndexOf('/') + 1).Trim('{', '}');
            return s.Length > 0 ? char.ToUpperInvariant(s[0]) + s.Substring(1) : s;
        }

        public override string ToString() => action + ":" + path;
    }

    public sealed class InputAction
    {
        private readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private object m_Value;
        private bool m_Pressed;
        private int m_PressFrame = -1, m_ReleaseFrame = -1;
        private InputControl m_Control;

        public struct CallbackContext
        {
            private readonly object m_Value;
            internal CallbackContext(InputAction action, InputActionPhase phase, InputControl control, object value)
            {
                this.action = action;
                this.phase = phase;
                this.control = control;
                m_Value = value;
            }

            public InputAction action { get; }
            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool performed => phase == InputActionPhase.Performed;
            public bool canceled => phase == InputActionPhase.Canceled;
            public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Value);
        }

        public InputAction(string name = null, InputActionType type = InputActionType.Value)
        {
            this.name = name;
            this.type = type;
        }

        public string name { get; }
        public InputActionType type { get; }
        public InputActionMap actionMap { get; internal set; }
        public bool enabled { get; private set; }
        public IReadOnlyList<InputBinding> bindings => m_Bindings;

        /// <summary>The controls of the devices present that the bindings name.</summary>
        public IReadOnlyList<InputControl> controls
        {
            get
            {
                var list = new List<InputControl>();
                foreach (var b in m_Bindings)
                {
                    var c = Resolve(b.path);
                    if (c != null && !list.Contains(c)) list.Add(c);
                }
                return list;
            }
        }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;
        public void Disable()
        {
            if (enabled && m_Pressed) Release();
            enabled = false;
        }

        public TValue ReadValue<TValue>() where TValue : struct => Convert<TValue>(m_Pressed ? m_Value : null);
        public bool IsPressed() => enabled && m_Pressed;
        public bool WasPressedThisFrame() => enabled && m_PressFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => enabled && m_ReleaseFrame == Time.frameCount;

        internal void AddBinding(InputBinding binding)
        {
            binding.action = name;
            m_Bindings.Add(binding);
        }

        // ------------------------------------------------ stand-in only: the host's part

        /// <summary>
        /// Stand-in only: the player uses the action once (press then release). Fires started, performed, then canceled;
        /// in the first two the value reads as given (a button reads 1 when no value is given). controlPath picks the
        /// bound control, e.g. "&lt;Keyboard&gt;/escape"; by default the first binding to a device present. Nothing fires
        /// while the action is disabled. Counts for the next frame (WasPressedThisFrame/WasReleasedThisFrame).
        /// </summary>
        public void Perform(object value = null, string controlPath = null)
        {
            Press(value, controlPath);
            Release();
        }

        /// <summary>Stand-in only: presses and holds (started, then performed); ReadValue and IsPressed follow until Release.</summary>
        public void Press(object value = null, string controlPath = null)
        {
            if (!enabled) return;
            m_Control = controlPath != null ? Resolve(controlPath) : controls.FirstOrDefault();
            m_Value = value ?? 1f;
            m_Pressed = true;
            m_PressFrame = InputControl.EventFrame;
            (m_Control as ButtonControl)?.Set(true);
            Fire(started, new CallbackContext(this, InputActionPhase.Started, m_Control, m_Value));
            Fire(performed, new CallbackContext(this, InputActionPhase.Performed, m_Control, m_Value));
        }

        /// <summary>Stand-in only: releases a pressed action (canceled fires, the value reads as default).</summary>
        public void Release()
        {
            if (!enabled || !m_Pressed) return;
            m_Pressed = false;
            m_ReleaseFrame = InputControl.EventFrame;
            (m_Control as ButtonControl)?.Set(false);
            Fire(canceled, new CallbackContext(this, InputActionPhase.Canceled, m_Control, null));
        }

        /// <summary>As the Input System does, an exception in one callback is logged (and kept in UnityHost.Exceptions) and the others still run.</summary>
        private static void Fire(Action<CallbackContext> handlers, CallbackContext context)
        {
            if (handlers == null) return;
            foreach (Action<CallbackContext> h in handlers.GetInvocationList())
            {
                try { h(context); }
                catch (Exception e) { UnityHost.ReportException(e); }
            }
        }

        // ------------------------------------------------

        /// <summary>"&lt;Layout&gt;/control" on the current device of that layout ("*" = any device present).</summary>
        internal static InputControl Resolve(string path)
        {
            if (string.IsNullOrEmpty(path)) return null;
            int slash = path.IndexOf('/');
            if (slash < 0) return null;
            string layout = path.Substring(0, slash).Trim('<', '>'), control = path.Substring(slash + 1);
            if (control.StartsWith("{")) return null; // by usage: not resolved here
            InputDevice d = layout switch
            {
                "Keyboard" => Keyboard.current,
                "Mouse" => Mouse.current,
                "Pointer" => Pointer.current,
                "Gamepad" => Gamepad.current,
                "Joystick" => Joystick.current,
                _ => null,
            };
            return d?.Control(control);
        }

        internal static TValue Convert<TValue>(object value) where TValue : struct
        {
            switch (value)
            {
                case null: return default;
                case TValue v: return v;
            }
            object r = null;
            if (typeof(TValue) == typeof(float))
                r = value is bool b ? (b ? 1f : 0f) : value is IConvertible ? System.Convert.ToSingle(value) : value is Vector2 v2 ? v2.magnitude : 0f;
            else if (typeof(TValue) == typeof(bool))
                r = value is IConvertible ? System.Convert.ToSingle(value) != 0f : value is Vector2 v2 && v2 != Vector2.zero;
            else if (typeof(TValue) == typeof(Vector2) && value is Vector3 v3)
                r = new Vector2(v3.x, v3.y);
            return r is TValue t ? t : default;
        }
    }

    public sealed class InputActionMap
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null) { this.name = name; }

        public string name { get; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions => m_Actions;

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            foreach (var a in m_Actions)
                if (string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase)) return a;
            if (throwIfNotFound) throw new ArgumentException($"No action named '{actionNameOrId}' in map '{name}'", nameof(actionNameOrId));
            return null;
        }

        public void Enable() { foreach (var a in m_Actions) a.Enable(); }
        public void Disable() { foreach (var a in m_Actions) a.Disable(); }

        internal void AddAction(InputAction a)
        {
            a.actionMap = this;
            m_Actions.Add(a);
        }
    }

    /// <summary>A blank asset (as a blank scene gives) holds the game's actions from its input actions file.</summary>
    public class InputActionAsset : ScriptableObject
    {
        internal const string ResourcePath = "InputActions";
        private List<InputActionMap> m_Maps;
        private List<string> m_Schemes;

        private List<InputActionMap> Maps { get { if (m_Maps == null) Load(); return m_Maps; } }

        /// <summary>Names of the control schemes, in the file's order.</summary>
        internal IReadOnlyList<string> controlSchemeNames { get { if (m_Maps == null) Load(); return m_Schemes; } }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            foreach (var m in Maps)
                if (string.Equals(m.name, nameOrId, StringComparison.OrdinalIgnoreCase)) return m;
            if (throwIfNotFound) throw new ArgumentException($"No action map named '{nameOrId}' in asset '{name}'", nameof(nameOrId));
            return null;
        }

        /// <summary>"Map/Action", or an action name looked up in every map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            int slash = actionNameOrId.IndexOf('/');
            InputAction found = null;
            if (slash >= 0)
                found = FindActionMap(actionNameOrId.Substring(0, slash))?.FindAction(actionNameOrId.Substring(slash + 1));
            else
                foreach (var m in Maps) { found = m.FindAction(actionNameOrId); if (found != null) break; }
            if (found == null && throwIfNotFound) throw new ArgumentException($"No action '{actionNameOrId}' in asset '{name}'", nameof(actionNameOrId));
            return found;
        }

        public void Enable() { foreach (var m in Maps) m.Enable(); }
        public void Disable() { foreach (var m in Maps) m.Disable(); }


        private void Read(string json)
        {
            var root = JObject.Parse(json);
            if (string.IsNullOrEmpty(name)) name = (string)root["name"] ?? "";
            m_Maps = new List<InputActionMap>();
            m_Schemes = new List<string>();
            foreach (var jm in root["maps"] ?? new JArray())
            {
                var map = new InputActionMap((string)jm["name"]) { asset = this };
                foreach (var ja in jm["actions"] ?? new JArray())
                {
                    var type = Enum.TryParse((string)ja["type"], true, out InputActionType t) ? t : InputActionType.Value;
                    var action = new InputAction((string)ja["name"], type);
                    foreach (var jb in ja["bindings"] ?? new JArray())
                        action.AddBinding(new InputBinding { path = (string)jb["path"], name = (string)jb["name"] ?? "" });
                    map.AddAction(action);
                }
                m_Maps.Add(map);
            }
            foreach (var js in root["controlSchemes"] ?? new JArray())
                m_Schemes.Add((string)js["name"]);
        }

        private void Load()
        {
            var text = Resources.Load<TextAsset>(ResourcePath);
            if (text == null)
            {
                Debug.LogError("Input actions file not found: Resources/" + ResourcePath);
                m_Maps = new List<InputActionMap>();
                m_Schemes = new List<string>();
                return;
            }
            Read(text.text);
        }
    }

    /// <summary>The player's input: its actions are the game's (from the input actions file), enabled.</summary>
    public class PlayerInput : MonoBehaviour
    {
        private static readonly List<PlayerInput> s_All = new List<PlayerInput>();
        private InputActionAsset m_Actions;
        private string m_Scheme;

        /// <summary>Every live PlayerInput (the host reaches the game's actions through it).</summary>
        public static IReadOnlyList<PlayerInput> all
        {
            get { s_All.RemoveAll(p => ReferenceEquals(p, null) || p.m_Destroyed); return s_All; }
        }

        public PlayerInput() { s_All.Add(this); }

        public InputActionAsset actions
        {
            get
            {
                if (m_Actions == null)
                {
                    m_Actions = ScriptableObject.CreateInstance<InputActionAsset>();
                    m_Actions.name = InputActionAsset.ResourcePath;
                    m_Actions.Enable();
                }
                return m_Actions;
            }
            set { m_Actions = value; m_Actions?.Enable(); }
        }

        /// <summary>The first control scheme of the actions.</summary>
        public string currentControlScheme => m_Scheme ??= actions.controlSchemeNames.FirstOrDefault();
    }
}

namespace UnityEngine.InputSystem.UI
{
    /// <summary>The UI's input module; the game only names its namespace.</summary>
    public class InputSystemUIInputModule : MonoBehaviour { }
}
