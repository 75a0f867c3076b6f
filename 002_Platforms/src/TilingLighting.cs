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
				transform.GetComponent<MeshRenderer>().material.color = this.lightingColor;
			}
		}
	}

	public void SetDefaultColors()
	{
		foreach (object obj in base.transform)
		{
			Transform transform = (Transform)obj;
			if (transform.GetComponent<MeshRenderer>())
			{
				transform.GetComponent<MeshRenderer>().material.color = this.lightingColor;
			}
		}
	}

	public Color lightingColor;
}
