/*
 * An ordinary hallway swinging door, run like SwingingDoorDarkScript with one set of materials for
 * both sides: locked until the player holds two notebooks (a coin door stays locked) unless
 * SkipRequirement; it shows open while something is in it and for two seconds after; going through
 * plays the door sound and alerts Baldi (or an angry Dr. Reflex); LockDoor keeps it shut for a time
 * and, online, sends "lock:<id>" to the other players.
 */
using Multiplayer;
using UnityEngine;

public class SwingingDoorScript : MonoBehaviour
{
    public GameControllerScript gc;
    public BaldiScript baldi;
    public MeshCollider barrier;
    public GameObject obstacle;
    public MeshRenderer inside, outside;
    public Material open, closed, locked;
    public AudioClip doorOpen;
    public bool coinDoor, SkipRequirement;
    private float openTime, lockTime;
    private bool bDoorOpen, bDoorLocked, requirementMet;
    private AudioSource myAudio;

    private void Start()
    {
        myAudio = GetComponent<AudioSource>();
        Shut(closed);
        if (coinDoor) LockDoor(Mathf.Infinity, false);
    }

    private void Update()
    {
        if (!requirementMet && ((gc.notebooks >= 2 && !coinDoor) || SkipRequirement))
        {
            requirementMet = true;
            UnlockDoor();
        }
        // Below two notebooks again, it locks with no timer until the requirement is met again.
        if (gc.notebooks < 2 && requirementMet && !coinDoor && !SkipRequirement)
        {
            requirementMet = false;
            Shut(closed);
        }
        if (openTime > 0f) openTime -= Time.deltaTime;
        if (lockTime > 0f) lockTime -= Time.deltaTime;
        else if (bDoorLocked && requirementMet) UnlockDoor();
        if (openTime <= 0f && bDoorOpen && !bDoorLocked)
        {
            bDoorOpen = false;
            SetMaterial(closed);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (bDoorLocked) return;
        bDoorOpen = true;
        SetMaterial(open);
        openTime = 2f;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (bDoorLocked || bDoorOpen) return;
        myAudio.PlayOneShot(doorOpen);
        if (other.tag == "Player" && baldi.isActiveAndEnabled && Vector3.Distance(baldi.transform.position, other.transform.position) <= 122f)
            baldi.Hear(transform.position, 1f);
        else if (baldi.gameController.DoctorReflex != null && baldi.gameController.DoctorReflex.Angry && !baldi.gameController.DoctorReflex.WantsTheHammer)
            baldi.gameController.DoctorReflex.Hear(transform.position);
    }

    public void LockDoor(float time, bool SendEvent = true)
    {
        lockTime = time;
        Shut(locked);
        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi && SendEvent) ClientSend.SendActionToOtherPlayer($"lock:{ClientHandle.GetIdFromPosition<SwingingDoorScript>(transform.position)}");
    }

    private void Shut(Material m)
    {
        barrier.enabled = true;
        obstacle.SetActive(true);
        bDoorLocked = true;
        SetMaterial(m);
    }

    private void UnlockDoor()
    {
        barrier.enabled = false;
        obstacle.SetActive(false);
        bDoorLocked = false;
        SetMaterial(closed);
    }

    private void SetMaterial(Material m) => inside.sharedMaterial = outside.sharedMaterial = m;
}
