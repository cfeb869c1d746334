// Stands in for the UIWidgets UI plug-in: the Tabs panel and the ColorPicker with its Color32
// value and OnChange event.
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public class Tabs : MonoBehaviour
    {
    }

    public class ColorPickerChangeEvent : UnityEvent<Color32>
    {
    }

    public class ColorPicker : MonoBehaviour
    {
        Color32 color;

        public ColorPickerChangeEvent OnChange = new ColorPickerChangeEvent();

        /// <summary>The picked colour; a new value raises OnChange.</summary>
        public Color32 Color32
        {
            get { return color; }
            set
            {
                if (color.r == value.r && color.g == value.g && color.b == value.b && color.a == value.a)
                    return;
                color = value;
                OnChange.Invoke(value);
            }
        }
    }
}
