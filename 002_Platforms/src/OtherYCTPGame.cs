/*
 * Runs a three-question notebook quiz. Start patches some answers and calls NewProblem, which
 * raises the problem counter and shows either a question or, past 3, the end screen. Each
 * submission from Enter or ButtonOK goes to CheckAnswer, which marks a result slot, sets Baldi's
 * reaction and calls NewProblem again. Voice lines wait in an array queue that Update drains while
 * the audio source is silent. On the end screen, Update counts endDelay down and ExitGame hands
 * control back.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OtherYCTPGame : MonoBehaviour
{
	public GameControllerScript gc;
	public BaldiScript baldiScript;
	public Vector3 playerPosition;
	public Texture correct;
	public Texture incorrect;
	public TMP_InputField playerAnswer;
	public TMP_Text questionText;
	public TMP_Text questionText2;
	public TMP_Text questionText3;
	public Animator baldiFeed;
	public Transform baldiFeedTransform;
	public AudioClip bal_howto;
	public AudioClip bal_screech;
	public AudioClip me_lookout;
	public RawImage[] results = new RawImage[3];
	public AudioClip[] bal_praises = new AudioClip[5];
	public AudioClip[] bal_problems = new AudioClip[3];
	private string[] endlessText = new string[2]
	{
		"READY FOR ANOTHER CHALLANGE?",
		"WOWIE! YOU GOT AN ANOTHER NOTEBOOK."
	};
	private float endDelay;
	public TMP_Text hintTMPText;
	/// <summary>
	/// hints, answers, questions and opinion are parallel arrays read at index sign; an opinion
	/// question accepts any non-empty answer.
	/// </summary>
	public string[] hints = new string[10];
	public string[] answers = new string[10];
	public string[] questions = new string[10];
	public bool[] opinion = new bool[10];
	/// <summary>
	/// One-based question number: 1 to 3 are questions, and 4 or more is the end screen.
	/// </summary>
	private int problem;
	private int audioInQueue;
	private float num1;
	private float num2;
	private float num3;
	private int sign;
	private float solution;
	public string notebookType;
	public string impossibleQuestion;
	public bool questionInProgress;
	public string TheFrustratedGamer_PELRETORVideoAt3Min39Sec;
	public string TheFrustratedGamer_PELRETORVideoAt3Min39SecB;
	public string TheFrustratedGamer_PELRETORVideoAt12Min16Sec;
	public string DontDebugThis_DoTheCode;
	public string DontDebugThis_DoTheCode2;
	/// <summary>
	/// Never cleared here, so after one unanswerable question, normal answers stop passing in
	/// CheckAnswer.
	/// </summary>
	private bool impossibleMode;
	private bool mode42;
	/// <summary>
	/// Any mistake keeps later questions normal and changes both the end text and ExitGame's
	/// reaction.
	/// </summary>
	private int problemsWrong;
	public AudioSource baldiAudio;
	private string fourty2;
	private string[] tips = new string[13]
	{
		"There are openable lockers in this game, and one of them has an apple :)",
		"Dr. Reflex's Hammer is the only item that has infinite uses.",
		"There is an area of vending machines in the second and third floor.",
		"You can save your progress anytime, if you're in a rush.",
		"Going to a different floor can throw characters off.",
		"Never play this at 3 AM. It's really scary. This is your warning.",
		"Do not lock Baldi from that one room with the red item.",
		"Principal can catch you for only 30 seconds before he gives up.",
		"You can always drop your items in order to save space.",
		"Are subjects are too hard? Disable them in settings.",
		"Captions can help you figure out where the characters at.",
		"Distance from Baldi: {DISTANCE}",
		"There is a rare event that has a 15% chance of spawning."
	};
	/// <summary>
	/// Pending clips in play order, with audioInQueue as the count; it holds at most 20.
	/// </summary>
	private AudioClip[] audioQueue = new AudioClip[20];
	private int notebooks;
	private bool sixsixsix;

	private void Start()
	{
		// Multiplayer players other than Baldi are frozen until NewProblem reaches the end screen.
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi)
		{
			MultiplayerManager.instance.PauseMovement = true;
		}
		if (gc.CM != null && gc.CM.isActiveAndEnabled)
		  gc.CM.DestroyAllCaptions2D();
		baldiAudio.pitch = Settings.GetFloat("TimeSpeed", 0f);
		gc.ActivateLearningGame();
		if (gc.HudVersion == "2")
		  transform.GetChild(0).GetComponent<Image>().color = Color.white;
		notebooks = gc.notebooks;
		// The how-to line is queued only on the first notebook.
		if (notebooks == 1)
		  QueueAudio(bal_howto);
		if (notebookType == "History")
		{
			// Whole 365-day years since a fixed date: 2000 elapsed days gives floor(2000 / 365) =
			// 5, so answer 3 is "5" and {CUR} becomes the base year plus 5.
			var time = new System.DateTime(2018, 03, 31);
			var diff = System.DateTime.Now.Subtract(time);
			var yearsDiff = (int)System.Math.Floor(System.Math.Floor(diff.TotalDays) / 365.0f);
			answers[3] = yearsDiff.ToString();
			hints[3] = hints[3].Replace("{CUR}", (2018 + yearsDiff).ToString());
		}
		NewProblem();
		questionInProgress = false;
		if (gc.spoopMode)
		  baldiFeedTransform.position = new Vector3(-1000f, -1000f, 0f);
		questionInProgress = true;
		if (notebookType == "English")
		  answers[1] = VersionInput.currentVersion.ToString();
	}

	private void Update()
	{
		// Read each frame so a settings change applies at once.
		fourty2 = Settings.GetString("FourtyTwoMode", "");
		if (!baldiAudio.isPlaying)
		{
			if (audioInQueue > 0 & !gc.spoopMode)
				PlayQueue();
			baldiFeed.SetBool("talking", false);
		}
		else
			baldiFeed.SetBool("talking", true);
		// Clearing questionInProgress first makes Enter submit only once per question; on the
		// multiplayer end screen, Enter skips the countdown instead.
		if (Input.GetKeyDown("return") || Input.GetKeyDown("enter"))
		{
			if (questionInProgress)
			{
				questionInProgress = false;
				CheckAnswer();
			} else if (problem > 3 && MultiplayerManager.isActive)
			{
				endDelay = 0f;
			}
		}
		// endDelay starts at 5 and falls by unscaled time, so the time scale does not stall it; in
		// multiplayer, movement above 0.8 ends it at once.
		if (problem > 3)
		{
			endDelay -= 1f * Time.unscaledDeltaTime;
			if (MultiplayerManager.isActive && gc.player.MovingMagintude() > 0.8f)
			{
				endDelay = 0f;
			}
			if (endDelay <= 0f)
				ExitGame();
		}
	}

	private void NewProblem()
	{
		// A secret answer just given to an impossible question starts a text override before the
		// field is cleared; the first pair needs notebook 2 and the third needs Science.
		if (notebooks == 2 & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt3Min39Sec.ToUpper() ||
			notebooks == 2 & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt3Min39SecB.ToUpper())
			StartCoroutine(CheatText(DontDebugThis_DoTheCode));
		
		if (notebookType.ToUpper() == "SCIENCE" & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt12Min16Sec)
			StartCoroutine(CheatText(DontDebugThis_DoTheCode2));
		
		playerAnswer.text = string.Empty;
		++problem;
		gc.SetLearnMusicStage(problem);
		if (problem <= 3)
		{
			QueueAudio(bal_problems[problem - 1]);
			// A normal question is used if any answer was wrong, in event mode, in story mode for
			// questions 1–2 or on notebook 1, and in endless mode for questions 1–2 or any
			// notebook but 2; otherwise the question is unanswerable.
			if (problemsWrong > 0 || gc.mode == "story" && (problem <= 2 || notebooks <= 1) || gc.mode == "endless" && (problem <= 2 || notebooks != 2) || gc.mode == "event")
			{
				// Rounding a float in 0 to Length - 1 gives index 0 to 9 for 10 questions.
				sign = Mathf.RoundToInt(Random.Range(0f, (float) (questions.Length - 1)));
				if (sign == 9 && notebookType == "Geography")
				{
					questionText.fontSizeMin = 8f;
					hintTMPText.fontSizeMin = 4.9f;
				}
				questionText.text = $"SOLVE {notebookType.ToUpper()} Q{problem.ToString()}: \n{questions[sign]}";
				hintTMPText.isRightToLeftText = false;
				hintTMPText.text = $"<u>HINT:</u>\n{hints[sign]}";
			} else
			{
				// Each text gets its own random letters, and the hint turns right-to-left.
				impossibleMode = true;
				QueueAudio(gc.GetRandomBuzz(true));
				questionText.text = $"SOLVE {notebookType.ToUpper()} Q{problem.ToString()}: \n{impossibleQuestion} {RandomCharacters()}?";
				questionText2.text = $"SOLVE {notebookType.ToUpper()} Q{problem.ToString()}: \n{impossibleQuestion} {RandomCharacters()}?";
				questionText3.text = $"SOLVE {notebookType.ToUpper()} Q{problem.ToString()}: \n{impossibleQuestion} {RandomCharacters()}?";
				hintTMPText.text = "<u>HINT:</u>\nEROOR WHILE LOADING HINT";
				hintTMPText.isRightToLeftText = true;
			}

			if (!InputManager.usingTouch)
				playerAnswer.ActivateInputField();
			questionInProgress = true;
		} else
		{
			if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi)
			{
				MultiplayerManager.instance.PauseMovement = false;
			}
			endDelay = 5f;
			// Outside spoop mode this is praise; in spoop mode, a clean story or endless run gets
			// its own line, a story run with three mistakes fails and counts a failed notebook,
			// and anything else gets a taunt.
			if (!gc.spoopMode)
			{
				questionText.text = $"YOU PASSED {notebookType.ToUpper()}. I AM SO PROUD OF YOU!";
				if (notebooks >= 2)
				{
					questionText2.text = "CAN YOU READ THIS, PLAYER?";
					questionText3.text = "I BET YOU CAN'T READ THIS PROPERLY!";
				}
			} else if (gc.mode == "story" & problemsWrong <= 0)
			{
				questionText.text = $"YOU PASSED {notebookType.ToUpper()} BUT I'M STILL MAD!";
				questionText2.text = string.Empty;
				questionText3.text = string.Empty;
			} else if (gc.mode == "endless" & problemsWrong <= 0)
			{
				var lineIndex = Mathf.RoundToInt(Random.Range(0f, 1f));
				questionText.text = endlessText[lineIndex];
				questionText2.text = string.Empty;
				questionText3.text = string.Empty;
			} else if (gc.mode == "story" & problemsWrong >= 3)
			{
				questionText.text = $"YOU FAILED {notebookType.ToUpper()}! WHY?";
				questionText2.text = string.Empty;
				questionText3.text = string.Empty;
				gc.failedNotebooks++;
			} else
			{
				var lineIndex = Mathf.RoundToInt(Random.Range(0f, 1f));
				var taunts = new string[2]
				{
					"READY OR NOT, HERE I COME!",
					"DO YOU KNOW " + notebookType.ToUpper() + "?"
				};
				questionText.text = taunts[lineIndex];
				questionText2.text = string.Empty;
				questionText3.text = string.Empty;
			}
			var randomIndex = Mathf.RoundToInt(Random.Range(0f, tips.Length - 1f));
			// {DISTANCE} is measured to the chasing Baldi in spoop mode and to the tutor Baldi
			// otherwise.
			var distance = ((gc.spoopMode ? gc.baldiTransform.position : gc.tutorBaldi.transform.position) - gc.playerTransform.position).magnitude;
			hintTMPText.isRightToLeftText = false;
			hintTMPText.text = $"<u>TIP:</u>\n{tips[randomIndex].Replace("{DISTANCE}", distance.ToString())}";
		}
	}

	/// <summary>
	/// The int Random.Range excludes 26, so each of the five letters is A to Z.
	/// </summary>
	private string RandomCharacters()
	{
		var letters = new string[26]{ "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
		var char1 = letters[Random.Range(0, 26)];
		var char2 = letters[Random.Range(0, 26)];
		var char3 = letters[Random.Range(0, 26)];
		var char4 = letters[Random.Range(0, 26)];
		var char5 = letters[Random.Range(0, 26)];
		
		return char1 + char2 + char3 + char4 + char5;
	}

	public void CheckAnswer()
	{
		if (playerAnswer.text == "31718" /* test room cheat */)
		{
			StartCoroutine(CheatText("THIS IS WHERE IT ALL BEGAN"));
			if (!MultiplayerManager.isActive)
			  SceneManager.LoadSceneAsync("TestRoom");
		}
		else if (playerAnswer.text == "53045009" /* gravity cheat */)
		{
			StartCoroutine(CheatText("USE THESE TO STICK TO THE CEILING!"));
			gc.Fliparoo();
		}
		else if (playerAnswer.text == "666")
		{
			// Forcing problem to 3 makes the grading below fill the last slot, so NewProblem goes
			// straight to the end screen and ExitGame sees sixsixsix.
			StartCoroutine(CheatText("Y̸̤̭̓̒̉̕͘͠Ó̵͍̺́͑̀͗Ü̵̡̩̱͎͈̱̻̻̈́̈̍̀̄͊͗͆̃̆́̈́ͅR̴̢̘͊͐̃̎̑̓͊̒͑̿͊̔͝͠ ̸̧̡̡̛̛̼̫̜̬̙̼̥͎̮̑̇̿̒̚̚ͅN̶̹̥͙̠̪̉Ȅ̵͓͚̙͍̝̟̞̞̌͐͑̈́͂̚͜X̸̡͍̿̀̐͆͊͐̉̈̽̿͆̂͜T̶̛͉̮̩͍̫̃͛̓́̅̾́̉͊͘̕͝͝!̸́͋̅̈́̓̈́͜͠"));
			baldiFeedTransform.position = new Vector3(-1000f, -1000f, -1000f);
			sixsixsix = true;
			problem = 3;
		}
		if (problem <= 3)
		{
			// Passes on a trimmed, case-insensitive match, or on any text for an opinion question,
			// but not once impossibleMode is set; 42 passes when that setting is "true", and the
			// secret strings pass under NewProblem's notebook rules.
			if ((!opinion[sign] && playerAnswer.text.ToUpper().Trim() == answers[sign].ToUpper() || opinion[sign] && playerAnswer.text != string.Empty) && !impossibleMode || fourty2 == "true" & playerAnswer.text == "42" ||
				notebooks == 2 & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt3Min39Sec.ToUpper() || notebooks == 2 & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt3Min39SecB.ToUpper() ||
				notebookType.ToUpper() == "SCIENCE" & impossibleMode & playerAnswer.text.ToUpper() == TheFrustratedGamer_PELRETORVideoAt12Min16Sec)
			{
				if (problemsWrong > 0 && gc.spoopMode && problem == 3)
				{
					baldiScript.GetTempAngry(-0.25f, true);
					baldiScript.GetAngry(1f, true);
				}
				results[problem - 1].texture = correct;
				baldiAudio.Stop();
				if (gc.CM != null && gc.CM.isActiveAndEnabled)
				  gc.CM.DestroyAllCaptions2D();
				ClearAudioQueue();
				// Rounding 0 to 4 picks one of the five praise clips.
				var index = Mathf.RoundToInt(Random.Range(0f, 4f));
				QueueAudio(bal_praises[index]);
				NewProblem();
				return;
			}
			problemsWrong++;
			results[problem - 1].texture = incorrect;
			if (!gc.spoopMode)
			{
				baldiFeed.SetTrigger("angry");
				if (gc.CM != null && gc.CM.isActiveAndEnabled)
				  gc.CM.DestroyAllCaptions2D();
				gc.ActivateSpoopMode();
				if (playerAnswer.text == "666")
				{
					if (gc.CM != null && gc.CM.isActiveAndEnabled)
					  gc.CM.DestroyAllCaptions2D();
					gc.audioDevice.Stop();
					gc.audioDevice.PlayOneShotWC(gc.aud_Hang);
					gc.audioDevice.PlayOneShotWC(me_lookout);
				}
			}

			// In story mode, question 3 calls GetAngry(1) and earlier ones call GetTempAngry(0.25)
			// when gc.spoopMode reads true; other modes always call GetAngry(1).
			if (gc.mode == "story")
			{
				if (problem == 3)
					baldiScript.GetAngry(1f, true);
				else if (gc.spoopMode)
					baldiScript.GetTempAngry(0.25f, true);
				else baldiScript.GetAngry(1f, true);
			} else
				baldiScript.GetAngry(1f, true);
			ClearAudioQueue();
			baldiAudio.Stop();
			NewProblem();
		}
	}

	private void QueueAudio(AudioClip sound)
	{
		audioQueue[audioInQueue] = sound;
		++audioInQueue;
	}

	/// <summary>
	/// Plays the oldest clip and shifts the rest forward one slot.
	/// </summary>
	private void PlayQueue()
	{
		baldiAudio.PlayOneShotWC(audioQueue[0]);
		UnqueueAudio();
	}

	private void UnqueueAudio()
	{
		for (var index = 1; index < audioInQueue; ++index)
			audioQueue[index - 1] = audioQueue[index];
		--audioInQueue;
	}

	private void ClearAudioQueue()
	{
		// Only the count resets; old slots are overwritten by later QueueAudio calls.
		audioInQueue = 0;
	}

	private void ExitGame()
	{
		// A clean spoop-mode run calls GetAngry(-1) and, in multiplayer, shows the quarter and
		// sends it to the other player; three or more mistakes make Baldi hear the player's
		// position.
		if (problemsWrong <= 0 & gc.spoopMode)
		{
			baldiScript.GetAngry(-1f, true);
			if (MultiplayerManager.isActive)
			{
				gc.quarter.SetActive(true);
				Multiplayer.ClientSend.SendActionToOtherPlayer("quarter");
			}
		} else if (problemsWrong >= 3)
			baldiScript.Hear(gc.playerTransform.position, 7f);

		if (sixsixsix)
			baldiScript.SpoopyJumpscare();
		gc.DeactivateLearningGame(gameObject);
	}

	public void ButtonClear()
	{
		playerAnswer.text = string.Empty;
	}

	public void Backspace()
	{
		if (playerAnswer.text.Length > 0)
			playerAnswer.text = playerAnswer.text[..(playerAnswer.text.Length - 1)];
	}

	public void ButtonOK()
	{
		if (questionInProgress)
		{
			questionInProgress = false;
			CheckAnswer();
		} else if (problem > 3 && MultiplayerManager.isActive)
		{
			endDelay = 0f;
		}
	}

	/// <summary>
	/// Rewrites the question text every frame without end, so it overrides later NewProblem text
	/// until this component stops.
	/// </summary>
	private IEnumerator CheatText(string text)
	{
		while (true)
		{
			questionText.text = text ;
			questionText2.text = string.Empty;
			questionText3.text = string.Empty;
			yield return new WaitForEndOfFrame();
		}
	}
}
