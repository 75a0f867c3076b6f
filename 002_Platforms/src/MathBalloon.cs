/*
 * Numbered balloons the player carries to the MathMachine. Interacting picks one up, and the
 * static balloonBeingUsed flag keeps only one held. Interacting again either answers the machine
 * with number or drops the balloon. A dropped balloon must be found inside a RoomCollide trigger
 * within a second, or it is moved to the machine's trigger; holding past offTime forces a drop.
 * After the machine is solved, each balloon counts its number down and pops.
 */
using UnityEngine;

public class MathBalloon : MonoBehaviour
{
	private void Start()
	{
		if (machine == null)
		{
			machine = FindObjectOfType<MathMachine>();
		}
		ps = FindObjectOfType<PlayerScript>();
		player = ps.transform;
		m_collider = GetComponent<Collider>();
		balloon = GetComponent<Balloon>();
	}

	private void OnTriggerExit(Collider other)
	{
		// Leaving a RoomCollide snaps the balloon back to that room's position at its own height
		// and cancels any hold or pending check.
		if (other.name == "RoomCollide")
		{
			beingUsed = false;
			Vector3 roomPosition = other.transform.position;
			roomPosition.y = transform.position.y;
			transform.position = roomPosition;
			balloon.SetPosition(roomPosition);
			Check = false;
			CheckTime = 0f;
			IsInClassroom = true;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.name == "RoomCollide")
		{
			IsInClassroom = true;
		}
	}

	private void Update()
	{
		// offTime resets only when it runs out, so holding time adds up across pickups until a
		// forced drop.
		if (offTime > 0f & beingUsed)
		{
			offTime -= Time.deltaTime;
		}
		else if (beingUsed)
		{
			beingUsed = false;
			offTime = 15f;
			transform.position += Offset;
			balloon.SetPosition(transform.position);
			// The extra unscaled frame keeps CheckTime above 1 for a frame, and interaction needs
			// CheckTime <= 1; e.g. 1.016 minus a 0.016 s frame reaches 1.0.
			CheckTime = 1f + Time.unscaledDeltaTime;
			Check = true;
			IsInClassroom = false;
		}
		// A held balloon's collider is off, so interaction rays pass through it to the machine.
		m_collider.enabled = !beingUsed;
		if (machine.solved)
		{
			if (number > 0f)
			{
				// Counts down at 4.5 per second, so a balloon numbered 9 pops about 2 s after
				// solving.
				number -= Time.deltaTime * 4.5f;
			}
			else
			{
				if (BirthdayBash.Instance == null || !BirthdayBash.Instance.glitchActive)
				{
					GameObject popObject = new GameObject("Pop! for " + number);
					Destroy(popObject, popSound.length);
					AudioSource audioSource = popObject.AddComponent<AudioSource>();
					audioSource.outputAudioMixerGroup = ((InputManager.instance != null) ? InputManager.instance.ASFX : null);
					popObject.AddComponent<AudioSourceSpeed>();
					audioSource.clip = popSound;
					audioSource.spatialBlend = 1f;
					audioSource.minDistance = 10f;
					audioSource.maxDistance = 50f;
					audioSource.dopplerLevel = 0f;
					audioSource.transform.position = transform.position;
					audioSource.Play();
				}
				Destroy(gameObject, 0f);
			}
		}
		else
		{
			if (beingUsed)
			{
				Vector3 heldPosition = player.position + player.forward * 2f;
				transform.position = heldPosition;
			}
			if (Check)
			{
				if (CheckTime > 0f)
				{
					CheckTime -= Time.deltaTime;
				}
				else
				{
					CheckTime = 0f;
					Check = false;
					if (!IsInClassroom)
					{
						beingUsed = false;
						Vector3 machinePosition = machine.trigger.transform.position;
						machinePosition.y = transform.position.y;
						transform.position = machinePosition;
						balloon.SetPosition(machinePosition);
						IsInClassroom = true;
					}
				}
			}
			if (CheckTime <= 1f && (transform.position - player.position).magnitude < 20f)
			{
				RaycastHit raycastHit;
				Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
				if (InteractScript.Intracting && Physics.Raycast(ray, out raycastHit))
				{
					if (!beingUsed && raycastHit.transform == transform && (raycastHit.transform.position - player.position).magnitude < 20f)
					{
						if (!balloonBeingUsed)
						{
							beingUsed = true;
							balloonBeingUsed = true;
						}
						else
						{
							// Another balloon is held, so all are released first and only this one
							// ends up held.
							MathBalloon[] balloons = FindObjectsOfType<MathBalloon>();
							for (int i = 0; i < balloons.Length; i++)
							{
								balloons[i].beingUsed = false;
							}
							beingUsed = true;
						}
					}
					else if (beingUsed)
					{
						beingUsed = false;
						balloonBeingUsed = false;
						// Answers only when the ray hits the machine within 20 units and code red
						// is off; any other release drops the balloon and arms the room check.
						if (raycastHit.transform == machine.transform && (raycastHit.transform.position - player.position).magnitude < 20f && !machine.notebook.gc.cheatingConsole.schoolEventSystem.codeRed)
						{
							machine.AnswerProblem(number);
							Destroy(gameObject, 0f);
						}
						else
						{
							CheckTime = 1f + Time.unscaledDeltaTime;
							Check = true;
							IsInClassroom = false;
							transform.position += Offset;
							balloon.SetPosition(transform.position);
						}
					}
				}
				if (!DisableCollision)
				{
					DisableCollision = true;
					Physics.IgnoreCollision(m_collider, ps.cc);
				}
			}
		}
	}

	private float offTime = 15f;

	private readonly Vector3 Offset = new Vector3(0f, 0.91f, 0f);

	public float number;

	public MathMachine machine;

	public static bool balloonBeingUsed;

	public bool beingUsed;

	public AudioClip popSound;

	public bool IsInClassroom;

	public float CheckTime;

	public bool Check;

	private Transform player;

	private PlayerScript ps;

	private Balloon balloon;

	private Collider m_collider;

	private bool DisableCollision;
}
