using UnityEngine;

public class SweepScript : MonoBehaviour
{
    public Vector3 GetVelocity() { return Vector3.zero; }
}
