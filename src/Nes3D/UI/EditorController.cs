/*
 * Keeps a Unity editor panel's input widgets in step with the fields of the selected Pattern3D
 * objects, through the reflection-driven Binding objects built in Awake. SyncToUI copies the
 * primary selected shape into the widgets, with the mask marking fields that differ across the
 * selection. SyncFromUI writes widget values back, and the apply, merge, create and tracker
 * callbacks all go through it. The save-slot buttons and hotkeys run the same bindings against
 * patterns stored in SettingManager. Each Update refreshes widget visibility, advances the
 * emulator by frames queued with RunFrame, and dispatches Ctrl shortcuts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using Nes3D;
using Nes3D.Engine3D;
using Nes3D.Utils;
using UIWidgets;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Nes3D.UI
{
    public class EditorController : MonoBehaviour {

        /// <summary>
        /// Shared by every Binding built in Awake; SyncToUI's DetectMask calls use it to show which
        /// values differ among the selected shapes.
        /// </summary>
        public GameObject mask;

        public Tabs panel;
        public GameObject animPanel;
        public TexEditorController texEditor;
        public GameObject propertyPanel;

        /* ------- Geographic Parameters ------*/
        // Geo:[data.layer]
        Binding[] genericBindings;
        /// <summary>
        /// Holds the same four Binding instances as the tail of genericBindings (amplitude, pivot,
        /// speed, offset), so the animation save slots touch only the deformation fields.
        /// </summary>
        Binding[] animBindings;
        public Dropdown layer;

        public InputField depth;
        public InputField[] scale;
        public InputField[] offset;
        public InputField[] rotation;
        public InputField[] pivot;
        public InputField alpha;
        public InputField tags;

        public Toggle fn;
        public Toggle enable;

        public Dropdown geo;
        public Toggle antiShadow;
        public Toggle flip;
        public Toggle solid;

        public InputField csW;
        public InputField csH;

        public Toggle tex3D;

        /* ------- Animation Parameters ------ */
        public Dropdown mode;
        public Toggle deformToggle;
        public Toggle texToggle;

        public InputField[] dSpeedX;
        public InputField[] dOffsetX;
        public InputField[] dSpeedY;
        public InputField[] dOffsetY;
        public InputField[] dSpeedZ;
        public InputField[] dOffsetZ;
        public InputField[] dAmp;
        public InputField[] dPivot;

        /// <summary>
        /// Jagged arrays ordered X, Y, Z, filled in Awake from the per-axis arrays; the
        /// inputFieldAndMatrix bindings read them by property name through reflection.
        /// </summary>
        public InputField[][] DSpeed { get; set; }
        public InputField[][] DOffset { get; set; }

        /* --------------- Preset Selection ------------*/
        public GameObject navigationPanel;
        public GameObject mergeButton;
        public GameObject delete_mergeButton;
        public GameObject adjustButton;
        public GameObject deleteButton;
        public GameObject createButton;
        public GameObject cloneButton;
        public Button trackButton;
        /// <summary>
        /// Count of pending Update ticks. RunFrame adds four per requested emulator frame, and
        /// Update runs one emulator frame whenever the decremented count is a multiple of four.
        /// </summary>
        int frame = 0;

        /// <summary>
        /// These read-only wrappers exist so Binding can reach the arrays by the property names
        /// passed in Awake ("Offset", "Scale", and so on).
        /// </summary>
        public InputField[] Offset
        {
            get { return offset; }
        }
        public InputField[] Scale
        {
            get { return scale; }
        }
        public InputField[] Rotation
        {
            get { return rotation; }
        }
        public InputField[] Pivot
        {
            get { return pivot; }
        }
        public InputField[] DAmp
        {
            get { return dAmp; }
        }
        public InputField[] DPivot
        {
            get { return dPivot; }
        }

        public List<Button> saveButtons;
        public List<Button> saveAnimButtons;

        /// <summary>
        /// Both lists are indexed in step with saveButtons and saveAnimButtons, so they must hold
        /// at least as many entries as there are buttons.
        /// </summary>
        private List<RecordedPattern3D> recordedPatterns
        {
            get { return SettingManager.Ins.SavedPattern3D; }
        }
        private List<RecordedPattern3D> recordedAnimPatterns
        {
            get { return SettingManager.Ins.SaveAnimPattern3D; }
        }

        /// <summary>
        /// Evaluates to null when FrameManager.Ins is null; SyncToUI guards for this, but RefreshUI
        /// and OnTracking dereference it directly.
        /// </summary>
        private Tracker tracker
        {
            get
            {
                return FrameManager.Ins?.tracker;
            }
        }
        /// <summary>
        /// Scratch set reused by AdjustPattern and DeletePattern, each clearing it first, so
        /// patterns that share one refPattern3D are handled once.
        /// </summary>
        private HashSet<Pattern3D> pattern3DSet = new HashSet<Pattern3D>();
        #region Initialization
        /// <summary>
        /// Must run before OnEnable and Start, because both read genericBindings, and the axis
        /// arrays have to be grouped before the matrix bindings are used.
        /// </summary>
        void Awake()
        {
            DSpeed = new InputField[][] { dSpeedX, dSpeedY, dSpeedZ };
            DOffset = new InputField[][] { dOffsetX, dOffsetY, dOffsetZ };
            // These four are captured during the array initialiser so the same objects can be put
            // into animBindings below.
            Binding ampBinding, pivotBinding, speedBinding, offsetBinding;
            genericBindings = new Binding[] {
                new Binding(layer, "value", field: "layer",mask: mask),
                new Binding(depth, field: "sizeZ",mask: mask),
                new Binding(this, "Scale", field: "scale",type:Binding.inputFieldAndVector,mask:mask),
                new Binding(this, "Offset", field: "offset",type:Binding.inputFieldAndVector,mask:mask),
                new Binding(this, "Rotation", field: "rot",type:Binding.inputFieldAndVector,mask:mask),
                new Binding(this, "Pivot", field: "pivot",type:Binding.inputFieldAndVector,mask:mask),
                new Binding(alpha, field: "alpha",mask: mask),
                new Binding(tags, "text", "tagStr", Binding.defSync, mask, BindingFlags.Instance | BindingFlags.NonPublic),
                new Binding(fn, "isOn", field: "fn",mask: mask),
                new Binding(enable, "isOn", field: "enable",mask: mask),
                new Binding(geo, "value", field: "geo",mask: mask),
                new Binding(antiShadow, "isOn", field: "antiShadow",mask: mask),
                new Binding(flip, "isOn", field: "flip",mask: mask),
                new Binding(solid, "isOn", field: "solid",mask: mask),
                new Binding(csW, "text", field: "constraintWidth",mask: mask),
                new Binding(csH, "text", field: "constraintHeight",mask: mask),
                new Binding(tex3D, "isOn", field: "fullWarp",mask: mask),
                ampBinding = new Binding(this, "DAmp", field: "deltaAmp",type:Binding.inputFieldAndVector,mask:mask),
                pivotBinding = new Binding(this, "DPivot", field: "deltaPivot",type:Binding.inputFieldAndVector,mask:mask),
                speedBinding = new Binding(this, "DSpeed", field: "deltaSpeed",type:Binding.inputFieldAndMatrix,mask:mask),
                offsetBinding = new Binding(this, "DOffset", field: "deltaOffset",type:Binding.inputFieldAndMatrix,mask:mask),
            };
            animBindings = new Binding[]
            {
                ampBinding,
                pivotBinding,
                speedBinding,
                offsetBinding
            };

            // One Shape instance is reused by MergeShapes and CreatePattern; each calls Reset on
            // it before adding tiles.
            newShape = new Shape();

        }
        void Start()
        {
            // Every pattern the tracker reports from now on gets the current widget values applied
            // in OnNewPattern.
            tracker.onNewPatternTracked += OnNewPattern;

            for (int i = 0; i < saveButtons.Count; i++)
            {
                var button = saveButtons[i];
                // Slot i of each list is labelled from entry i of the matching SettingManager
                // list.
                button.GetComponentInChildren<Text>().text = recordedPatterns[i].name;
                button.GetComponent<NameChangeableButton>().index = i;
                // The handler writes to the index supplied by the event rather than capturing the
                // loop variable, so each button renames only its own slot.
                button.GetComponent<NameChangeableButton>().onChangeName +=
                    (index, name) =>
                    {
                        recordedPatterns[index].name = name;
                    };
                button.onClick.AddListener(OnSaveClick);
            }
            for (int i = 0; i < saveAnimButtons.Count; i++)
            {
                var button = saveAnimButtons[i];
                button.GetComponentInChildren<Text>().text = recordedAnimPatterns[i].name;
                button.GetComponent<NameChangeableButton>().index = i;
                button.GetComponent<NameChangeableButton>().onChangeName +=
                    (index, name) =>
                    {
                        recordedAnimPatterns[index].name = name;
                    };
                button.onClick.AddListener(OnSaveAnimClick);
            }


            // Filters keystrokes as they are typed: depth accepts only positive integers, and
            // every other numeric field, including each cell of the speed and offset matrices,
            // accepts real numbers.
            depth.onValidateInput += Validator.PositiveInterger;
            alpha.onValidateInput += Validator.RealNumber;
            foreach (var x in scale)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in offset)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in rotation)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in pivot)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in dAmp)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in dPivot)
                x.onValidateInput += Validator.RealNumber;
            foreach (var x in DSpeed)
                foreach (var y in x)
                    y.onValidateInput += Validator.RealNumber;
            foreach (var x in DOffset)
                foreach (var y in x)
                    y.onValidateInput += Validator.RealNumber;

            // Paired with the unsubscribe in OnDestroy, so SettingManager does not keep calling
            // into a destroyed panel.
            SettingManager.Ins.PropertyChanged += OnSettingChanged;
        }
        void OnDestroy()
        {
            SettingManager.Ins.PropertyChanged -= OnSettingChanged;
        }
        void OnSettingChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler body is sent to the main thread because it touches Unity UI objects,
            // which may only be changed there.
            Misc.RunInMainThread(() =>
            {
                // The saved-pattern lists have changed, so all button labels are rewritten from
                // the lists.
                if (ReferenceEquals(e.PropertyName, "SavePatternId"))
                {
                    for (int i = 0; i < saveButtons.Count; ++i)
                    {
                        saveButtons[i].GetComponentInChildren<Text>().text =
                            recordedPatterns[i].name;
                    }
                }
                else if (ReferenceEquals(e.PropertyName, "SaveAnimPatternId"))
                {
                    for (int i = 0; i < saveAnimButtons.Count; ++i)
                    {
                        saveAnimButtons[i].GetComponentInChildren<Text>().text =
                            recordedAnimPatterns[i].name;
                    }
                }
                else if (ReferenceEquals(e.PropertyName, "SelectionModeId"))
                {
                    // Mirrors the stored selection mode in the dropdown.
                    mode.SetValue((int)SettingManager.Ins.SelectionMode);
                }
            });
        }
        void OnEnable()
        {
            SyncToUI();
        }

        #endregion
        #region Generic Interfaces

        // Sync the value shown in UI, mask include ones where selected value is not the same
        public void SyncToUI()
        {
            // In tracking mode, we can't use advanced editor
            if (tracker?.Running == true)
                return;
            // Since it's already synchronized with FrameManager.Instance
            // mask was already set
            int i = 0;
            // Widgets are filled only in Shape3D mode with a primary selection; otherwise they
            // keep their previous values.
            if (FrameManager.Ins?.Mode == SelectionMode.Shape3D)
            {
                if (FrameManager.Ins.SelectedShape3D == null)
                    return;
                texEditor.SyncToUI();
                // Each binding first computes its mask across the whole selection and then copies
                // the primary shape's value into the widget. A reflection failure stops the loop
                // at the failing binding, and the bindings before it stay synced.
                try
                {
                    for (i = 0; i < genericBindings.Length; ++i)
                    {
                        genericBindings[i].DetectMask(FrameManager.Ins.SelectedShape3Ds);
                        genericBindings[i].Sync(false, FrameManager.Ins.SelectedShape3D, true);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("Reflection exception at " + i + "th object");
                    Debug.Log(e.Message);
                }
            }

        }
        // Given that Pattern3D was selected, sync the data in UI
        public void SyncFromUI(Pattern3D pattern3D, bool texIncluded = false, bool maskEnable = true)
        {
            // Sync(true, ...) runs in the opposite direction to SyncToUI and writes widget values
            // into pattern3D. With maskEnable true, masked fields are presumably left alone; false
            // forces all fields to be written.
            if (pattern3D == null) return;
            int i = 0;
            try
            {
                for (i = 0; i < genericBindings.Length; ++i)
                {
                    genericBindings[i].Sync(true, pattern3D,maskEnable);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(new StringBuilder().Append("Reflection exception at ")
                                    .Append(i)
                                    .Append("th object").ToString());
                Debug.LogError(e.StackTrace);
            }
            // The texture is copied only on request, since the texture editor shows one shape's
            // data.
            if (texIncluded)
            {
                pattern3D.tex.CloneFrom(texEditor.texData);
            }
        }
        /// <summary>
        /// Pushes the widget values into each distinct referenced pattern and rebuilds it. The
        /// texture is included only when exactly one shape is selected, matching RefreshUI, which
        /// makes the texture toggle usable only then.
        /// </summary>
        public void AdjustPattern()
        {
            try 
            {
                pattern3DSet.Clear();
                foreach (var pattern3D in FrameManager.Ins.SelectedShape3Ds)
                {
                    // Only the first selected shape that points at a given refPattern3D is synced
                    // and adjusted; later shapes with the same reference are skipped.
                    if (!pattern3DSet.Contains(pattern3D.refPattern3D))
                    {
                        pattern3DSet.Add(pattern3D.refPattern3D);
                        SyncFromUI(pattern3D, FrameManager.Ins.SelectedShape3Ds.Count == 1);
                        pattern3D.AdjustPattern();
                    }
                }
            }
            catch(Exception e)
            {
                // Any failure shows a message box; patterns adjusted before the failure keep their
                // changes.
                UIController.Ins.MsgBox(e, true);
            }
            
        }
        /// <summary>
        /// Acts as a toggle: it stops a running tracker, and otherwise starts one on the single
        /// selected shape. With no selection or several selected shapes it does nothing.
        /// </summary>
        public void OnTracking()
        {
            if(!tracker.Running)
            {
                if (FrameManager.Ins.SelectedShape3Ds.Count == 1)
                {
                    try
                    {
                        var pattern3D = FrameManager.Ins.SelectedShape3D;
                        tracker.Start(pattern3D.shape);
                    }
                    catch(Exception e)
                    {
                        UIController.Ins.MsgBox(e, true);
                    }
                }
            }
            else
            {
                tracker.Stop();
            }
        }

        /// <summary>
        /// Tracked patterns take the current widget values, with masking on, and are rebuilt at
        /// once; only element 0 of the pattern is used.
        /// </summary>
        public void OnNewPattern(Pattern pattern)
        {
            SyncFromUI(pattern[0],texIncluded: false, maskEnable: true);
            pattern[0].AdjustPattern();
        }
        #endregion
        #region Handle

        // shape3D for newly merged layer
        Shape newShape;
        /// <summary>
        /// Builds one new pattern from the tiles of all selected shapes, using the primary shape's
        /// tile grid and background. maskEnable is false, so every widget value is written to the
        /// new shape, including fields shown as mixed.
        /// </summary>
        private void MergeShapes()
        {
            if (FrameManager.Ins.SelectedShape3D != null)
            {
                newShape.Reset(FrameManager.Ins.SelectedShape3D.shape.tileGrid, FrameManager.Ins.SelectedShape3D.shape.bg);
                foreach (var pattern in FrameManager.Ins.SelectedShape3Ds)
                {
                    // generateID is false, so the tiles keep their existing identity instead of
                    // getting new IDs.
                    foreach (var tile in pattern.shape.tiles)
                        newShape.AddTile(tile, generateID: false);
                }
                SyncFromUI(newShape.shape3D, maskEnable: false);
                newShape.CreateAndBindNewPattern(adapt: true, trackable: false);
            }
        }
        /// <summary>
        /// Removal runs first, and MergeShapes then builds the merged pattern from whatever
        /// FrameManager still reports as selected.
        /// </summary>
        private void DeleteMergeShapes()
        {
            DeletePattern();
            MergeShapes();
        }
        /// <summary>
        /// Pattern3D entries are collected into the set first, so a pattern shared by several
        /// selected shapes gets a single Remove call.
        /// </summary>
        private void DeletePattern()
        {
            pattern3DSet.Clear();
            foreach (var pattern in FrameManager.Ins.SelectedShape3Ds)
                pattern3DSet.Add(pattern.refPattern3D);

            foreach (var x in pattern3DSet)
                x.pattern.Remove(x);
        }
        /// <summary>
        /// The primary shape's pattern clones its own referenced Pattern3D; outside Shape3D mode
        /// nothing happens.
        /// </summary>
        private void ClonePattern()
        {
            if(FrameManager.Ins.Mode == SelectionMode.Shape3D)
                FrameManager.Ins.SelectedShape3D.refPattern.Clone(FrameManager.Ins.SelectedShape3D.refPattern3D);
        }
        // Create new pattern upon selected tiles
        private void CreatePattern()
        {
            // Works from the tile selection rather than the shape selection; the first selected
            // tile's grid and background seed the new shape, and the widget values are applied
            // unmasked.
            if (FrameManager.Ins.SelectedTiles.Count > 0)
            {
                var first = FrameManager.Ins.SelectedTiles[0];
                newShape.Reset(first.shape.tileGrid, first.shape.bg);
                foreach (var pattern in FrameManager.Ins.SelectedTiles)
                    newShape.AddTile(pattern.tile, generateID: false);
                SyncFromUI(newShape.shape3D, maskEnable: false);
                newShape.CreateAndBindNewPattern(adapt: true, trackable: false);
            }
        }
        #endregion
        #region External Interaction

        public void OnCloneClick()
        {
            ClonePattern();
            RunFrame(1);
        }
        // onValueChanged = OnModeChange
        public void OnModeChange(int value)
        {
            // The selection is cleared before the mode changes, so no selection made under the old
            // mode is carried into the new one.
            FrameManager.Ins.ClearSelection();
            FrameManager.Ins.Mode = (SelectionMode)value;
        }
        // Step forward for one pic
        public void ForwardOneFrame()
        {
            RunFrame(1);
        }
        // Step forward for some pics
        public void ForwardSomeFrames()
        {
            RunFrame(3);
        }
        /// <summary>
        /// Back and next navigation only work in Shape3D mode, and the widgets are refreshed for
        /// the newly selected shape.
        /// </summary>
        public void OnBackClick()
        {
            if (FrameManager.Ins.Mode == SelectionMode.Shape3D)
            {
                FrameManager.Ins.MoveBack();
                SyncToUI();
            }
        }
        public void OnNextClick()
        {
            if(FrameManager.Ins.Mode == SelectionMode.Shape3D)
            {
                FrameManager.Ins.MoveNext();
                SyncToUI();
            }
        }
        // Run a frame after changing
        public void RunFrame(int count)
        {
            frame += 4 * count;
        }
        public void OnApplyClick()
        {
            AdjustPattern();
            RunFrame(1);
        }
        public void OnDeleteClick()
        {
            DeletePattern();
            RunFrame(1);
        }
        public void OnDelMergeClick()
        {
            DeleteMergeShapes();
            RunFrame(1);
        }
        public void OnMergeClick()
        {
            MergeShapes();
            RunFrame(1);
        }
        public void OnCreateClick()
        {
            CreatePattern();
            RunFrame(1);
        }

        #endregion
        /// <summary>
        /// Resets the frame queue, forces Shape3D mode, and shows that mode in the dropdown.
        /// </summary>
        void Enable()
        {
            frame = 0;
            FrameManager.Ins.Mode = SelectionMode.Shape3D;
        
            mode.value = (int)FrameManager.Ins.Mode;
        }
        /// <summary>
        /// Called every Update, so button and panel visibility always follows the tracker state,
        /// the current mode and the selection count, with no change events needed.
        /// </summary>
        void RefreshUI()
        {
            propertyPanel.SetActive(!tracker.Running);
            // The track button stays visible while tracking, so tracking can be stopped, and
            // otherwise appears only for exactly one selected shape, the only case OnTracking acts
            // on.
            trackButton.gameObject.SetActive(tracker.Running || FrameManager.Ins.SelectedShape3Ds.Count == 1);
            if (tracker.Running)
            {
                trackButton.GetComponentInChildren<Text>(true).text = "Stop";
            }
            else
            {
                trackButton.GetComponentInChildren<Text>(true).text = "Track";
            }
            mode.value = (int)FrameManager.Ins.Mode;
            mode.gameObject.SetActive(!tracker.Running);

            cloneButton.SetActive(!tracker.Running &&  FrameManager.Ins.Mode == SelectionMode.Shape3D);
            texToggle.interactable = FrameManager.Ins.SelectedShape3Ds.Count == 1;

            // Which option toggles appear depends on the geo dropdown index: anti-shadow and solid
            // for 1, 2, 4 and 5, flip for 4 and 5 only, and full texture wrap for 0 only.
            antiShadow.transform.parent.gameObject.SetActive(geo.value == 1 || geo.value == 2 || geo.value == 4 || geo.value == 5);
            solid.transform.parent.gameObject.SetActive(geo.value == 1 || geo.value == 2 || geo.value == 4 || geo.value == 5);
            flip.transform.parent.gameObject.SetActive(geo.value == 4 || geo.value == 5);
            tex3D.transform.parent.gameObject.SetActive(geo.value == 0);

            animPanel.SetActive(!tracker.Running && deformToggle.isOn);
            // The texture editor needs its toggle on and usable, which requires a single selected
            // shape, and is hidden while tracking.
            texEditor.gameObject.SetActive(!tracker.Running && texToggle.isOn && texToggle.interactable);
            if (!tracker.Running)
            {
                if (FrameManager.Ins.Mode == SelectionMode.Shape3D)
                {
                    // With several shapes selected, merge actions replace back/next navigation;
                    // with one or none, navigation is shown instead.
                    if (FrameManager.Ins.SelectedShape3Ds.Count > 1)
                    {
                        mergeButton.SetActive(true);
                        delete_mergeButton.SetActive(true);
                        navigationPanel.SetActive(false);
                    }
                    else
                    {
                        mergeButton.SetActive(false);
                        delete_mergeButton.SetActive(false);
                        navigationPanel.SetActive(true);
                    }
                    adjustButton.SetActive(true);
                    if (FrameManager.Ins.SelectedShape3Ds.Count > 0)
                    {
                        deleteButton.SetActive(true);
                    }
                    else
                    {
                        deleteButton.SetActive(false);
                    }
                    createButton.SetActive(false);
                }
                else
                {
                    // In other modes, only creating a pattern from selected tiles is offered, and
                    // only when tiles are selected.
                    createButton.SetActive(FrameManager.Ins.SelectedTiles.Count > 0);
                    mergeButton.SetActive(false);
                    delete_mergeButton.SetActive(false);
                    deleteButton.SetActive(false);
                    adjustButton.SetActive(false);
                    navigationPanel.SetActive(false);
                }
            }
            else
            {
                createButton.SetActive(false);
                mergeButton.SetActive(false);
                delete_mergeButton.SetActive(false);
                deleteButton.SetActive(false);
                adjustButton.SetActive(false);
                navigationPanel.SetActive(false);
            }
        }
        /// <summary>
        /// The deformation and texture toggles exclude each other: turning one on turns the other
        /// off.
        /// </summary>
        public void OnDeformChanged(bool value)
        {
            if (value)
                texToggle.SetValue(false);
        }
        public void OnTexChanged(bool value)
        {
            if (value)
                deformToggle.SetValue(false);
        }
        public void OnSaveClick()
        {
            // Omni switch
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                return;

            // The slot is identified by matching the clicked button against the EventSystem's
            // currently selected object.
            int index = saveButtons.FindIndex(x =>
                    x.gameObject == EventSystem.current.currentSelectedGameObject.gameObject);
            
            // Ctrl-click stores the widget values into the slot (Sync direction true); a plain
            // click loads the slot into the widgets.
            bool dir = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            
            SyncSave(index, dir);
        }

        /// <summary>
        /// Runs every generic binding against the saved pattern with masking off, so a store writes
        /// all fields and a load fills every widget.
        /// </summary>
        public void SyncSave(int index, bool dir)
        {
            for (int i = 0; i < genericBindings.Length; i++)
            {
                genericBindings[i].Sync(dir, recordedPatterns[index].p3D, maskEnable: false);
            }
        }

        public void OnSaveAnimClick()
        {
            // Omni switch
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                return;

            int index = saveAnimButtons.FindIndex(x =>
                    x.gameObject == EventSystem.current.currentSelectedGameObject.gameObject);

            bool dir = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
            // Same as SyncSave but limited to the four deformation bindings, so loading an
            // animation slot leaves the geometry widgets as they are.
            for (int i = 0; i < animBindings.Length; i++)
            {
                animBindings[i].Sync(dir, recordedAnimPatterns[index].p3D, maskEnable: false);
            }
        }

        /// <summary>
        /// Ctrl with a number key stores the widgets into that slot and Alt with a number key loads
        /// it; for example, Alt+3 loads slot index 2. Only keys 1 to 5 are handled.
        /// </summary>
        public void ProcessPatternHotKey()
        {
            bool dir;
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                dir = true;
            else if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt))
                dir = false;
            else
                return;
            int index;
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                index = 0;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                index = 1;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha3))
            {
                index = 2;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha4))
            {
                index = 3;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha5))
            {
                index = 4;
            }
            else return;
            SyncSave(index, dir);
        }


        void Update()
        {
            // Visibility is refreshed first, so the panels match the state before this frame's
            // hotkeys act.
            RefreshUI();
            if (frame > 0)
            {
                frame--;
                // Frames queued by RunFrame run here: the counter drops by one each Update, and
                // the emulator steps only when the new value is a multiple of four.
                if ((frame & 3) == 0)
                    Emulator.Ins.RunFrame(1);
            }

            // Ctrl shortcuts mirror the panel buttons, and only the first matching key is handled
            // per Update. Ctrl+Period steps three frames, and one frame when Shift is also held.
            if (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl))
            {
                if (Input.GetKeyDown(KeyCode.E))
                    OnDeleteClick();
                else if (Input.GetKeyDown(KeyCode.A))
                    OnApplyClick();
                else if (Input.GetKeyDown(KeyCode.M))
                    OnMergeClick();
                else if (Input.GetKeyDown(KeyCode.C))
                    OnCloneClick();
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                    OnNextClick();
                else if (Input.GetKeyDown(KeyCode.LeftArrow))
                    OnBackClick();
                else if (Input.GetKeyDown(KeyCode.Period))
                {
                    if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
                        ForwardOneFrame();
                    else
                        ForwardSomeFrames();
                }
            }
            // Runs after the shortcuts on every Update, so Ctrl or Alt with a number key is
            // handled even when no shortcut above matched.
            ProcessPatternHotKey();

        }

    }
}
