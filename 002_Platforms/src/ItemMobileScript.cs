/*
 * Each frame in the school scene, shows the selected slot's item sprite on a UI image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemMobileScript : MonoBehaviour
{
	public GameControllerScript gc;
	public Image itemImage;

	private void Start()
	{
		gc = FindObjectOfType<GameControllerScript>();
	}

	void Update()
	{
		if (gc.scene == InputManager.IsSchoolScene())
		{
			// The selected slot holds an item number that indexes itemSprites.
			itemImage.sprite = gc.itemSprites[gc.item[gc.itemSelected]];
		}
	}
}
