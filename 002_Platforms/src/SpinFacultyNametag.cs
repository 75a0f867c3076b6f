/*
 * Makes a faculty name tag float 2 units in front of the local player, 0.25 higher, spinning about
 * the vertical axis at Speed degrees per second. When an account username exists, the front sprite
 * becomes blank and the name is drawn as text, tinted by the account's tag.
 */
using UnityEngine;
using TMPro;

public class SpinFacultyNametag : MonoBehaviour
{
	private void Start()
	{
		this.player = Object.FindObjectOfType<PlayerScript>().transform;
		if (!string.IsNullOrEmpty(AccountManager.getUsername()))
		{
			this.Front.sprite = this.Front_Blank;
			this.Front_Text.gameObject.SetActive(true);
			this.Front_Text.text = this.HasNameTag(AccountManager.getUsername(), AccountManager.UserTag);
		}
	}

	private void LateUpdate()
	{
		// Runs in LateUpdate so the tag follows the player's final position for the frame.
		Vector3 a = this.player.position + this.player.forward * 2f;
		base.transform.position = a + this.Offset;
	}

	private string HasNameTag(string username, string UserTag)
	{
		string text = "";
		// Tags match case-insensitively and null counts as empty; "Helper" gives
		// "<color=#2f98ad>name</color>", while unknown tags return the plain name.
		switch ((UserTag ?? "").ToLower())
		{
			case "creator":
				text = "#2fad42";
				break;
			case "helper":
				text = "#2f98ad";
				break;
			case "yt":
				text = "#FF4040";
				break;
			case "supporter":
				text = "yellow";
				break;
			case "dev":
			case "verified":
				text = "blue";
				break;
		}
		if (!string.IsNullOrEmpty(text))
		{
			return "<color=" + text + ">" + username + "</color>";
		}
		return username;
	}

	private void FixedUpdate()
	{
		// Inside FixedUpdate, Time.deltaTime returns the fixed step, so the spin rate stays per
		// second.
		base.transform.Rotate(Vector3.up, this.Speed * Time.deltaTime);
	}

	public SpriteRenderer Front;

	public Sprite Front_Blank;

	public TMP_Text Front_Text;

	private Vector3 Offset = new Vector3(0f, 0.25f, 0f);

	public float Speed;

	private Transform player;
}
