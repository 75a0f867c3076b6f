/*
 * Spawns `treeCount` tree copies as siblings of this object. Each copy gets this component, whose
 * min and range fields serve as the inclusive lower and exclusive upper bounds of its position.
 */
using UnityEngine;

public class TreesScript : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.treeCount; i++)
		{
			GameObject newTree = Object.Instantiate<GameObject>(this.tree);
			newTree.transform.SetParent(base.transform.parent);
			newTree.GetComponent<TreeScript>().trees = base.gameObject.GetComponent<TreesScript>();
		}
	}

	public int rangeX;

	public int rangeZ;

	public int minX;

	public int minZ;

	public int treeCount;

	public GameObject tree;
}
