/*
 * Tints this renderer's material black again whenever the MeshRenderer's material changes.
 */
using UnityEngine;

public class BlackMaterial : MonoBehaviour
{
	private MeshRenderer black;

	private Material Current;

	private void Start()
	{
		black = GetComponent<MeshRenderer>();
	}

	private void LateUpdate()
	{
		if (Current != black.material)
		{
			Current = black.material;
			black.material.color = Color.black;
		}
	}
}
