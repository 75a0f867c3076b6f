using UnityEngine;

public class MysteryRoom : MonoBehaviour
{

    [SerializeField] private GameObject[] Walls; // This are the walls that close around the player
    [SerializeField] private GameObject[] WallsToReshow; // These walls are in front of the Walls, to give the illusion of inifite walls appearing out of nowhere
    [SerializeField] private GameObject FrontDoor;
    [SerializeField] private GameObject Item;
    [SerializeField] private GameControllerScript gc;
    bool Active = false; // For checking if the event is still on going
    bool PlayerInside = false; //For checking if to reset the room after it finishes
    public void ReappearItem()
    {
        foreach (GameObject Wl in Walls)
        {
            Wl.SetActive(false);
        }
        FrontDoor.SetActive(true);
        
        //The itemArray
        int[] items = new int[] {
            11, // Apple
            20,
            13,
            24
        };
        int Roll = items[UnityEngine.Random.Range(0,items.Length)];
        Item.GetComponentInChildren<SpriteRenderer>().sprite = gc.itemSprites[Roll];
        Item.name = itemObjectNames[Roll];
        Item.SetActive(true);
        Active = true;
        gameObject.SetActive(true);
    }
    public void EventEnded()
    {
        FrontDoor.SetActive(false);
        foreach (GameObject Wl in WallsToReshow)
        {
            Wl.SetActive(true);
        }
        Active = false;
        if (!PlayerInside)
        {
            gameObject.SetActive(false);
            foreach (GameObject Wl in Walls)
            {
                Wl.SetActive(true);
            }
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerInside = true;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player") {
            PlayerInside = false;
            if (!Active)
            {
                gameObject.SetActive(false);
                foreach (GameObject Wl in Walls)
                {
                    Wl.SetActive(true);
                }
            }
        }
    }

    string[] itemObjectNames = new string[]{"Nothing", "Pickup_EnergyFlavoredZestyBar", "Pickup_YellowDoorLock", "Pickup_Key", "Pickup_BSODA", "Pickup_Quarter", "Pickup_Tape", "Pickup_AlarmClock", "Pickup_WD-3D", "Pickup_SafetyScissors", "Pickup_Boots", "Pickup_Apple", "Pickup_AppleGod", "Pickup_Teleporter", "Pickup_CoinDoor", "Pickup_Pencil", "Pickup_Health", "Pickup_Whistle", "Pickup_MathPass", "Pickup_InvisibleItem", "Pickup_Hook", "Pickup_Portal", "Pickup_Nametag", "Pickup_Chalk", "Pickup_Hammer", "Pickup_Banana"};
}
