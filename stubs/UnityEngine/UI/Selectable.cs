// Stand-in for UnityEngine.UI.Selectable and its controls (Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField, Dropdown): they keep their values and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; }
        public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f) };

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    /// <summary>
    /// Nothing in this stub ever invokes onClick; only code that calls onClick.Invoke() runs its
    /// listeners. Unity's Button invokes onClick itself when it is clicked or submitted.
    /// </summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool _isOn;
        ToggleGroup _group;

        public bool isOn { get => _isOn; set => Set(value, true); }

        public ToggleGroup group
        {
            get => _group;
            set
            {
                _group = value;
                if (_group != null && _isOn && isActiveAndEnabled) _group.NotifyToggleOn(this, true);
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value) return;
            _isOn = value;
            // A group that may not be left empty keeps this toggle on.
            if (_group != null && _group.isActiveAndEnabled && isActiveAndEnabled && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
            {
                _isOn = true;
                _group.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback) onValueChanged.Invoke(_isOn);
        }
    }

    // Its members are the active toggles whose group it is.
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }

        Toggle[] Members() => Array.FindAll(FindObjectsOfType<Toggle>(), t => t.group == this && t.isActiveAndEnabled);

        internal bool AnyTogglesOn() => Array.Exists(Members(), t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            foreach (var t in Members())
                if (t != toggle) t.Set(false, sendCallback);
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public Direction direction { get; set; }
        float _min, _max = 1f, _value;

        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, _min, _max);
            if (_value == v) return;
            _value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;
        /// <summary>
        /// Unity's Scrollbar raises onValueChanged when its value changes. This stub has no such
        /// event, so it only clamps the value to [0, 1] and stores it.
        /// </summary>
        public float value { get => _value; set => _value = Mathf.Clamp01(value); }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        string _text = "";

        public string text
        {
            get => _text;
            set
            {
                if (_text == (value ?? "")) return;
                _text = value ?? "";
                onValueChanged.Invoke(_text);
            }
        }

        // No on-screen keyboard or caret in the host.
        public void ActivateInputField() { }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text { get; set; }
        }

        public Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        int _value;

        public int value
        {
            get => _value;
            set
            {
                if (value == _value || options.Count == 0) return;
                // Unity's Dropdown also invokes its onValueChanged with the new index at this
                // point. This stub has no such event, so a change in the selected index only
                // refreshes the caption.
                _value = Mathf.Clamp(value, 0, options.Count - 1);
                RefreshShownValue();
            }
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = _value < options.Count ? options[_value].text : "";
        }
    }
}
