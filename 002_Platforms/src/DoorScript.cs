using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public BaldiScript baldi;
    public MeshRenderer inside, outside;
    public Material open, closed, locked;
    public float lockTime;
    public bool bDoorOpen;

    public void LockDoor(float time) { }
    public void CloseDoor() { }
}
