/*
 * Smooths an AI body toward the poses given through UpdatePos and keeps its walk animation on
 * while Moving calls keep arriving. Each Moving call refills a 0.1 s timer that holds the
 * animator's "w" bool true. The parent transform moves, or this one if it has no parent.
 */
using Unity.VisualScripting;
using UnityEngine;

public class AnimationOnWalk : MonoBehaviour
{
    // The system to make the AI's walking look great and realistic
    Vector3 lastPosition; // Position of AI last frame    // CURRENTLY USELESS

    public Animator anim; // AI's animator
    public int CurrentItemSlot; // Slot that player is holding
    bool CurrentBoolean; // Current boolean for AI
    float AnimTime = 0.1f; // To make sure AI does not stop animating when the AI is still walking (Becomes more than 0 when AI is still walking and it counts down)
    Transform t; // Transform where pos of AI starts

    // AI's next position
    Vector3 NextPosition;
    Quaternion NextRotation = Quaternion.identity;
    public float YAddition;

    // Called before any Start method
    private void Awake()
    {
        if (transform.parent != null) t = transform.parent; else t = transform;
        NextPosition = t.position;
        NextRotation = t.rotation;
    }

    private void Update()
    {
        // Unscaled time keeps the timer and the smoothing running while Time.timeScale is 0. The
        // walk stays on for 0.1 s after the last Moving call, so short gaps between updates do not
        // flicker the animation.
        if (AnimTime > 0)
        {
            AnimTime -= Time.unscaledDeltaTime;
            SetBool(true);
        } else
        {
            AnimTime = 0;
            SetBool(false);
        }

        if (t.position != NextPosition)
        {
            // A factor of 20 × deltaTime closes a share of the remaining gap each frame, about a
            // third at 60 fps. Lerp clamps the factor at 1, so below 20 fps the body snaps to the
            // target.
            t.position = Vector3.Lerp(t.position, NextPosition, 20 * Time.unscaledDeltaTime);
        }

        if (t.rotation != NextRotation)
        {
            t.rotation = Quaternion.Lerp(t.rotation, NextRotation, 20 * Time.unscaledDeltaTime);
        }
    }

    public void UpdatePos(Vector3 pos, Quaternion rot)
    {
        if (YAddition != 0) {
            pos.y += YAddition;
        }
        NextPosition = pos;
        NextRotation = rot;
    }

    public void Moving()
    {
        AnimTime = 0.1f;
    }

    void SetBool(bool TheBoolean)
    {
        // The bool is sent to the animator only when it changes.
        if (TheBoolean == CurrentBoolean) return;
        CurrentBoolean = TheBoolean;
        anim.SetBool("w", CurrentBoolean);
    }
}
