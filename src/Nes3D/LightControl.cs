/*
 * Keeps a Unity Light in step with SettingManager's light settings. Start applies direction,
 * intensity and color, then subscribes to change events. Each change is re-applied on the main
 * thread, and OnDestroy unsubscribes so a destroyed light isn't touched.
 */
using UnityEngine;
using Nes3D.Utils;

namespace Nes3D
{
    public class LightControl : MonoBehaviour
    {
        public Light lighting;

        void Awake()
        {
            if (lighting == null)
            {
                lighting = GetComponent<Light>();
            }
        }

        void Start()
        {
            SettingManager.Ins.PropertyChanged += OnValueChanged;

            // LookAt treats Direction as a world position for the light to face.
            lighting.transform.LookAt(SettingManager.Ins.Light.Direction);
            // Negative intensity is clamped to zero; for example, -0.5 becomes 0.
            lighting.intensity = Mathf.Max(SettingManager.Ins.Light.Intensity, 0);
            lighting.color = SettingManager.Ins.Light.Color;
        }

        void OnDestroy()
        {
            SettingManager.Ins.PropertyChanged -= OnValueChanged;
        }

        public void OnValueChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            Misc.RunInMainThread(() =>
            {
                // ReferenceEquals compares string instances, not contents, so this matches only
                // when the event carries the same string instance as this literal.
                if (ReferenceEquals(args.PropertyName, "Light.Direction"))
                {
                    lighting.transform.LookAt(SettingManager.Ins.Light.Direction);
                }
                else if (ReferenceEquals(args.PropertyName, "Light.Intensity"))
                {
                    lighting.intensity = Mathf.Max(SettingManager.Ins.Light.Intensity, 0);
                }
                else if (ReferenceEquals(args.PropertyName, "Light.Color"))
                {
                    lighting.color = SettingManager.Ins.Light.Color;
                }
            });
        }
    }
}
