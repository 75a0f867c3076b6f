/*
 * The teacher who chases the player. He moves in steps: each time timeToMove runs out he slaps his ruler and walks
 * for ten physics frames at speed, and the wait between steps (baldiWait) shrinks as baldiAnger grows; temporary
 * anger shortens it more and fades. He walks to a heard sound whose priority is at least the current one, chases
 * the player on sight (in hide and seek he flees a seeking player) and wanders when he arrives or is stuck. A tape
 * makes him deaf for a while, a broken ruler makes his slaps harmless until it is mended, and he stands still while
 * eating an apple. The slider shows the time to his next step.
 */
using System;
using Multiplayer;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class BaldiScript : NPC
{
    public GameControllerScript gameController;
    public Animator baldiAnimator;
    public Slider baldiSlider;
    public GameObject spoopyText;
    public BaldiInidcatorScript BaldiInidcator;
    public AudioClip slap, slapBroken, rulerBreak;
    public float baldiPriority, currentPriority;
    public float angerMultiplier = 1f, tempAngerMultiplier = 1f, speed, baldiAnger, baldiTempAnger, baldiWait, timeToMove, antiHearingTime, baldiSpeedScale = 0.65f;
    public bool antiHearing, IsAnimRulerBroken, stopTimer, rumble;
    float coolDown, moveFrames, rulerTime;
    bool inFlood, seen;
    Vector3 previous;

    public NavMeshAgent agent => MyAgent;

    protected override void Update()
    {
        base.Update();
        coolDown -= Time.deltaTime;
        baldiTempAnger = Mathf.Max(baldiTempAnger - 0.02f * Time.deltaTime, 0f);
        if (antiHearingTime > 0f) antiHearingTime -= Time.deltaTime;
        else antiHearing = false;
        if (rulerTime > 0f && (stopTimer || (rulerTime -= Time.deltaTime) <= 0f))
        {
            rulerTime = 0f;
            IsAnimRulerBroken = false;
        }
        if (timeToMove > 0f) timeToMove -= Time.deltaTime;
        else if (!GameManager.player.appleEat) Move();
        baldiSlider.value = timeToMove;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        Vector3 p = GameManager.playerTransform.position;
        bool sees = IsInSameFloor() && !GameManager.player.isInvisible && Physics.Raycast(transform.position, p - transform.position, out RaycastHit hit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player";
        HideAndSeekGame has = GameManager.HASManager;
        if (sees)
        {
            // In hide and seek he runs from a seeking player and waits out the count when he seeks.
            if (has && has.hiderOrSeeker == "Seeker") FleeFromTarget(p);
            else if (!has || has.seekTimer <= 0f) SetTarget(p);
            coolDown = 1f;
        }
        if (moveFrames > 0f)
        {
            moveFrames--;
            Speed = inFlood ? speed * 0.6f : speed;
        }
        else Speed = 0f;
        bool found = sees && !seen;
        seen = sees;
        if (found) BaldiInidcator.TriggerFound();
    }

    // One step: a new wander target when he has arrived or not moved since the last step, then the slap.
    void Move()
    {
        if ((transform.position == previous || Vector3.Distance(transform.position, previous) <= 2f && Vector3.Distance(transform.position, MyAgent.destination) <= 2f) && coolDown < 0f)
            Wander();
        moveFrames = 10f;
        timeToMove = baldiSlider.maxValue = baldiWait - baldiTempAnger;
        previous = transform.position;
        baldiAnimator.SetTrigger(IsAnimRulerBroken ? "brokenSlap" : "slap");
        Play(IsAnimRulerBroken ? slapBroken : slap);
        float d = Vector3.Distance(transform.position, GameManager.playerTransform.position);
        if (rumble && d < 50f && Platforms.GamePadController.isAnyGamepadConnected)
            Platforms.CurrentDevice.VibrateController(1f - d / 50f, 1f - d / 50f, 0.2f);
    }

    void Play(AudioClip clip)
    {
        GetComponent<AudioSource>().PlayOneShotWC(clip);
        if (MultiplayerManager.isActive) ClientSend.PlaySoundClip(name, clip.name);
    }

    public void Hear(Vector3 soundLocation, float priority)
    {
        if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi)
            ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"hear:{soundLocation.x},{soundLocation.y},{soundLocation.z}"));
        if (antiHearing || priority < currentPriority)
        {
            BaldiInidcator.TriggerConfused();
            return;
        }
        ClearTargetsAndSetTarget(soundLocation);
        currentPriority = priority;
        BaldiInidcator.TriggerHear();
    }

    public void GetAngry(float value, bool sendEvent = true)
    {
        baldiAnger = Mathf.Max(baldiAnger + value * angerMultiplier, 0.5f);
        baldiWait = 3f - 3f * baldiAnger / (baldiAnger + 2f / baldiSpeedScale);
        if (sendEvent && MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"anger:{value}"));
    }

    public void GetTempAngry(float value, bool sendEvent = true)
    {
        baldiTempAnger += value * tempAngerMultiplier;
        if (sendEvent && MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"tempanger:{value}"));
    }

    public void BreakRuler(float time)
    {
        rulerTime = time;
        stopTimer = false;
        IsAnimRulerBroken = true;
        baldiAnimator.SetTrigger("brokenSlap");
        Play(rulerBreak);
    }

    // He appears right in front of the player, the jumpscare text shows and the game is over.
    public void SpoopyJumpscare()
    {
        gameObject.SetActive(true);
        Transform p = GameManager.playerTransform;
        Vector3 front = p.position + p.forward * 5f;
        front.y = transform.position.y;
        position = front;
        spoopyText.SetActive(true);
        GameManager.cameraScript.gameOverCharacterTarget = transform;
        GameManager.player.gameOver = true;
    }

    public void ActivateAntiHearing(float t)
    {
        antiHearing = true;
        antiHearingTime = t;
        Wander();
        BaldiInidcator.TriggerConfused();
    }

    public void Wander()
    {
        coolDown = 1f;
        bool lost = currentPriority > 0f && !antiHearing;
        currentPriority = 0f;
        WanderAround(WanderType.All);
        if (lost) BaldiInidcator.TriggerLost();
    }

    public void ResetTime()
    {
        timeToMove = baldiSlider.maxValue = baldiWait;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.name == "Flood") inFlood = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == "Flood") inFlood = false;
    }
}
