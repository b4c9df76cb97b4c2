// Stand-in for TextMesh Pro's TMP_Dropdown; written for this project, not the engine's code.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// A choice among options. Setting value selects an option (clamped to the options; ignored
    /// while there are none) and, if the selection changed, fires onValueChanged;
    /// SetValueWithoutNotify does not fire. The chosen option's text is shown in captionText. The
    /// option list itself never opens.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public OptionData(Sprite image)
            {
                m_Image = image;
            }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private TMP_Text m_CaptionText;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        protected TMP_Dropdown()
        {
        }

        public List<OptionData> options
        {
            get { return m_Options ?? (m_Options = new List<OptionData>()); }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public TMP_Text captionText
        {
            get { return m_CaptionText; }
            set
            {
                m_CaptionText = value;
                RefreshShownValue();
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged ?? (m_OnValueChanged = new DropdownEvent()); }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            SetValue(input, false);
        }

        private void SetValue(int input, bool sendCallback)
        {
            // This early return for an unchanged input or an empty list also applies outside play
            // mode. TMP_Dropdown makes this check only while the application is playing.
            if (input == m_Value || options.Count == 0)
            {
                return;
            }
            int clamped = input < 0 ? 0 : input > options.Count - 1 ? options.Count - 1 : input;
            // A value that clamps back to the one already chosen returns here with no event.
            // TMP_Dropdown instead sets the clamped value, refreshes and still fires
            // onValueChanged. For example, with three options and 2 chosen, value = 5 fires
            // nothing here, while TMP_Dropdown fires with 2.
            if (clamped == m_Value)
            {
                return;
            }
            m_Value = clamped;
            RefreshShownValue();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Shows the chosen option's text in captionText.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
            {
                return;
            }
            List<OptionData> list = options;
            m_CaptionText.text = m_Value >= 0 && m_Value < list.Count && list[m_Value] != null ? list[m_Value].text ?? string.Empty : string.Empty;
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                this.options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }
    }
}
