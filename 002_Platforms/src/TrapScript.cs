/*
 * Moves a trap to a random spot inside the spawner's range, avoiding other colliders. While the
 * player touches it and `PlayerScript.trapped` is set, it shows the closed sprite, plays its sound
 * and counts down five seconds. It then frees the player, stops holding them and renames itself
 * "TrapClosed".
 */
using UnityEngine;

public class TrapScript : MonoBehaviour
{
	private void Start()
	{
		base.name = "Trap";
		this.trapSound = base.GetComponent<AudioSource>();
		this.spriteImage = base.GetComponentInChildren<SpriteRenderer>();
		this.ps = Object.FindObjectOfType<PlayerScript>();
		// The integer `Random.Range` excludes its maximum. X is a whole number from `-rangeX` to
		// `rangeX-1`, and Z is drawn the same way from `rangeZ`.
		base.transform.position = new Vector3((float)Random.Range(-this.trapSpawner.rangeX, this.trapSpawner.rangeX), base.transform.position.y, (float)Random.Range(-this.trapSpawner.rangeZ, this.trapSpawner.rangeZ));
		// Redraws while any non-trigger collider on layer 10 (mask 1024) lies within
		// `separateDistance`. There is no cap on attempts.
		while (Physics.CheckSphere(base.transform.position, this.separateDistance, 1024, QueryTriggerInteraction.Ignore))
		{
			base.transform.position = new Vector3((float)Random.Range(-this.trapSpawner.rangeX, this.trapSpawner.rangeX), base.transform.position.y, (float)Random.Range(-this.trapSpawner.rangeZ, this.trapSpawner.rangeZ));
		}
		this.timer = 5f;
		this.spriteImage.sprite = this.open;
	}

	private void Update()
	{
		// The countdown needs both contact with this trap and the player's `trapped` flag. The
		// sprite and sound change only once.
		if (this.ps.trapped && this.trapp)
		{
			if (!this.trappedIT)
			{
				this.trappedIT = true;
				this.spriteImage.sprite = this.close;
				this.trapSound.Play();
			}
			this.timer -= Time.deltaTime;
		}
		// `done2` makes the release happen only once.
		if (this.timer <= 0f && !this.done2)
		{
			this.done2 = true;
			this.trapp = false;
			this.ps.trapped = false;
			base.gameObject.name = "TrapClosed";
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.transform.name == "Player")
		{
			this.trapp = true;
		}
	}

	public PlayerScript ps;

	public SpriteRenderer spriteImage;

	public Sprite open;

	public Sprite close;

	private float timer;

	private bool trappedIT;

	public bool trapp;

	private bool done2;

	public AudioSource trapSound;

	public float separateDistance;

	public TrapSpawnerScript trapSpawner;
}
