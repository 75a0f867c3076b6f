/*
 * Forwards enable state and texture offset to each `WindElement` below this object. Without
 * `includeInactive`, only active ones are reached.
 */
using UnityEngine;

public class Wind : MonoBehaviour
{
	public void SetEnabled(bool value)
	{
		foreach (WindElement windElement in base.GetComponentsInChildren<WindElement>())
		{
			windElement.SetEnabled(value);
		}
	}

	public void SetYOffset(float offsetY)
	{
		foreach (WindElement windElement in base.GetComponentsInChildren<WindElement>())
		{
			windElement.SetYOffset(offsetY);
		}
	}
}
