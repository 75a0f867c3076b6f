/*
 * Runs a dark swinging door that stays locked until the player holds at least two notebooks,
 * unless it skips that requirement or is a coin door put on sale by DoorOnSale and opened by
 * BuyDoor. Update checks the notebook count and two countdowns every frame. lockTime keeps the
 * door shut after LockDoor and reopens it when it reaches zero. openTime, refreshed by
 * OnTriggerStay, keeps the open materials showing for two seconds after the last contact.
 * OnTriggerEnter plays the door sound and alerts a listener, and LockDoor can copy the lock to the
 * other player online.
 */
using System.Collections;
using System.Collections.Generic;
using Multiplayer;
using UnityEngine;

public class SwingingDoorDarkScript : MonoBehaviour
{
    public GameControllerScript gc;
    public BaldiScript baldi;
    public MeshCollider barrier;
    public GameObject obstacle;
    public MeshCollider trigger;
    public MeshRenderer inside, outside;
    public Material closedDark, openDark, open, closed, lockedDark, locked, buyDark, buy;
    public AudioClip doorOpen, baldiDoor;
    private float openTime;
    private float lockTime;
    private bool bDoorOpen;
    private bool bDoorLocked;
    private bool requirementMet;
    public string mode;
    public bool coinDoor;
    private AudioSource myAudio;
    public bool SkipRequirement;
    void Start()
    {
        myAudio = GetComponent<AudioSource>();
        // Doors start locked, and the first Update that finds the requirement met unlocks them.
        bDoorLocked = true;

        if (coinDoor) DoorOnSale();
    }

    void Update()
    {
        if (!requirementMet && ((gc.notebooks >= 2 && !coinDoor) || SkipRequirement))
        {
            requirementMet = true;
            UnlockDoor();
        }
        // Dropping below two notebooks relocks the door without a timer. Because requirementMet is
        // now false, the expired-lock branch below cannot reopen it.
        if (gc.notebooks < 2 && requirementMet && !coinDoor && !SkipRequirement)
        {
            requirementMet = false;
            barrier.enabled = true;
            obstacle.SetActive(true);
            inside.sharedMaterial = closedDark;
            outside.sharedMaterial = closed;
            bDoorLocked = true;
        }

        if (openTime > 0)
        {
            openTime -= 1f * Time.deltaTime;
        }
        if (lockTime > 0)
        {
            lockTime -= Time.deltaTime;
        }
        else if (bDoorLocked && requirementMet)
        {
            UnlockDoor();
        }

        // Closing is deferred: OnTriggerStay resets openTime to 2 on every physics step that
        // something stays inside. The door therefore shows closed only two seconds after the last
        // occupant leaves.
        if (openTime <= 0 && bDoorOpen == true && bDoorLocked == false)
        {
            bDoorOpen = false;
            inside.sharedMaterial = closedDark;
            outside.sharedMaterial = closed;
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (bDoorLocked == false)
        {
            bDoorOpen = true;
            inside.sharedMaterial = openDark;
            outside.sharedMaterial = open;
            openTime = 2f;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (bDoorLocked == false && bDoorOpen == false)
        {
            myAudio.PlayOneShot(doorOpen);
            // A player within 122 units makes Baldi hear the door at its position. Any other
            // opener, a player who is too far away, or a disabled Baldi may instead alert
            // DoctorReflex when it is angry and not after the hammer.
            if (other.tag == "Player" && baldi.isActiveAndEnabled && Vector3.Distance(baldi.transform.position, other.transform.position) <= 122f)
            {
                baldi.Hear(transform.position, 1f);
            }
            else if (baldi.gameController.DoctorReflex != null && baldi.gameController.DoctorReflex.Angry && !baldi.gameController.DoctorReflex.WantsTheHammer)
                baldi.gameController.DoctorReflex.Hear(transform.position);
        }
    }

    /// <summary>
    /// Passing SendEvent false keeps the lock local. Otherwise a player who is online and not Baldi
    /// sends the door's position-derived id so the other side can apply the lock.
    /// </summary>
    public void LockDoor(float time, bool SendEvent = true)
    {
        barrier.enabled = true;
        obstacle.SetActive(true);
        bDoorLocked = true;
        lockTime = time;
        inside.sharedMaterial = lockedDark;
        outside.sharedMaterial = locked;
        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi && SendEvent == true) ClientSend.SendActionToOtherPlayer($"lock_dark:{ClientHandle.GetIdFromPosition<SwingingDoorDarkScript>(transform.position)}");
    }

    private void UnlockDoor()
    {
        barrier.enabled = false;
        obstacle.SetActive(false);
        bDoorLocked = false;
        inside.sharedMaterial = closedDark;
        outside.sharedMaterial = closed;
    }

    /// <summary>
    /// A refused purchase calls gc.GetItem with the selected slot and 5 after a short delay. With
    /// fewer than two notebooks the Baldi door clip also plays.
    /// </summary>
    public void BuyDoor()
    {
        if (gc.notebooks < 2)
        {
            myAudio.PlayOneShot(baldiDoor);
            StartCoroutine(ReturnItem(5));
        }
        else if (!coinDoor)
        {
            StartCoroutine(ReturnItem(5));
        }
        else
        {
            coinDoor = false;
            UnlockDoor();
        }
    }

    public void DoorOnSale()
    {
        barrier.enabled = true;
        obstacle.SetActive(true);
        coinDoor = true;
        bDoorLocked = true;
        inside.sharedMaterial = buyDark;
        outside.sharedMaterial = buy;
        // Infinity minus deltaTime stays Infinity, so Update never unlocks a coin door and only
        // BuyDoor can.
        lockTime = Mathf.Infinity;
    }

    IEnumerator ReturnItem(int item)
    {
        // Waits about 0.2 seconds of scaled time, checking once per frame, before calling GetItem.
        float waitTime = 0.2f;
        while (waitTime > 0f)
        {
            waitTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        gc.GetItem(gc.itemSelected, item);
    }
}
