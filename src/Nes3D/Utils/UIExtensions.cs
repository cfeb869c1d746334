using UnityEngine.UI;

namespace Nes3D.Utils
{
    /// <summary>
    /// Show a value in a control without raising its change event, so a panel that mirrors a
    /// setting does not write back what it is shown.
    /// </summary>
    public static class UIExtensions
    {
        public static void SetValue(this Dropdown dropdown, int value)
        {
            dropdown.SetValueWithoutNotify(value);
        }

        public static void SetValue(this Slider slider, float value)
        {
            slider.SetValueWithoutNotify(value);
        }

        public static void SetValue(this Toggle toggle, bool value)
        {
            toggle.SetIsOnWithoutNotify(value);
        }

        public static void SetValue(this InputField inputField, string value)
        {
            inputField.SetTextWithoutNotify(value);
        }
    }
}
