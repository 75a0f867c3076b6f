/*
 * Spawns `woodCount` trap copies as siblings of this object and gives each a reference back here.
 * That reference is set before each copy's Start, so each trap can read `rangeX` and `rangeZ`.
 */
using UnityEngine;

public class TrapSpawnerScript : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.woodCount; i++)
		{
			GameObject newTrap = Object.Instantiate<GameObject>(this.trap);
			newTrap.transform.SetParent(base.transform.parent);
			newTrap.GetComponent<TrapScript>().trapSpawner = this;
		}
	}

	public int rangeX;

	public int rangeZ;

	public int woodCount;

	public GameObject trap;
}
