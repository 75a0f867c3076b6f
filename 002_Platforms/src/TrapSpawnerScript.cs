using UnityEngine;

public class TrapSpawnerScript : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.woodCount; i++)
		{
			GameObject gameObject = Object.Instantiate<GameObject>(this.trap);
			gameObject.transform.SetParent(base.transform.parent);
			gameObject.GetComponent<TrapScript>().trapSpawner = this;
		}
	}

	public int rangeX;

	public int rangeZ;

	public int woodCount;

	public GameObject trap;
}
