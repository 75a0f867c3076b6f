/*
 * Connects a UI button to the scene's CoinScript, so each click passes the button's serialized
 * name and cost to CoinScript.Buy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CoinButtonScript : MonoBehaviour
{
	private void Start()
	{
		this.coin = UnityEngine.Object.FindObjectOfType<CoinScript>();
		base.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(this.Buy));
	}

	public void Buy()
	{
		this.coin.Buy(this.buyName, this.buyCost);
	}

	private CoinScript coin;

	[SerializeField]
	private string buyName;

	[SerializeField]
	private int buyCost;
}
