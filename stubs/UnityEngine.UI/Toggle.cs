// Stand-in for Unity's UnityEngine.UI.Toggle and ToggleGroup; written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// An on/off control. Setting isOn to a new value fires onValueChanged (SetIsOnWithoutNotify
    /// does not); a left click flips it when active and interactable. While active, a toggle with a
    /// group is registered with it: switching one on switches the group's others off, and with
    /// allowSwitchOff false the last one on cannot be switched off (it stays on and onValueChanged
    /// still fires with true, as in the engine).
    /// </summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        protected Toggle()
        {
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set { SetToggleGroup(value, true); }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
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
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (sendCallback)
            {
                (onValueChanged ?? (onValueChanged = new ToggleEvent())).Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }
    }

    /// <summary>Keeps at most one of its active toggles on (exactly one unless allowSwitchOff).</summary>
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;
        [NonSerialized] private List<Toggle> m_Toggles = new List<Toggle>();

        protected ToggleGroup()
        {
        }

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        private List<Toggle> Toggles
        {
            get
            {
                if (m_Toggles == null)
                {
                    m_Toggles = new List<Toggle>();
                }
                m_Toggles.RemoveAll(t => t == null);
                return m_Toggles;
            }
        }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        protected override void OnEnable()
        {
            EnsureValidState();
            base.OnEnable();
        }

        /// <summary>Switches the group's other toggles off because toggle was switched on.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !Toggles.Contains(toggle))
            {
                throw new ArgumentException("Toggle " + (toggle == null ? "null" : toggle.name) + " is not part of ToggleGroup " + name);
            }
            foreach (Toggle other in Toggles.ToArray())
            {
                if (other == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    other.isOn = false;
                }
                else
                {
                    other.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!Toggles.Contains(toggle))
            {
                Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            Toggles.Remove(toggle);
        }

        /// <summary>Without allowSwitchOff switches the first toggle on if none is; keeps only the first of several on.</summary>
        public void EnsureValidState()
        {
            List<Toggle> toggles = Toggles;
            if (!m_AllowSwitchOff && !AnyTogglesOn() && toggles.Count != 0)
            {
                toggles[0].isOn = true;
                NotifyToggleOn(toggles[0]);
            }
            Toggle first = GetFirstActiveToggle();
            if (first == null)
            {
                return;
            }
            foreach (Toggle toggle in ActiveToggles())
            {
                if (toggle != first)
                {
                    toggle.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t.isOn);
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return Toggles.FindAll(t => t.isOn);
        }

        public Toggle GetFirstActiveToggle()
        {
            return Toggles.Find(t => t.isOn);
        }
    }
}
