/*
 * Builds a paged menu of the items recorded in Settings, where the player may select up to six.
 * The selection lives in the static itemIdsToUse and itemToUse for other code to read. Start
 * clears that selection, loads the stored ids, compacts the stored list when some entries are 0,
 * then fills page 1. Each page has nine buttons: ClearButtons resets them and their listeners
 * before SetupButtons rebinds them. Each click flips toggleSelected and calls AddItem or
 * RemoveItem.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CollectedItems : MonoBehaviour
{
	private void Start()
	{
		ColorUtility.TryParseHtmlString("#f5f5f5", out this.highlightedRegular);
		ColorUtility.TryParseHtmlString("#14a1a8", out this.highlightedHighlighted);
		this.ClearButtons();
		// The selection is static, so it is reset here to drop choices left by an earlier
		// instance.
		CollectedItems.itemIdsToUse[0] = null;
		CollectedItems.itemIdsToUse[1] = null;
		CollectedItems.itemIdsToUse[2] = null;
		CollectedItems.itemIdsToUse[3] = null;
		CollectedItems.itemIdsToUse[4] = null;
		CollectedItems.itemIdsToUse[5] = null;
		CollectedItems.itemToUse = 0;
		int emptyCount = 0;
		// Both arrays are sized by the stored count, empty entries included; only the first
		// itemCollected slots get filled, and SetupButtons stops there.
		this.collectedItems = new CollectedItems.CollectedItem[Settings.GetInt("ItemsCollected", 0)];
		this.toggleSelected = new bool[Settings.GetInt("ItemsCollected", 0)];
		if (Settings.GetInt("ItemsCollected", 0) > 0)
		{
			for (int i = 0; i < Settings.GetInt("ItemsCollected", 0); i++)
			{
				int itemId = Settings.GetInt("ItemCollected" + i.ToString(), 0);
				// Id 0 marks an empty entry; it gets no button and triggers the compaction below.
				if (itemId != 0)
				{
					this.CreateItem(this.itemSprites[itemId], this.itemNames[itemId], itemId);
				}
				else
				{
					emptyCount++;
				}
			}
		}
		else
		{
			this.noItems.SetActive(true);
			base.GetComponent<Animator>().SetTrigger("dontanimate");
		}
		// Compaction example: stored ids [3, 0, 7] give validItems [3, 7]. Key 0 already holds 3,
		// key 1 is rewritten to 7, key 2 is deleted, and ItemsCollected becomes 2.
		if (emptyCount > 0)
		{
			bool hasItems = false;
			var validItems = new System.Collections.Generic.List<int>();
			var storedItems = new System.Collections.Generic.List<int>();
			for (int j = 0; j < Settings.GetInt("ItemsCollected", 0); j++)
			{
				int storedId = Settings.GetInt("ItemCollected" + j.ToString(), 0);
				storedItems.Add(storedId);
				if (storedId != 0)
				{
					hasItems = true;
					validItems.Add(storedId);
				}
			}
			for (int k = 0; k < Settings.GetInt("ItemsCollected", 0); k++)
			{
				if (k >= validItems.Count)
				{
					Settings.DeleteKey("ItemCollected" + k.ToString());
				}
				else if (storedItems[k] != validItems[k])
				{
					Settings.SetInt("ItemCollected" + k.ToString(), validItems[k]);
				}
			}
			Settings.SetInt("ItemsCollected", validItems.Count);
			if (!hasItems)
			{
				Settings.SetInt("ItemsCollected", 0);
				this.noItems.SetActive(true);
			}
			else
			{
				this.noItems.SetActive(false);
			}
		}
		this.SetupButtons(1);
	}

	public void PreviousPage()
	{
		this.ClearButtons();
		this.page--;
		// The back button is disabled on reaching page 1 and enabled again by NextPage.
		if (this.page <= 1)
		{
			this.pageBackButton.interactable = false;
		}
		this.pageNumber.text = this.page.ToString();
		this.SetupButtons(this.page);
	}

	public void NextPage()
	{
		this.ClearButtons();
		this.page++;
		if (this.page > 1)
		{
			this.pageBackButton.interactable = true;
		}
		this.pageNumber.text = this.page.ToString();
		this.SetupButtons(this.page);
	}

	private void ClearButtons()
	{
		foreach (Button button in this.itemButtons)
		{
			// itemSprites is indexed by item id, and id 0 is the empty item, so its sprite blanks
			// the slot.
			button.transform.GetChild(0).GetComponent<Image>().sprite = this.itemSprites[0];
			button.transform.GetChild(1).GetComponent<TMP_Text>().text = "";
			button.interactable = false;
			ColorBlock colors = button.colors;
			colors.normalColor = Color.white;
			colors.highlightedColor = this.highlightedRegular;
			colors.pressedColor = Color.white;
			colors.selectedColor = this.highlightedRegular;
			button.transform.GetChild(1).GetComponent<TMP_Text>().color = Color.black;
			button.colors = colors;
			// Listeners must be removed because SetButton adds a new one on every page change;
			// without this, one click would run several toggles.
			button.onClick.RemoveAllListeners();
		}
	}

	private void CreateItem(Sprite ImageSprite, string ItemName, int ItemId)
	{
		this.collectedItems[this.itemCollected] = new CollectedItems.CollectedItem(ImageSprite, ItemName, ItemId);
		this.itemCollected++;
	}

	private void SetupButtons(int page)
	{
		// Page p covers indices (p−1)·9 to p·9−1, so page 2 shows items 9–17. With exactly 9
		// items, page 1 has last = 9, which is not below 9, so Next stays disabled.
		int first = page * 9 - 9;
		int last = page * 9;
		this.pageNextButton.interactable = (last < this.itemCollected);
		for (int i = first; i < last && i < this.itemCollected; i++)
		{
			int b = i - first;
			this.SetButton(i, b);
		}
	}

	private void SetButton(int i, int b)
	{
		Button button = this.itemButtons[b];
		CollectedItems.CollectedItem item = this.collectedItems[i];
		// Buttons of items already selected get the cyan style back when their page is redrawn;
		// others keep the white style set by ClearButtons.
		if (this.toggleSelected[i])
		{
			ColorBlock colors = button.colors;
			colors.normalColor = Color.cyan;
			colors.highlightedColor = this.highlightedHighlighted;
			colors.pressedColor = Color.cyan;
			colors.selectedColor = this.highlightedHighlighted;
			button.transform.GetChild(1).GetComponent<TMP_Text>().color = Color.white;
			button.colors = colors;
		}
		button.transform.GetChild(0).GetComponent<Image>().sprite = item.sprite;
		button.transform.GetChild(1).GetComponent<TMP_Text>().text = item.name;
		button.interactable = true;
		// The lambda captures this call's i, button and item, so each button toggles its own item
		// index.
		button.onClick.AddListener(delegate()
		{
			this.toggleSelected[i] = !this.toggleSelected[i];
			if (!this.toggleSelected[i])
			{
				ColorBlock colors2 = button.colors;
				colors2.normalColor = Color.white;
				colors2.highlightedColor = this.highlightedRegular;
				colors2.pressedColor = Color.white;
				colors2.selectedColor = this.highlightedRegular;
				button.transform.GetChild(1).GetComponent<TMP_Text>().color = Color.black;
				button.colors = colors2;
				this.RemoveItem(i);
				return;
			}
			// With six already chosen, the toggle is undone and the button keeps its white style,
			// so a seventh pick has no effect.
			if (CollectedItems.itemToUse >= 6)
			{
				this.toggleSelected[i] = false;
				return;
			}
			ColorBlock colors3 = button.colors;
			colors3.normalColor = Color.cyan;
			colors3.highlightedColor = this.highlightedHighlighted;
			colors3.pressedColor = Color.cyan;
			colors3.selectedColor = this.highlightedHighlighted;
			button.transform.GetChild(1).GetComponent<TMP_Text>().color = Color.white;
			button.colors = colors3;
			this.AddItem(i, item.id);
		});
	}

	private void AddItem(int cid, int id)
	{
		// Entries are appended at itemToUse, which keeps the filled ones contiguous from index 0.
		CollectedItems.itemIdsToUse[CollectedItems.itemToUse] = new CollectedItems.CollectedItemToBeUsed(id, cid);
		CollectedItems.itemToUse++;
		this.itemsUsed.text = "Used " + CollectedItems.itemToUse.ToString() + " of 6";
	}

	private void RemoveItem(int cid)
	{
		for (int i = 0; i < CollectedItems.itemToUse; i++)
		{
			// collectedId is the item's index in this menu, so the right entry is found even when
			// two items share an id.
			if (CollectedItems.itemIdsToUse[i].collectedId == cid)
			{
				CollectedItems.CollectedItemToBeUsed removed = CollectedItems.itemIdsToUse[i];
				// Filtering by reference drops only the matched entry and keeps the nulls, so
				// remaining has five elements and later entries shift down: [A, B, C, null, null,
				// null] without B becomes [A, C, null, null, null], copied into a fresh six-slot
				// array.
				CollectedItems.CollectedItemToBeUsed[] remaining = (from val in CollectedItems.itemIdsToUse
				where val != removed
				select val).ToArray<CollectedItems.CollectedItemToBeUsed>();
				CollectedItems.itemIdsToUse[0] = null;
				CollectedItems.itemIdsToUse[1] = null;
				CollectedItems.itemIdsToUse[2] = null;
				CollectedItems.itemIdsToUse[3] = null;
				CollectedItems.itemIdsToUse[4] = null;
				CollectedItems.itemIdsToUse[5] = null;
				CollectedItems.itemIdsToUse = new CollectedItems.CollectedItemToBeUsed[6];
				for (int j = 0; j < remaining.Length; j++)
				{
					CollectedItems.itemIdsToUse[j] = remaining[j];
				}
				CollectedItems.itemToUse--;
				this.itemsUsed.text = "Used " + CollectedItems.itemToUse.ToString() + " of 6";
				return;
			}
		}
	}

	public static int itemToUse;

	private int itemCollected;

	private CollectedItems.CollectedItem[] collectedItems;

	private int page = 1;

	public Sprite[] itemSprites = new Sprite[17];

	public Button[] itemButtons = new Button[9];

	/// <summary>
	/// Indexed by item id, with id 0 as the empty item.
	/// </summary>
	private string[] itemNames = new string[]
	{
		"Nothing",
		"Energy flavored Zesty Bar",
		"Swinging Door Lock",
		"Principal's Keys",
		"BSODA",
		"Quarter",
		"Baldi Anti Hearing and Disorienting Tape",
		"Alarm Clock",
		"WD-NoSquee (Door Type)",
		"Safety Scissors",
		"Big Ol' Boots",
		"An Apple for Baldi",
		"Legendary Apple",
		"Teleportation Teleporter",
		"Swinging Door Sale",
		"Pencil",
		"Emergency Health Kit",
		"Principal's Whistle",
		"Class Pass",
		"Secret Formula",
		"Grappling Hook",
		"Portal Poster",
		"Faculty Nametag",
		"Dirty Chalk Eraser",
		"Reflex Hammer",
		"'Nana Peel"
	};

	public GameObject noItems;

	public Button pageNextButton;

	public Button pageBackButton;

	public TMP_Text pageNumber;

	public TMP_Text itemsUsed;

	/// <summary>
	/// Holds up to six chosen items, filled from index 0; itemToUse counts how many are set.
	/// </summary>
	public static CollectedItems.CollectedItemToBeUsed[] itemIdsToUse = new CollectedItems.CollectedItemToBeUsed[6];

	private bool[] toggleSelected;

	private Color highlightedRegular;

	private Color highlightedHighlighted;

	private class CollectedItem
	{
		public CollectedItem(Sprite sprite, string name, int id)
		{
			this.sprite = sprite;
			this.name = name;
			this.id = id;
		}

		public Sprite sprite;

		public string name;

		public int id;
	}

	public class CollectedItemToBeUsed
	{
		public CollectedItemToBeUsed(int id, int cid)
		{
			this.id = id;
			this.collectedId = cid;
		}

		public int id;

		/// <summary>
		/// Index of the item in this menu's list, used to find the entry again when it is
		/// deselected.
		/// </summary>
		public int collectedId;
	}
}
