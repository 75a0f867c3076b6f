// Stand-in for TextMesh Pro's TMPro.TMP_Dropdown: options, the chosen value (kept within the options; setting it
// raises onValueChanged when it changes) and the caption showing the chosen option's text.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Unlike TextMesh Pro's dropdown, this one opens no list of options, so the choice changes
    /// only through value or SetValueWithoutNotify.
    /// </summary>
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        int m_Value;
        public TMP_Text captionText { get; set; }
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public int value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(int input) => Set(input, false);
        void Set(int input, bool notify)
        {
            if (input == m_Value || options.Count == 0) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (notify) onValueChanged.Invoke(m_Value);
        }

        public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }
        public void AddOptions(List<string> optionList)
        {
            foreach (string s in optionList) options.Add(new OptionData(s, null));
            RefreshShownValue();
        }
        public void AddOptions(List<OptionData> optionList) { options.AddRange(optionList); RefreshShownValue(); }
        public void RefreshShownValue()
        {
            if (captionText != null) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
        }
    }
}
