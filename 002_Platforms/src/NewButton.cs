/*
 * A UI button whose isHighlighted reports pointer hover from enter and exit events, except that
 * while any gamepad is connected, Update overwrites it each frame with the selectable's own
 * highlight state.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Platforms;

[AddComponentMenu("UI/New Button")]
public class NewButton : Button
{
    bool highlighted = false;

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter (eventData);
        highlighted = true;
    }

    public override void OnPointerExit (PointerEventData eventData)
    {
        base.OnPointerExit (eventData);
        highlighted = false;
    }

    void Update()
    {
        if (GamePadController.isAnyGamepadConnected)
        {
            highlighted = IsHighlighted();
        }
    }

    public bool isHighlighted
    {
        get { return highlighted; }
    }
}
