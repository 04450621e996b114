// Stand-in for the Unity engine's UI packages (UnityEngine.Events, .EventSystems, .UI and TextMeshPro),
// written from this project's calls. Controls keep their state and raise their events; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listeners added at run time are not copied by Instantiate.</summary>
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [NonSerialized] protected List<TAction> listeners = new List<TAction>();

        public void AddListener(TAction call) => listeners.Add(call);
        public void RemoveListener(TAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            // Runs a copy of the list, so a listener may remove itself while the event is raised.
            // Both Invoke methods here call only listeners added with AddListener, whereas Unity's
            // UnityEvent also calls the persistent listeners set in the Inspector.
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>The pointer is over UI after the host hovers or clicks an object, until it points into the world.</summary>
    public sealed class EventSystem : Behaviour
    {
        public static EventSystem current { get; internal set; }
        internal static GameObject pointerOver;

        public bool IsPointerOverGameObject() => pointerOver != null && pointerOver.Live;

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (current == this) current = null;
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public ColorBlock colors;

        /// <summary>Gives the control the focus, which is only ever shown on screen.</summary>
        public void Select() { }
    }

    public sealed class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Checks only interactable and ignores eventData. Unity's Button also returns for a
            // press that is not the left button, or when the control is not active or not
            // interactable through its CanvasGroup; Toggle's click below differs from Unity's in
            // the same way.
            if (interactable) onClick.Invoke();
        }
    }

    /// <summary>Keeps one of its toggles on, unless it allows switching them all off.</summary>
    public sealed class ToggleGroup : Behaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public sealed class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool m_IsOn = true;
        private ToggleGroup m_Group;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group?.toggles.Remove(this);
                m_Group = value;
                if (m_Group == null) return;
                m_Group.toggles.Add(this);
                if (m_IsOn) SwitchOthersOff();
            }
        }

        /// <summary>Raises onValueChanged only when the value changes; a group keeps its last toggle on.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.toggles.Exists(t => t != this && t.m_IsOn)) return;
                m_IsOn = value;
                if (value) SwitchOthersOff();
                onValueChanged.Invoke(value);
            }
        }

        private void SwitchOthersOff()
        {
            if (m_Group == null) return;
            foreach (Toggle other in m_Group.toggles.ToArray())
            {
                if (other != this && other.m_IsOn)
                {
                    other.m_IsOn = false;
                    other.onValueChanged.Invoke(false);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable) isOn = !isOn;
        }
    }

    public sealed class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        public SliderEvent onValueChanged = new SliderEvent();
        private float m_MinValue, m_MaxValue = 1f, m_Value;
        private bool m_WholeNumbers;

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        /// <summary>Clamped to the range and rounded when whole; raises onValueChanged only on a change.</summary>
        private void Set(float input, bool notify = true)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.RoundToInt(v);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public sealed class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        /// <summary>
        /// A plain field here with no clamp, whereas Unity's Image.fillAmount clamps a set value to
        /// between 0 and 1.
        /// </summary>
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }

    public sealed class TextMeshProUGUI : TMP_Text { }

    public sealed class TMP_Dropdown : UnityEngine.UI.Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        /// <summary>The caption: the chosen option's text.</summary>
        public TMP_Text captionText;
        private int m_Value;

        /// <summary>Clamped to the options; raises onValueChanged only on a change.</summary>
        public int value
        {
            get => m_Value;
            set
            {
                int v = Math.Max(0, Math.Min(value, options.Count - 1));
                if (v == m_Value) return;
                m_Value = v;
                RefreshShownValue();
                onValueChanged.Invoke(v);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }
}
