/*
 * Makes a store item buyable by looking at it. While unsold and within 10 units of the player, it
 * raycasts from the reticle each frame. When the player interacts on it with the game unpaused, it
 * either charges the store and hands the item to CollabItems or plays the not-enough reaction. It
 * also shows a click cursor while hovered.
 */
using System;
using TMPro;
using UnityEngine;

public class CollabItem : MonoBehaviour
{
	private void Awake()
	{
		this.sprite = base.GetComponentInChildren<SpriteRenderer>();
		// These statics are shared by all items and reset by each item's Awake. The first purchase
		// and first refusal after loading stop the Matt audio source and clear captions; later
		// ones speak only if it is silent.
		CollabItem.BoughtSomething = false;
		CollabItem.HasCalledNotEnough = false;
	}

	private void Update()
	{
		bool hovering = false;
		if (!this.Purchased && Vector3.Distance(this.player.position, base.transform.position) < 10f)
		{
			RaycastHit raycastHit;
			hovering = (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out raycastHit) && raycastHit.transform == base.transform);
			if (InteractScript.Intracting && !(Time.timeScale == 0f) && hovering)
			{
				int money = this.Store.Get();
				if (this.Cost > money)
				{
					this.Store.MattAnim.SetBool("Sad", true);
					if (!CollabItem.HasCalledNotEnough)
					{
						CollabItem.HasCalledNotEnough = true;
						this.Store.Matt.Stop();
						if (CollabItems.Instance.GameController.CM.isActiveAndEnabled)
						{
							CollabItems.Instance.GameController.CM.DestroyAllCaptions(false);
						}
						this.Store.Matt.PlayOneShotWC(this.Store.MattNotEnough);
					}
					else if (!this.Store.Matt.isPlaying)
					{
						this.Store.Matt.PlayOneShotWC(this.Store.MattNotEnough);
					}
				}
				else
				{
					this.Store.MattAnim.SetBool("Sad", false);
					// Money is charged before the item is collected. The item is then marked sold,
					// its sign swapped to the sold-out material and its sprite hidden, so it
					// cannot be bought twice.
					this.Store.Buy(this.Cost);
					if (!CollabItem.BoughtSomething)
					{
						CollabItem.BoughtSomething = true;
						this.Store.Matt.Stop();
						if (CollabItems.Instance.GameController.CM.isActiveAndEnabled)
						{
							CollabItems.Instance.GameController.CM.DestroyAllCaptions(false);
						}
						this.Store.Matt.PlayOneShotWC(this.Store.MattPurchase);
					}
					else if (!this.Store.Matt.isPlaying)
					{
						this.Store.Matt.PlayOneShotWC(this.Store.MattPurchase);
					}
					CollabItems.Instance.Collect(this.Item);
					this.Purchased = true;
					this.Sign.material = this.SoldOut;
					this.sprite.gameObject.SetActive(false);
				}
			}
		}
		if (hovering)
		{
			if (this.click == null)
			{
				this.click = UnityEngine.Object.Instantiate<GameObject>(this.clickCursor);
				// If the cursor expires while still hovered, the next frame creates a new one,
				// because a destroyed object compares equal to null.
				UnityEngine.Object.Destroy(this.click, 10f);
				return;
			}
		}
		else if (this.click != null)
		{
			UnityEngine.Object.Destroy(this.click);
		}
	}

	[SerializeField]
	private Transform player;

	private GameObject click;

	[SerializeField]
	private GameObject clickCursor;

	private bool Purchased;

	public int Item;

	public int Cost;

	[SerializeField]
	private MattsStore Store;

	[SerializeField]
	private MeshRenderer Sign;

	[SerializeField]
	private Material SoldOut;

	public TMP_Text CostText;

	public SpriteRenderer sprite;

	private static bool BoughtSomething;

	private static bool HasCalledNotEnough;
}
