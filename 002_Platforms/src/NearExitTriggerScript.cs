/*
 * Closes an exit when the player, or the object named NULL during its run, reaches the trigger
 * beside it. The player path goes through CurrentlyNear, which counts the exit on the game
 * controller, mirrors it to other players in networked play, alerts the chaser and shuts the exit.
 * The NULL path lowers the exit itself, disables every nav obstacle, tells NULL it reached an exit
 * and fires two projectiles.
 */
using UnityEngine;
using Multiplayer;
using Photon.Pun;
using UnityEngine.AI;

public class NearExitTriggerScript : MonoBehaviour
{
    public GameControllerScript gc;  //get a reference to the game controller

    [SerializeField] private GameObject NPCTrigger;

    public EntranceScript es;

    //when the player is near the exit
    private void OnTriggerEnter(Collider other)
    {
        if (gc.exitsReached < 3 && gc.finaleMode && other.tag == "Player")  //if the exits are less than three, you are in finale mode and the object that entered is the player
        {
            // In networked play, the player flagged as Baldi never closes exits by entering.
            if (!MultiplayerManager.isActive || !MultiplayerManager.instance.isBaldi)
                CurrentlyNear();
        }

        // exitTaken keeps an already closed exit from repeating this sequence, and this branch
        // runs only while NullRunFrom is 2.
        if (other.name == "NULL" && !es.exitTaken && NullManager.Instance.NULL.NullRunFrom == 2)
        {
            if (es.gameObject.name == "Entrance (0)")
            {
                es.Lower();
            }
            else
            {               
                Transform exitParent;

                if (es.gameObject.name == "Entrance (2)")
                {
                    // Entrance (2) keeps its OutOf walls under the trigger's own parent, while the
                    // other entrances keep them under that parent's first child.
                    exitParent = base.transform.parent;
                }
                else
                {
                    exitParent = base.transform.parent.GetChild(0);
                }

                foreach (Transform entr in exitParent.Find("OutOf"))
                {
                    entr.GetComponent<MeshRenderer>().material = gc.WhiteWall;
                }

                es.Lower();
            }

            foreach (NavMeshObstacle navObstacle in FindObjectsOfType<NavMeshObstacle>())
            {
                navObstacle.enabled = false;
            }

            gc.audioDevice.PlayOneShot(gc.aud_Switch, 0.8f);

            NullManager.Instance.NULL.ReachedExit();

            // The two projectiles spawn 40 units to each side of the exit, along the parent's
            // right axis.
            NullManager.Instance.ProjectileSpawnr.SpawnProjectile(base.transform.parent.position + base.transform.parent.right * 40f);
            NullManager.Instance.ProjectileSpawnr.SpawnProjectile(base.transform.parent.position + base.transform.parent.right * -40f);
        }
    }

    public void CurrentlyNear(bool SendEvent = true)
    {
        if (!es.exitTaken)
        {
            if (BirthdayBash.Instance != null && es.name == "Entrance (2)")
            {
                return;
            }

            // Passing false still closes the exit locally, but it sends no exit message and does
            // not alert the chaser.
            if (MultiplayerManager.isActive && SendEvent)
            {

                if (PhotonNetwork.IsMasterClient && PhotonNetwork.CurrentRoom.IsVisible)
                {
                    PhotonNetwork.CurrentRoom.IsVisible = false;
                }

                ClientSend.SendActionToOtherPlayer("exit:" + es.gameObject.name);

            }
            

            gc.ExitReached();   //totally reaching the exit

            // The chaser hears the exit only when it is within 200 units of the player.
            if (Vector3.Distance(gc.baldiTransform.position, gc.playerTransform.position) <= 200f && SendEvent)
            {
                gc.baldiScrpt.Hear(base.transform.position, 5f); //hear
            }
            if (es.gameObject.name == "Entrance (0)")
            {
                es.Lower();
                if (NPCTrigger != null)
                {
                    NPCTrigger.SetActive(true);
                }
            }
            else
            {
                es.CloseElevate();
            }
        }
    }
}
