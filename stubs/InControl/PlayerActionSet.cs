// Stands in for the input library's player actions (InControl): an action set owns named actions
// bound to keys and to controls of the set's device, saves and loads every binding as text, and
// listens for the next key or control to bind.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using UnityEngine;

namespace InControl
{
    public class BindingListenOptions
    {
        public bool IncludeKeys { get; set; } = true;
        public bool IncludeControllers { get; set; } = true;
        public bool IncludeUnknownControllers { get; set; }
        /// <summary>Every control here is a standard one, so this changes nothing.</summary>
        public bool IncludeNonStandardControls { get; set; }
        /// <summary>No mouse bindings exist here, so this changes nothing.</summary>
        public bool IncludeMouseButtons { get; set; }
        /// <summary>Shift, Control and Alt bind on their own only when this is set.</summary>
        public bool IncludeModifiersAsFirstClassKeys { get; set; }
        /// <summary>When false, a source bound to another action of the set is refused.</summary>
        public bool AllowDuplicateBindingsPerSet { get; set; }
        /// <summary>0 is no limit; otherwise the oldest bindings of the new one's kind make room.</summary>
        public int MaxAllowedBindingsPerType { get; set; }
    }

    public abstract class PlayerActionSet
    {
        readonly List<PlayerAction> actions = new List<PlayerAction>();
        InputDevice device = InputDevice.Null;

        /// <summary>The controller whose controls the device bindings read; InputDevice.Null for none.</summary>
        public InputDevice Device
        {
            get { return device; }
            set { device = value ?? InputDevice.Null; }
        }

        /// <summary>The action listening for a new binding, if any; null stops listening.</summary>
        public PlayerAction listenWithAction { get; set; }

        public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();

        protected PlayerActionSet()
        {
            InputManager.AddActionSet(this);
        }

        protected PlayerAction CreatePlayerAction(string name)
        {
            var action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        protected PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeX, PlayerAction positiveX,
            PlayerAction negativeY, PlayerAction positiveY)
        {
            return new PlayerTwoAxisAction(negativeX, positiveX, negativeY, positiveY);
        }

        /// <summary>One line per binding: action name, kind and key or control, tab separated.</summary>
        public string Save()
        {
            var sb = new StringBuilder();
            foreach (var action in actions)
                foreach (var binding in action.Bindings)
                    sb.Append(action.Name).Append('\t').Append(binding.BindingSourceType).Append('\t')
                        .Append(binding.Target).Append('\n');
            return sb.ToString();
        }

        /// <summary>Replaces every binding with the ones in a Save() string; unreadable lines are skipped.</summary>
        public void Load(string data)
        {
            if (data == null)
                return;
            foreach (var action in actions)
                action.ClearBindings();
            foreach (var line in data.Split('\n'))
            {
                var parts = line.Trim('\r').Split('\t');
                if (parts.Length != 3)
                    continue;
                var action = actions.Find(a => a.Name == parts[0]);
                var binding = BindingSource.Parse(parts[1], parts[2]);
                if (action != null && binding != null)
                    action.AddBinding(binding);
            }
        }

        internal bool IsBoundElsewhere(BindingSource binding, PlayerAction except)
        {
            return actions.Exists(a => a != except && a.HasBinding(binding));
        }

        internal void Update()
        {
            foreach (var action in actions)
                action.Update(device);
            if (listenWithAction != null)
                listenWithAction.Listen(ListenDevice);
        }

        /// <summary>Listening reads the set's device, or the active one while the set has none.</summary>
        internal InputDevice ListenDevice
        {
            get { return device == InputDevice.Null ? InputManager.ActiveDevice : device; }
        }
    }

    public class PlayerAction
    {
        static readonly Key[] allKeys = (Key[])Enum.GetValues(typeof(Key));
        static readonly InputControlType[] allControls = (InputControlType[])Enum.GetValues(typeof(InputControlType));

        readonly List<BindingSource> bindings = new List<BindingSource>();
        float[] listenValues;
        // Written on the main thread once a frame, read by any thread.
        volatile float value;

        public string Name { get; private set; }
        public PlayerActionSet Owner { get; private set; }

        /// <summary>The action counts as pressed once its value is past this.</summary>
        public float StateThreshold { get; set; }

        /// <summary>Options for ListenForBinding; the set's options when null.</summary>
        public BindingListenOptions ListenOptions { get; set; }

        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
        }

        /// <summary>The strongest binding, 0 to 1, as of the last frame.</summary>
        public float Value { get { return value; } }

