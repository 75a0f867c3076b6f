/*
 * Intro screen that advances on any button press. The first press shows a built-in message with
 * the version. Each later press shows the next `nextTexts` entry. Once the entries run out, it
 * loads "MainMenu" asynchronously with a progress readout. Start seeds "TimeSpeed" and greets a
 * logged-in account.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WarningScript : MonoBehaviour
{
	private void Start()
	{
		this.player = Platforms.PlatTools.GetPlatformPlayer();
		if (!Settings.HasKey("TimeSpeed"))
		{
			Settings.SetFloat("TimeSpeed", 1f);
		}
		if (Settings.HasKey("Account"))
		{
			// Green message shown for 5 seconds. Its "Logout" button hides it and ends the
			// session.
			InputManager.DisplayEvent("<color=#60FF00>Welcome, " + this.HasNameTag(Settings.GetString("Account", "")) + "!</color>\n<color=red>PELRETOR Community Member</color>", Color.green, 5f, delegate(EventMessage msg)
			{
				msg.Disappear();
				AccountManager.LogoutSession();
			}, "Logout");
		}
	}

	/// <summary>
	/// Appends the account tag in a colour chosen by the lowercased tag. For example, "Helper"
	/// gives "name (&lt;color=#2f98ad&gt;HELPER&lt;/color&gt;)". An unlisted tag leaves the colour
	/// empty, and an empty tag returns the name unchanged.
	/// </summary>
	private string HasNameTag(string username)
	{
		string str = "";
		string tag = AccountManager.UserTag.ToLower();
		if (tag != null)
		{
			if (!(tag == "creator"))
			{
				if (!(tag == "helper"))
				{
					if (!(tag == "yt"))
					{
						if (!(tag == "supporter"))
						{
							if (tag == "dev" || tag == "verified")
							{
								str = "blue";
							}
						}
						else
						{
							str = "yellow";
						}
					}
					else
					{
						str = "red";
					}
				}
				else
				{
					str = "#2f98ad";
				}
			}
			else
			{
				str = "#2fad42";
			}
		}
		if (!(AccountManager.UserTag == ""))
		{
			return string.Concat(new string[]
			{
				username,
				" (<color=",
				str,
				">",
				AccountManager.UserTag.ToUpper(),
				"</color>)"
			});
		}
		return username;
	}

	private void Update()
	{
		if (InputManager.usingTouch)
		{
			this.continueText.text = "TAP TO CONTINUE";
		}
		else if (InputManager.isUsingController)
		{
			this.continueText.text = "PRESS ANY GAMEPAD BUTTON TO CONTINUE";
		}
		else
		{
			this.continueText.text = "PRESS ANY KEY OR CLICK TO CONTINUE";
		}
		// Ignores input once loading has begun.
		if (!this.player.GetAnyButtonDown || this.loadingScene)
		{
			return;
		}
		// With `pressed` starting at 0, this text takes the first press. Later presses show
		// `nextTexts[1]` onward, so entry 0 is not shown here. With three entries, the fourth
		// press loads the menu.
		if (this.pressed == 0)
		{
			this.mainText.text = "Anyway, this mod includes many modes, features, and cool things that's built to the original schoolhouse. Heard of multiplayer? Well, there's a mod on it, but this is more fun! You can PLAY AS Baldi and even beat Baldi with more players! Is that crazy? I know right. You also get to play ACTUAL Hide & Seek with Baldi! The mod version you're playing on is v" + VersionInput.currentVersion.ToString() + ".";
			this.pressed++;
			return;
		}
		if (this.pressed >= this.nextTexts.Length)
		{
			this.loadingScene = true;
			this.continueText.gameObject.SetActive(false);
			base.StartCoroutine(this.LoadMainMenuScene());
			return;
		}
		this.mainText.text = this.nextTexts[this.pressed];
		this.pressed++;
	}

	private IEnumerator LoadMainMenuScene()
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync("MainMenu");
		while (!operation.isDone)
		{
			// Async load progress stops at 0.9 until activation, so it is rescaled. 0.45 shows
			// 50%.
			float overallLoad = Mathf.Clamp01(operation.progress / 0.9f);
			this.mainText.text = "Loading Main Menu (" + Mathf.CeilToInt(overallLoad * 100f).ToString() + "%)\nThank you for playing Baldi's Basics TUD.";
			yield return null;
		}
		yield break;
	}

	public int pressed;

	public TMP_Text mainText;

	public TMP_Text continueText;

	public ManageScenes scene;

	/// <summary>
	/// Set once the load starts and never cleared.
	/// </summary>
	private bool loadingScene;

	[TextArea]
	public string[] nextTexts = new string[3];

	public AudioClip[] audioClipsSetup;

	private Platforms.PlatPlayer player;
}
