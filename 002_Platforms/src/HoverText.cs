/*
 * Shows in the label the string paired by index with the highlighted button. If several are
 * highlighted the last one wins, and the label keeps its text when none is.
 */
using UnityEngine;
using TMPro;

public class HoverText : MonoBehaviour
{
	private void Update()
	{
		for (int i = 0; i < this.texts.Length; i++)
		{
			if (this.buttons[i].isHighlighted)
			{
				this.text.text = this.texts[i];
			}
		}
	}

	public NewButton[] buttons;

	public string[] texts;

	public TMP_Text text;
}
