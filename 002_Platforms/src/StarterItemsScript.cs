/*
 * A component with no members, which adds nothing beyond MonoBehaviour itself.
 */
using UnityEngine;

public class StarterItemsScript : MonoBehaviour
{
}
