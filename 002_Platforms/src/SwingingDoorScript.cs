using UnityEngine;

public class SwingingDoorScript : MonoBehaviour
{
    public MeshRenderer inside, outside;
    public Material open, closed, locked;
    public bool coinDoor, SkipRequirement;

    public void LockDoor(float time, bool SendEvent = true) { }
}
