/*
 * Wraps one player's InControl action set: one action per Gamepads.ActionIdent entry plus a
 * two-axis Move built from the four direction actions. The constructor creates the actions.
 * LoadConfig then either restores saved bindings from PlayerPrefs under a per-player key or
 * installs default controller bindings, adding keyboard defaults only for player 0. Pressed
 * properties read the actions, RawState packs eight of them into a bit mask, and State can pass
 * that mask through postProcess. Gamepads owns the instances, sets their Device and drives
 * rebinding through ClearBinding and the public actions array.
 */
using UnityEngine;
using DG.Tweening;
using InControl;

namespace Nes3D
{
    public class Gamepad : PlayerActionSet, INespad3D, INespad
    {
        /// <summary>
        /// Values are the type argument of ClearBinding and GetBindingTexts: 0 selects key
        /// bindings, 1 selects controller bindings.
        /// </summary>
        public enum InputType
        {
            Keyboard = 0,
            Controller = 1,
        };

        /// <summary>
        /// Built from the Left, Right, Down and Up actions, so the direction properties below use
        /// Move's threshold rather than the individual actions' thresholds.
        /// </summary>
        public PlayerTwoAxisAction Move;

        /// <summary>
        /// Indexed by (int)Gamepads.ActionIdent and sized from DefKeys, so both tables must keep
        /// the same length and order. Public so Gamepads can set ListenOptions on one action and
        /// start listening.
        /// </summary>
        public PlayerAction[] actions = new PlayerAction[Gamepads.DefKeys.Length];
        /// <summary>
        /// Shared buffer returned by GetBindingTexts; each call overwrites the same array the
        /// previous caller received.
        /// </summary>
        string[] bindingText = new string[Gamepads.DefKeys.Length];

        int index;
        string id;

        public Gamepad(int _index)
        {
            // Starts with no device attached; Gamepads.AssignController sets one once a controller
            // becomes active.
            Device = InputDevice.Null;

            index = _index;

            for (int i = 0; i < actions.Length; ++i)
            {
                // Reads Gamepads.ActionNames, which Gamepads.Awake fills before it constructs any
                // Gamepad, so that order is required.
                actions[i] = CreatePlayerAction(Gamepads.ActionNames[i]);
            }

            // Arguments are negative X, positive X, negative Y, positive Y: Left(0), Right(1),
            // Down(3), Up(2) by ActionIdent.
            Move = CreateTwoAxisPlayerAction(actions[0], actions[1], actions[3], actions[2]);

            // Triggers are bound to RotDown and RotUp, so these count as pressed only above 0.6;
            // for example, a trigger at 0.5 leaves RotDown not pressed.
            actions[(int)Gamepads.ActionIdent.RotDown].StateThreshold = 0.6f;
            actions[(int)Gamepads.ActionIdent.RotUp].StateThreshold = 0.6f;

            actions[(int)Gamepads.ActionIdent.RotLeft].StateThreshold = 0.6f;
            actions[(int)Gamepads.ActionIdent.RotRight].StateThreshold = 0.6f;

            Move.StateThreshold = 0.6f;

            // Per-player PlayerPrefs key; for example, index 1 gives "Gamepad1 Binding".
            id = "Gamepad" + index + " Binding";

            LoadConfig();
        }

        /// <summary>
        /// A saved string replaces the bindings through PlayerActionSet.Load. Without one, bindings
        /// are cleared first so repeated calls don't stack copies, then controller defaults are
        /// added, and keyboard defaults are added only for player 0.
        /// </summary>
        public void LoadConfig()
        {
            if (PlayerPrefs.HasKey(id))
            {
                var binding = PlayerPrefs.GetString(id);
                Load(binding);
            }
            else
            {
                foreach (var action in actions)
                    action.ClearBindings();
                CreateJoystickBindings();

                if (index == 0)
                    CreateKeyboardBindings();
            }
        }

