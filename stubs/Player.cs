// Stand-in for the engine's player and its scene: builds in code the objects the scripts' fields
// name, wires those fields, joins the controls to their handlers as the scene's events do, and runs
// the frame loop at 60 Hz until the window closes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Nes3D;
using Nes3D.UI;
using Nes3D.Utils;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Player
    {
        /// <summary>
        /// The scene's root scripts in creation order: Emulator first, so its Awake and Start run
        /// before the rest. Fields name the others (Speaker, Video3D, LightControl and its Light,
        /// the map camera, TexEditorController...), which are made as children.
        /// </summary>
        static readonly Type[] Roots =
        {
            typeof(Emulator), typeof(Misc), typeof(Gamepads), typeof(InControl.InControlManager),
            typeof(HedgehogTeam.EasyTouch.EasyTouch), typeof(CameraControl), typeof(RotEffect),
            typeof(CameraResolution), typeof(CursorManager), typeof(UIController),
            typeof(SettingController), typeof(EditorController), typeof(VRRaycaster),
            typeof(OVRResetOrientation), typeof(OVRWaitCursor), typeof(EventSystems.EventSystem),
        };

        /// <summary>The choices the scene gives its dropdowns (by script and field).</summary>
        static readonly Dictionary<string, string[]> Choices = new Dictionary<string, string[]>
        {
            { "SettingController.quality", QualitySettings.names },
            { "SettingController.vrMode", XR.XRSettings.supportedDevices },
            { "SettingController.vSync", new[] { "Don't Sync", "Every V Blank", "Every Second V Blank" } },
            { "SettingController.scanDirection", new[] { "Top", "Left", "Bottom", "Right" } },
            { "EditorController.layer", Enum.GetNames(typeof(Nes3D.Engine3D.ZLayer)) },
            { "EditorController.mode", Enum.GetNames(typeof(Nes3D.Engine3D.SelectionMode)) },
            { "EditorController.geo", new[] { "0", "1", "2", "3", "4", "5" } },
            { "TexEditorController.mode", new[] { "Palette", "Direct" } },
        };

        static readonly List<Component> scene = new List<Component>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static double next;

        public static int Main(string[] args)
        {
            int frames = 300;
            string lua = null;
            foreach (var arg in args)
            {
                if (arg.StartsWith("--frames="))
                    frames = int.Parse(arg.Substring(9));
                else if (arg.StartsWith("--lua="))
                    lua = arg.Substring(6);
            }
            Load();
            int frame = 1;
            // A ROM given with --r is taken by the engine thread: the file runs once the game shows.
            for (; lua != null && frame < 120 && !(Engine.Ins.IsRunning && Nes3D.Engine3D.FrameManager.Ins.shapeCount > 0); ++frame)
                Step();
            using var env = lua == null ? null : new XLua.LuaEnv();
            try
            {
                env?.DoString(File.ReadAllText(lua));
            }
            catch (Exception e)
            {
                // A failing file is logged; the game runs on.
                Debug.LogException(e);
            }
            for (; frame < frames && !Application.HasQuit; ++frame)
                Step();
            return Close() ? 0 : 1;
        }

        public static void Load()
        {
            scene.Clear();
            var roots = new List<GameObject>();
            foreach (var type in Roots)
            {
                if (scene.Any(c => c.GetType() == type))
                    continue;
                var go = new GameObject(type.Name);
                go.SetActive(false);
                roots.Add(go);
                if (type == typeof(CameraControl))
                    // CameraControl moves the rig; the main camera sits at its origin.
                    Make(typeof(Camera), "Main Camera", go).gameObject.tag = "MainCamera";
                Wire(Add(go, type));
            }
            Join();
            foreach (var go in roots)
                go.SetActive(true);
            Step();
        }

        /// <summary>Runs frames, each at its 60 Hz time.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; ++i)
            {
                double wait = next - clock.Elapsed.TotalSeconds;
                if (wait > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(wait));
                // A late frame is not caught up: the next one comes a frame's time after it.
                next = Math.Max(next, clock.Elapsed.TotalSeconds) + 1.0 / 60;
                PlayerLoop.RunFrame();
            }
        }

        /// <summary>Closes the window as a user does, then clears the scene; returns whether the
        /// program quit by itself.</summary>
        public static bool Close()
        {
            Application.Quit();
            for (int i = 0; i < 300 && !Application.HasQuit; ++i)
                Step();
            bool quit = Application.HasQuit;
            if (!quit && Engine.Ins != null && !Engine.Ins.quitting)
            {
                // The QUIT path failed: the worker is stopped so it does not outlive the scene.
                Debug.LogError("Player: the engine did not quit");
                Engine.Ins.quitting = true;
                Engine.Ins.StartFrame.Set();
                Thread.Sleep(200);
            }
            PlayerLoop.DestroyAll();
            scene.Clear();
            return quit;
        }

        static T Find<T>()
        {
            return scene.OfType<T>().First();
        }

        /// <summary>A control the scene holds beside the scripts' fields.</summary>
        static T Child<T>(GameObject parent, string name) where T : Component
        {
            return (T)Make(typeof(T), name, parent);
        }

        static void OnClick(GameObject go, UnityAction call)
        {
            go.AddComponent<Image>();
            go.AddComponent<Button>().onClick.AddListener(call);
        }

        /// <summary>
        /// Joins each control to the handler that the scene's event calls, making the controls that
        /// only the scene holds: the frame-rate field, the preset name fields, the navigation
        /// buttons, the texture tool and restore, the message box's OK and the menu on the UI panel.
        /// </summary>
        static void Join()
        {
            var s = Find<SettingController>();
            s.quality.onValueChanged.AddListener(s.GraphicQualityChanged);
            s.vrMode.onValueChanged.AddListener(s.VRDropdownChanged);
            s.vSync.onValueChanged.AddListener(s.VSyncChanged);
            s.gameSpeed.onValueChanged.AddListener(s.SpeedSliderChanged);
            s.volume.onValueChanged.AddListener(s.SoundSliderChanged);
            s.samePalette.onValueChanged.AddListener(s.SamePaletteChanged);
            s.tolerance.onEndEdit.AddListener(s.ToleranceChanged);
            s.autoLayering.onValueChanged.AddListener(s.AutoLayeringChanged);
            s.tilting.onValueChanged.AddListener(s.TiltingChanged);
            s.scanDirection.onValueChanged.AddListener(s.ScanDirectionChanged);
            Child<InputField>(s.gameObject, "frameRate").onEndEdit.AddListener(s.FrameRateChanged);

            var e = Find<EditorController>();
            e.enable.isOn = true; // a shape shows by default, as a new toggle starts in the engine's editor
            e.mode.onValueChanged.AddListener(e.OnModeChange);
            e.deformToggle.onValueChanged.AddListener(e.OnDeformChanged);
            e.texToggle.onValueChanged.AddListener(e.OnTexChanged);
            e.trackButton.onClick.AddListener(e.OnTracking);
            OnClick(e.adjustButton, e.OnApplyClick);
            OnClick(e.deleteButton, e.OnDeleteClick);
            OnClick(e.mergeButton, e.OnMergeClick);
            OnClick(e.delete_mergeButton, e.OnDelMergeClick);
            OnClick(e.createButton, e.OnCreateClick);
            OnClick(e.cloneButton, e.OnCloneClick);
            Child<Button>(e.navigationPanel, "back").onClick.AddListener(e.OnBackClick);
            Child<Button>(e.navigationPanel, "next").onClick.AddListener(e.OnNextClick);
            foreach (var b in e.saveButtons.Concat(e.saveAnimButtons))
                Child<InputField>(b.gameObject, "name").onEndEdit.AddListener(b.GetComponent<NameChangeableButton>().ChangeName);

            var t = e.texEditor;
            t.copyButton.onClick.AddListener(t.OnCopyClick);
            t.pasteButton.onClick.AddListener(t.OnPasteClick);
            t.reverseButton.onClick.AddListener(t.OnReverseClick);
            t.selectedColor.onClick.AddListener(t.OnSelectColor);
            t.mode.onValueChanged.AddListener(t.OnModeChanged);
            var tool = Child<Dropdown>(t.gameObject, "tool");
            tool.AddOptions(new List<string> { "Pen", "Fill", "Picker" });
            tool.onValueChanged.AddListener(t.OnToolChanged);
            Child<Button>(t.gameObject, "restore").onClick.AddListener(t.OnRestoreClick);

            // The menu, shown again by a click on the cursor's panel trigger while a game runs.
            var ui = Find<UIController>();
            OnClick(Find<CursorManager>().panelTrigger, ui.EnablePanel);
            Child<Button>(ui.msgBox, "OK").onClick.AddListener(ui.CloseMsgBox);
            var emu = Find<Emulator>();
            var cam = Find<CameraControl>();
            var path = Child<InputField>(ui.panel, "path");
            var commands = new Dictionary<string, UnityAction>
            {
                { "Play", emu.Play }, { "Pause", emu.Pause }, { "TogglePlayPause", emu.TogglePlayPause },
                { "Reset", emu.Reset }, { "QuickSave", emu.QuickSave }, { "QuickLoad", emu.QuickLoad },
                { "Save3DN", emu.Save3DN }, { "Quit", emu.Quit }, { "ToggleScreen", emu.ToggleScreen },
                { "ToggleMode", cam.ToggleMode }, { "ResetView", cam.ResetView }, { "AdjustResolution", () => cam.AdjustResolution() },
                { "Open", () => emu.Open(path.text) }, { "SaveState", () => emu.SaveState(path.text) },
                { "LoadState", () => emu.LoadState(path.text) },
            };
            foreach (var c in commands)
                Child<Button>(ui.panel, c.Key).onClick.AddListener(c.Value);
        }

        static Component Add(GameObject go, Type type)
        {
            var c = go.GetComponent(type) ?? go.AddComponent(type);
            scene.Add(c);
            return c;
        }

        /// <summary>A child object holding a component of type; controls get a label.</summary>
        static Component Make(Type type, string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            if (type == typeof(GameObject))
                return go.transform;
            if (type == typeof(Button))
                go.AddComponent<Image>();
            var c = Add(go, type);
            if (c is Button || c is Toggle)
            {
                var label = new GameObject("Text");
                label.transform.SetParent(go.transform, false);
                label.AddComponent<Text>().text = name;
            }
            return c;
        }

        /// <summary>
        /// Fills every null serialized field of a Component or GameObject type (arrays and lists
        /// too), each control under a parent of its own; own scripts are shared and wired in turn.
        /// </summary>
        static void Wire(Component owner)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var f in t.GetFields(flags | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute)) : f.IsDefined(typeof(SerializeField));
                    if (!serialized || f.GetValue(owner) != null)
                        continue;
                    var ft = f.FieldType;
                    var elem = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (elem == null)
                    {
                        if (!Usable(ft))
                            continue;
                        // RotEffect tilts the view: the object under which Video3D shows the shapes.
                        var value = owner is RotEffect ? Find<Nes3D.Engine3D.Video3D>().transform : Field(ft, f.Name, owner);
                        f.SetValue(owner, value);
                        if (value is Dropdown d && Choices.TryGetValue(t.Name + "." + f.Name, out var choices))
                            d.AddOptions(choices.ToList());
                        else if (value is Slider s && f.Name == "gameSpeed")
                        {
                            // Each step is 7.5 frames a second: 30 to 90 Hz.
                            s.minValue = -4;
                            s.maxValue = 4;
                        }
                        continue;
                    }
                    if (!Usable(elem))
                        continue;
                    int n = f.Name.StartsWith("save") ? 5 : f.Name == "colorButtons" || f.Name == "sizeButtons" ? 4 : 3;
                    var row = new GameObject(f.Name);
                    row.transform.SetParent(owner.transform, false);
                    var items = Array.CreateInstance(elem, n);
                    for (int i = 0; i < n; ++i)
                    {
                        var c = Make(elem, f.Name == "sizeButtons" ? (1 << i).ToString() : f.Name + i, row);
                        if (ft.IsGenericType)
                            Add(c.gameObject, typeof(NameChangeableButton));
                        items.SetValue(elem == typeof(GameObject) ? c.gameObject : c, i);
                    }
                    f.SetValue(owner, ft.IsArray ? items : Activator.CreateInstance(ft, items));
                }
            }
        }

        static bool Usable(Type t)
        {
            return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
        }

        static object Field(Type type, string name, Component owner)
        {
            // An own script already in the scene is shared rather than made twice.
            bool own = typeof(MonoBehaviour).IsAssignableFrom(type) && (type.Namespace == null || type.Namespace.StartsWith("Nes3D"));
            var c = own ? scene.FirstOrDefault(x => type.IsInstanceOfType(x)) : null;
            if (c == null)
            {
                var holder = new GameObject(name);
                holder.transform.SetParent(owner.transform, false);
                c = Make(type, name, holder);
                if (own)
                    Wire(c);
            }
            return type == typeof(GameObject) ? c.gameObject : c;
        }
    }
}
