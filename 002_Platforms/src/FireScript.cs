/*
 * Runs the campfire mini-game. A fuel timer that starts at 30 counts down and sets the fire
 * light's spot angle. Each second the fire burns, it adds ten points per whole second of fuel
 * left. At zero fuel the fire goes out and the camp is told. WoodInFire adds fuel for held sticks
 * and pays a bonus when the fuel reaches its cap.
 */
using UnityEngine;
using TMPro;

public class FireScript : MonoBehaviour
{
    public AudioSource fireSound;
    public GameObject fire;
    public TMP_Text fireTimer;

    public TMP_Text scoreText;

    public TMP_Text wowText;
    public GameObject wow;

    public float score;
    public float extraScore;
    public float timer;

    public float delay;
    public float fireT;
    public float InitialTimer;

    public GameObject lightfire;
    public Light fireLight;
    public GameObject particle;
    public Transform player;
    public CampingScript camp;

    public bool fireDied;
    public bool buildingFire;
    public AudioSource wowbal;

    // Start is called before the first frame update
    void Start()
    {
        timer = 30;
        fireT = 1;
        scoreText.text = "Score: " + score.ToString();
    }

    public void FireDied()
    {
        fireDied = true;
        fireSound.Stop();
        fire.SetActive(false);
        lightfire.SetActive(false);
        particle.SetActive(false);
        camp.BaldiMad();
    }

    public void UpdateScoreCount()
    {
        scoreText.text = "Score: " + score.ToString();
    }

    void Update()
    {
        fireLight.spotAngle = timer;
		if (Time.timeScale != 0f)
        {
			if (timer > 0f)
				timer -= 1 * Time.deltaTime;
			fireTimer.text = "Fire Fuel Time: " + timer.ToString("0");
			if (timer < 0) { timer = 0f; }
			// The clamp just above is what makes this exact zero comparison reachable.
			if (timer == 0f && !fireDied)
			{
				FireDied();
			}

			if (delay > 0f)
				delay -= 1f * Time.deltaTime;
			if (delay == 0f)
				wow.SetActive(false);
			if (delay < 0f)
				delay = 0f;

			if (fireT > 0f)
				fireT -= 1 * Time.deltaTime;
			if (fireT < 0) { fireT = 0f; }

			if (!fireDied)
			{
				if (fireT == 0)
				{
					// For example, 12.7 seconds of fuel left adds 120 points.
					score += ((int)timer) * 10;
					fireT = 1;
					UpdateScoreCount();
				}
			}
		}

		// This uses unscaled time so the score still reaches DiscordInstancer at most every 5
		// seconds while the game is paused, and only when the score has changed.
		if (LastScoreTime > 0)
		{
			LastScoreTime -= Time.unscaledDeltaTime;
		} else
        {
			LastScoreTime = 5;
			if (LastScoreUpdate != score)
			{
				LastScoreUpdate = score;

				if (DiscordInstancer.CurrentInstance)
					DiscordInstancer.CurrentInstance.UpdateActivity((int)score);
			}
		}
    }
	float LastScoreTime = 5;

	private float LastScoreUpdate;

	public void WoodInFire()
    {
		if (camp.sticks == 0)
			return;
		// Each stick adds 8 seconds; for example, 3 sticks add 24. If that passes InitialTimer,
		// the fuel is capped there and a bonus of 3 × 1225 = 3675 points is paid.
		timer += Mathf.RoundToInt(camp.sticks * 8);
		if ((int)timer > (int)InitialTimer)
        {
			timer = InitialTimer;
			wowbal.Play();
			delay = 3;
			wow.SetActive(true);
			extraScore = camp.sticks * 1225;
			wowText.text = "WOW!\nTHAT'S A LOT OF STICKS!\nEXTRA SCORE: " + extraScore.ToString();
			score += extraScore;
			extraScore = 0;
			UpdateScoreCount();
			if (FindObjectOfType<CaptionsManager>())
			{
				FindObjectOfType<CaptionsManager>().DestroyAllCaptions(false);
			}
		}
		camp.clearSticks();
	}
}
