// Stands in for the engine's UI controls (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Base of the controls the player can use.</summary>
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        /// <summary>Whether the control reacts to the player.</summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>Whether the control reacts to the player.</summary>
        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }
    }

    /// <summary>A push button; a click calls onClick.</summary>
    public class Button : Selectable, IPointerClickHandler
    {
        /// <summary>The callbacks of a click.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private readonly ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        /// <summary>Called on a click while the button is active and interactable.</summary>
        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        /// <summary>Presses the button.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    /// <summary>An on/off switch; in a ToggleGroup, switching one on switches the others off.</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>The callbacks of a change of isOn.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        private readonly ToggleEvent m_OnValueChanged = new ToggleEvent();

        /// <summary>Called with the new value when isOn changes.</summary>
        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>The group the toggle belongs to.</summary>
        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                SetToggleGroup(value, true);
            }
        }

        /// <summary>Whether the toggle is on; switching it on switches the rest of its group off.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }

                m_IsOn = value;
                if (m_Group != null && IsActive())
                {
                    // A group that can't be all off keeps its last toggle on.
                    if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                    {
                        m_IsOn = true;
                        m_Group.NotifyToggleOn(this);
                    }
                }

                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        /// <summary>Flips the toggle.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        private void OnEnable()
        {
            SetToggleGroup(m_Group, false);
        }

        private void OnDisable()
        {
            SetToggleGroup(null, false);
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            ToggleGroup oldGroup = m_Group;
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }

            if (setMemberValue)
            {
                m_Group = newGroup;
            }

            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (newGroup != oldGroup && m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }
    }

    /// <summary>Keeps at most one of its toggles on.</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        private readonly List<Toggle> toggles = new List<Toggle>();

        /// <summary>Whether all the toggles may be off at once.</summary>
        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        /// <summary>True if one of the group's toggles is on.</summary>
        public bool AnyTogglesOn()
        {
            return toggles.Find(toggle => toggle.isOn) != null;
        }

        /// <summary>Switches every toggle of the group off.</summary>
        public void SetAllTogglesOff()
        {
            bool oldAllowSwitchOff = m_AllowSwitchOff;
            m_AllowSwitchOff = true;
            foreach (Toggle toggle in toggles.ToArray())
            {
                toggle.isOn = false;
            }

            m_AllowSwitchOff = oldAllowSwitchOff;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in toggles.ToArray())
            {
                if (other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle))
            {
                toggles.Add(toggle);
            }
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            toggles.Remove(toggle);
        }
    }

    /// <summary>A value bar between minValue and maxValue.</summary>
    public class Slider : Selectable
    {
        /// <summary>The callbacks of a change of value.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        private readonly SliderEvent m_OnValueChanged = new SliderEvent();

        /// <summary>Called with the new value when the value changes.</summary>
        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        /// <summary>The top of the range.</summary>
        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                this.value = m_Value;
            }
        }

        /// <summary>The value, kept within the range.</summary>
        public virtual float value
        {
            get { return m_Value; }
            set
            {
                float newValue = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == newValue)
                {
                    return;
                }

                m_Value = newValue;
                m_OnValueChanged.Invoke(m_Value);
            }
        }
    }

    /// <summary>A scroll bar whose value runs from 0 to 1.</summary>
    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>The scroll position, kept within 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    /// <summary>A text entry box.</summary>
    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        /// <summary>The text entered.</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
