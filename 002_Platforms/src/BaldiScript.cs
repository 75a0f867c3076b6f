using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class BaldiScript : MonoBehaviour
{
    public GameControllerScript gameController;
    public NavMeshAgent agent;
    public Animator baldiAnimator;
    public Slider baldiSlider;
    public GameObject spoopyText;
    public Vector3 position;
    public int floor;
    public float baldiPriority, currentPriority;
    public float angerMultiplier = 1f, tempAngerMultiplier = 1f, speed, baldiAnger, baldiTempAnger, baldiWait, timeToMove, antiHearingTime, FlattenDuration;
    public bool antiHearing, IsAnimRulerBroken, IsFlatten, stopTimer, rumble, Partygoer, wantsElevate, usingElevate;

    public void Hear(Vector3 soundLocation, float priority) { }
    public void GetAngry(float value, bool sendEvent = true) { }
    public void GetTempAngry(float value, bool sendEvent = true) { }
    public void BreakRuler(float time) { }
    public void SpoopyJumpscare() { }
    public void ActivateAntiHearing(float t) { }
    public void SetTarget(Vector3 target) { }
    public void Wander() { }
    public void ResetTime() { }
    public NavMeshAgent getAgent() { return agent; }
}
