/*
 * Shows the current version, prefixed with "V", after trailing ".0" groups are stripped.
 */
using UnityEngine;
using TMPro;

#pragma warning disable

public class ModVersionCheck : MonoBehaviour
{
	private TMP_Text text;

	private void Start()
	{
		text = GetComponent<TMP_Text>();
		text.text = "V" + System.Text.RegularExpressions.Regex.Replace(VersionInput.currentVersion.ToString(), @"(\.0)+$", "");
	}
}
