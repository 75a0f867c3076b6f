// Stand-in for the on-screen joystick kit's Joystick base class (the game's Fixed/Floating/Dynamic joysticks derive
// from it). The Host plays the event system: pointer positions are screen pixels, and the background's
// anchoredPosition is its centre on the screen.
using UnityEngine;
using UnityEngine.EventSystems;

public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField] protected RectTransform background = null;
    [SerializeField] private RectTransform handle = null;
    [SerializeField] private float handleRange = 1f;
    private Vector2 input = Vector2.zero;

    public float Horizontal => input.x;
    public float Vertical => input.y;

    protected virtual void Start() { }

    public virtual void OnPointerDown(PointerEventData eventData) => OnDrag(eventData);

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta * 0.5f;
        Vector2 offset = eventData.position + background.anchoredPosition * -1f;
        input = new Vector2(radius.x == 0f ? 0f : offset.x / radius.x, radius.y == 0f ? 0f : offset.y / radius.y);
        HandleInput(input.magnitude, input.normalized, radius, null);
        if (handle != null) handle.anchoredPosition = input * radius * handleRange;
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1f) input = normalised;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
        if (handle != null) handle.anchoredPosition = Vector2.zero;
    }

    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition) => screenPosition;
}

public class VariableJoystick : Joystick
{
}