        public void SaveConfig()
        {
            // Save() serializes the set's bindings; PlayerPrefs.Save writes them out immediately
            // rather than waiting for Unity to do so.
            PlayerPrefs.SetString(id, Save());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Pairs DefKeys[i] with actions[i], relying on DefKeys following ActionIdent order;
        /// returns this for chaining.
        /// </summary>
        public Gamepad CreateKeyboardBindings()
        {
            for (int i = 0; i < actions.Length; ++i)
                actions[i].AddDefaultBinding(Gamepads.DefKeys[i]);

            return this;
        }

        /// <summary>
        /// Maps each action to a standard InControl control, such as bumpers to horizontal
        /// rotation, triggers to vertical rotation and the D-pad to the directions.
        /// </summary>
        public Gamepad CreateJoystickBindings()
        {
            actions[(int)Gamepads.ActionIdent.Select].AddBinding(new DeviceBindingSource(InputControlType.Back));
            actions[(int)Gamepads.ActionIdent.Start].AddBinding(new DeviceBindingSource(InputControlType.Start));

            actions[(int)Gamepads.ActionIdent.A].AddBinding(new DeviceBindingSource(InputControlType.Action1));
            actions[(int)Gamepads.ActionIdent.B].AddBinding(new DeviceBindingSource(InputControlType.Action3));

            actions[(int)Gamepads.ActionIdent.RotLeft].AddBinding(new DeviceBindingSource(InputControlType.LeftBumper));
            actions[(int)Gamepads.ActionIdent.RotRight].AddBinding(new DeviceBindingSource(InputControlType.RightBumper));

            actions[(int)Gamepads.ActionIdent.RotDown].AddBinding(new DeviceBindingSource(InputControlType.LeftTrigger));
            actions[(int)Gamepads.ActionIdent.RotUp].AddBinding(new DeviceBindingSource(InputControlType.RightTrigger));

            actions[(int)Gamepads.ActionIdent.Up].AddBinding(new DeviceBindingSource(InputControlType.DPadUp));
            actions[(int)Gamepads.ActionIdent.Down].AddBinding(new DeviceBindingSource(InputControlType.DPadDown));
            actions[(int)Gamepads.ActionIdent.Left].AddBinding(new DeviceBindingSource(InputControlType.DPadLeft));
            actions[(int)Gamepads.ActionIdent.Right].AddBinding(new DeviceBindingSource(InputControlType.DPadRight));

            actions[(int)Gamepads.ActionIdent.ZoomIn].AddBinding(new DeviceBindingSource(InputControlType.Action2));
            actions[(int)Gamepads.ActionIdent.ZoomOut].AddBinding(new DeviceBindingSource(InputControlType.Action4));

            return this;
        }

        /// <summary>
        /// Type 0 matches key bindings only. Type 1 matches known and unknown device bindings. Any
        /// other type matches nothing.
        /// </summary>
        bool IsCompatible(BindingSourceType source, int type)
        {
            return (source == BindingSourceType.KeyBindingSource && type == (int)InputType.Keyboard) ||
                   (type == (int)InputType.Controller && (
                   source == BindingSourceType.UnknownDeviceBindingSource ||
                   source == BindingSourceType.DeviceBindingSource));
        }

        /// <summary>
        /// Here index is the action index and hides the player-index field; every binding of the
        /// chosen kind is removed from that one action.
        /// </summary>
        public void ClearBinding(int type, int index)
        {
            foreach (var res in actions[index].Bindings)
            {
                if (IsCompatible(res.BindingSourceType, type))
                {
                    actions[index].RemoveBinding(res);
                }
            }
        }

        /// <summary>
        /// Each action shows the Name of its first binding of the requested kind, or an empty
        /// string if it has none.
        /// </summary>
        public string[] GetBindingTexts(int type)
        {
            for (int i = 0; i < actions.Length; ++i)
            {
                bindingText[i] = string.Empty;

                foreach (var res in actions[i].Bindings)
                {
                    if (IsCompatible(res.BindingSourceType, type))
                    {
                        bindingText[i] = res.Name;
                        break;
                    }
                }
            }

            return bindingText;
        }

        /// <summary>
        /// Bit layout: A=0, B=1, Select=2, Start=3, Up=4, Down=5, Left=6, Right=7. For example, A
        /// plus Right gives 1 + 128 = 0x81. Rotation and zoom are not included.
        /// </summary>
        public int RawState
        {
            get
            {
                int state = 0;

                if (UpPressed)
                    state |= 1 << 4;
                if (DownPressed)
                    state |= 1 << 5;
                if (LeftPressed)
                    state |= 1 << 6;
                if (RightPressed)
                    state |= 1 << 7;

                if (APressed)
                    state |= 1 << 0;
                if (BPressed)
                    state |= 1 << 1;
                if (SelectPressed)
                    state |= 1 << 2;
                if (StartPressed)
                    state |= 1 << 3;

                return state;
            }
        }

        /// <summary>
        /// Optional transform applied to RawState; when null, State equals RawState.
        /// </summary>
        public Gamepads.PostProcess postProcess;

        public int State
        {
            get { return postProcess == null ? RawState : postProcess(RawState); }
        }

        /// <summary>
        /// Reads through Move so that the 0.6 threshold set on Move applies.
        /// </summary>
        public bool UpPressed
        {
            get { return Move.Up.IsPressed; }
        }

        public bool DownPressed
        {
            get { return Move.Down.IsPressed; }
        }

        public bool LeftPressed
        {
            get { return Move.Left.IsPressed; }
        }

        public bool RightPressed
        {
            get { return Move.Right.IsPressed; }
        }

        public bool SelectPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.Select].IsPressed; }
        }

        public bool StartPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.Start].IsPressed; }
        }

        public bool APressed
        {
            get { return actions[(int)Gamepads.ActionIdent.A].IsPressed; }
        }

        public bool BPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.B].IsPressed; }
        }

        /// <summary>
        /// Rotation and zoom read their actions directly and reach callers only through these
        /// properties, not through State.
        /// </summary>
        public bool RotLeftPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.RotLeft].IsPressed; }
        }

        public bool RotRightPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.RotRight].IsPressed; }
        }

        public bool RotUpPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.RotUp].IsPressed; }
        }

        public bool RotDownPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.RotDown].IsPressed; }
        }

        public bool ZoomInPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.ZoomIn].IsPressed; }
        }

        public bool ZoomOutPressed
        {
            get { return actions[(int)Gamepads.ActionIdent.ZoomOut].IsPressed; }
        }
    }
}