        public bool IsPressed { get { return value > StateThreshold; } }

        /// <summary>A snapshot, so bindings may be removed while walking it.</summary>
        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return new List<BindingSource>(bindings).AsReadOnly(); }
        }

        internal bool HasBinding(BindingSource binding)
        {
            return bindings.Contains(binding);
        }

        public void ClearBindings()
        {
            bindings.Clear();
        }

        public void AddDefaultBinding(Key key)
        {
            AddBinding(new KeyBindingSource(key));
        }

        /// <summary>False when the action already has that binding.</summary>
        public bool AddBinding(BindingSource binding)
        {
            if (binding == null || bindings.Contains(binding))
                return false;
            bindings.Add(binding);
            return true;
        }

        public void RemoveBinding(BindingSource binding)
        {
            bindings.Remove(binding);
        }

        /// <summary>The next key or control that ListenOptions allows becomes a binding of this action.</summary>
        public void ListenForBinding()
        {
            Owner.listenWithAction = this;
            listenValues = ReadControls(Owner.ListenDevice);
        }

        static float[] ReadControls(InputDevice device)
        {
            var values = new float[allControls.Length];
            foreach (var control in allControls)
                values[(int)control] = Math.Abs(device.GetControl(control));
            return values;
        }

        internal void Update(InputDevice device)
        {
            float v = 0;
            foreach (var binding in bindings)
                v = Math.Max(v, binding.GetValue(device));
            value = Mathf.Clamp01(v);
        }

        internal void Listen(InputDevice device)
        {
            var options = ListenOptions ?? Owner.ListenOptions;
            BindingSource found = null;

            if (options.IncludeKeys)
            {
                foreach (var key in allKeys)
                {
                    if (key != Key.None && Input.GetKeyDown(KeyBindingSource.ToKeyCode(key)) &&
                        (options.IncludeModifiersAsFirstClassKeys || !KeyBindingSource.IsModifier(key)))
                    {
                        found = new KeyBindingSource(key);
                        break;
                    }
                }
            }

            // A control binds when it goes past half way; one held when listening began must be released first.
            var last = listenValues;
            listenValues = ReadControls(device);
            last = last ?? listenValues;
            foreach (var control in allControls)
            {
                if (found == null && listenValues[(int)control] > 0.5f && last[(int)control] <= 0.5f)
                {
                    if (device.IsKnown && options.IncludeControllers)
                        found = new DeviceBindingSource(control);
                    else if (!device.IsKnown && options.IncludeUnknownControllers)
                        found = new UnknownDeviceBindingSource(control);
                }
            }

            if (found == null || !options.AllowDuplicateBindingsPerSet && Owner.IsBoundElsewhere(found, this))
                return;

            if (!bindings.Contains(found))
            {
                if (options.MaxAllowedBindingsPerType > 0)
                {
                    var sameType = bindings.FindAll(b => b.BindingSourceType == found.BindingSourceType);
                    for (int i = 0; i <= sameType.Count - options.MaxAllowedBindingsPerType; ++i)
                        bindings.Remove(sameType[i]);
                }
                bindings.Add(found);
            }
            Owner.listenWithAction = null;
        }
    }

    /// <summary>One direction of a two-axis action.</summary>
    public class OneAxisInputControl
    {
        readonly Func<float> read;
        readonly PlayerTwoAxisAction owner;

        internal OneAxisInputControl(PlayerTwoAxisAction owner, Func<float> read)
        {
            this.owner = owner;
            this.read = read;
        }

        public float Value { get { return Math.Max(0, read()); } }

        public bool IsPressed { get { return Value > owner.StateThreshold; } }
    }

    /// <summary>Four actions as X (right minus left) and Y (up minus down); opposite ones cancel.</summary>
    public class PlayerTwoAxisAction
    {
        readonly PlayerAction negativeX, positiveX, negativeY, positiveY;

        public float StateThreshold { get; set; }

        public OneAxisInputControl Up { get; private set; }
        public OneAxisInputControl Down { get; private set; }
        public OneAxisInputControl Left { get; private set; }
        public OneAxisInputControl Right { get; private set; }

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
            Up = new OneAxisInputControl(this, () => Y);
            Down = new OneAxisInputControl(this, () => -Y);
            Left = new OneAxisInputControl(this, () => -X);
            Right = new OneAxisInputControl(this, () => X);
        }

        public float X { get { return positiveX.Value - negativeX.Value; } }
        public float Y { get { return positiveY.Value - negativeY.Value; } }
    }
}
