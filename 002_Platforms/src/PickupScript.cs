using UnityEngine;

public class PickupScript : MonoBehaviour
{
}
