/*
 * Drives an NPC that wanders between spots chosen by AILocationSelectorScript until a raycast sees
 * the player on the same floor. It then spends five seconds waking up. After that it chases only
 * while its sprite is off screen, freezes other NPCs while it is being looked at, and speeds up by
 * 1000 (to at most 10000) each time the player looks away. Touching the player blinds them through
 * the fog script for 120 seconds, after which OnDisable returns it to wandering. In multiplayer or
 * during BirthdayBash it disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : NPC
{
    public SpriteRenderer spriteRenderer;
    private Transform player; // to find out position at first at least
    private bool activated, activating; // self explanatory
    public bool blinding; // when the Test is currently in the process of blinding, avoid behavior such as hitting the player to light switch.
    [HideInInspector]
    public AudioSource audioSource; // to play music
    [HideInInspector]
    public Animator animator;

    public AudioClip audActivate, audLoop, audSighted, audBlindStart, audBlindLoop;

    public FogScript fog;

    private float normalSpeed = 20f;
    private float speed = 1000f;

    void Start()
    {
        if (MultiplayerManager.isActive)
        {
            gameObject.SetActive(false);
            return;
        }
        if (BirthdayBash.Instance != null)
        {
            gameObject.SetActive(false);
            return;
        }
        animator = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();
        player = FindObjectOfType<PlayerScript>().transform;
        AILocationSelector = FindObjectOfType<AILocationSelectorScript>();
        // Setting AILocationSelector here tells OnDisable the object was set up, because OnDisable
        // returns early while it is null.
        wandering = true;
        Wander();
    }

    protected override void Update()
    {
        base.Update();
        if (wandering)
        {
            MyAgent.isStopped = false;
            Speed = normalSpeed;
            // While wandering, it picks a new spot only once it has nearly stopped, at below 0.1
            // units per second.
            if (MyAgent.velocity.magnitude > 0.1f) return;

            Wander();
            return;
        }

        if (forcedToStop) return;
        // After sighting the player, the agent moves only once activated; while forcedToStop is
        // set, the stopped state is left as it is.
        MyAgent.isStopped = !activated; // player must be seen, don't move otherwise.
    }

    bool sightedPlayer, wandering;
    AILocationSelectorScript AILocationSelector;
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        if (player == null)
        {
            player = FindObjectOfType<PlayerScript>().transform;
        }
        Vector3 coords = player.position - transform.position;
        RaycastHit hit;
        // Layer mask 3 covers layers 0 and 1. The player counts as seen only if the first
        // non-trigger hit is tagged Player.
        if (!IsInSameFloor() || GameManager.player.isInvisible || !Physics.Raycast(transform.position, coords, out hit, Mathf.Infinity, 3, QueryTriggerInteraction.Ignore) || hit.transform.tag != "Player")
        {
            sightedPlayer = false;
            if(!wandering)
                Speed = 0f;

            // forcedToStop being set means other NPCs were frozen, so losing sight releases them.
            if (forcedToStop) // this means we've seen the player in the past
                StopNPCs(false);

            return;
        }

        if (!activated)
        {
            wandering = false;
            // Seeing the player once ends wandering until OnDisable runs. Waking up also needs the
            // sprite to be on screen.
            if (!activating && spriteRenderer.isVisible && !blinding) // if test stopped started blinding, we can't activate again.
                StartCoroutine(Activate());

            Speed = 0f;
        }
        else
        {
            SetTarget(player.position);
            // Being looked at stops it. The first such frame after a break freezes the other NPCs
            // and plays the spotted sound.
            if (spriteRenderer.isVisible)
            {
                if (!sightedPlayer)
                {
                    if (!forcedToStop) // means we haven't seen player in a bit.
                        StopNPCs(true);

                    Speed = 0f;
                }
            }
            else
            {
                if (forcedToStop) // the player is looking away from us, continue.
                    StopNPCs(false);

                Speed = speed;
            }
            sightedPlayer = spriteRenderer.isVisible; // true only while the player keeps looking at us
        }
    }

    private void StopNPCs(bool value)
    {
        NPC.StopAllNPCs(value); // stop current coroutines of other NPCs
        if (value)
            StartCoroutine("Audio_Spotted"); // VALU saw you
        else
        {
            // Besides unfreezing, this also ends the spotted-sound coroutine and any other
            // coroutine this NPC runs.
            StopAllCoroutines(); // VALU aint see you
            audioSource.Stop();
            // For example, starting at 1000, the ninth release reaches 10000 and later releases
            // stay there.
            speed += 1000f; // if you keep running away from him, he'll run faster... until a certain point
            if (speed > 10000f) speed = 10000f; // can't go too fast
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Only the player's non-trigger collider counts, and only after waking, not while already
        // blinding or flattened.
        if (other.name != "Player") return;
        if (other.isTrigger) return;
        if (!activated) return;
        if (blinding) return;
        if (IsFlatten) return;

        activated = false;
        blinding = true;
        spriteRenderer.enabled = false;
        spriteRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false; // stencil sprite
        // Setting TestDuration to 120 starts the blind time that BlindTimer waits on.
        fog.gc.TestDuration = 120f;
        fog.TheTest_BlindPlayer();
        animator.SetTrigger("normal");
        StartCoroutine(BlindTimer());
    }
    IEnumerator BlindTimer()
    {
        StartCoroutine(Audio_FogStart());
        // Waits until TestDuration reaches zero; OnDisable then restores the sprites, stops the
        // fog blinding and resumes wandering.
        yield return new WaitUntil(() => fog.gc.TestDuration <= 0f);
        animator.SetTrigger("normal");
        spriteRenderer.enabled = true;
        OnDisable();
        blinding = false;
    }

    IEnumerator Activate()
    {
        // Guards against a second start, alongside the activating check in FixedUpdate.
        if (activating) yield break;

        activating = true;
        StartCoroutine("Audio_Activate");
        animator.SetTrigger("activate"); // wakes up
        yield return new WaitForSeconds(5f);
        activating = false;

        activated = true;
    }

    IEnumerator Audio_Activate()
    {
        audioSource.PlayOneShot(audActivate);

        audioSource.clip = audLoop;
        audioSource.loop = true;

        // Waits the clip length divided by timeScale in real seconds before starting the loop. For
        // example, a 2-second clip at time scale 1 waits 2 seconds.
        yield return new WaitForSecondsRealtime(audActivate.length / Time.timeScale);
        audioSource.Play();
    }

    IEnumerator Audio_FogStart()
    {
        audioSource.PlayOneShot(audBlindStart);

        audioSource.clip = audBlindLoop;
        audioSource.loop = true;

        yield return new WaitForSecondsRealtime(audBlindStart.length / Time.timeScale);
        audioSource.Play();
    }

    /// <summary>
    /// Being flattened in the middle of a blind ends the blind at once through OnDisable.
    /// </summary>
    protected override void OnFlatten()
    {
        if (blinding)
        {
            OnDisable();
        }
    }

    IEnumerator Audio_Spotted()
    {
        audioSource.PlayOneShot(audSighted);

        audioSource.clip = audLoop;
        audioSource.loop = true;

        yield return new WaitForSecondsRealtime(audSighted.length / Time.timeScale);
        audioSource.Play();
    }

    private void Wander()
    {
        AILocationSelectorScript AILocationSelector = FindObjectOfType<AILocationSelectorScript>();
        AILocationSelector.GetNewTargetTheTest();
        // The agent heads to the selector's position after the selector picks a new spot.
        SetTarget(AILocationSelector.transform.position);
    }
    private void OnDisable()
    {
        // Returns when Start never finished, such as when Start disables the object in
        // multiplayer, so nothing unset is touched.
        if (AILocationSelector == null) return;
        StopAllCoroutines();
        spriteRenderer.enabled = true;
        spriteRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = true; // stencil sprite

        AILocationSelector.GetNewTargetTheTest();
        blinding = false;
        activated = false;
        activating = false;
        wandering = true;
        audioSource.Stop();
        fog.TheTest_StopBlinding();
    }
}
