/*
 * Drives a leaderboard panel that lists one online score table and then the local player's own
 * rank and score. Enabling the panel or calling Refresh starts FetchScores, which requests the
 * table chosen in the dropdown. On success it rebuilds the rows by cloning the GB template under
 * the scroll content, then starts FetchMyScore to fill the header. IsRefreshing blocks overlapping
 * fetches and spins the refresh icon in Update; it is cleared when a request fails or when
 * FetchMyScore finishes. Current holds the personal-score request so
 * RefreshAndCancelCheckingMyScore can abort it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameJolt.PELRETOR;
using SimpleJSON;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class Leaderboards : MonoBehaviour
{
	/// <summary>
	/// One parsed entry: Sort is the integer used for ordering, while Score is only shown as text.
	/// </summary>
	private class ScoreItem
	{
		public string Score;

		public string Username;

		public int Sort;

		public string Details;

		public string Stored;
	}
	[SerializeField]
	private TMP_Text Username;
	[SerializeField]
	private RawImage ProfilePicture;

	[SerializeField]
	private TMP_Text MyScore;

	/// <summary>
	/// Seconds gathered toward the next refresh-icon step.
	/// </summary>
	private float NextUpdate;

	[SerializeField]
	private RectTransform RefreshIcon;

	[SerializeField]
	private ScrollRect scrollView;

	/// <summary>
	/// Row template; each clone needs at least five TMP_Text children, filled in order as rank,
	/// name, score, details and date.
	/// </summary>
	[SerializeField]
	private GameObject GB;

	[SerializeField]
	private TMP_Dropdown Dropdown;

	private bool IsRefreshing;

	/// <summary>
	/// Request owned by FetchMyScore while it runs, and null otherwise.
	/// </summary>
	private UnityWebRequest Current;

	private List<GameObject> Scores = new List<GameObject>();

	[SerializeField]
	private Gradient ColorRank;

	/// <summary>
	/// Dropdown index captured by FetchScores and reused by FetchMyScore, so both requests hit the
	/// same table even if the dropdown changes in between.
	/// </summary>
	private int DropValue;

	private void OnEnable()
	{
		ProfilePicture.texture = AccountManager.getProfilePicture();
		Refresh();
	}

	private void OnDisable()
	{
		IsRefreshing = false;
		Dropdown.interactable = true;
	}

	public void Refresh()
	{
		if (!IsRefreshing)
		{
			IsRefreshing = true;
			// A rank of -1 shows a grey "#" with no number, and "-" stands in until the personal
			// score arrives.
			UpdateHeadText(-1, "-");
			StartCoroutine(FetchScores());
		}
	}

	public void RefreshAndCancelCheckingMyScore()
	{
		if (Current != null)
		{
			// StopCoroutine with a string only stops coroutines started by that name, which is why
			// FetchMyScore is always started with StartCoroutine("FetchMyScore").
			StopCoroutine("FetchMyScore");
			Current.Abort();
			Current.Dispose();
			Current = null;
		}
		// Cleared so the Refresh call below is not blocked by a fetch still marked as running.
		IsRefreshing = false;
		Refresh();
	}

	private IEnumerator FetchScores()
	{
		DropValue = Dropdown.value;
		Dropdown.interactable = false;
		using UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "GameJolt/Scoreboard/View?table=" + GetValue(DropValue));
		IsRefreshing = true;
		yield return request.SendWebRequest();
		Dropdown.interactable = true;
		if (request.result == UnityWebRequest.Result.Success)
		{
			Debug.Log("Fetched scoreboard: " + Dropdown.options[DropValue].text);
			JSONNode json = JSON.Parse(request.downloadHandler.text);
			foreach (GameObject score in Scores)
			{
				// Old rows are destroyed only after a successful response, so a failed request
				// leaves the previous list on screen.
				UnityEngine.Object.Destroy(score, 0f);
			}
			Scores.Clear();
			if (json["scores"].IsArray)
			{
				List<ScoreItem> items = new List<ScoreItem>();
				foreach (KeyValuePair<string, JSONNode> pair in json["scores"].AsArray)
				{
					JSONNode entry = pair.Value;
					// A non-empty guest name wins over the user name.
					string playerName = ((entry["guest"].Value.Length > 0) ? entry["guest"].Value : entry["user"].Value);
					// An entry whose sort value is not an integer makes int.Parse throw; it is
					// logged and skipped, so it takes no rank.
					try
					{
						items.Add(new ScoreItem
						{
							Score = entry["score"].Value,
							Username = playerName,
							Sort = int.Parse(entry["sort"].Value),
							Details = entry["extra_data"].Value,
							Stored = GetDate(entry["stored_timestamp"].AsDouble, entry["stored"].Value)
						});
					}
					catch (Exception ex)
					{
						Debug.LogError(ex);
					}
				}
				// Index 3 (maze) sorts ascending, so lower values rank higher; every other table
				// sorts descending. For maze sorts 40, 25 and 60, the ranks are #1 25, #2 40, #3
				// 60.
				IOrderedEnumerable<ScoreItem> sortedItems = ((DropValue != 3) ? items.OrderByDescending((ScoreItem x) => x.Sort) : items.OrderBy((ScoreItem x) => x.Sort));
				int rank = 0;
				foreach (ScoreItem scoreItem in sortedItems)
				{
					rank++;
					GameObject row = UnityEngine.Object.Instantiate(GB, scrollView.content);
					row.SetActive(value: true);
					TMP_Text[] cells = row.GetComponentsInChildren<TMP_Text>();
					cells[0].text = "#" + rank;
					cells[1].text = scoreItem.Username;
					cells[2].text = scoreItem.Score;
					cells[3].text = scoreItem.Details;
					cells[4].text = scoreItem.Stored;
					Scores.Add(row);
				}
				// IsRefreshing stays true here and is cleared only when FetchMyScore completes.
				StartCoroutine("FetchMyScore");
			}
			else
			{
				Debug.Log("No scores available!");
				// When "scores" is not an array, a single placeholder row is built instead.
				GameObject emptyRow = UnityEngine.Object.Instantiate(GB, scrollView.content);
				emptyRow.SetActive(value: true);
				TMP_Text[] emptyCells = emptyRow.GetComponentsInChildren<TMP_Text>();
				emptyCells[0].text = "#0";
				emptyCells[1].text = "";
				emptyCells[2].text = "<color=red>No Scores Yet!</color>";
				emptyCells[3].text = "";
				emptyCells[4].text = "Be The First!";
				Scores.Add(emptyRow);
				StartCoroutine("FetchMyScore");
			}
		}
		else
		{
			// ProtocolError means the server answered with an HTTP error status, and its body is
			// read as JSON with a "message" field.
			if (request.result == UnityWebRequest.Result.ProtocolError)
			{
				IsRefreshing = false;
				JSONNode errorJson;
				try
				{
					errorJson = JSON.Parse(request.downloadHandler.text);
				}
				catch
				{
					Debug.LogError(request.downloadHandler.text);
					InputManager.DisplayEvent("We couldn't load the leaderboard: " + request.downloadHandler.text, Color.red, 5f, null, "OK");
					yield break;
				}
				Debug.LogError(errorJson["message"].Value);
				InputManager.DisplayEvent("We couldn't load the leaderboard: " + errorJson["message"].Value, Color.red, 5f, null, "OK");
			}
			else
			{
				Debug.LogError(request.error);
				InputManager.DisplayEvent("We couldn't load the leaderboard: " + request.error, Color.red, 5f, null, "OK");
				IsRefreshing = false;
			}
		}
	}

	/// <summary>
	/// Entries stored more than 180 days ago show an absolute local date and time; newer ones keep
	/// the server's own "stored" text.
	/// </summary>
	private string GetDate(double timestamp, string OldString)
	{
		DateTime dateTime = DailyReward.SetUnixTimeStamp(timestamp);
		if ((DateTime.UtcNow - dateTime).TotalDays > 180.0)
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
		}
		return OldString;
	}

	private IEnumerator FetchMyScore()
	{
		bool isGameJolt = GameJoltManager.Instance != null;
		// A GameJolt session sends its username and token; otherwise the request uses the pelretor
		// type with the account username.
		Current = UnityWebRequest.Get(InputManager.siteRequestUrl + "GameJolt/Scoreboard/ViewMyScore?table=" + GetValue(DropValue) + "&type=" + (isGameJolt ? ("gamejolt&username=" + GameJoltManager.Instance.Username + "&token=" + GameJoltManager.Instance.GameToken) : ("pelretor&username=" + AccountManager.getUsername())));
		yield return Current.SendWebRequest();
		// The spinner stops as soon as the response arrives, whatever the result.
		IsRefreshing = false;
		if (Current.result == UnityWebRequest.Result.Success)
		{
			JSONNode json = JSON.Parse(Current.downloadHandler.text);
			if (json["scores"].IsArray)
			{
				if (json["scores"].AsArray.Count <= 0)
				{
					InputManager.DisplayException(new Exception("Your stats couldn't be loaded: [\"scores\"] array length is zero"), 5f);
				}
				else
				{
					// The rank comes from the top-level "rank" field and the score from the first
					// array entry.
					UpdateHeadText(json["rank"].AsInt, json["scores"].AsArray[0]["score"].Value);
				}
			}
			else
			{
				InputManager.DisplayException(new Exception("Your stats couldn't be loaded: [\"scores\"] is not an array"), 5f);
			}
		}
		else
		{
			if (Current.result == UnityWebRequest.Result.ProtocolError)
			{
				JSONNode errorJson;
				try
				{
					errorJson = JSON.Parse(Current.downloadHandler.text);
				}
				catch
				{
					Debug.LogError(Current.downloadHandler.text);
					InputManager.DisplayEvent("We couldn't load your stats: " + Current.downloadHandler.text, Color.red, 5f, null, "OK");
					Current.Dispose();
					Current = null;
					yield break;
				}
				// This message means the player has no entry, so rank 0 is passed, which
				// UpdateHeadText draws in grey.
				if (errorJson["message"].Value == "User is not in the leaderboard.")
				{
					UpdateHeadText(0, "No Score Yet!");
					Current.Dispose();
					Current = null;
					yield break;
				}
				Debug.LogError(errorJson["message"].Value);
				InputManager.DisplayEvent("We couldn't load your stats: " + errorJson["message"].Value, Color.red, 5f, null, "OK");
			}
			else
			{
				Debug.LogError(Current.error);
				InputManager.DisplayException(new Exception("Your stats couldn't be loaded: " + Current.error), 3f);
			}
		}
		Current.Dispose();
		Current = null;
	}

	/// <summary>
	/// Maps a dropdown index to a table name; any index outside 0 to 4 falls back to "endless", the
	/// same as 0.
	/// </summary>
	private string GetValue(int Val)
	{
		switch (Val)
		{
		case 0:
			return "endless";
		case 1:
			return "endless_classic";
		case 2:
			return "camping";
		case 3:
			return "maze";
		case 4:
			return "barn";
		default:
			return "endless";
		}
	}

	private void Update()
	{
		if (IsRefreshing)
		{
			NextUpdate += Time.deltaTime;
			if (NextUpdate >= 0.1f)
			{
				// A -45 degree step every 0.1 seconds gives a ticking spin of eight steps per
				// turn.
				RefreshIcon.Rotate(new Vector3(0f, 0f, -45f));
				NextUpdate = 0f;
			}
		}
	}

	private void UpdateHeadText(int Rank, string Bottom)
	{
		// Rank -1 shows a grey "#" alone. Ranks 1 to 100 take their colour from ColorRank at
		// Rank/100, so rank 25 samples 0.25. Rank 0 and ranks above 100 are grey with the number.
		string rankText = ((Rank != -1) ? ((Rank <= 100 && Rank != 0) ? (" <color=#" + ColorUtility.ToHtmlStringRGB(ColorRank.Evaluate((float)Rank / 100f)) + ">#" + Rank) : (" <color=grey>#" + Rank)) : (" <color=grey>#"));
		Username.text = AccountManager.getUsername() + rankText;
		MyScore.text = Bottom;
	}
}
