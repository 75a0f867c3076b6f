/*
 * While the player stays in this trigger, resets the player's faculty guilt with a value of 1 on
 * each physics step.
 */
using UnityEngine;

public class FacultyTriggerScript : MonoBehaviour
{
	public PlayerScript ps;
  [SerializeField]
  private BoxCollider hitBox;

	private void OnTriggerStay(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			ps.ResetGuilt("faculty", 1f);
		}
	}
}
