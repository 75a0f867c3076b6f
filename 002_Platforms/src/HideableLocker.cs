/*
 * Lets the player hide in a locker by aiming at it and interacting, and keeps them inside until
 * they press Jump or ShowButton or the time limit runs out. Update runs the door timer and a 1.1 s
 * enter animation that turns the player. It also runs a 1.1 s exit animation that moves the player
 * out, and the reticle check that starts hiding. Unhide reverses the state and makes the locker
 * audible to Baldi and to an angry DoctorReflex.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideableLocker : MonoBehaviour
{
	private void Start()
	{
		input = Platforms.PlatTools.GetPlatformPlayer();
	}

	private void Update()
	{
		// The door stays open while openTime is positive, which counts down at the rate of the
		// TimeSpeed setting. When it runs out, the barrier, closed material, hider and close sound
		// come back.
		if (openTime > 0f) openTime -= Settings.GetFloat("TimeSpeed", 0) * Time.deltaTime;
		if (openTime <= 0 & bDoorOpen)
		{
			bDoorOpen = false;
			invisibleBarrier.enabled = true;
			lockerFront.sharedMaterial = closed;
			lockerHider.SetActive(true);
			myAudio.PlayOneShot(doorClose);
		}
		if (hiding && time < 1.1f & !hided)
		{
			showed = false;
			SetEnabled(false);
			time += Time.deltaTime;
			playerScript.gc.playerColider.enabled = false;
			Vector3 rot = lockerAnimTransform.localEulerAngles;
			// Negative, -1 by default, mirrors the animated y rotation before it is applied to the
			// player.
			rot.y *= Negative;
			playerScript.SetRotation(Quaternion.Euler(rot));
		}
		else if (!hided & hiding)
		{
			hided = true;
			// Once the player is inside, their collider stays on only when
			// AllowCharactersSeeInside is set.
			playerScript.gc.playerColider.enabled = AllowCharactersSeeInside;
			SetEnabled(false);
		}
		if (!hiding && time < 1.1f && !showed)
		{
			hided = false;
			time += Time.deltaTime;
			playerScript.gc.playerColider.enabled = false;
			Vector3 pos = lockerAnimTransform.position;
			// The player follows the animated transform horizontally but keeps their own height.
			pos.y = player.position.y;
			playerScript.SetPosition(pos);
		}
		else if (!showed & !hiding)
		{
			playerScript.gc.playerColider.enabled = true;
			SetEnabled(true);
			showed = true;
		}
		if (hiding)
		{
			Vector3 pos = lockerAnimTransform.position;
			pos.y = player.position.y;
			playerScript.SetPosition(pos);
			if (this.LimitedTime)
			{
				if (this.HidingTime > 0f)
					this.HidingTime -= Time.deltaTime;
				else
					Unhide();
			}
		}
		if (this.hiding)
		{
			if (this.input.GetButtonDown("Jump") || this.input.GetButtonDown("ShowButton"))
			{
				this.Unhide();
			}
		}

		Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
		RaycastHit hit;
		// Hiding can start only when the player is not already hiding, is within 10 units, and the
		// reticle ray hits this locker's trigger. The same test controls the click cursor.
		bool hidden = !playerScript.hiding && Vector3.Distance(player.position, base.transform.position) < 10f && Physics.Raycast(ray, out hit) && hit.collider == trigger;
		if (InteractScript.Intracting && Time.timeScale != 0)
		{
			if (hidden)
			{
				time = 0f;
				OpenDoor();
				HidingTime = HidingDuration;
				hiding = true;
				playerScript.hiding = true;
				// The near clip plane is saved and set to 0.1 while inside, and Unhide restores
				// the saved value.
				CameraMin = Camera.main.nearClipPlane;
				Camera.main.nearClipPlane = 0.1f;
				if (!bDoorOpen) myAudio.PlayOneShot(doorOpen);
				bDoorOpen = true;
				lockerAnim.SetTrigger("hide");
				openTime = 1;
				if (LimitedTime)
				{
					msg = InputManager.DisplayEvent("You can only hide for " + HidingDuration.ToString("0") + " seconds.", HidingDuration, null, "OK");
				}
			}
		}
		if (hidden)
		{
			if (click == null)
				click = Instantiate(clickCursor);
		}
		else if (click != null) Destroy(click);
	}

	public void SetEnabled(bool enabled)
	{
		// The extra colliders are toggled only when characters may see inside.
		if (!AllowCharactersSeeInside)
		{
			return;
		}
		foreach (Collider collider in meshColliders)
		{
			collider.enabled = enabled;
		}
	}

	public void OpenDoor()
	{
		lockerHider.SetActive(false);
		invisibleBarrier.enabled = false;
		lockerFront.sharedMaterial = open;
	}

	public void Unhide()
	{
		time = 0f;
		OpenDoor();
		playerScript.hiding = false;
		hiding = false;
		if (!bDoorOpen) myAudio.PlayOneShot(doorOpen);
		bDoorOpen = true;
		lockerAnim.SetTrigger("show");
		openTime = 1f;
		HidingTime = 0f;
		if (baldi.isActiveAndEnabled)
		{
			baldi.Hear(base.transform.position, 6.5f);
		}
		if (baldi.gameController.DoctorReflex != null && baldi.gameController.DoctorReflex.Angry && !baldi.gameController.DoctorReflex.WantsTheHammer)
		{
			baldi.gameController.DoctorReflex.Hear(base.transform.position);
		}
		if (msg != null) msg.Disappear();
		Camera.main.nearClipPlane = CameraMin;
	}

	private void OnDestroy()
	{
		// Removes the time-limit message so it does not outlive the locker.
		if (msg != null) msg.Disappear();
	}

	[SerializeField]
	private MeshRenderer lockerFront;

	[SerializeField]
	private Material closed;

	[SerializeField]
	private Material open;

	public GameObject clickCursor;

	public GameObject click;

	[SerializeField]
	private Transform player;

	[SerializeField]
	private BaldiScript baldi;

	[SerializeField]
	private PlayerScript playerScript;

	[SerializeField]
	private BoxCollider invisibleBarrier;

	[SerializeField]
	private BoxCollider trigger;

	public bool bDoorOpen;

	public float openTime;

	public bool LimitedTime;

	private float HidingTime;

	private float time;

	[SerializeField]
	private Animator lockerAnim;

	private bool hided;

	private bool hiding;

	/// <summary>
	/// Starts true so the exit animation does not run before the player has ever hidden.
	/// </summary>
	private bool showed = true;

	private Platforms.PlatPlayer input;

	private EventMessage msg;

	[SerializeField]
	private Collider[] meshColliders;

	public bool AllowCharactersSeeInside;

	private float CameraMin;

	[SerializeField]
	private float Negative = -1f;

	public AudioClip doorOpen;

	public AudioClip doorClose;

	[SerializeField]
	private GameObject lockerHider;

	public Transform lockerAnimTransform;

	public AudioSource myAudio;

	public float HidingDuration = 20f;
}
