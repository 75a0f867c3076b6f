// Stand-in for Unity's UnityEngine.UI.Slider: value kept within minValue..maxValue; setting it raises onValueChanged
// when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public enum Direction { LeftToRight, RightToLeft }
        float m_MinValue, m_MaxValue = 1f, m_Value;
        public RectTransform fillRect { get; set; }
        public Direction direction { get; set; }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public float value { get => m_Value; set => Set(value, true); }
        public float normalizedValue
        {
            get => Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            set => this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value);
        }
        public void SetValueWithoutNotify(float input) => Set(input, false);
        void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }
}
