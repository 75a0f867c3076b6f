/*
 * The bully hides under the school (y -15) for waitTime seconds (60 to 120), then stands in a random hallway and
 * blocks it for up to stayTime seconds (activeTime counts them), taunting the player once when they come near. A
 * player who touches him loses a random item and he leaves; with no items he does not let them by. While
 * flattened (FlattenDuration) he is squashed and takes nothing. Online the main player runs his timers, and every
 * move is sent as "bully:x,y,z".
 */
using System;
using System.Linq;
using Multiplayer;
using UnityEngine;
using Random = UnityEngine.Random;

public class BullyScript : MonoBehaviour
{
    public float FlattenDuration, waitTime, activeTime, stayTime = 120f;
    public bool spoken, active;
    public AudioClip aud_Taunt, aud_Thanks, aud_NoItems;
    AudioSource audioDevice;
    GameControllerScript gc;
    Vector3 scale;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();
        gc = FindObjectOfType<GameControllerScript>();
        scale = transform.localScale;
        waitTime = Random.Range(60f, 120f);
        transform.position = new Vector3(transform.position.x, -15f, transform.position.z);
    }

    void Update()
    {
        transform.localScale = FlattenDuration > 0f ? new Vector3(scale.x, scale.y - 1.2f, scale.z) : scale;
        FlattenDuration -= Time.deltaTime;
        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isMainPlayer) return;
        if (!active)
        {
            if ((waitTime -= Time.deltaTime) <= 0f)
            {
                Move(FindObjectOfType<AILocationSelectorScript>().GetNewTargetHallway());
                active = true;
            }
        }
        else if ((activeTime += Time.deltaTime) >= stayTime) Leave();
        else if (!spoken && Vector3.Distance(transform.position, gc.playerTransform.position) < 30f)
        {
            spoken = true;
            audioDevice.PlayOneShotWC(aud_Taunt);
        }
    }

    public void SetFlatDuration(float duration) { FlattenDuration = duration; }

    void Leave()
    {
        Move(new Vector3(transform.position.x, -15f, transform.position.z));
        active = spoken = false;
        waitTime = Random.Range(60f, 120f);
        activeTime = 0f;
    }

    void Move(Vector3 pos)
    {
        transform.position = pos;
        if (MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"bully:{pos.x},{pos.y},{pos.z}"));
    }

    void OnTriggerEnter(Collider other)
    {
        if (!active || FlattenDuration > 0f || other.tag != "Player") return;
        int[] held = Enumerable.Range(0, gc.item.Length).Where(i => gc.item[i] != 0).ToArray();
        if (held.Length == 0)
        {
            audioDevice.PlayOneShotWC(aud_NoItems);
            return;
        }
        gc.LoseItem(held[Random.Range(0, held.Length)]);
        audioDevice.PlayOneShotWC(aud_Thanks);
        Leave();
    }
}
