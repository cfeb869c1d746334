// Stands in for the input library's devices and manager (InControl): a controller is an
// InputDevice that a host or test attaches and whose controls it sets; the manager follows the
// active device and, once a frame, updates every action set and any binding being listened for.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        // Before Null, which needs it: static fields start in the order written.
        static readonly int controlCount = Enum.GetValues(typeof(InputControlType)).Length;

        /// <summary>No device: reads nothing and ignores SetControl.</summary>
        public static readonly InputDevice Null = new InputDevice("None");

        readonly float[] values = new float[controlCount];

        public string Name { get; private set; }

        /// <summary>A known layout binds as DeviceBindingSource, an unknown one as UnknownDeviceBindingSource.</summary>
        public bool IsKnown { get; private set; }

        /// <summary>When this device last had input; the latest one becomes InputManager.ActiveDevice.</summary>
        internal long LastInputTick;

        public InputDevice(string name, bool isKnown = true)
        {
            Name = name;
            IsKnown = isKnown;
        }

        public float GetControl(InputControlType control)
        {
            return values[(int)control];
        }

        /// <summary>Sets a control's value: 1 for a pressed button, 0 to 1 for a trigger.</summary>
        public void SetControl(InputControlType control, float value)
        {
            if (this == Null || values[(int)control] == value)
                return;
            values[(int)control] = value;
            if (value != 0)
                LastInputTick = InputManager.NextTick();
        }

        public override string ToString() { return Name; }
    }

    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();
        static long tick;

        public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;

        public static event Action<InputDevice> OnActiveDeviceChanged;
        public static event Action<InputDevice> OnDeviceDetached;

        internal static long NextTick()
        {
            return Interlocked.Increment(ref tick);
        }

        /// <summary>Plugs a controller in; the newest device becomes the active one.</summary>
        public static void AttachDevice(InputDevice device)
        {
            if (device == null || device == InputDevice.Null || devices.Contains(device))
                return;
            devices.Add(device);
            device.LastInputTick = NextTick();
            SetActive(device);
        }

        /// <summary>Unplugs a controller; the active one falls to the last used remaining device.</summary>
        public static void DetachDevice(InputDevice device)
        {
            if (!devices.Remove(device))
                return;
            if (OnDeviceDetached != null)
                OnDeviceDetached(device);
            if (ActiveDevice == device)
                SetActive(LatestDevice());
        }

        static InputDevice LatestDevice()
        {
            var latest = InputDevice.Null;
            foreach (var device in devices)
                if (latest == InputDevice.Null || device.LastInputTick > latest.LastInputTick)
                    latest = device;
            return latest;
        }

        static void SetActive(InputDevice device)
        {
            if (device == ActiveDevice)
                return;
            ActiveDevice = device;
            if (OnActiveDeviceChanged != null)
                OnActiveDeviceChanged(device);
        }

        internal static void AddActionSet(PlayerActionSet set)
        {
            sets.Add(set);
        }

        /// <summary>Once a frame (InControlManager.Update): active device, actions, listening.</summary>
        internal static void UpdateInternal()
        {
            SetActive(LatestDevice());
            foreach (var set in sets.ToArray())
                set.Update();
        }

        /// <summary>When the scene closes: devices, action sets and handlers are dropped.</summary>
        internal static void ResetInternal()
        {
            devices.Clear();
            sets.Clear();
            ActiveDevice = InputDevice.Null;
            OnActiveDeviceChanged = null;
            OnDeviceDetached = null;
        }
    }

    /// <summary>The scene object that drives InputManager each frame.</summary>
    public class InControlManager : MonoBehaviour
    {
        void Update()
        {
            InputManager.UpdateInternal();
        }

        void OnDestroy()
        {
            InputManager.ResetInternal();
        }
    }
}
