// Stands in for the input library's key, control and binding-source types (InControl): the keys,
// the controller controls and the three kinds of binding that Gamepad and Gamepads name.
using System;
using System.Text;
using UnityEngine;

namespace InControl
{
    /// <summary>
    /// Keyboard keys. Names follow UnityEngine.KeyCode so each maps to the key of the same name.
    /// </summary>
    public enum Key
    {
        None,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        LeftArrow, RightArrow, UpArrow, DownArrow,
        Space, Return, Escape, Tab, Backspace, Insert, Delete, Home, End, PageUp, PageDown,
        Minus, Equals, Comma, Period, Slash, Semicolon, Quote, LeftBracket, RightBracket, Backslash, BackQuote,
        LeftShift, RightShift, LeftControl, RightControl, LeftAlt, RightAlt,
    }

    public enum InputControlType
    {
        None,
        Action1, Action2, Action3, Action4,
        LeftBumper, RightBumper, LeftTrigger, RightTrigger,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        Back, Start,
    }

    public enum BindingSourceType
    {
        None,
        DeviceBindingSource,
        KeyBindingSource,
        UnknownDeviceBindingSource,
    }

    /// <summary>
    /// One thing an action can be bound to. Two sources are equal when kind and target match.
    /// </summary>
    public abstract class BindingSource : IEquatable<BindingSource>
    {
        public abstract string Name { get; }
        public abstract BindingSourceType BindingSourceType { get; }
        /// <summary>The bound key or control name, as kept by PlayerActionSet.Save.</summary>
        internal abstract string Target { get; }
        /// <summary>0 to 1 for the set's device (keys ignore it).</summary>
        public abstract float GetValue(InputDevice device);

        public bool Equals(BindingSource other)
        {
            return other != null && other.BindingSourceType == BindingSourceType && other.Target == Target;
        }

        public override bool Equals(object obj) { return Equals(obj as BindingSource); }
        public override int GetHashCode() { return Target.GetHashCode() ^ (int)BindingSourceType; }
        public override string ToString() { return Name; }

        internal static BindingSource Parse(string type, string target)
        {
            Key key;
            InputControlType control;
            if (type == BindingSourceType.KeyBindingSource.ToString() && Enum.TryParse(target, out key))
                return new KeyBindingSource(key);
            if (type == BindingSourceType.DeviceBindingSource.ToString() && Enum.TryParse(target, out control))
                return new DeviceBindingSource(control);
            if (type == BindingSourceType.UnknownDeviceBindingSource.ToString() && Enum.TryParse(target, out control))
                return new UnknownDeviceBindingSource(control);
            return null;
        }

        /// <summary>"LeftArrow" -> "Left Arrow", "Alpha1" -> "1", "Action1" -> "Action 1".</summary>
        internal static string Readable(string name)
        {
            if (name.StartsWith("Alpha"))
                return name.Substring(5);
            var sb = new StringBuilder();
            for (int i = 0; i < name.Length; ++i)
            {
                char c = name[i];
                if (i > 0 && (char.IsUpper(c) && char.IsLower(name[i - 1]) || char.IsDigit(c) && !char.IsDigit(name[i - 1]) && name[i - 1] != 'F'))
                    sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public class KeyBindingSource : BindingSource
    {
        static readonly KeyCode[] codes = MapKeys();

        public Key Key { get; private set; }

        public KeyBindingSource(Key key)
        {
            Key = key;
        }

        public override string Name
        {
            get
            {
                int symbol = Key - Key.Minus;
                return symbol >= 0 && symbol < Symbols.Length ? Symbols.Substring(symbol, 1) : Readable(Key.ToString());
            }
        }

        // Minus to BackQuote, in the order of the Key enum.
        const string Symbols = "-=,./;'[]\\`";

        public override BindingSourceType BindingSourceType { get { return BindingSourceType.KeyBindingSource; } }
        internal override string Target { get { return Key.ToString(); } }

        public override float GetValue(InputDevice device)
        {
            return IsDown(Key) ? 1 : 0;
        }

        internal static KeyCode ToKeyCode(Key key)
        {
            return codes[(int)key];
        }

        internal static bool IsDown(Key key)
        {
            return key != Key.None && Input.GetKey(codes[(int)key]);
        }

        internal static bool IsModifier(Key key)
        {
            return key >= Key.LeftShift && key <= Key.RightAlt;
        }

        // Each Key maps to the KeyCode of the same name; a name KeyCode lacks maps to None.
        static KeyCode[] MapKeys()
        {
            var keys = (Key[])Enum.GetValues(typeof(Key));
            var result = new KeyCode[keys.Length];
            foreach (var key in keys)
            {
                KeyCode code;
                result[(int)key] = Enum.TryParse(key.ToString(), out code) ? code : KeyCode.None;
            }
            return result;
        }
    }

    /// <summary>A control of a controller whose layout is known, e.g. "DPad Up".</summary>
    public class DeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; private set; }

        public DeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name { get { return Readable(Control.ToString()); } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.DeviceBindingSource; } }
        internal override string Target { get { return Control.ToString(); } }

        public override float GetValue(InputDevice device)
        {
            return device != null && device.IsKnown ? device.GetControl(Control) : 0;
        }
    }

    /// <summary>A control of a controller whose layout is not known.</summary>
    public class UnknownDeviceBindingSource : BindingSource
    {
        public InputControlType Control { get; private set; }

        public UnknownDeviceBindingSource(InputControlType control)
        {
            Control = control;
        }

        public override string Name { get { return "Unknown " + Readable(Control.ToString()); } }
        public override BindingSourceType BindingSourceType { get { return BindingSourceType.UnknownDeviceBindingSource; } }
        internal override string Target { get { return Control.ToString(); } }

        public override float GetValue(InputDevice device)
        {
            return device != null && !device.IsKnown ? device.GetControl(Control) : 0;
        }
    }
}
