// Stand-in for Unity's UnityEngine.UI.Slider; written for this project, not the engine's code.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A value kept within minValue..maxValue (rounded with wholeNumbers). Setting value, or a
    /// bound or wholeNumbers so that the kept value changes, fires onValueChanged once with the new
    /// value; SetValueWithoutNotify does not fire. The bounds are not clamped against each other.
    /// </summary>
    public class Slider : Selectable
    {
        /// <summary>
        /// Every change, whether to value, a bound or wholeNumbers, or through
        /// SetValueWithoutNotify or OnEnable, goes through Set, which clamps and rounds with
        /// ClampValue and stores only a changed result.
        /// </summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        protected Slider()
        {
        }

        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue.Equals(value))
                {
                    return;
                }
                m_MinValue = value;
                Set(m_Value, true);
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue.Equals(value))
                {
                    return;
                }
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                if (m_WholeNumbers == value)
                {
                    return;
                }
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? (float)Math.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new SliderEvent()); }
            set { m_OnValueChanged = value; }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
        }

        private float ClampValue(float input)
        {
            float v = input;
            if (v < m_MinValue)
            {
                v = m_MinValue;
            }
            else if (v > m_MaxValue)
            {
                v = m_MaxValue;
            }
            if (m_WholeNumbers)
            {
                v = (float)Math.Round(v);
            }
            return v;
        }

        /// <summary>
        /// Unity's Slider also moves its fill and handle rects here; this stub only stores the
        /// value and fires the event.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                onValueChanged.Invoke(newValue);
            }
        }
    }
}
