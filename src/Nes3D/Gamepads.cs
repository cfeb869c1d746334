/*
 * Singleton MonoBehaviour that owns two Gamepad instances and presents them as one combined pad.
 * Awake names the actions, builds both players, prepares keyboard and controller listen options,
 * and subscribes to InControl device events; OnDestroy unsubscribes. AssignController gives each
 * newly active device to the first free player, OnDeviceDetached frees the slot, and Listen
 * rebinds a single action. Pressed properties and State OR both players together, while GetInput
 * and the indexer reach one player. Bindings are saved on quit.
 */
using InControl;
using UnityEngine;

namespace Nes3D
{
    public class Gamepads : MonoBehaviour, INespad3D, INespad
    {
        /// <summary>
        /// Order is the index into DefKeys, ActionNames and each Gamepad's actions; Gamepad's Move
        /// also uses indices 0 to 3 directly, so reordering breaks movement.
        /// </summary>
        public enum ActionIdent
        {
            Left = 0,
            Right,
            Up,
            Down,
            A,
            B,
            Select,
            Start,
            RotLeft,
            RotRight,
            RotUp,
            RotDown,
            ZoomIn,
            ZoomOut,
        }

        /// <summary>
        /// Values double as indices into options: 0 for keyboard, 1 for controllers.
        /// </summary>
        public enum InputType
        {
            Keyboard = 0,
            Controller = 1,
        }

        /// <summary>
        /// Maps a player's RawState bit mask to the value that State reports.
        /// </summary>
        public delegate int PostProcess(int input);

        /// <summary>
        /// Default key for each ActionIdent, in the same order; its length sizes ActionNames and
        /// every Gamepad's actions array.
        /// </summary>
        public static readonly Key[] DefKeys = new Key[] {
            Key.LeftArrow, Key.RightArrow, Key.UpArrow, Key.DownArrow,
            Key.X, Key.Z, Key.Space, Key.Return, Key.F7, Key.F8, Key.F9,
            Key.F10, Key.Minus, Key.Equals
        };

        /// <summary>
        /// Empty until Awake fills it; Gamepad constructors read it.
        /// </summary>
        public static string[] ActionNames = new string[DefKeys.Length];

        /// <summary>
        /// Set in Awake, so the most recently awakened instance wins.
        /// </summary>
        public static Gamepads Ins { get; private set; }

        Gamepad[] gamepads;

        /// <summary>
        /// Index 0 is used for keyboard rebinding, index 1 for controller rebinding.
        /// </summary>
        BindingListenOptions[] options = new BindingListenOptions[2];

        void Awake()
        {
            Ins = this;

            // Converts enum values to their names; for example, (ActionIdent)4 becomes "A". This
            // must run before the Gamepad constructors below.
            for (int i = 0; i < DefKeys.Length; ++i)
                ActionNames[i] = (ActionIdent)i + "";

            gamepads = new Gamepad[2];
            gamepads[0] = new Gamepad(0);
            gamepads[1] = new Gamepad(1);

            for (int i = 0; i < 2; ++i)
            {
                options[i] = new BindingListenOptions();

                if (i == 0)
                {
                    options[i].IncludeControllers = false;
                    options[i].IncludeKeys = true;
                    options[i].IncludeUnknownControllers = false;
                }
                else
                {

                    options[i].IncludeKeys = false;
                    options[i].IncludeControllers = true;
                    options[i].IncludeUnknownControllers = true;
                }

                options[i].IncludeNonStandardControls = true;
                options[i].AllowDuplicateBindingsPerSet = true;
                options[i].IncludeModifiersAsFirstClassKeys = true;
                options[i].IncludeMouseButtons = false;
                // With one binding allowed per type, a new capture replaces the previous one for
                // that input kind.
                options[i].MaxAllowedBindingsPerType = 1;
            }

            InputManager.OnDeviceDetached += OnDeviceDetached;
            InputManager.OnActiveDeviceChanged += AssignController;
        }

        public void SaveConfig()
        {
            gamepads[0].SaveConfig();
            gamepads[1].SaveConfig();
        }

        void OnDestroy()
        {
            InputManager.OnDeviceDetached -= OnDeviceDetached;
            InputManager.OnActiveDeviceChanged -= AssignController;
        }

        void OnApplicationQuit()
        {
            SaveConfig();
        }

