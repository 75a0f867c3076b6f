/*
 * A classroom door. The player opens it by aiming at its trigger within 15 units and interacting,
 * which Baldi hears; an NPC standing in the trigger keeps it open. It closes 3 seconds after the last
 * opening. LockDoor keeps it shut with the locked material while lockTime counts down (detention,
 * Chalkles, the clinic); CloseDoor shuts it at once.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public BaldiScript baldi;
    public Transform player;
    public MeshRenderer inside, outside;
    public Material open, closed, locked;
    public MeshCollider barrier, trigger;
    public AudioClip doorOpen, doorClose;
    public float lockTime;
    public bool bDoorOpen;
    private float openTime;
    private AudioSource myAudio;

    private void Start() => myAudio = GetComponent<AudioSource>();

    private void Update()
    {
        if (lockTime > 0f)
        {
            lockTime -= Time.deltaTime;
            if (lockTime <= 0f) SetMaterial(closed);
        }
        if (openTime > 0f) openTime -= Time.deltaTime;
        else if (bDoorOpen)
        {
            CloseDoor();
            myAudio.PlayOneShot(doorClose);
        }
        if (InteractScript.Intracting && Time.timeScale != 0f && lockTime <= 0f && Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit)
            && hit.collider == trigger && Vector3.Distance(player.position, transform.position) < 15f)
        {
            if (!bDoorOpen && baldi.isActiveAndEnabled) baldi.Hear(transform.position, 1f);
            OpenDoor();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("NPC") && lockTime <= 0f) OpenDoor();
    }

    private void OpenDoor()
    {
        if (!bDoorOpen) myAudio.PlayOneShot(doorOpen);
        bDoorOpen = true;
        barrier.enabled = false;
        SetMaterial(open);
        openTime = 3f;
    }

    public void LockDoor(float time)
    {
        lockTime = time;
        CloseDoor();
    }

    public void CloseDoor()
    {
        bDoorOpen = false;
        openTime = 0f;
        barrier.enabled = true;
        SetMaterial(lockTime > 0f ? locked : closed);
    }

    private void SetMaterial(Material m) => inside.sharedMaterial = outside.sharedMaterial = m;
}
