/*
 * Runs a short answer panel that shows a random taunt and closes itself after 3 seconds of
 * unscaled time, or at once when Enter submits an ordinary answer. Three fixed codes instead pin a
 * message on screen and load a scene, flip gravity or set a flag that moves NULL to the player on
 * exit. The on-screen keypad feeds InputAnswer, ButtonClear and Backspace.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NullGameScript : MonoBehaviour
{
	public GameControllerScript gc;
	public TMP_InputField playerAnswer;
	public TMP_Text questionText;
	public TMP_Text questionText2;
	public TMP_Text questionText3;
	private float endDelay;
	public bool questionInProgress;
	private string LastTypedText;
	private void Start()
	{
		this.gc.ActivateLearningGame();
		if (this.gc.HudVersion == "2")
		{
			this.transform.GetChild(0).GetComponent<Image>().color = Color.white;
		}
		this.NewProblem();
		this.endDelay = 3f;
		this.questionInProgress = false;
	}
	private void Update()
	{
		if (Input.GetKeyDown("return") || Input.GetKeyDown("enter"))
		{
			this.CheckAnswer();
		}
		this.endDelay -= 1f * Time.unscaledDeltaTime;
		if (this.endDelay <= 0f)
		{
			this.ExitGame();
		}
	}
	private void NewProblem()
	{
		// Random.Range with integer bounds excludes the upper bound, so any of the lines can be
		// picked.
		this.questionText.text = endlessText[UnityEngine.Random.Range(0, endlessText.Length)];
	}
	private string[] endlessText = new string[]
	{
		"Okay well let's make this quick.", "This won't be fun.", "We're doing this the hard way, huh?", "Don't you know when to stop?!",
		"STOP", "I'm smarter than Baldi by the way.", "You can't escape for long."
		, "I'll make you quit by force.", "..."
	};
	public void InputAnswer(string input)
	{
		this.LastTypedText = playerAnswer.text;
		// A minus sign is accepted only as the first character.
		if (input == "-" && this.LastTypedText.Length > 0)
		{
			return;
		}
		// A typed dot becomes the current culture's decimal separator and is refused if one is
		// already present.
		if (input == ".")
		{
			string numberDecimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			if (this.LastTypedText.Contains(numberDecimalSeparator))
			{
				return;
			}
			input = numberDecimalSeparator;
		}
		this.playerAnswer.text += input;
	}
	public void ButtonClear()
	{
		this.playerAnswer.text = string.Empty;
	}
	public void Backspace()
	{
		if (this.playerAnswer.text.Length > 0)
		{
			this.playerAnswer.text = this.playerAnswer.text.Substring(0, this.playerAnswer.text.Length - 1);
		}
	}
	public void CheckAnswer()
	{
		// Each code starts a coroutine that rewrites the text every frame for as long as this
		// object lives, then resets or shortens the close timer instead of exiting at once.
		if (this.playerAnswer.text == "31718")
		{
			base.StartCoroutine(this.CheatText("THIS IS WHERE IT ALL BEGAN"));
			SceneManager.LoadSceneAsync("TestRoom");
			this.endDelay = 3f;
			return;
		}
		else if (this.playerAnswer.text == "53045009")
		{
			base.StartCoroutine(this.CheatText("USE THESE TO STICK TO THE CEILING!"));
			this.gc.Fliparoo();
			this.endDelay = 0.1f;
			return;
		}
		else if (this.playerAnswer.text == "666")
		{
			base.StartCoroutine(this.CheatText("Y̸̤̭̓̒̉̕͘͠Ó̵͍̺́͑̀͗Ü̵̡̩̱͎͈̱̻̻̈́̈̍̀̄͊͗͆̃̆́̈́ͅR̴̢̘͊͐̃̎̑̓͊̒͑̿͊̔͝͠ ̸̧̡̡̛̛̼̫̜̬̙̼̥͎̮̑̇̿̒̚̚ͅN̶̹̥͙̠̪̉Ȅ̵͓͚̙͍̝̟̞̞̌͐͑̈́͂̚͜X̸̡͍̿̀̐͆͊͐̉̈̽̿͆̂͜T̶̛͉̮̩͍̫̃͛̓́̅̾́̉͊͘̕͝͝!̸́͋̅̈́̓̈́͜͠"));
			this.sixsixsix = true;
			this.endDelay = 0.1f;
			return;
		}
		this.ExitGame();
	}
	private IEnumerator CheatText(string text)
	{
		for (; ; )
		{
			this.questionText.text = text;
			this.questionText2.text = string.Empty;
			this.questionText3.text = string.Empty;
			yield return new WaitForEndOfFrame();
		}
	}
	private bool sixsixsix;
	/// <summary>
	/// Every close makes NULL angrier by 0.2. After the third code it also places NULL at the
	/// player's position before the panel is handed back to the game controller.
	/// </summary>
	public void ExitGame()
	{
		NullManager.Instance.NULL.GetAngry(0.2f);
		if (sixsixsix)
		{
			NullManager.Instance.NULL.transform.position = gc.playerTransform.position;
		}
		this.gc.DeactivateLearningGame(base.gameObject);
	}
}
