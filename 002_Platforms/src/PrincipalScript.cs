using UnityEngine;

public class PrincipalScript : MonoBehaviour
{
    public void Hear(Vector3 soundLocation, float priority, bool sendEvent = true) { }
}
