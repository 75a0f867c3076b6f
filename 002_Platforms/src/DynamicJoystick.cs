/*
 * A touch joystick that hides its background until a pointer goes down, shows it centred on that
 * point and hides it again on release. While the handle is held, a pull beyond MoveThreshold drags
 * the background after it. Start normalises the threshold before the base joystick starts, and the
 * input itself is handled by the base class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DynamicJoystick : Joystick
{
    [SerializeField] private float moveThreshold = 1;

    public float MoveThreshold
    {
        get { return moveThreshold; }
        // A negative value is stored as its absolute value, so -2 becomes 2.
        set { moveThreshold = Mathf.Abs(value); }
    }

    protected override void Start()
    {
        // Passes the inspector value through the setter, so a negative serialized threshold is
        // made positive before use.
        MoveThreshold = moveThreshold;
        base.Start();
        background.gameObject.SetActive(false);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        background.anchoredPosition = ScreenPointToAnchoredPosition(eventData.position);
        background.gameObject.SetActive(true);
        base.OnPointerDown(eventData);
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        background.gameObject.SetActive(false);
        base.OnPointerUp(eventData);
    }

    protected override void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > moveThreshold)
        {
            // Only the overshoot beyond the threshold is applied: normalised (0.6, 0.8), magnitude
            // 1.5, threshold 1 and radius (50, 50) move the background by (15, 20).
            Vector2 difference = normalised * (magnitude - moveThreshold) * radius;
            background.anchoredPosition += difference;
        }
        base.HandleInput(magnitude, normalised, radius, cam);
    }
}
