/*
 * Moves a gum projectile straight ahead and lets BSODA spray carry it. On contact it slows whoever
 * it hits, spawns a gum effect on characters and makes Beans apologise. Offline, any player or
 * eligible NPC can be hit. Online, player hits are handled locally and sent to the others, NPC
 * hits are handled by the main player, and Baldi hits by the Baldi player. The gum removes itself
 * after 15 seconds or on touching the grappling hook.
 */
using UnityEngine;
using Multiplayer;
using Photon.Pun;

public class GumScript : MonoBehaviour
{
	private void Start()
	{
		this.rb = base.GetComponent<Rigidbody>();
		this.rb.velocity = base.transform.forward * this.speed;
		this.lifeSpan = 15f;
	}

	private void Update()
	{
		if (!this.inBsoda)
		{
			// Velocity is reapplied every frame. Inside a BSODA trigger the gum copies the spray's
			// velocity, and it returns to its own heading once it leaves.
			this.rb.velocity = base.transform.forward * this.speed;
		}
		else
		{
			this.rb.velocity = this.otherVelocity;
		}
		this.lifeSpan -= Time.deltaTime;
		if (this.lifeSpan < 0f)
		{
			Object.Destroy(base.gameObject, 0f);
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (other.tag == "BSODA")
		{
			this.inBsoda = true;
			this.otherVelocity = other.GetComponent<Rigidbody>().velocity;
		}
		if (other.name == "Grappling Hook")
		{
			Object.Destroy(base.gameObject, 0f);
		}
		if (!MultiplayerManager.isActive)
		{
			if (other.tag == "Player" && !other.isTrigger)
			{
				other.transform.GetComponent<PlayerScript>().Gummed(5f, Splat);
				GameObject.Find("Beans").GetComponent<BeansScript>().SorryForPlayer();
				Object.Destroy(base.gameObject, 0f);
				return;
			}
			// Beans can only be hit after the gum has left Beans's trigger, which OnTriggerExit
			// records in BeansExited.
			if (other.tag == "NPC" && other.transform.GetComponent<BsodaEffectScript>() && (other.name != "Beans" || this.BeansExited))
			{
				other.transform.GetComponent<BsodaEffectScript>().Gummed();
				// The effect is placed at 20 units per floor: an NPC at y 25 is on floor 1, so the
				// effect spawns at y 20.
				GameObject gumEffect = Object.Instantiate<GameObject>(this.NPCGummed, new Vector3(other.transform.position.x, 20f * this.GetFloor(other.transform.position), other.transform.position.z), this.NPCGummed.transform.rotation);
				if (gumEffect.GetComponent<NPCGumScript>())
				{
					gumEffect.GetComponent<NPCGumScript>().SetTransform(other.transform);
				}
				GameObject.Find("Beans").GetComponent<BeansScript>().SorryForNPC();
				Object.Destroy(base.gameObject, 0f);
				return;
			}
		}
		else
		{
			if (!MultiplayerManager.instance.isBaldi && other.tag == "Player")
			{
				// Online, a non-Baldi player is hit with 10 instead of the offline 5, and the hit
				// is announced with the local actor number. Only the main player triggers Beans's
				// apology.
				other.transform.GetComponent<PlayerScript>().Gummed(10f, Splat);
				if (MultiplayerManager.instance.isMainPlayer) GameObject.Find("Beans").GetComponent<BeansScript>().SorryForPlayer();
				ClientSend.SendActionToOtherPlayer("gumhit:player:" + PhotonNetwork.LocalPlayer.ActorNumber.ToString());
				Object.Destroy(base.gameObject, 0f);
			}
			if (MultiplayerManager.instance.isMainPlayer)
			{
				// Baldi counts as a target here only when isAIBaldi is set.
				if (other.tag == "NPC" && other.transform.GetComponent<BsodaEffectScript>() && (other.name != "Beans" || this.BeansExited) && ((other.name == "Baldi" && MultiplayerManager.instance.isAIBaldi) || other.name != "Baldi"))
				{
					other.transform.GetComponent<BsodaEffectScript>().Gummed();
					GameObject gumEffect = Object.Instantiate<GameObject>(this.NPCGummed, new Vector3(other.transform.position.x, 20f * this.GetFloor(other.transform.position), other.transform.position.z), this.NPCGummed.transform.rotation);
					if (gumEffect.GetComponent<NPCGumScript>())
					{
						gumEffect.GetComponent<NPCGumScript>().SetTransform(other.transform);
					}
					GameObject.Find("Beans").GetComponent<BeansScript>().SorryForNPC();
					Object.Destroy(base.gameObject, 0f);
					ClientSend.SendActionToOtherPlayer("gumhit:npc:" + other.transform.name);
					return;
				}
			}
			else if (MultiplayerManager.instance.isBaldi && other.tag == "NPC" && other.transform.GetComponent<BsodaEffectScript>() && other.name == "Baldi")
			{
				// When the local player is Baldi, gum that hits the Baldi NPC also slows this
				// local player and tells the others about the NPC hit.
				FindObjectOfType<PlayerScript>().Gummed(10f, Splat);
				other.transform.GetComponent<BsodaEffectScript>().Gummed();
				Object.Destroy(base.gameObject, 0f);
				ClientSend.SendActionToOtherPlayer("gumhit:npc:" + other.transform.name);
			}
		}
	}

	private float GetFloor(Vector3 pos)
	{
		// Floors are 20 units apart: below 20 is floor 0, 20 to 40 is floor 1, and 40 and above is
		// floor 2.
		if (pos.y >= 40f)
		{
			return 2f;
		}
		if (pos.y >= 20f)
		{
			return 1f;
		}
		return 0f;
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "BSODA")
		{
			this.inBsoda = false;
		}
		if (other.name == "Beans")
		{
			this.BeansExited = true;
		}
	}

	public float speed;

	public GameObject NPCGummed;

	public AudioClip Splat;

	private float lifeSpan;

	private Rigidbody rb;

	private bool inBsoda;

	private Vector3 otherVelocity;

	private bool BeansExited;
}
