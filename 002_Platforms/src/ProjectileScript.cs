/*
 * Lets the player carry one item and throw it, after which the item goes back to its start.
 * Touching the player while idle marks the item held and sets the item text. While it is held,
 * LateUpdate moves it in front of the player each frame. When InteractScript.Intracting is set
 * during unpaused play, the item is thrown: the spray starts and a 10 second countdown begins.
 * When the countdown ends, Update turns the spray off, turns the pickup animation back on and puts
 * the item back at its start point.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class ProjectileScript : MonoBehaviour
{
    private  PlayerScript player;
    private  CameraScript cm;
    private bool pickedUp;
    public bool Thrown;
    public ProjectileSpawner ps;
    BsodaSparyScript Spary;

    Rigidbody rb;
    Vector3 InitPoint;
    float TimeBeforeReset;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        player = GameObject.FindWithTag("Player").GetComponent<PlayerScript>();
        cm = Camera.main.GetComponent<CameraScript>();
        Spary = GetComponent<BsodaSparyScript>();
        Spary.enabled = false;
        Spary.lifeSpan = Mathf.Infinity;
        // Keeps the spawn x and z but sets the height to 4, so the item always returns at that
        // height.
        InitPoint = new Vector3(transform.position.x, 4, transform.position.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (!pickedUp)
        {
            if(Thrown)
            {
                if(TimeBeforeReset > 0)
                {
                    TimeBeforeReset -= Time.deltaTime;
                }
                else
                {
                    TimeBeforeReset = 0;
                    Thrown = false;
                    pickedUp = false;
                    Spary.enabled = false;
                    Spary.lifeSpan = Mathf.Infinity;
                    GetComponentInChildren<PickupAnimationScript>().enabled = true;
                    rb.velocity = Vector3.zero;
                    // Both the Rigidbody and the transform are set, so the item is at InitPoint
                    // within the same frame.
                    GetComponent<Rigidbody>().position = InitPoint;
                    transform.position = InitPoint;
                    GetComponent<Rigidbody>().rotation = Quaternion.identity;
                }
            }
        }
        else
        {
            if(InteractScript.Intracting)
            {
                // While the game is paused the item stays held, and the return still ends this
                // Update.
                if (Time.timeScale != 0f)
                {
                    TimeBeforeReset =10;
                    pickedUp = false;
                    Thrown = true;
                    GetComponentInChildren<PickupAnimationScript>().enabled = false;
                    player.heldObject = false;
                    player.gc.itemText.text = "Nothing";
                    Spary.enabled = true;
                    Spary.speed = 100;
                }
                return;
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            // The player can hold only one item, and a thrown item cannot be picked up again until
            // it resets.
            if (pickedUp == false && !Thrown && !player.heldObject)
            {
                player.heldObject = true;
                pickedUp = true;
                // Shows the part of the name before the first underscore, so "Soda_2" shows
                // "Soda".
                player.gc.itemText.text = name.Split('_')[0];
            }
        }
    }

    private void LateUpdate()
    {
        if (pickedUp && Thrown == false)
        {
            
            // Places the item 3 × GetLookBehindValue() units along the player's forward direction
            // and 2 units below the player.
            this.transform.position = player.transform.position + player.transform.forward * 3 * cm.GetLookBehindValue() + Vector3.up * -2;
            this.transform.rotation = cm.transform.rotation;
        }
    }
}
