/*
 * When all three exits are reached, this exit is still open, the player is within 100 units and
 * NULL's NullRunFrom equals 1, NULL is sent toward this exit on every frame.
 */
using PitStop;
using UnityEngine;

public class NullExit : MonoBehaviour
{
	public GameControllerScript gc;
	private Transform player;
	private NullScript NULL;
	private EntranceScript ec;
	private void Start()
	{
		this.NULL = NullManager.Instance.NULL;
		this.player = this.gc.playerTransform;
		this.ec = base.GetComponent<EntranceScript>();
	}
	private void Update()
	{
		if (this.gc.exitsReached == 3 && !this.ec.exitTaken && Vector3.Distance(this.player.position, base.transform.position) <= 100f && this.NULL.NullRunFrom == 1)
		{
			this.NULL.GetToExit(base.transform.position);
		}
	}
}
