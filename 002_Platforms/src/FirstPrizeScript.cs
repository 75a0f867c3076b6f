using UnityEngine;

public class FirstPrizeScript : MonoBehaviour
{
    public bool IsFlatten;

    public Vector3 GetVelocity() { return Vector3.zero; }
}
