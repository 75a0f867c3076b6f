/*
 * Moves any NPC-tagged collider staying in this trigger to the trigger's position at height zero.
 */
using UnityEngine;

public class TeleportToLocationTrigger : MonoBehaviour
{
    void OnTriggerStay(Collider other)
    {
        if (other.tag != "NPC") return;
        var position = transform.position;
        position.y = 0;
        other.GetComponent<NPC>().position = position;
    }
}
