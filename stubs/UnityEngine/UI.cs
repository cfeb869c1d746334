// Stand-in for the Unity engine (no rendering): UnityEvent and the UI controls (Selectable, Button,
// Text, Image, Dropdown, Slider, Toggle, InputField) holding their values and raising their events.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        Image target;

        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.9607843f, 0.9607843f, 0.9607843f),
            pressedColor = new Color(0.78431374f, 0.78431374f, 0.78431374f),
        };
        /// <summary>The control's graphic: the Image on its object unless set.</summary>
        public Image image { get { return target ?? (target = GetComponent<Image>()); } set { target = value; } }
        /// <summary>
        /// This stub lacks the engine's early return for when there is no current EventSystem or a
        /// selection is already in progress.
        /// </summary>
        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>A click on an active, interactable button selects it and raises onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // This stub ignores eventData, so a click with any mouse button counts. Unity's Button
            // reacts only to the left button.
            if (!isActiveAndEnabled || !interactable) return;
            Select();
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn
        {
            get { return on; }
            set { if (on != value) { on = value; onValueChanged.Invoke(value); } }
        }
        public void SetIsOnWithoutNotify(bool value) { on = value; }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float current, min, max = 1;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Here, a bound change that clamps the current value raises no onValueChanged. Unity's
        /// Slider sends the callback in that case.
        /// </summary>
        public float minValue { get { return min; } set { min = value; Set(current, false); } }
        public float maxValue { get { return max; } set { max = value; Set(current, false); } }
        /// <summary>Clamped to [minValue, maxValue]; a change raises onValueChanged.</summary>
        public float value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(float input) { Set(input, false); }

        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, min, max);
            if (v == current) return;
            current = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int> { }
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public string text { get; set; }
        }
        int current;

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        /// <summary>Clamped to the options; with no options the value stays as it is, as in the engine.</summary>
        public int value { get { return current; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }
        public void AddOptions(List<string> texts) { foreach (var t in texts) options.Add(new OptionData(t)); }

        void Set(int input, bool notify)
        {
            if (input == current || options.Count == 0) return;
            current = Mathf.Clamp(input, 0, options.Count - 1);
            if (notify) onValueChanged.Invoke(current);
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }
        string current = "";

        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public string text
        {
            get { return current; }
            set { SetText(value, true); }
        }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        void SetText(string input, bool notify)
        {
            input = input ?? "";
            if (input == current) return;
            current = input;
            if (notify) onValueChanged.Invoke(current);
        }

        /// <summary>Host stand-in for typing: each character passes onValidateInput ('\0' drops it),
        /// then onValueChanged is raised once if the text changed; leaving the field raises onEndEdit.</summary>
        public void Type(string chars)
        {
            var t = current;
            foreach (var ch in chars)
            {
                char c = onValidateInput != null ? onValidateInput(t, t.Length, ch) : ch;
                if (c != '\0') t += c;
            }
            SetText(t, true);
            onEndEdit.Invoke(current);
        }
    }
}