        /// <summary>
        /// Frees only the first slot holding the detached device, so a later AssignController can
        /// reuse that slot.
        /// </summary>
        void OnDeviceDetached(InputDevice inputDevice)
        {
            for (int i = 0; i < gamepads.Length; ++i)
            {
                if (inputDevice == gamepads[i].Device)
                {
                    gamepads[i].Device = InputDevice.Null;
                    break;
                }
            }
        }

        /// <summary>
        /// Clearing listenWithAction on both sets cancels any pending capture.
        /// </summary>
        public void StopListen()
        {
            for (int i = 0; i < 2; ++i)
            {
                gamepads[i].listenWithAction = null;
            }
        }

        /// <summary>
        /// typeIndex 0 (keyboard) always proceeds; typeIndex 1 needs the player to have a device.
        /// Old bindings of that type are removed before capture, so the new one replaces them. For
        /// example, Listen(1, 1, 4) on a player with no device only cancels pending listens.
        /// </summary>
        public void Listen(int playerIndex, int typeIndex, int inputIndex)
        {
            StopListen();

            if (typeIndex == 0 || gamepads[playerIndex].Device != InputDevice.Null)
            {
                var action = gamepads[playerIndex].actions[inputIndex];
                action.ListenOptions = options[typeIndex];

                gamepads[playerIndex].ClearBinding(typeIndex, inputIndex);
                action.ListenForBinding();
            }
        }

        void AssignController(InputDevice active)
        {
            // The event argument is ignored; InputManager.ActiveDevice is read instead.
            if (InputManager.ActiveDevice != InputDevice.Null)
            {
                // Player 0 is filled first. A device already held by the other player is never
                // copied, so the first controller used goes to player 0, the second to player 1,
                // and any further ones are ignored until a slot frees.
                if (gamepads[0].Device == InputDevice.Null && InputManager.ActiveDevice != gamepads[1].Device)
                {
                    gamepads[0].Device = InputManager.ActiveDevice;
                }
                else if (gamepads[1].Device == InputDevice.Null && InputManager.ActiveDevice != gamepads[0].Device)
                {
                    gamepads[1].Device = InputManager.ActiveDevice;
                }
            }
        }

        public int GetInput(int index)
        {
            // One player's post-processed state, unlike State below, which ORs both players.
            return gamepads[index].State;
        }

        /// <summary>
        /// True if either player presses the input.
        /// </summary>
        public bool RotLeftPressed
        {
            get { return gamepads[0].RotLeftPressed || gamepads[1].RotLeftPressed; }
        }

        public bool RotRightPressed
        {
            get { return gamepads[0].RotRightPressed || gamepads[1].RotRightPressed; }
        }

        public bool RotUpPressed
        {
            get { return gamepads[0].RotUpPressed || gamepads[1].RotUpPressed; }
        }

        public bool RotDownPressed
        {
            get { return gamepads[0].RotDownPressed || gamepads[1].RotDownPressed; }
        }

        public bool ZoomInPressed
        {
            get { return gamepads[0].ZoomInPressed || gamepads[1].ZoomInPressed; }
        }

        public bool ZoomOutPressed
        {
            get { return gamepads[0].ZoomOutPressed || gamepads[1].ZoomOutPressed; }
        }


        public bool UpPressed
        {
            get { return gamepads[0].UpPressed || gamepads[1].UpPressed; }
        }

        public bool DownPressed
        {
            get { return gamepads[0].DownPressed || gamepads[1].DownPressed; }
        }

        public bool LeftPressed
        {
            get { return gamepads[0].LeftPressed || gamepads[1].LeftPressed; }
        }

        public bool RightPressed
        {
            get { return gamepads[0].RightPressed || gamepads[1].RightPressed; }
        }

        public bool SelectPressed
        {
            get { return gamepads[0].SelectPressed || gamepads[1].SelectPressed; }
        }

        public bool StartPressed
        {
            get { return gamepads[0].StartPressed || gamepads[1].StartPressed; }
        }

        public bool APressed
        {
            get { return gamepads[0].APressed || gamepads[1].APressed; }
        }

        public bool BPressed
        {
            get { return gamepads[0].BPressed || gamepads[1].BPressed; }
        }

        /// <summary>
        /// A button held on either player is held. Example: 0x01 | 0x09 = 0x09.
        /// </summary>
        public int State
        {
            get { return gamepads[0].State | gamepads[1].State; }
        }

        /// <summary>
        /// Direct access to one player, index 0 or 1, for example for binding UI.
        /// </summary>
        public Gamepad this[int index]
        {
            get { return gamepads[index]; }
        }
    }
}
