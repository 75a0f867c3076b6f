/*
 * At startup, calls wanderer.QuarterExclusive() once and then places this object 4 units above
 * location.
 */
using UnityEngine;

public class QuarterSpawnScript : MonoBehaviour
{
    public AILocationSelectorScript wanderer;
    public Transform location;
    // Start is called before the first frame update
    void Start()
    {
        wanderer.QuarterExclusive();
        transform.position = location.position + Vector3.up * 4;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
