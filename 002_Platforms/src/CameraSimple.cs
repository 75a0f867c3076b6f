/*
 * Declares an empty camera component with no fields or behaviour.
 */
using UnityEngine;

public class CameraSimple : MonoBehaviour
{
}
