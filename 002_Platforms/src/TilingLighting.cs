/*
 * Tints every direct child that has a `MeshRenderer` with `lightingColor`. Each tile's colour is
 * recorded the first time it is tinted, and `SetDefaultColors` restores from that record. Start
 * applies the tint once.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilingLighting : MonoBehaviour
{
	private void Start()
	{
		this.SetColors();
	}

	private void Update()
	{
	}

	public void SetColors()
	{
		foreach (object obj in base.transform)
		{
			Transform tile = (Transform)obj;
			if (tile.GetComponent<MeshRenderer>())
			{
				// Only the first colour is stored, so repeated tinting never overwrites the
				// original with the tint.
				if (!this.defaultColors.ContainsKey(tile))
				{
					this.defaultColors[tile] = tile.GetComponent<MeshRenderer>().material.color;
				}
				tile.GetComponent<MeshRenderer>().material.color = this.lightingColor;
			}
		}
	}

	public void SetDefaultColors()
	{
		foreach (object obj in base.transform)
		{
			Transform tile = (Transform)obj;
			// Children tinted by no earlier `SetColors` call have no entry and are left as they
			// are.
			if (tile.GetComponent<MeshRenderer>() && this.defaultColors.ContainsKey(tile))
			{
				tile.GetComponent<MeshRenderer>().material.color = this.defaultColors[tile];
			}
		}
	}

	public Color lightingColor;

	private Dictionary<Transform, Color> defaultColors = new Dictionary<Transform, Color>();
}
