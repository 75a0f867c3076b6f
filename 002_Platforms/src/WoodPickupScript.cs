using UnityEngine;

public class WoodPickupScript : MonoBehaviour
{
    public Transform player;
    public CampingScript camp;
    public GameObject clickCursor;
}
