/*
 * Roams the map by picking wander targets and, on touching the player, either alerts Baldi to the
 * player's position or teleports the player in front of Baldi. Update counts coolDown down, and
 * FixedUpdate picks a new wander target once the agent has nearly stopped and coolDown has run
 * out. A running party suspends both the wandering and the touch effects.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
public class GoldenBaldiScript : NPC
{
    public FloodScript FloodEvent;
    public BaldiScript baldi;
    public GameControllerScript gc;
    public Transform player;
    public RandomEvent PartyEvent;
    public AudioSource audioDevice;
    public AudioClip aud_Teleport;

    public float coolDown;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();

        Wander();
    }

    protected override void Update()
    {
        base.Update();

        if (coolDown > 0)
            coolDown -= 1f * Time.deltaTime;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        // A speed of 1 or less counts as arrived. The one-second coolDown set by Wander keeps a
        // new target from being chosen every physics step before the agent speeds up.
        if (MyAgent.velocity.magnitude <= 1f & coolDown <= 0)
        {
            if (PartyEvent.party)
                return;

            Wander();
        }
    }

    void Wander()
    {
        WanderAround(WanderType.All);
        coolDown = 1f;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Player" & !collider.isTrigger && !PartyEvent.party)
        {
            // A roll of 0.5 or more alerts Baldi and a roll of 0.25 or less teleports the player;
            // a roll of 0.3, for example, does nothing.
            var roll = UnityEngine.Random.Range(0f, 1f);

            if (roll >= 0.5f)
            {
                if (baldi.isActiveAndEnabled)
                {
                    baldi.Hear(player.transform.position, 1f);
                }
            }
            else if (roll <= 0.25f)
            {
                if (baldi.isActiveAndEnabled)
                {
                    // Takes a point 20 units ahead of Baldi at height 0, snaps it to the nearest
                    // navmesh edge when one is found, and places the player 4 units above it.
                    var cPos = new Vector3(baldi.transform.position.x, 0, baldi.transform.position.z) + baldi.transform.forward * 20f;

                    NavMeshHit hit;
                    if (NavMesh.FindClosestEdge(cPos, out hit, NavMesh.AllAreas))
                    {
                        gc.player.SetPosition(hit.position + new Vector3(0f, 4f, 0f));
                    }
                    else
                    {
                        gc.player.SetPosition(cPos + new Vector3(0f, 4f, 0f));
                    }

                    audioDevice.PlayOneShot(aud_Teleport);
                }
            }
        }
    }

    protected override void OnPartyHaveToAttend()
    {
        AttendParty();
        coolDown = 1f;
    }
}
