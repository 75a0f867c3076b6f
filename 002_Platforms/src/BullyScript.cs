using UnityEngine;

public class BullyScript : MonoBehaviour
{
    public float FlattenDuration, waitTime, activeTime;
    public bool spoken, active;

    public void SetFlatDuration(float duration) { FlattenDuration = duration; }
}
