/*
 * Deactivates its GameObject on Update and keeps doing so for as long as the component stays on
 * it.
 */
using UnityEngine;

public class DisableOnLoad : MonoBehaviour
{
    void Update()
    {
        gameObject.SetActive(false);
    }
}
