// Stand-in for TextMesh Pro's TMPro.TMP_InputField: setting text raises onValueChanged when it changes; the events
// are raised by whoever submits or ends the edit.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        string m_Text = "";
        public Graphic placeholder { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public bool isFocused { get; private set; }
        public string text { get => m_Text; set => Set(value, true); }
        public void SetTextWithoutNotify(string input) => Set(input, false);
        void Set(string input, bool notify)
        {
            input = input ?? "";
            if (m_Text == input) return;
            m_Text = input;
            if (notify) onValueChanged.Invoke(input);
        }

        /// <summary>
        /// Focus is set at once here, whereas TextMesh Pro's field becomes focused only on a later
        /// frame's update.
        /// </summary>
        public void ActivateInputField() => isFocused = true;
        protected override void OnDisable() { base.OnDisable(); isFocused = false; }
    }
}
