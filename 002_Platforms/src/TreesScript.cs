using UnityEngine;

public class TreesScript : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.treeCount; i++)
		{
			GameObject gameObject = Object.Instantiate<GameObject>(this.tree);
			gameObject.transform.SetParent(base.transform.parent);
			gameObject.GetComponent<TreeScript>().trees = base.gameObject.GetComponent<TreesScript>();
		}
	}

	public int rangeX;

	public int rangeZ;

	public int minX;

	public int minZ;

	public int treeCount;

	public GameObject tree;
}
