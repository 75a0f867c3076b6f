/*
 * Runs one math-problem machine: it shows a single-digit sum or difference on four text slots,
 * checks the player's answer, and plays correct or incorrect feedback. A correct answer raises the
 * notebook. Once that notebook has been collected, the component replaces itself with a fresh copy
 * that has a new problem and spawns balloons wired to that copy. While the notebook is missing, or
 * when MathMachineTrigger's idle timer runs out, a looping "MATH" screensaver takes over the
 * display. StopScreenSaver restores the problem from lastText. In single player, a code-red event
 * hides the digits by setting their font size to 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Multiplayer;

public class MathMachine : MonoBehaviour
{
	/// <summary>
	/// Expected answer. It is always a whole number from 0 to 9, so comparing it exactly with ==
	/// works.
	/// </summary>
	private float solution;

	public AudioSource audioDevice;

	public AudioClip wow;

	public NotebookScript notebook;

	public AudioClip incorrect;

	public GameObject balloonPrefab;

	public MathMachineTrigger trigger;

	public GameObject[] objects;

	public TMP_Text[] texts;

	/// <summary>
	/// Set once the solved notebook has been taken away. It is also forced by MPPickedUp, and it
	/// makes Start show a fixed "0 + 0".
	/// </summary>
	private bool notebookIsPickup;

	public bool solved;

	/// <summary>
	/// The displayed problem, kept as four '|'-separated slot values such as "6|+|3|?". Screens
	/// restored after the screensaver or an error read it, and correctDelay swaps "?" for the
	/// solution.
	/// </summary>
	private string lastText;

	/// <summary>
	/// True while the "Err?" reaction for a missing notebook is in effect. It also blocks
	/// AnswerProblem.
	/// </summary>
	private bool hasReacted;

	/// <summary>
	/// Tracks whether the code-red hiding has been applied, so font sizes change only on
	/// transitions.
	/// </summary>
	private bool DisappearTexts;

	public bool screensaver;

	public Material correctMesh;

	public Material defaultMesh;

	public Material incorrectMesh;

	public Material lightUpMesh;

	public MeshRenderer renderer2;

	/// <summary>
	/// Alternates between the correct and incorrect materials on each flash step of the
	/// screensaver.
	/// </summary>
	private bool meshToggle;

	private void Start()
	{
		trigger.mathMachine = this;
		if (!notebookIsPickup)
		{
			notebook.isUp = true;
			notebook.SetDown(false);
		}
		objects[0].SetActive(value: false);
		objects[1].SetActive(value: false);
		if (notebookIsPickup)
		{
			texts[0].text = "0";
			texts[1].text = "+";
			texts[2].text = "0";
			solution = 0f;
			return;
		}
		// RoundToInt of a draw in [0, 1.2] gives 0 (addition) for draws up to 0.5 and 1
		// (subtraction) above that.
		int operation = Mathf.RoundToInt(UnityEngine.Random.Range(0f, 1.2f));
		// Each operand is a whole number from 0 to 9 after rounding.
		float left = Mathf.Round(UnityEngine.Random.Range(0f, 9f));
		float right = Mathf.Round(UnityEngine.Random.Range(0f, 9f));
		if (operation == 0)
		{
			solution = left + right;
			texts[0].text = left.ToString();
			texts[1].text = "+";
			texts[2].text = right.ToString();
			texts[3].text = "?";
			lastText = left + "|+|" + right + "|?";
			// Sums above 9 are replaced by 6 + 3, so the answer fits one digit. For example, a
			// draw of 7 + 5 shows 6 + 3 with a solution of 9.
			if (solution > 9f)
			{
				solution = 9f;
				left = 6f;
				right = 3f;
				texts[0].text = left.ToString();
				texts[1].text = "+";
				texts[2].text = right.ToString();
				texts[3].text = "?";
				lastText = left + "|+|" + right + "|?";
			}
		}
		if (operation == 1)
		{
			solution = left - right;
			texts[0].text = left.ToString();
			texts[1].text = "-";
			texts[2].text = right.ToString();
			texts[3].text = "?";
			lastText = left + "|-|" + right + "|?";
			// Negative differences are replaced by 9 - 7. For example, a draw of 2 - 5 shows 9 - 7
			// with a solution of 2.
			if (solution < 0f)
			{
				solution = 2f;
				left = 9f;
				right = 7f;
				texts[0].text = left.ToString();
				texts[1].text = "-";
				texts[2].text = right.ToString();
				texts[3].text = "?";
				lastText = left + "|-|" + right + "|?";
			}
		}
	}

	private void Update()
	{
		// A solved machine whose notebook is no longer up is marked as picked up, which prepares
		// the reset below.
		if (!notebookIsPickup && !notebook.up && solved)
		{
			notebookIsPickup = true;
		}
		// When the notebook is up again after being collected, a new MathMachine takes over on
		// this object. It copies every inspector reference, while its private state starts at
		// defaults, so its own Start rolls a new problem.
		if (notebook.up && notebookIsPickup)
		{
			MathMachine mathMachine = base.gameObject.AddComponent<MathMachine>();
			mathMachine.notebook = notebook;
			mathMachine.objects = new GameObject[2] { objects[0], objects[1] };
			mathMachine.texts = new TMP_Text[4] { texts[0], texts[1], texts[2], texts[3] };
			mathMachine.incorrect = incorrect;
			mathMachine.wow = wow;
			mathMachine.audioDevice = audioDevice;
			mathMachine.balloonPrefab = balloonPrefab;
			mathMachine.correctMesh = correctMesh;
			mathMachine.incorrectMesh = incorrectMesh;
			mathMachine.defaultMesh = defaultMesh;
			mathMachine.lightUpMesh = lightUpMesh;
			mathMachine.renderer2 = renderer2;
			mathMachine.trigger = trigger;
			// Each direct child of the spawned balloon group is pointed at the new component, so
			// balloon answers reach the replacement rather than this one.
			GameObject balloons = UnityEngine.Object.Instantiate(balloonPrefab, balloonPrefab.transform.position, balloonPrefab.transform.rotation);
			foreach (Transform item in balloons.transform)
			{
				item.GetComponent<MathBalloon>().machine = mathMachine;
			}
			// The balloons are placed at the origin of this object's grandparent, with no
			// rotation.
			balloons.transform.parent = base.transform.parent.parent;
			balloons.transform.localPosition = new Vector3(0f, 0f, 0f);
			balloons.transform.localRotation = Quaternion.identity;
			UnityEngine.Object.DestroyImmediate(this);
		}
		if (!screensaver)
		{
			// When the notebook object is inactive, the display shows "Err?" once and the
			// screensaver is restarted. StopScreenSaver runs first so only one screensaver loop is
			// running.
			if (!notebook.isActiveAndEnabled && !hasReacted)
			{
				hasReacted = true;
				texts[0].text = "E";
				texts[1].text = "r";
				texts[2].text = "r";
				texts[3].text = "?";
				StopScreenSaver();
				StartScreenSaver();
			}
			else if (notebook.isActiveAndEnabled && hasReacted && !screensaver)
			{
				// When the notebook comes back after an error reaction, the saved problem is
				// redrawn from lastText.
				hasReacted = false;
				renderer2.material = defaultMesh;
				string[] parts = lastText.Split('|');
				texts[0].text = parts[0];
				texts[1].text = parts[1];
				texts[2].text = parts[2];
				texts[3].text = parts[3];
			}
		}
		if (MultiplayerManager.isActive)
		{
			// Code-red text hiding applies only outside multiplayer.
			return;
		}
		if (notebook.gc.cheatingConsole.schoolEventSystem.codeRed && !DisappearTexts)
		{
			DisappearTexts = true;
			texts[0].fontSize = 0f;
			texts[1].fontSize = 0f;
			texts[2].fontSize = 0f;
			texts[3].fontSize = 0f;
		}
		if (!notebook.gc.cheatingConsole.schoolEventSystem.codeRed && DisappearTexts)
		{
			DisappearTexts = false;
			texts[0].fontSize = 24f;
			texts[1].fontSize = 24f;
			texts[2].fontSize = 24f;
			texts[3].fontSize = 24f;
		}
	}

	public void AnswerProblem(float answer)
	{
		// Answers are ignored once solved, during an error reaction, during the screensaver, and
		// during code red.
		if (!solved && !hasReacted && !screensaver)
		{
			GameControllerScript gameControllerScript = UnityEngine.Object.FindObjectOfType<GameControllerScript>();
			if (gameControllerScript.cheatingConsole.schoolEventSystem.codeRed)
			{
				return;
			}
			texts[3].text = "";
			if (answer == solution)
			{
				if (BirthdayBash.Instance == null || !BirthdayBash.Instance.glitchActive)
				{
					audioDevice.PlayOneShot(wow);
				}
				notebook.SetUp();
				solved = true;
				StartCoroutine(correctDelay());
				if (MultiplayerManager.isActive)
				{
					// Other players are told which machine was solved, identified by this
					// machine's position.
					ClientSend.SendActionToOtherPlayer("mathmachine:" + ClientHandle.GetIdFromPosition<MathMachine>(transform.position));
				}
			}
			else
			{
				// A wrong answer switches on spoop mode if it is not already on, calls BaldiScript
				// with GetAngry(1, true) and Hear at this machine's position with 5, then plays
				// the incorrect feedback.
				if (!gameControllerScript.spoopMode)
				{
					gameControllerScript.ActivateSpoopMode();
				}
				if (UnityEngine.Object.FindObjectOfType<BaldiScript>())
				{
					UnityEngine.Object.FindObjectOfType<BaldiScript>().GetAngry(1f, true);
					UnityEngine.Object.FindObjectOfType<BaldiScript>().Hear(base.transform.position, 5f);
				}
				StartCoroutine(incorrectDelay());
			}
		}
	}

	/// <summary>
	/// Same success path as a correct answer, but it skips the screensaver, error and code-red
	/// guards and sends nothing to other players.
	/// </summary>
	public void InstantCorrect()
	{
		if (solved)
		{
			return;
		}
		texts[3].text = "";
		if (BirthdayBash.Instance == null || !BirthdayBash.Instance.glitchActive)
		{
			audioDevice.PlayOneShot(wow);
		}
		notebook.SetUp();
		solved = true;
		StartCoroutine(correctDelay());
	}

	/// <summary>
	/// Marks this machine as solved from another player's action, replacing its problem with "0 +
	/// 0" so the shown solution is 0.
	/// </summary>
	public void MPPickedUp()
	{
		if (!notebookIsPickup)
		{
			notebookIsPickup = true;
		}
		if (!solved)
		{
			solved = true;
			texts[3].text = "";
			lastText = "0|+|0|?";
			solution = 0f;
			StartCoroutine(correctDelay());
		}
	}

	public void StartScreenSaver()
	{
		screensaver = true;
		StartCoroutine(ScreenSaver());
	}

	public void StopScreenSaver()
	{
		// StopAllCoroutines also ends any correct or incorrect blink sequence still running. The
		// problem is redrawn only if the notebook is present.
		StopAllCoroutines();
		screensaver = false;
		if (notebook.isActiveAndEnabled)
		{
			renderer2.material = defaultMesh;
			string[] parts = lastText.Split('|');
			texts[0].text = parts[0];
			texts[1].text = parts[1];
			texts[2].text = parts[2];
			texts[3].text = parts[3];
		}
	}

	/// <summary>
	/// One screensaver cycle lasts about 42.5 s. That is a 5 s "MATH" title, four 5.7 s equations
	/// each paired with a 5.7 s flash run, and a 14.7 s finale. The cycle then restarts itself
	/// until StopScreenSaver ends it.
	/// </summary>
	private IEnumerator ScreenSaver()
	{
		renderer2.material = lightUpMesh;
		texts[0].text = "M";
		texts[1].text = "A";
		texts[2].text = "T";
		texts[3].text = "H";
		yield return new WaitForSeconds(5f);
		StartCoroutine(ScreenSaver_FlashMesh());
		// Integer Random.Range excludes its upper bound. Sums are therefore 0–5 plus 0–4, at most
		// 9, and differences are 6–9 minus 0–4, at least 2, so every shown result is a single
		// digit.
		yield return StartCoroutine(ScreenSaver_AddNumber(UnityEngine.Random.Range(0, 6), UnityEngine.Random.Range(0, 5)));
		StartCoroutine(ScreenSaver_FlashMesh());
		yield return StartCoroutine(ScreenSaver_SubtractNumber(UnityEngine.Random.Range(6, 10), UnityEngine.Random.Range(0, 5)));
		StartCoroutine(ScreenSaver_FlashMesh());
		yield return StartCoroutine(ScreenSaver_AddNumber(UnityEngine.Random.Range(0, 6), UnityEngine.Random.Range(0, 5)));
		StartCoroutine(ScreenSaver_FlashMesh());
		yield return StartCoroutine(ScreenSaver_SubtractNumber(UnityEngine.Random.Range(6, 10), UnityEngine.Random.Range(0, 5)));
		yield return StartCoroutine(ScreenSaver_Final());
		StartCoroutine(ScreenSaver());
	}

	/// <summary>
	/// Runs alongside an equation without being awaited. It switches material four times, at 0,
	/// 2.4, 4.2 and 5.7 s, and the even count leaves meshToggle where it started.
	/// </summary>
	private IEnumerator ScreenSaver_FlashMesh()
	{
		if (meshToggle)
		{
			renderer2.material = incorrectMesh;
			meshToggle = !meshToggle;
		}
		else
		{
			renderer2.material = correctMesh;
			meshToggle = !meshToggle;
		}
		yield return new WaitForSeconds(2.4f);
		if (meshToggle)
		{
			renderer2.material = incorrectMesh;
			meshToggle = !meshToggle;
		}
		else
		{
			renderer2.material = correctMesh;
			meshToggle = !meshToggle;
		}
		yield return new WaitForSeconds(1.8f);
		if (meshToggle)
		{
			renderer2.material = incorrectMesh;
			meshToggle = !meshToggle;
		}
		else
		{
			renderer2.material = correctMesh;
			meshToggle = !meshToggle;
		}
		yield return new WaitForSeconds(1.5f);
		if (meshToggle)
		{
			renderer2.material = incorrectMesh;
			meshToggle = !meshToggle;
		}
		else
		{
			renderer2.material = correctMesh;
			meshToggle = !meshToggle;
		}
	}

	/// <summary>
	/// Spells "MATH" one letter every 0.8 s, blinks it twice, then holds it lit for 10 s before the
	/// next cycle.
	/// </summary>
	private IEnumerator ScreenSaver_Final()
	{
		renderer2.material = defaultMesh;
		string firstLetter = "M";
		string thirdLetter = "T";
		string answer = "H";
		texts[0].text = "";
		texts[1].text = "";
		texts[2].text = "";
		texts[3].text = "";
		yield return new WaitForSeconds(0.8f);
		texts[0].text = firstLetter;
		yield return new WaitForSeconds(0.8f);
		texts[1].text = "A";
		yield return new WaitForSeconds(0.8f);
		texts[2].text = thirdLetter;
		yield return new WaitForSeconds(0.8f);
		texts[3].text = answer;
		renderer2.material = lightUpMesh;
		yield return new WaitForSeconds(0.5f);
		texts[0].text = "";
		texts[1].text = "";
		texts[2].text = "";
		texts[3].text = "";
		renderer2.material = defaultMesh;
		yield return new WaitForSeconds(0.5f);
		texts[0].text = firstLetter;
		texts[1].text = "A";
		texts[2].text = thirdLetter;
		texts[3].text = answer;
		renderer2.material = lightUpMesh;
		yield return new WaitForSeconds(0.5f);
		texts[0].text = "";
		texts[1].text = "";
		texts[2].text = "";
		texts[3].text = "";
		renderer2.material = defaultMesh;
		yield return new WaitForSeconds(0.5f);
		texts[0].text = firstLetter;
		texts[1].text = "A";
		texts[2].text = thirdLetter;
		texts[3].text = answer;
		renderer2.material = lightUpMesh;
		yield return new WaitForSeconds(10f);
	}

	/// <summary>
	/// Types left, operator, right and result 0.8 s apart, then blinks the result twice. Its waits
	/// add up to 5.7 s, matching ScreenSaver_FlashMesh.
	/// </summary>
	private IEnumerator ScreenSaver_AddNumber(int left, int right)
	{
		int answer = left + right;
		texts[0].text = "";
		texts[1].text = "";
		texts[2].text = "";
		texts[3].text = "";
		yield return new WaitForSeconds(0.8f);
		texts[0].text = left.ToString();
		yield return new WaitForSeconds(0.8f);
		texts[1].text = "+";
		yield return new WaitForSeconds(0.8f);
		texts[2].text = right.ToString();
		yield return new WaitForSeconds(0.8f);
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
		texts[3].text = "";
		yield return new WaitForSeconds(0.5f);
		texts[0].text = left.ToString();
		texts[1].text = "+";
		texts[2].text = right.ToString();
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
		texts[3].text = "";
		yield return new WaitForSeconds(0.5f);
		texts[0].text = left.ToString();
		texts[1].text = "+";
		texts[2].text = right.ToString();
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
	}

	private IEnumerator ScreenSaver_SubtractNumber(int left, int right)
	{
		int answer = left - right;
		texts[0].text = "";
		texts[1].text = "";
		texts[2].text = "";
		texts[3].text = "";
		yield return new WaitForSeconds(0.8f);
		texts[0].text = left.ToString();
		yield return new WaitForSeconds(0.8f);
		texts[1].text = "-";
		yield return new WaitForSeconds(0.8f);
		texts[2].text = right.ToString();
		yield return new WaitForSeconds(0.8f);
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
		texts[3].text = "";
		yield return new WaitForSeconds(0.5f);
		texts[0].text = left.ToString();
		texts[1].text = "-";
		texts[2].text = right.ToString();
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
		texts[3].text = "";
		yield return new WaitForSeconds(0.5f);
		texts[0].text = left.ToString();
		texts[1].text = "-";
		texts[2].text = right.ToString();
		texts[3].text = answer.ToString();
		yield return new WaitForSeconds(0.5f);
	}

	private IEnumerator incorrectDelay()
	{
		// The incorrect material stays set after the blink; only the "?" is restored at the end.
		renderer2.material = incorrectMesh;
		if (BirthdayBash.Instance == null || !BirthdayBash.Instance.glitchActive)
		{
			audioDevice.PlayOneShot(incorrect);
		}
		objects[0].SetActive(value: false);
		// objects[1] blinks four times over 1.75 s. objects[0] is hidden first in case a correct
		// blink was showing.
		objects[1].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[1].SetActive(value: false);
		texts[3].text = "?";
	}

	private IEnumerator correctDelay()
	{
		// lastText is updated before the blink so any later restore shows the finished equation,
		// for example "6|+|3|9".
		lastText = lastText.Replace("?", solution.ToString());
		renderer2.material = correctMesh;
		objects[0].SetActive(value: true);
		objects[1].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: false);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: true);
		yield return new WaitForSeconds(0.25f);
		objects[0].SetActive(value: false);
		texts[3].text = solution.ToString();
	}
}
