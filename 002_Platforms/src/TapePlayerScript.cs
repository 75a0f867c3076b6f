/*
 * Makes Baldi deaf for 30 seconds while a loud tape plays, and also the NULL enemy when a
 * NullManager exists. The player shows the closed sprite until a timer restores the sprite it
 * started with. Play is the local use and tells the other player when online. Play_MP applies a
 * use received from the network without sending it again or touching NULL.
 */
using Multiplayer;
using PitStop;
using UnityEngine;

public class TapePlayerScript : MonoBehaviour
{
    public Sprite closedSprite;
    private Sprite openSprite;
    public SpriteRenderer sprite;
    public BaldiScript baldi;
    private AudioSource audioDevice;

    NullScript NULL;
    bool isNULL;

    void Start()
    {
        audioDevice = GetComponent<AudioSource>();
        openSprite = sprite.sprite;
    }

    void Update()
    {
        // The tape pauses with the game at time scale zero. It resumes only while the deafness it
        // targets still has time left.
        if (audioDevice.isPlaying)
        {
            if (Time.timeScale == 0)
            {
                audioDevice.Pause();
            }
        }
        else if(Time.timeScale > 0)
        {
            if((isNULL && NULL.antiHearingTime > 0) || (!isNULL && baldi.antiHearingTime > 0))
                audioDevice.UnPause();
        }
    }

    public void Play()
    {
        sprite.sprite = closedSprite;
        // A minimum distance of 10000 keeps the tape at full volume across an ordinary level.
        audioDevice.maxDistance = 20000f;
        audioDevice.minDistance = 10000f;
        audioDevice.Play();

        if (baldi.isActiveAndEnabled)
        {
            baldi.ActivateAntiHearing(30f);
            if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi) ClientSend.SendActionToOtherPlayer($"antihearing:{ClientHandle.GetIdFromPosition<TapePlayerScript>(transform.position)}");
        }

        if (NullManager.Instance != null)
        {
            NullManager.Instance.NULL.ActivateAntiHearing(30f);
            // isNULL makes Update read NULL's timer instead of Baldi's.
            isNULL = true;
            NULL = NullManager.Instance.NULL;
        }
        Invoke("SpriteDelay", 30f);
    }

    void SpriteDelay()
    {
        sprite.sprite = openSprite;
    }

    public void Play_MP()
    {
        sprite.sprite = closedSprite;
        audioDevice.maxDistance = 20000f;
        audioDevice.minDistance = 10000f;
        audioDevice.Play();
        if (baldi.isActiveAndEnabled)
            baldi.ActivateAntiHearing(30f);

        Invoke("SpriteDelay", 30f);
    }
}
