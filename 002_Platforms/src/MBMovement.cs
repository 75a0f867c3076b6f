/*
 * Lets a player long-press a touch-screen control to select it, then drag it with one finger or
 * move and pinch-scale it with two. Pointer events only mark the control as pressed. Update then
 * counts a one-second, single-finger hold before selecting the control and tinting it blue, and
 * only after that does it move and scale the control. When the finger lifts, a selected control's
 * anchored position and scale are written to Settings under a "MobileC_" key, which MBPlacement
 * reads back to restore the layout.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MBMovement : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
	public bool Scalable = true;

	public bool Moveable = true;

	private float initialDistance;

	private Vector3 initialScale;

	private RectTransform rectTransform;

	private bool IsSelected;

	private bool IsClicked;

	/// <summary>
	/// Seconds of unscaled time the press has been held with exactly one finger; selection happens
	/// once this reaches 1, and it resets to 0 on pointer up.
	/// </summary>
	private float SelectDelay;

	private MaskableGraphic Background;

	private Vector2 initialPos;

	private void Start()
	{
		rectTransform = GetComponent<RectTransform>();
		Background = GetComponent<MaskableGraphic>();
		if (Background == null)
		{
			Background = GetComponentInChildren<MaskableGraphic>();
		}
		SetColor(Color.white);
	}

	private void SetColor(Color color)
	{
		if (Background)
		{
			color.a = Background.color.a;
			Background.color = color;
		}
	}

	public void OnPointerDown(PointerEventData pointerEventData)
	{
		// This only records the press; the hold timing and selection happen in Update, so a quick
		// tap never selects the control.
		IsClicked = true;
	}

	public void OnPointerUp(PointerEventData pointerEventData)
	{
		SetColor(Color.white);
		if (IsSelected)
		{
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			Vector2 scale = rectTransform.localScale;
			// Saved as "x,y|sx,sy" using the invariant culture, so the decimal point is always
			// '.'. For example, position (120.5, -40) with scale 1.5 is stored as
			// "120.5,-40|1.5,1.5". Only the x and y of the scale are kept.
			Settings.SetString("MobileC_" + rectTransform.name, anchoredPosition.x.ToString(CultureInfo.InvariantCulture) + "," + anchoredPosition.y.ToString(CultureInfo.InvariantCulture) + "|" + scale.x.ToString(CultureInfo.InvariantCulture) + "," + scale.y.ToString(CultureInfo.InvariantCulture));
		}
		IsClicked = false;
		IsSelected = false;
		SelectDelay = 0f;
	}

	private void Update()
	{
		// The hold timer advances only while exactly one finger is down. If a second finger lands
		// before 1 s, the timer stops and the checks below return, because nothing is selected
		// yet.
		if (IsClicked && SelectDelay < 1f && Input.touchCount == 1)
		{
			SelectDelay += Time.unscaledDeltaTime;
			return;
		}
		if (IsClicked && SelectDelay >= 1f && !IsSelected)
		{
			IsSelected = true;
			SetColor(Color.blue);
			initialPos = rectTransform.position;
			// When two fingers are already down at the moment of selection, the pinch baseline is
			// taken now so scaling starts from the current spread.
			if (Input.touchCount >= 2)
			{
				Touch firstTouch = Input.GetTouch(0);
				Touch secondTouch = Input.GetTouch(1);
				initialDistance = Vector2.Distance(firstTouch.position, secondTouch.position);
				initialScale = rectTransform.localScale;
			}
		}
		if (!IsSelected)
		{
			return;
		}
		if (Moveable && Input.touchCount >= 1 && Input.touchCount <= 2)
		{
			if (Input.touchCount == 1)
			{
				Touch dragTouch = Input.GetTouch(0);
				if (dragTouch.phase == TouchPhase.Canceled || dragTouch.phase == TouchPhase.Ended)
				{
					return;
				}
				Vector2 touchPoint = dragTouch.position;
				rectTransform.position = touchPoint;
			}
			else
			{
				Touch firstTouch = Input.GetTouch(0);
				if (firstTouch.phase == TouchPhase.Canceled || firstTouch.phase == TouchPhase.Ended)
				{
					return;
				}
				Vector2 firstPoint = firstTouch.position;
				Touch secondTouch = Input.GetTouch(1);
				if (secondTouch.phase == TouchPhase.Canceled || secondTouch.phase == TouchPhase.Ended)
				{
					// If the second finger has lifted, the control follows the first finger alone
					// instead of a midpoint.
					rectTransform.position = firstPoint;
					return;
				}
				Vector3 midpoint = Vector3.Lerp(firstPoint, secondTouch.position, 0.5f);
				rectTransform.position = midpoint;
			}
		}
		if (!Scalable || Input.touchCount != 2)
		{
			return;
		}
		Touch firstFinger = Input.GetTouch(0);
		Touch secondFinger = Input.GetTouch(1);
		if (firstFinger.phase == TouchPhase.Canceled || firstFinger.phase == TouchPhase.Ended || secondFinger.phase == TouchPhase.Canceled || secondFinger.phase == TouchPhase.Ended)
		{
			return;
		}
		// A finger that has just landed resets the pinch baseline to the current distance and
		// scale, so adding a second finger after selection does not make the size jump.
		if (firstFinger.phase == TouchPhase.Began || secondFinger.phase == TouchPhase.Began)
		{
			initialDistance = Vector2.Distance(firstFinger.position, secondFinger.position);
			initialScale = rectTransform.localScale;
			return;
		}
		float distance = Vector2.Distance(firstFinger.position, secondFinger.position);
		// Scale is the ratio to the starting spread. For example, 200 px growing to 300 px gives
		// 1.5 times initialScale. A zero baseline is skipped so the division is never by zero.
		if (!Mathf.Approximately(initialDistance, 0f))
		{
			float scaleFactor = distance / initialDistance;
			rectTransform.localScale = initialScale * scaleFactor;
		}
	}
}
