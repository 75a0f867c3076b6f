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

	private float NextUpdate;

	[SerializeField]
	private RectTransform RefreshIcon;

	[SerializeField]
	private ScrollRect scrollView;

	[SerializeField]
	private GameObject GB;

	[SerializeField]
	private TMP_Dropdown Dropdown;

	private bool IsRefreshing;

	private UnityWebRequest Current;

	private List<GameObject> Scores = new List<GameObject>();

	[SerializeField]
	private Gradient ColorRank;

	private int DropValue;

	private void OnEnable()
	{
		ProfilePicture.texture = AccountManager.getProfilePicture();
		Refresh();
	}

	private void OnDisable()
	{
		IsRefreshing = false;
		((Selectable)Dropdown).interactable = true;
	}

	public void Refresh()
	{
		if (!IsRefreshing)
		{
			IsRefreshing = true;
			UpdateHeadText(-1, "-");
			StartCoroutine(FetchScores());
		}
	}

	public void RefreshAndCancelCheckingMyScore()
	{
		if (Current != null)
		{
			StopCoroutine("FetchMyScore");
			Current.Abort();
			Current.Dispose();
			Current = null;
		}
		IsRefreshing = false;
		Refresh();
	}

	private IEnumerator FetchScores()
	{
		DropValue = Dropdown.value;
		((Selectable)Dropdown).interactable = false;
		using UnityWebRequest request = UnityWebRequest.Get(InputManager.siteRequestUrl + "GameJolt/Scoreboard/View?table=" + GetValue(DropValue));
		IsRefreshing = true;
		yield return request.SendWebRequest();
		((Selectable)Dropdown).interactable = true;
		if (request.result == UnityWebRequest.Result.Success)
		{
			Debug.Log("Fetched scoreboard: " + Dropdown.options[DropValue].text);
			JSONNode jSONNode = JSON.Parse(request.downloadHandler.text);
			foreach (GameObject score in Scores)
			{
				UnityEngine.Object.Destroy(score, 0f);
			}
			Scores.Clear();
			if (jSONNode["scores"].IsArray)
			{
				List<ScoreItem> list = new List<ScoreItem>();
				foreach (KeyValuePair<string, JSONNode> item in jSONNode["scores"].AsArray)
				{
					JSONNode jSONNode2 = item.Value;
					string text = ((jSONNode2["guest"].Value.Length > 0) ? jSONNode2["guest"].Value : jSONNode2["user"].Value);
					try
					{
						list.Add(new ScoreItem
						{
							Score = jSONNode2["score"].Value,
							Username = text,
							Sort = int.Parse(jSONNode2["sort"].Value),
							Details = jSONNode2["extra_data"].Value,
							Stored = GetDate(jSONNode2["stored_timestamp"].AsDouble, jSONNode2["stored"].Value)
						});
					}
					catch (Exception x)
					{
						Debug.LogError(x);
					}
				}
				IOrderedEnumerable<ScoreItem> orderedEnumerable = ((DropValue != 3) ? list.OrderByDescending((ScoreItem x) => x.Sort) : list.OrderBy((ScoreItem x) => x.Sort));
				int num = 0;
				foreach (ScoreItem item2 in orderedEnumerable)
				{
					num++;
					GameObject gameObject = UnityEngine.Object.Instantiate(GB, scrollView.content);
					gameObject.SetActive(value: true);
					TMP_Text[] componentsInChildren = gameObject.GetComponentsInChildren<TMP_Text>();
					componentsInChildren[0].text = "#" + num;
					componentsInChildren[1].text = item2.Username;
					componentsInChildren[2].text = item2.Score;
					componentsInChildren[3].text = item2.Details;
					componentsInChildren[4].text = item2.Stored;
					Scores.Add(gameObject);
				}
				StartCoroutine("FetchMyScore");
			}
			else
			{
				Debug.Log("No scores available!");
				GameObject gameObject2 = UnityEngine.Object.Instantiate(GB, scrollView.content);
				gameObject2.SetActive(value: true);
				TMP_Text[] componentsInChildren2 = gameObject2.GetComponentsInChildren<TMP_Text>();
				componentsInChildren2[0].text = "#0";
				componentsInChildren2[1].text = "";
				componentsInChildren2[2].text = "<color=red>No Scores Yet!</color>";
				componentsInChildren2[3].text = "";
				componentsInChildren2[4].text = "Be The First!";
				Scores.Add(gameObject2);
				StartCoroutine("FetchMyScore");
			}
		}
		else
		{
			if (request.result == UnityWebRequest.Result.ProtocolError)
			{
				IsRefreshing = false;
				JSONNode jSONNode3;
				try
				{
					jSONNode3 = JSON.Parse(request.downloadHandler.text);
				}
				catch
				{
					Debug.LogError(request.downloadHandler.text);
					InputManager.DisplayEvent("We couldn't load the leaderboard: " + request.downloadHandler.text, Color.red, 5f, null, "OK");
					yield break;
				}
				Debug.LogError(jSONNode3["message"].Value);
				InputManager.DisplayEvent("We couldn't load the leaderboard: " + jSONNode3["message"].Value, Color.red, 5f, null, "OK");
			}
			else
			{
				Debug.LogError(request.error);
				InputManager.DisplayEvent("We couldn't load the leaderboard: " + request.error, Color.red, 5f, null, "OK");
				IsRefreshing = false;
			}
		}
	}

	private string GetDate(double T, string OldString)
	{
		DateTime dateTime = DailyReward.SetUnixTimeStamp(T);
		if ((DateTime.UtcNow - dateTime).TotalDays > 180.0)
		{
			return dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
		}
		return OldString;
	}

	private IEnumerator FetchMyScore()
	{
		bool flag = GameJoltManager.Instance != null;
		Current = UnityWebRequest.Get(InputManager.siteRequestUrl + "GameJolt/Scoreboard/ViewMyScore?table=" + GetValue(DropValue) + "&type=" + (flag ? ("gamejolt&username=" + GameJoltManager.Instance.Username + "&token=" + GameJoltManager.Instance.GameToken) : ("pelretor&username=" + AccountManager.getUsername())));
		yield return Current.SendWebRequest();
		IsRefreshing = false;
		if (Current.result == UnityWebRequest.Result.Success)
		{
			JSONNode jSONNode = JSON.Parse(Current.downloadHandler.text);
			if (jSONNode["scores"].IsArray)
			{
				if (jSONNode["scores"].AsArray.Count <= 0)
				{
					InputManager.DisplayException(new Exception("Your stats couldn't be loaded: [\"scores\"] array length is zero"), 5f);
				}
				else
				{
					UpdateHeadText(jSONNode["rank"].AsInt, jSONNode["scores"].AsArray[0]["score"].Value);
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
				JSONNode jSONNode2;
				try
				{
					jSONNode2 = JSON.Parse(Current.downloadHandler.text);
				}
				catch
				{
					Debug.LogError(Current.downloadHandler.text);
					InputManager.DisplayEvent("We couldn't load your stats: " + Current.downloadHandler.text, Color.red, 5f, null, "OK");
					Current.Dispose();
					Current = null;
					yield break;
				}
				if (jSONNode2["message"].Value == "User is not in the leaderboard.")
				{
					UpdateHeadText(0, "No Score Yet!");
					Current.Dispose();
					Current = null;
					yield break;
				}
				Debug.LogError(jSONNode2["message"].Value);
				InputManager.DisplayEvent("We couldn't load your stats: " + jSONNode2["message"].Value, Color.red, 5f, null, "OK");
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
				RefreshIcon.Rotate(new Vector3(0f, 0f, -45f));
				NextUpdate = 0f;
			}
		}
	}

	private void UpdateHeadText(int Rank, string Bottom)
	{
		string text = ((Rank != -1) ? ((Rank <= 100 && Rank != 0) ? (" <color=#" + ColorUtility.ToHtmlStringRGB(ColorRank.Evaluate((float)Rank / 100f)) + ">#" + Rank) : (" <color=grey>#" + Rank)) : (" <color=grey>#"));
		Username.text = AccountManager.getUsername() + text;
		MyScore.text = Bottom;
	}
}
