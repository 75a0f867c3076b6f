/*
 * Pins this object's world position to anchoredPosition, with z at 0, on every physics step.
 */
using UnityEngine;

public class AnchoredPosition : MonoBehaviour
{
    public Vector2 anchoredPosition;

    private void FixedUpdate()
    {
        this.transform.position = anchoredPosition;
    }
}
