/*
 * Keeps this object 3 units ahead of first, with first's forward rounded per axis: a forward of
 * (0.7, 0, 0.7) gives an offset of (3, 0, 3).
 */
using UnityEngine;

public class DebugFirstPrizeScript : MonoBehaviour
{
    public Transform player;

    public Transform first;

    private void Start()
    {
        
    }

    private void Update()
    {
        transform.position = first.position + new Vector3(Mathf.RoundToInt(first.forward.x), 0f, Mathf.RoundToInt(first.forward.z)) * 3f;
    }
}
