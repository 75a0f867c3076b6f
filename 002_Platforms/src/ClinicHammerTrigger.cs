/*
 * Passes the hammer between Doctor Reflex and this room while he stands in the trigger. When he
 * wants it, any hammer in the player's slots is removed, a Pickup_HammerReflex object is
 * teleported back, and the room hammer is hidden as he carries it. When he is returning it, the
 * room hammer reappears.
 */
using UnityEngine;

public class ClinicHammerTrigger : MonoBehaviour
{
    public GameObject Hammer;
    public GameControllerScript gc;
    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Doctor Reflex")
        {
            var d = other.GetComponent<DrReflex>();
            if (d.WantsTheHammer)
            {
                if (gc.HasHammer())
                {
                    gc.LoseItem(gc.CurrentHammerSlot);
                }
                if (GameObject.Find("Pickup_HammerReflex"))
                {
                    gc.MagicallyTeleportTheHammerBack();
                }
                Hammer.SetActive(false);
                d.CarryHammer();
            }
            if (d.ReturningHammer)
            {
                Hammer.SetActive(true);
                d.PutBackHammer();
            }
        }
    }
    public void GiveHammerBack()
    {
        Hammer.SetActive(true);
    }
}
