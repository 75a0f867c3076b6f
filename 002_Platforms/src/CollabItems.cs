/*
 * Tracks which of the six inventory slots hold items bought through CollabItem, exposed through
 * the static Instance and Active while this object exists. Collect adds the item through the game
 * controller and flags its slot. LateUpdate swaps flagged slots to replacement textures, and
 * CheckForUseItem plays a use sound and clears the flag when a flagged slot is used.
 */
using UnityEngine;

public class CollabItems : MonoBehaviour
{
	private void Awake()
	{
		CollabItems.Active = true;
		CollabItems.Instance = this;
	}

	private void OnDestroy()
	{
		CollabItems.Active = false;
		CollabItems.Instance = null;
	}

	public void ClearCollabItem(int slot)
	{
		this.Collabs[slot] = false;
	}

	public void Collect(int item)
	{
		// The slot is chosen before CollectItem runs, from the inventory as it was: the first slot
		// holding 0, or the selected slot when all six are filled.
		int itemSlot = this.GetItemSlot();
		this.GameController.CollectItem(item, this.GameController.playerTransform.position);
		this.Collabs[itemSlot] = true;
		// Called directly so the replacement icon shows at once instead of waiting for the frame's
		// LateUpdate.
		this.LateUpdate();
	}

	private int GetItemSlot()
	{
		if (this.GameController.item[0] == 0)
		{
			return 0;
		}
		if (this.GameController.item[1] == 0)
		{
			return 1;
		}
		if (this.GameController.item[2] == 0)
		{
			return 2;
		}
		if (this.GameController.item[3] == 0)
		{
			return 3;
		}
		if (this.GameController.item[4] == 0)
		{
			return 4;
		}
		if (this.GameController.item[5] == 0)
		{
			return 5;
		}
		return this.GameController.itemSelected;
	}

	public void CheckForUseItem(int slot, int item)
	{
		if (!this.Collabs[slot])
		{
			return;
		}
		if (item == 1 || item == 9)
		{
			// Items 1 and 9 stop the controller's current audio only while exitsReached is 0 or
			// less.
			if (this.GameController.exitsReached <= 0)
			{
				this.GameController.audioDevice.Stop();
			}
		}
		if (item == 1)
		{
			this.GameController.audioDevice.PlayOneShotWC(this.ItemUses[0]);
		}
		if (item == 9)
		{
			this.GameController.audioDevice.PlayOneShotWC(this.ItemUses[1]);
		}
		this.ClearCollabItem(slot);
	}

	private void LateUpdate()
	{
		for (int i = 0; i < 6; i++)
		{
			if (this.Collabs[i] && this.NewItemTextures[this.GameController.item[i]] != null)
			{
				this.GameController.itemSlot[i].texture = this.NewItemTextures[this.GameController.item[i]];
			}
		}
	}

	private bool[] Collabs = new bool[6];

	public static bool Active;

	public static CollabItems Instance;

	public GameControllerScript GameController;

	[SerializeField]
	private UnityEngine.Texture[] NewItemTextures = new UnityEngine.Texture[26];

	[SerializeField]
	private AudioClip[] ItemUses;
}
