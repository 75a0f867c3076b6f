/*
 * Runs the school's timed bell events. A 180 s countdown rings the bell, and after a short delay
 * the matching announcement clip plays on the TV. Then one of eight numbered events starts for a
 * set duration: 0 fog, 1 party, 2 ruler, 3 principal break, 4 test lockdown, 5 code red, 6 flood,
 * 7 mystery room. When the duration runs out, per-event cleanup runs and the countdown restarts.
 * Update drives every phase from float timers that are clamped to zero and tested for exactly 0,
 * while timeNow, DelayStarted and timeY keep each step to one run per cycle. In multiplayer only
 * the main player rolls an event, and sends it through ClientSend instead of starting it locally.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class RandomEvent : MonoBehaviour
{
	private void Start()
	{
		// Marks the clip as already queued, so nothing is announced before the first bell.
		ResetTimer();
		// In multiplayer the third gift slot is renamed to the alarm clock pickup and given item
		// sprite 7.
		if (MultiplayerManager.isActive)
		{
			Gifts[2].name = "Pickup_AlarmClock";
			Gifts[2].GetComponentInChildren<SpriteRenderer>().sprite = gameController.itemSprites[7];
		}

		AudioSource bellSource = bell;
		int tvHud = Settings.GetInt("TVHud", 0);
		// With TVHud at 0 or 1 the bell uses NewMusicTune, and it is replayed only if it was
		// already sounding.
		if (tvHud <= 1)
		{
			var wasPlaying = false;
			if (bellSource.isPlaying)
				wasPlaying = true;
			bell.clip = NewMusicTune;
			if (wasPlaying)
			{
				bell.Play();
			}
		}
	}

	private void Update()
	{
		// The countdown only runs while not paused by PauseRandomEvents; clamping to zero lets the
		// exact == 0 test below fire.
		if (eventTimer > 0f && countdown)
		{
			eventTimer -= Time.deltaTime;
		}

		if (eventTimer < 0f)
		{
			eventTimer = 0f;
		}

		if (eventTimer == 0f && !timeNow)
		{
			timeNow = true;
			if (MultiplayerManager.isActive)
			{
				if (MultiplayerManager.instance.isMainPlayer)
				{
					// Rounding a float from 0 to 6 gives an integer 0 to 6, and a roll of 5 is
					// sent as 2.
					var amount = Mathf.RoundToInt(Random.Range(0f, 6f));
					if (amount == 5)
					{
						amount = 2;
					}

					Multiplayer.ClientSend.RandomEvent(amount);
				}
			}
			else
			{
				startRandomEvent();
			}
		}

		if (delayStart > 0f)
		{
			delayStart -= Time.deltaTime;
			// In the last half second the clip is queued with a lead of clamp(delayStart, 0.25,
			// 0.5) − 0.25; for example 0.48 s left gives 0.23 s.
			if (delayStart <= 0.5f)
			{
				if (!DelayStarted)
				{
					DelayStarted = true;
					BaldiClip = BaldiClips[eventChoose];
					gameController.TV.PlayAudioBeforeAscend(BaldiClip, 1f, Mathf.Clamp(delayStart, 0.25f, 0.5f) - 0.25f);
				}
			}
		}

		if (delayStart < 0f)
		{
			delayStart = 0f;
		}

		// Fallback if the clip was not queued before the delay reached zero; timeY then lets
		// startEvent run once per bell.
		if (delayStart == 0f)
		{
			if (!DelayStarted)
			{
				DelayStarted = true;
				BaldiClip = BaldiClips[eventChoose];
				gameController.TV.PlayAudioBeforeAscend(BaldiClip, 1f, 0.25f);
			}

			if (!timeY)
			{
				timeY = true;
				startEvent();
			}
		}

		if (hideDelay > 0f)
		{
			hideDelay -= Time.deltaTime;
		}

		if (hideDelay < 0f)
		{
			hideDelay = 0f;
		}

		// Once hideDelay is zero the text panel is hidden on every frame.
		if (hideDelay == 0f)
		{
			objectEvent.SetActive(false);
		}

		if (eventEndTimer > 0f)
		{
			eventEndTimer -= Time.deltaTime;
		}

		if (eventEndTimer < 0f)
		{
			eventEndTimer = 0f;
		}

		// eventStarted limits this cleanup to one run per event; party, principal break and event
		// music are cleared whatever event ran.
		if (eventEndTimer == 0f && eventStarted)
		{
			eventStarted = false;
			party = false;
			principalBreak = false;
			partyMusic.Stop();
			fogSoundtrack.Stop();
			// Fog and flood only need the board reset, while events 4 and 5 reset it in their end
			// coroutines after 5 s.
			if (eventChoose == 0 || eventChoose == 6)
			{
				statusBoardScreen.ResetStatus();
			}

			if (eventChoose == 3)
			{
				EndEventText("Looks like Principal is done taking his break.");
			}

			if (eventChoose == 4)
			{
				StartCoroutine(BoardScreen_ETEnded());
			}

			if (eventChoose == 5)
			{
				EndEventText("All systems are back online!\nEverything is now back to normal.");
				AchievementManager.Instance.Earn(Achievements.Lockdown, true);
				StartCoroutine(BoardScreen_EEnded());
				codeRed = false;
				if (!gameController.spoopMode)
				{
					StartCoroutine(fadeMusicUp(gameController.schoolMusic));
				}

				// Restores each elevator's availability from the states saved by
				// BoardScreen_LockdownTimer, matched by index.
				ElevatorScript[] elevators = FindObjectsOfType<ElevatorScript>();
				for (int i = 0; i < elevators.Length; i++)
				{
					elevators[i].unavailable = WasElevatorUnavailable[i];
				}
			}

			ResetTimer();
			if (eventChoose == 7)
			{
				EndEventText("The mystery room has now disappeared!");
				if (CurrentMysteryRoom != null)
				{
					CurrentMysteryRoom.EventEnded();
				}
				CurrentMysteryRoom = null;
			}
		}
	}

	/// <summary>
	/// Shows, blanks and reshows the text over one second, then recurses with times − 1; times 4
	/// gives five blinks over about five seconds.
	/// </summary>
	private IEnumerator BoardScreen_FlashStatusText(string value, Color textColor, int times)
	{
		statusBoardScreen.SetStatus(value, textColor);
		yield return new WaitForSeconds(0.5f);
		statusBoardScreen.SetStatus("", Color.black);
		yield return new WaitForSeconds(0.5f);
		statusBoardScreen.SetStatus(value, textColor);
		if (times > 0)
		{
			StartCoroutine(BoardScreen_FlashStatusText(value, textColor, times - 1));
		}
	}

	private IEnumerator BoardScreen_ETEnded()
	{
		statusBoardScreen.SetWallDoorStatus("Lifting", Color.yellow);
		statusBoardScreen.SetInformation("Lockdown procedure ended. Lifting wall doors...", Color.yellow);
		statusBoardScreen.SetStatus("OK", Color.green);
		yield return new WaitForSeconds(5f);
		statusBoardScreen.ResetStatus();
	}

	private IEnumerator BoardScreen_EEnded()
	{
		statusBoardScreen.SetLightStatus("ON", Color.green);
		statusBoardScreen.SetWallDoorStatus("Lifting", Color.yellow);
		statusBoardScreen.SetInformation("ALL SYSTEMS ARE BACK UP!", Color.yellow);
		StartCoroutine(BoardScreen_FlashStatusText("RECOVERED", Color.yellow, 4));
		yield return new WaitForSeconds(5f);
		statusBoardScreen.ResetStatus();
	}

	private IEnumerator BoardScreen_Flood()
	{
		StartCoroutine(BoardScreen_FlashStatusText("FLOOD INBOUND", Color.blue, 10));
		statusBoardScreen.SetInformation("Huge water has entered the school building creating a flood. In Progress: --:--", Color.blue);
		// startEvent sets eventEndTimer only after starting this coroutine, so the copy is read
		// after the wait, about one second into the event.
		yield return new WaitForSeconds(1f);
		float timerFlood = eventEndTimer;
		while (timerFlood > 0f)
		{
			timerFlood -= Time.deltaTime;
			statusBoardScreen.SetInformation("Huge water has entered the school building creating a flood. In Progress: " + GetTimerText(timerFlood), Color.blue);
			yield return null;
		}
	}

	private IEnumerator BoardScreen_FogMachine()
	{
		statusBoardScreen.SetStatus("Partial Issues", Color.yellow);
		statusBoardScreen.SetFogMachineStatus("Malfunctioned On", Color.red);
		statusBoardScreen.SetInformation("Fog machine is currently being malfunctioned. Estimated Fix: --:--", Color.yellow);
		yield return new WaitForSeconds(1f);
		float timerFog = eventEndTimer;
		while (timerFog > 0f)
		{
			timerFog -= Time.deltaTime;
			statusBoardScreen.SetInformation("Fog machine is currently being malfunctioned. Estimated Fix: " + GetTimerText(timerFog), Color.yellow);
			yield return null;
		}
	}

	private IEnumerator BoardScreen_TestLockDown()
	{
		statusBoardScreen.SetStatus("Lockdown Procedure", Color.yellow);
		statusBoardScreen.SetWallDoorStatus("Releasing", Color.yellow);
		statusBoardScreen.SetInformation("A lockdown procedure is starting. Releasing wall doors...", Color.yellow);
		// eventEndTimer is read after the 5 s door release, so the shown countdown starts about 5
		// s into the event.
		yield return new WaitForSeconds(5f);
		statusBoardScreen.SetWallDoorStatus("Released", Color.red);
		float timerOfLockdown = eventEndTimer;
		while (timerOfLockdown > 0f)
		{
			timerOfLockdown -= Time.deltaTime;
			statusBoardScreen.SetInformation("Lockdown procedure currently in progress: " + GetTimerText(timerOfLockdown), Color.yellow);
			yield return null;
		}
	}

	/// <summary>
	/// Saves each elevator's availability and makes every one unavailable, for the restore when
	/// code red ends.
	/// </summary>
	public IEnumerator BoardScreen_LockdownTimer()
	{
		ElevatorScript[] elevators = FindObjectsOfType<ElevatorScript>();
		for (int i = 0; i < elevators.Length; i++)
		{
			WasElevatorUnavailable[i] = elevators[i].unavailable;
			elevators[i].unavailable = true;
		}

		statusBoardScreen.SetStatus("ERROR", Color.red);
		statusBoardScreen.SetWallDoorStatus("ERROR", Color.red);
		statusBoardScreen.SetLightStatus("OFF", Color.red);
		float timerOfLockdown = eventEndTimer;
		var phaseTime = 10f;
		var maxPhaseTime = 10f;
		bool countUp = false;
		// While more than 60 s remain, phaseTime falls from 10 to 0 showing the offline message,
		// then climbs back to 10 showing the estimate; the last 60 s always show the estimate.
		while (timerOfLockdown > 0f)
		{
			timerOfLockdown -= Time.deltaTime;
			if (timerOfLockdown <= 60f)
			{
				statusBoardScreen.SetInformation("ESTIMATED RECOVERY: " + GetTimerText(timerOfLockdown), Color.red);
			}
			else
			{
				if (!countUp)
				{
					if (phaseTime <= 0f)
					{
						countUp = true;
					}
					else
					{
						phaseTime -= Time.deltaTime;
						statusBoardScreen.SetInformation("AN ERROR HAS BEEN DETECTED! ALL SYSTEMS ARE OFFLINE!", Color.red);
					}
				}
				else
				{
					if (phaseTime >= maxPhaseTime)
					{
						countUp = false;
					}
					else
					{
						phaseTime += Time.deltaTime;
						statusBoardScreen.SetInformation("ESTIMATED RECOVERY: " + GetTimerText(timerOfLockdown), Color.red);
					}
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Formats seconds as MM:SS; for example 125.7 gives minutes 2 and seconds 5, so "02:05", while
	/// a negative timer gives a negative remainder and returns "00:00".
	/// </summary>
	private string GetTimerText(float timer)
	{
		var wholeMinutes = Mathf.Floor(timer / 60f);
		float wholeSeconds = Mathf.FloorToInt(timer % 60f);
		string minutesText;
		string secondsText;
		float minutes = wholeMinutes;
		float seconds = wholeSeconds;
		if (seconds < 0f)
		{
			return "00:00";
		}

		if (seconds > 59f)
		{
			seconds = 0f;
			minutes += 1f;
		}

		if (minutes < 10f)
		{
			minutesText = "0" + minutes;
		}
		else
		{
			minutesText = minutes.ToString();
		}

		if (seconds < 10f)
		{
			secondsText = "0" + seconds;
		}
		else
		{
			secondsText = seconds.ToString();
		}

		return minutesText + ":" + secondsText;
	}

	/// <summary>
	/// During the bell delay, setting timeY keeps startEvent from running; for a pending code red,
	/// stopping coroutines halts the music fade-down before fading it back up.
	/// </summary>
	public void StopEventNOW()
	{
		if (delayStart > 0f)
		{
			timeY = true;
			delayStart = 0f;
			ResetTimer();
			if (eventChoose == 5)
			{
				StopAllCoroutines();
				if (!gameController.spoopMode)
				{
					StartCoroutine(fadeMusicUp(gameController.schoolMusic));
				}
			}
		}

		// Zeroing eventEndTimer while eventStarted is still true makes the next Update run the
		// normal end-of-event cleanup.
		if (eventEndTimer > 0f)
		{
			StopAllCoroutines();
			baldi.stopTimer = true;
			fogScript.timer = 0f;
			eventEndTimer = 0f;
			lockDownDoorMain.end = true;
		}
	}

	private void ResetTimer()
	{
		eventTimer = 180f;
		timeNow = false;
		DelayStarted = true;
	}

	public void PauseRandomEvents()
	{
		countdown = false;
	}

	public void ResumeRandomEvents()
	{
		countdown = true;
	}

	/// <summary>
	/// Picks the event at the bell, so its clip can be queued during the 3 s delay.
	/// </summary>
	public void startRandomEvent()
	{
		if (gameController.TV.isActiveAndEnabled)
		{
			gameController.TV.DescendWithAlert(false);
		}

		bell.Play();
		delayStart = 3f;
		timeY = false;
		DelayStarted = false;
		ChoseRandomEvent();
	}

	/// <summary>
	/// Forces event index through the normal bell delay; timeNow with eventTimer 0 stops the
	/// countdown from also firing.
	/// </summary>
	public void ChooseEvent(int index)
	{
		timeNow = true;
		eventTimer = 0f;
		if (gameController.TV.isActiveAndEnabled)
		{
			gameController.TV.DescendWithAlert(false);
		}

		bell.Play();
		delayStart = 3f;
		timeY = false;
		DelayStarted = false;
		// legendChance is a rounded 0–99 float, and only 98 or 99 selects the legendary prize,
		// marked by prizeCount equal to Gifts.Length.
		legendChance = Mathf.RoundToInt(Random.Range(0f, 99f));
		if (legendChance < 98)
		{
			prizeCount = Mathf.RoundToInt(Random.Range(0f, Gifts.Length - 1f));
		}
		else
		{
			prizeCount = Gifts.Length;
		}

		eventChoose = index;
		if (eventChoose == 5)
		{
			StartCoroutine(fadeMusicDown(gameController.schoolMusic));
		}
	}

	/// <summary>
	/// Starts event index on the next Update with no delay; the clip is played here if the TV is
	/// active, and DelayStarted stops Update from replaying it.
	/// </summary>
	public void InstantChooseEvent(int index, float CustomDuration)
	{
		timeNow = true;
		eventTimer = 0f;
		bell.Play();
		this.CustomDuration = CustomDuration;
		if (gameController.TV.isActiveAndEnabled)
		{
			gameController.TV.DescendWithAlert(true);
			BaldiClip = BaldiClips[index];
			gameController.TV.PlayAudioBeforeAscend(BaldiClip, 1f, 0.25f);
		}

		delayStart = 0f;
		timeY = false;
		DelayStarted = true;
		legendChance = Mathf.RoundToInt(Random.Range(0f, 99f));
		if (legendChance < 98)
		{
			prizeCount = Mathf.RoundToInt(Random.Range(0f, Gifts.Length - 1f));
		}
		else
		{
			prizeCount = Gifts.Length;
		}

		eventChoose = index;
		if (eventChoose == 5)
		{
			// Code red mutes the school music at once instead of fading it.
			gameController.schoolMusic.volume = 0f;
		}
	}

	private void ChoseRandomEvent()
	{
		eventChoose = Mathf.RoundToInt(Random.Range(0f, 7f));
		legendChance = Mathf.RoundToInt(Random.Range(0f, 99f));
		int codeRedRoll = Random.Range(0, 100);
		// In multiplayer the legendary prize is never chosen.
		if (legendChance < 98 || MultiplayerManager.isActive)
		{
			prizeCount = Mathf.RoundToInt(Random.Range(0f, Gifts.Length - 1f));
		}
		else
		{
			prizeCount = Gifts.Length;
		}

		// Rerolls a 5, or a 2 while Baldi is inactive; code red then comes only from the separate
		// roll of 85–99, about 15 in 100, or from forceCodeRed, and never while a NullManager
		// instance exists.
		while (eventChoose == 2 && !baldi.isActiveAndEnabled || eventChoose == 5)
		{
			eventChoose = Mathf.RoundToInt(Random.Range(0f, 7f));
		}

		if (codeRedRoll >= 85 || forceCodeRed)
		{
			if (NullManager.Instance == null)
			{
				eventChoose = 5;
				StartCoroutine(fadeMusicDown(gameController.schoolMusic));
			}
		}

		if (forceTestCodeRed)
		{
			eventChoose = 4;
		}
	}

	private void startEvent()
	{
		// The text panel stays up for the clip length clamped to 5–20 s, or 10 s without a clip.
		hideDelay = Mathf.Clamp((BaldiClip != null)?BaldiClip.length : 10f, 5f, 20f);
		// Precedence, reapplied after the switch: CustomDuration over NullManager's 20 s over
		// multiplayer's 45 s over the event's own roll of 40–80 s.
		float duration = Mathf.RoundToInt(Random.Range(40f, 80f));
		if (MultiplayerManager.isActive)
		{
			duration = 45;
		}

		if (NullManager.Instance)
		{
			duration = 20;
		}

		if (CustomDuration != -1f)
		{
			duration = CustomDuration;
		}

		if (eventChoose == 0)
		{
			eventText.text = "Bell Event:\nBaldi's fog machine malfunctioned again!\nAck! Hack!";
			StartCoroutine(BoardScreen_FogMachine());
			fogScript.StartFading(duration);
			fogSoundtrack.Play();
		}
		else if (eventChoose == 1)
		{
			eventText.text = "Bell Event:\nParty at the Principal's office! Come and get your present!";
			party = true;
			partyMusic.Play();
			if (prizeCount == Gifts.Length)
			{
				legendaryPrize.SetActive(true);
			}
			else
			{
				Gifts[prizeCount].SetActive(true);
			}
		}
		else if (eventChoose == 2)
		{
			eventText.text = "Bell Event:\nUh oh, sounds like Baldi is going to need a new ruler...";
			baldi.BreakRuler(duration);
		}
		else if (eventChoose == 3)
		{
			eventText.text = "Bell Event:\nLooks like principal is going to take a break. Meanwhile, let's break the school rules.";
			principalBreak = true;
		}
		else if (eventChoose == 4)
		{
			StartCoroutine(BoardScreen_TestLockDown());
			eventText.text = "Bell Event:\nAttention everyone! Test procedure is imminent! We run tests to make sure students can't skip their class.";
			lockDownDoorMain.TestCodeRed(duration);
		}
		else if (eventChoose == 5)
		{
			eventText.text = "Bell Event:\nATTENTION! THE SYSTEM HAS MALFUNCTIONED! ALL SYSTEMS ARE OFFLINE UNTIL WE REGAIN CONTROL!";
			duration = Random.Range(120f, 180f);
			if (CustomDuration != -1f)
			{
				duration = CustomDuration;
			}
			lockDownDoorMain.RealCodeRed(duration);
			codeRed = true;
		}
		else if (eventChoose == 6)
		{
			eventText.text = "Bell Event:\nLooks like the leak is leaking again. Now there is water everywhere!";
			if (CustomDuration != -1f)
			{
				duration = CustomDuration;
			}

			StartCoroutine(BoardScreen_Flood());
			floodScript.StartEvent();
		}
		else if (eventChoose == 7)
		{
			eventText.text = "Bell Event:\nA mystery room has appeared in Floor 1! Find it before it disappears!";
			duration = Random.Range(90f, 120f);
			if (CustomDuration != -1f)
			{
				duration = CustomDuration;
			}

			if (MysteryRooms.Length != 0)
			{
				// The int overload excludes the upper bound, so any room in the array can be
				// picked.
				CurrentMysteryRoom = MysteryRooms[Random.Range(0, MysteryRooms.Length)];
				CurrentMysteryRoom.ReappearItem();
			}
		}

		if (MultiplayerManager.isActive)
		{
			duration = 45;
			// Baldi's player also gets a broken-ruler message for event 2.
			if (MultiplayerManager.instance.isBaldi)
			{
				var tvHud = Settings.GetInt("TVHud", 0);
				if (tvHud > 0 || BaldiClip == null)
					FindObjectOfType<HudScreenTextScript>()
						.ShowHudText(hideDelay, eventText.text);
				if (eventChoose == 2)
					MultiplayerManager.instance
						.CreateMiniMessage("That's not good! Your ruler broke.", Color.yellow,
							duration);
			}
			else
			{
				var tvHud = Settings.GetInt("TVHud", 0);
				if (tvHud > 0 || BaldiClip == null)
				{
					// Other players see the HUD text only while the spectating display is active.
					if (gameController.SpectatingDisplay.activeSelf && FindObjectOfType<HudScreenTextScript>())
						FindObjectOfType<HudScreenTextScript>()
							.ShowHudText(hideDelay, eventText.text);
				}
			}
		}
		if (NullManager.Instance)
		{
			duration = 20;
		}
		if (CustomDuration != -1f)
		{
			duration = CustomDuration;
		}
		// The override is consumed here, so the next event uses normal durations.
		CustomDuration = -1f;
		{
			var tvHud = Settings.GetInt("TVHud", 0);
			if (tvHud > 0 || BaldiClip == null)
				objectEvent.SetActive(true);
		}
		// eventEndTimer gets the final value, while the event scripts above received duration as
		// it stood when they were called.
		eventEndTimer = duration;
		eventStarted = true;
	}

	/// <summary>
	/// Keeps the end message for 10 s, but turns the panel on only when TVHud is above 0.
	/// </summary>
	public void EndEventText(string stringText)
	{
		hideDelay = 10f;
		eventText.text = "Event Ended:\n" + stringText;
		var tvHud = Settings.GetInt("TVHud", 0);
		if (tvHud > 0)
		{
			objectEvent.SetActive(true);
		}
	}

	public void FadeMusicDown(AudioSource device)
	{
		StartCoroutine(fadeMusicDown(device));
	}

	public void FadeMusicUp(AudioSource device)
	{
		StartCoroutine(fadeMusicUp(device));
	}

	/// <summary>
	/// Lowers volume by 1.2 per unscaled second, so full volume fades in about 0.83 s even when
	/// timeScale is 0.
	/// </summary>
	private IEnumerator fadeMusicDown(AudioSource device)
	{
		while (device.volume > 0f)
		{
			device.volume -= Time.unscaledDeltaTime * 1.2f;
			yield return null;
		}

		device.Pause();
	}

	private IEnumerator fadeMusicUp(AudioSource device)
	{
		// Unpausing first resumes a source paused by fadeMusicDown.
		device.UnPause();
		while (device.volume < 1f)
		{
			device.volume += Time.unscaledDeltaTime * 1.2f;
			yield return null;
		}
	}

	public float eventTimer;

	public GameControllerScript gameController;

	public PartyScript PartyManager;

	public FogScript fogScript;

	private float delayStart;

	public AudioSource bell;

	public FloodScript floodScript;

	public AudioSource partyMusic;

	public AudioSource fogSoundtrack;

	private bool countdown = true;

	/// <summary>
	/// Elevator availability saved during code red and restored by index when it ends.
	/// </summary>
	private bool[] WasElevatorUnavailable = new bool[2];

	/// <summary>
	/// Current event index 0–7, also used to index BaldiClips.
	/// </summary>
	public int eventChoose;

	public bool forceCodeRed;

	public bool forceTestCodeRed;

	/// <summary>
	/// True once startEvent has run for the current bell.
	/// </summary>
	public bool timeY;

	/// <summary>
	/// True once the countdown has fired; only ResetTimer clears it.
	/// </summary>
	public bool timeNow;

	private int legendChance;

	private float hideDelay;

	public bool cannotBeStoppedByCheats;

	public GameObject objectEvent;

	public GameObject fogObject;

	public TMP_Text eventText;

	public LockDownDoorMain lockDownDoorMain;

	public StatusBoardScreen statusBoardScreen;

	public BaldiScript baldi;

	public bool codeRed;

	[SerializeField]
	private AudioClip NewMusicTune;

	[SerializeField]
	private AudioClip[] BaldiClips = new AudioClip[7];

	private bool DelayStarted;

	private AudioClip BaldiClip;

	[SerializeField]
	private MysteryRoom[] MysteryRooms;

	private MysteryRoom CurrentMysteryRoom;

	/// <summary>
	/// Event length override for the next startEvent; −1 means none.
	/// </summary>
	private float CustomDuration = -1f;

	public float eventEndTimer;

	public bool principalBreak;

	/// <summary>
	/// Index into Gifts, or Gifts.Length for the legendary prize.
	/// </summary>
	public int prizeCount;

	public GameObject[] Gifts;

	public GameObject legendaryPrize;

	public bool eventStarted;

	public bool party;
}
