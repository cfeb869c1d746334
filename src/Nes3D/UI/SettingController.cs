/*
 * Keeps a settings panel's widgets and the shared SettingManager singleton in step in both
 * directions. On Start it subscribes to the manager's PropertyChanged event and copies each
 * current setting into its widget. Later notifications are moved to the main thread and refresh
 * only the widget whose property name matches. The public handlers go the other way, writing a
 * widget's new value into the manager, and text inputs are parsed first. OnDestroy removes the
 * subscription.
 */
using DG.Tweening;
using Nes3D.Engine3D;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Nes3D.Utils;

namespace Nes3D.UI
{
    public class SettingController : MonoBehaviour
    {
        public Dropdown quality;
        public Dropdown vrMode;
        public Dropdown vSync;
        public Slider gameSpeed;
        public Slider volume;
        public Toggle samePalette;
        public InputField tolerance;
        public Toggle autoLayering;
        public Toggle tilting;
        public Dropdown scanDirection;

        void Start()
        {
            // Paired with the removal in OnDestroy, so a destroyed panel stops receiving change
            // notifications.
            SettingManager.Ins.PropertyChanged += OnSettingChanged;

            quality.SetValue(SettingManager.Ins.GraphicQuality);
            vrMode.SetValue(SettingManager.Ins.VrMode);
            vSync.SetValue(SettingManager.Ins.VSync);
            gameSpeed.SetValue(SettingManager.Ins.GameSpeed);
            volume.SetValue(SettingManager.Ins.Volume);
            samePalette.SetValue(SettingManager.Ins.SamePalette);
            // The tolerance widget is a text field, so the number is shown as a string and parsed
            // back in ToleranceChanged.
            tolerance.SetValue(SettingManager.Ins.SpriteTolerance.ToString());
            autoLayering.SetValue(SettingManager.Ins.Layer.Auto);
            tilting.SetValue(SettingManager.Ins.Tilting);
            scanDirection.SetValue(SettingManager.Ins.ScanDirection);
        }

        void OnDestroy()
        {
            SettingManager.Ins.PropertyChanged -= OnSettingChanged;
        }

        private void OnSettingChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // The handler does not assume it runs on the main thread. Widget updates are deferred
            // through Misc.RunInMainThread because Unity UI objects must be changed on the main
            // thread.
            Misc.RunInMainThread(() =>
            {
                // Names are compared as literal strings, some ending in "Id" and one dotted, so
                // they must match exactly what SettingManager raises. An unmatched name, FrameRate
                // for example, updates no widget.
                if (args.PropertyName == "GraphicQuality") { quality.SetValue(SettingManager.Ins.GraphicQuality); }
                else if (args.PropertyName == "VrMode") { vrMode.SetValue(SettingManager.Ins.VrMode); }
                else if (args.PropertyName == "VSync") { vSync.SetValue(SettingManager.Ins.VSync); }
                else if (args.PropertyName == "GameSpeed") { gameSpeed.SetValue(SettingManager.Ins.GameSpeed); }
                else if (args.PropertyName == "Volume") { volume.SetValue(SettingManager.Ins.Volume); }
                else if (args.PropertyName == "SamePaletteId") { samePalette.SetValue(SettingManager.Ins.SamePalette); }
                else if (args.PropertyName == "SpriteToleranceId") { tolerance.SetValue(SettingManager.Ins.SpriteTolerance.ToString()); }
                else if (args.PropertyName == "Layer.Auto") { autoLayering.SetValue(SettingManager.Ins.Layer.Auto); }
                else if (args.PropertyName == "TiltingId") { tilting.SetValue(SettingManager.Ins.Tilting); }
                else if (args.PropertyName == "ScanDirectionId") { scanDirection.SetValue(SettingManager.Ins.ScanDirection); }
            });
        }

        public void GraphicQualityChanged(int value)
        {
            SettingManager.Ins.GraphicQuality = value;
        }

        public void FrameRateChanged(string value)
        {
            int v;
            // Text that is not an integer leaves FrameRate unchanged.
            if (int.TryParse(value, out v))
            {
                SettingManager.Ins.FrameRate = v;
            }
        }

        public void VSyncChanged(int value)
        {
            SettingManager.Ins.VSync = value;
        }

        public void SoundSliderChanged(float value)
        {
            SettingManager.Ins.Volume = value;
        }

        public void SpeedSliderChanged(float value)
        {
            SettingManager.Ins.GameSpeed = value;
        }

        public void VRDropdownChanged(int value)
        {
            SettingManager.Ins.VrMode = value;
        }

        public void SamePaletteChanged(bool value)
        {
            SettingManager.Ins.SamePalette = value;
        }

        public void ToleranceChanged(string value)
        {
            int r;
            // Unparsable text is ignored, and a negative number is stored as its absolute value,
            // so "-3" sets a tolerance of 3.
            if(int.TryParse(value, out r))
            {
                SettingManager.Ins.SpriteTolerance = Mathf.Abs(r);
            }
        }

        public void AutoLayeringChanged(bool value)
        {
            SettingManager.Ins.Layer.Auto = value;
        }

        public void TiltingChanged(bool value)
        {
            SettingManager.Ins.Tilting = value;
        }

        public void ScanDirectionChanged(int value)
        {
            SettingManager.Ins.ScanDirection = value;
        }
    }
}
