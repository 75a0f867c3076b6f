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
			Transform transform = (Transform)obj;
			if (transform.GetComponent<MeshRenderer>())
			{
				if (!this.defaultColors.ContainsKey(transform))
				{
					this.defaultColors[transform] = transform.GetComponent<MeshRenderer>().material.color;
				}
				transform.GetComponent<MeshRenderer>().material.color = this.lightingColor;
			}
		}
	}

	public void SetDefaultColors()
	{
		foreach (object obj in base.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.GetComponent<MeshRenderer>() && this.defaultColors.ContainsKey(transform))
			{
				transform.GetComponent<MeshRenderer>().material.color = this.defaultColors[transform];
			}
		}
	}

	public Color lightingColor;

	private Dictionary<Transform, Color> defaultColors = new Dictionary<Transform, Color>();
}
