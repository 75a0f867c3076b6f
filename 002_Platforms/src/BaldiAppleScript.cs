/*
 * Runs the teacher's apple sequence once ps.appleEat turns true. The apple sprite shows and a
 * thanks line plays; 4.3 timed seconds later eating starts with yum and crunches, and 15 timed
 * seconds after that the normal sprite returns and appleEat is cleared. Both timers shrink by
 * frame time times setPitch, and FixedUpdate holds every source at Main's pitch while the sequence
 * runs.
 */
using UnityEngine;

public class BaldiAppleScript : MonoBehaviour
{
	public AudioClip bal_thanks;
	public AudioClip aud_Yum;

	float times = 0f;
	float delay1 = 0f;
	float times2 = 0f;

	float pitch;
	float setPitch;

	public PlayerScript ps;
	public Animator baldiSprite;

	public AudioSource bal_apple;
	public AudioSource crunch1;
	public AudioSource crunch2;
	public AudioSource Main;
	public AudioClip crunchClip1;
	public AudioClip crunchClip2;
	public bool done1 = false;
	public bool done2 = false;
	bool playSound;

	public bool baldiS = false;
	public float delay = 0f;
	public float backToBaldi = 0f;

	public GameObject baldiApple;
	public GameObject baldiNormal;

	void Update()
	{// program the audio while the player is eating it to make those crunching sounds i guess
		if (this.playSound == true)
		{
			if (Time.deltaTime == 0f)
			{
				this.delay1 -= Time.unscaledDeltaTime;
			}
			else
			{
				this.delay1 -= Time.deltaTime;
			}
			// if the delay is less than zero then do the delay for the crunching sounds! because *this* function will be crunching every 12/100 seconds we will want to space it out!
			if (this.delay1 <= 0f)
			{
				this.delay1 = 0.12f;
				crunch1.PlayOneShot(this.crunchClip1);
				crunch2.PlayOneShot(this.crunchClip2);
			}
			// A roll of 6 or 7 (random at least 5.5) rerolls times2, and yum plays only when that
			// rounds to 8 (random at least 7.5), about one frame in 75.
			this.times = Mathf.Round(UnityEngine.Random.Range(0f, 7f));
			if (this.times > 5.99999)
			{
				this.times2 = Mathf.Round(UnityEngine.Random.Range(0f, 8f));
				this.times = 0f;
			}

			if (this.times2 == 8)
			{
				bal_apple.PlayOneShot(this.aud_Yum);
				this.times2 = 0f;
			}
		}
		// baldiS keeps this start block from rerunning while appleEat stays true; it is reset when
		// the sequence ends.
		if (this.ps.appleEat && !baldiS)
		{
			baldiS = true;
			baldiNormal.SetActive(false);
			baldiApple.SetActive(true);
			bal_apple.Stop();
			pitch = Main.pitch;
			// With Main pitch 1 and TimeSpeed 2, setPitch is 0.5, so the 4.3 s wait lasts 8.6 s;
			// the clamp keeps setPitch between 0.1 and 3.
			setPitch = Mathf.Clamp(pitch / Settings.GetFloat("TimeSpeed"), 0.1f, 3f);
			bal_apple.pitch = pitch;
			this.bal_apple.PlayOneShot(this.bal_thanks);
			this.delay = 4.3f;
			this.done1 = false;
		}
		delay -= Time.deltaTime * setPitch;
		backToBaldi -= Time.deltaTime * setPitch;
		if (this.delay <= 0f && !this.done1 && baldiS)
		{
			this.done1 = true;
			this.delay1 = 0f;
			this.bal_apple.PlayOneShot(this.aud_Yum);
			pitch = this.Main.pitch;
			this.backToBaldi = 15f;
			this.done2 = false;
			this.playSound = true;
			this.baldiSprite.SetBool("Eating", true);
		}
		if (this.backToBaldi <= 0f && !this.done2)
		{
			this.done2 = true;
			this.playSound = false;
			this.crunch1.Stop();
			this.crunch2.Stop();
			this.baldiSprite.SetBool("Eating", false);
			baldiApple.SetActive(false);
			baldiNormal.SetActive(true);
			this.ps.appleEat = false;
			this.ps.SetBackBaldiPriority();
			baldiS = false;
		}
	}

	void FixedUpdate()
	{
		if (baldiS)
		{
			pitch = this.Main.pitch;
			bal_apple.pitch = pitch;
			crunch1.pitch = pitch;
			crunch2.pitch = pitch;
		}
	}
}
