/*
 * At Start, places the tree at height 20 with integer X in [`minX`, `rangeX`) and Z in [`minZ`,
 * `rangeZ`). It redraws without limit while a non-trigger collider on layer 10 is within
 * `separateDistance`. The spawner must have set `trees` first.
 */
using UnityEngine;

public class TreeScript : MonoBehaviour
{
	private void Start()
	{
		base.transform.position = new Vector3((float)Random.Range(this.trees.minX, this.trees.rangeX), 20f, (float)Random.Range(this.trees.minZ, this.trees.rangeZ));
		while (Physics.CheckSphere(base.transform.position, this.separateDistance, 1024, QueryTriggerInteraction.Ignore))
		{
			base.transform.position = new Vector3((float)Random.Range(this.trees.minX, this.trees.rangeX), 20f, (float)Random.Range(this.trees.minZ, this.trees.rangeZ));
		}
	}

	private void Update()
	{
	}

	public TreesScript trees;

	public float separateDistance;
}
