/*
 * Passes the number of MeshRenderer objects found in the scene at start to console.log.
 */
using UnityEngine;

public class Counter : MonoBehaviour
{
    void Start()
    {
        console.log(FindObjectsOfType<MeshRenderer>().Length);
    }
}
