// Stand-in for Unity's UnityEngine.UI.Toggle: isOn raises onValueChanged when it changes; a click or submit flips it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        bool m_IsOn;
        public Graphic graphic { get; set; }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (notify) onValueChanged.Invoke(value);
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
        void Flip() { if (Usable()) isOn = !isOn; }
    }
}
