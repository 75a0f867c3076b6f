/*
 * Backs one on-screen touch button that works in one of two modes set by JumpButton. As the jump
 * button, it shows ShowSprite while the player's jumpRope flag is set and forwards both press and
 * release to the camera script's MobilePressed. Otherwise it acts as a look-behind button, holding
 * lookBehindButton true between pointer down and up, and swapping its icon to the input manager's
 * jump sprite tinted jumpColor while the player is hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpaceMobile : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
	private void Start()
	{
		// The main camera's CameraScript replaces whatever was assigned in the inspector.
		this.cameraScript = Camera.main.GetComponent<CameraScript>();
	}

	private void Update()
	{
		if (this.JumpButton)
		{
			this.ShowSprite.SetActive(this.cameraScript.ps.jumpRope);
			return;
		}
		// Slot 1 is refreshed every frame from the input manager, so any serialized sprite there
		// is overwritten.
		this.placeHolderSprite[1] = InputManager.instance.jump;
		if (this.cameraScript.ps.hiding)
		{
			this.imagePlaceHolder.sprite = this.placeHolderSprite[1];
			this.imagePlaceHolder.color = this.jumpColor;
			return;
		}
		this.imagePlaceHolder.sprite = this.placeHolderSprite[0];
		this.imagePlaceHolder.color = Color.white;
	}

	public void Press()
	{
		if (this.JumpButton)
		{
			this.cameraScript.MobilePressed();
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.Press();
		if (!this.JumpButton)
		{
			this.cameraScript.lookBehindButton = true;
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.Press();
		if (!this.JumpButton)
		{
			this.cameraScript.lookBehindButton = false;
		}
	}

	[SerializeField]
	private Color jumpColor;

	[SerializeField]
	private CameraScript cameraScript;

	[SerializeField]
	private Image imagePlaceHolder;

	[SerializeField]
	private Sprite[] placeHolderSprite = new Sprite[2];

	public bool JumpButton;

	public GameObject ShowSprite;
}
