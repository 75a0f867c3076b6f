/*
 * Holds selection state and two item numbers, with no behaviour.
 */
using UnityEngine;

public class ItemSelector : MonoBehaviour
{
	public bool isSelected;
	public int item;
	public int itemData;
}
