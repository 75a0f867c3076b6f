/*
 * Moves the harvester along +z at 2 units per second and never collides with the player. It
 * destroys whatever it touches, except grass, the player and NPCs.
 */
using UnityEngine;

public class FarmReaperScript : MonoBehaviour
{
	[SerializeField]
	private Collider Player;
	
	private void Start()
	{
		Physics.IgnoreCollision(Player, GetComponent<Collider>());
		Physics.IgnoreLayerCollision(4, 9);
	}
	
	private void Update()
	{
    transform.position += new Vector3(0f, 0f, 2f * Time.deltaTime);
	}
	
	private void OnCollisionStay(Collision other)
	{
		if (other.gameObject && !other.transform.name.Contains("Grass") && other.transform.name != "Player" && other.transform.tag != "NPC")
		{
			// A piece under a CornTexture parent is removed together with that whole parent.
			if (other.transform.parent != null && other.transform.parent.name.Contains("CornTexture"))
			{
				Destroy(other.transform.parent.gameObject);
				return;
			}
			Destroy(other.gameObject);
		}
	}
}
