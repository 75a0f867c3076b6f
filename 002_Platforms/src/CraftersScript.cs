/*
 * Arts and crafters stays calm until the player looks at him when all but one notebook are collected (or in the
 * camp): a second of being seen (anger) makes him angry, and he rushes at the player. His touch carries the player
 * and the teacher back to the start hall, makes him happy and puts him out of the game (disabled); in the finale
 * he vanishes. Trigger zones send him to spots (GiveLocation), running when he flees.
 */
using System;
using Multiplayer;
using UnityEngine;

public class CraftersScript : NPC
{
    public bool disabled, angry, gettingAngry, happy;
    public float anger, walkSpeed = 20f, runSpeed = 60f;
    public Vector3 playerSpot = new Vector3(5f, 4f, 80f), baldiSpot = new Vector3(5f, 1.64f, 125f);
    public SpriteRenderer sprite;
    public Sprite angrySprite;
    public AudioClip aud_Angry;
    Sprite normalSprite;

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        Transform p = GameManager.playerTransform;
        if (angry)
        {
            SetTarget(p.position);
            return;
        }
        gettingAngry = !happy && !disabled && sprite.isVisible && (GameManager.notebooks >= GameManager.maxNotebooks - 1 || GameManager.scene == "CampScene") && IsInSameFloor() && !GameManager.player.isInvisible
            && Physics.Raycast(transform.position, p.position - transform.position, out RaycastHit hit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && hit.transform.tag == "Player";
        if (gettingAngry && (anger += Time.deltaTime) >= 1f) BecomeInstantAngry();
    }

    public void BecomeInstantAngry()
    {
        MP_Angry();
        if (MultiplayerManager.isActive) ClientSend.SendActionToOtherPlayer("crafters.summon");
    }

    public void MP_Angry()
    {
        if (!angry) normalSprite = sprite.sprite;
        angry = true;
        happy = gettingAngry = false;
        Speed = runSpeed;
        sprite.sprite = angrySprite;
        GetComponent<AudioSource>().PlayOneShotWC(aud_Angry);
    }

    public void BecomeHappy_NoEvent()
    {
        if (angry) sprite.sprite = normalSprite;
        angry = gettingAngry = false;
        happy = true;
        anger = 0f;
        Speed = walkSpeed;
        ClearTargetsAndSetTarget(transform.position);
    }

    public void GiveLocation(Vector3 location, bool flee = false)
    {
        if (angry) return;
        Speed = flee ? runSpeed : walkSpeed;
        ClearTargetsAndSetTarget(location);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!angry || other.tag != "Player" || IsFlatten) return;
        GameManager.player.SetPosition(playerSpot);
        BecomeHappy_NoEvent();
        disabled = true;
        if (MultiplayerManager.isActive)
        {
            ClientSend.SendActionToOtherPlayer(FormattableString.Invariant($"teleport:{playerSpot.x},{playerSpot.y},{playerSpot.z}"));
            ClientSend.SendActionToOtherPlayer("crafters.happy");
        }
        if (GameManager.notebooks >= GameManager.maxNotebooks) gameObject.SetActive(false);
        BaldiScript baldi = GameManager.baldiScrpt;
        baldi.agent.Warp(baldiSpot);
        baldi.transform.LookAt(new Vector3(playerSpot.x, baldiSpot.y, playerSpot.z));
    }
}
