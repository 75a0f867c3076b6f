using UnityEngine;

public class CraftersScript : MonoBehaviour
{
    public bool disabled, angry, gettingAngry, AttendingParty, happy;
    public float anger;

    public void BecomeInstantAngry() { }
    public void MP_Angry() { }
    public void BecomeHappy_NoEvent() { }
    public void GiveLocation(Vector3 location, bool sendEvent = true) { }
}
