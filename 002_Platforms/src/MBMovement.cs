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
		IsClicked = true;
	}

	public void OnPointerUp(PointerEventData pointerEventData)
	{
		SetColor(Color.white);
		if (IsSelected)
		{
			Vector2 anchoredPosition = rectTransform.anchoredPosition;
			Vector2 scale = rectTransform.localScale;
			Settings.SetString("MobileC_" + rectTransform.name, anchoredPosition.x.ToString(CultureInfo.InvariantCulture) + "," + anchoredPosition.y.ToString(CultureInfo.InvariantCulture) + "|" + scale.x.ToString(CultureInfo.InvariantCulture) + "," + scale.y.ToString(CultureInfo.InvariantCulture));
		}
		IsClicked = false;
		IsSelected = false;
		SelectDelay = 0f;
	}

	private void Update()
	{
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
			if (Input.touchCount >= 2)
			{
				Touch touch = Input.GetTouch(0);
				Touch touch2 = Input.GetTouch(1);
				initialDistance = Vector2.Distance(touch.position, touch2.position);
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
				Touch touch3 = Input.GetTouch(0);
				if (touch3.phase == TouchPhase.Canceled || touch3.phase == TouchPhase.Ended)
				{
					return;
				}
				Vector2 position = touch3.position;
				rectTransform.position = position;
			}
			else
			{
				Touch touch4 = Input.GetTouch(0);
				if (touch4.phase == TouchPhase.Canceled || touch4.phase == TouchPhase.Ended)
				{
					return;
				}
				Vector2 position2 = touch4.position;
				Touch touch5 = Input.GetTouch(1);
				if (touch5.phase == TouchPhase.Canceled || touch5.phase == TouchPhase.Ended)
				{
					rectTransform.position = position2;
					return;
				}
				Vector3 midpoint = Vector3.Lerp(position2, touch5.position, 0.5f);
				rectTransform.position = midpoint;
			}
		}
		if (!Scalable || Input.touchCount != 2)
		{
			return;
		}
		Touch touch6 = Input.GetTouch(0);
		Touch touch7 = Input.GetTouch(1);
		if (touch6.phase == TouchPhase.Canceled || touch6.phase == TouchPhase.Ended || touch7.phase == TouchPhase.Canceled || touch7.phase == TouchPhase.Ended)
		{
			return;
		}
		if (touch6.phase == TouchPhase.Began || touch7.phase == TouchPhase.Began)
		{
			initialDistance = Vector2.Distance(touch6.position, touch7.position);
			initialScale = rectTransform.localScale;
			return;
		}
		float distance = Vector2.Distance(touch6.position, touch7.position);
		if (!Mathf.Approximately(initialDistance, 0f))
		{
			float scaleFactor = distance / initialDistance;
			rectTransform.localScale = initialScale * scaleFactor;
		}
	}
}
