/*
 * Switches a locker front between closed and open. Interacting while the reticle ray hits its
 * trigger within 10 units calls OpenDoor, which swaps the material, drops the invisible barrier
 * and starts a 3-second timer after which Update closes it. Each interaction also resets the
 * player's locker guilt. It alerts baldi at priority 1 unless Silence has granted silent opens,
 * which also mute the open sound. A cursor object exists only while the reticle rests on the
 * trigger in range.
 */
using System;
using UnityEngine;

namespace PitStop
{
    public class OpenLockerScript : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer lockerFront;
        [SerializeField]
        private Material closed;
        [SerializeField]
        private Material open;
        public GameObject clickCursor;
        public GameObject click;
        [SerializeField]
        private Transform player;
        [SerializeField]
        private BaldiScript baldi;
        [SerializeField]
        private PlayerScript playerScript;
        [SerializeField]
        private BoxCollider invisibleBarrier;
        [SerializeField]
        private BoxCollider trigger;
        private void Update()
        {
            RaycastHit raycastHit;
            if (this.openTime > 0f)
            {
                this.openTime -= 1f * Time.deltaTime;
            }
            // The non-short-circuit & makes no difference here, since both sides are plain bools.
            if (this.openTime <= 0f & this.bDoorOpen)
            {
                this.bDoorOpen = false;
                this.invisibleBarrier.enabled = true;
                this.lockerFront.sharedMaterial = this.closed;
            }
            // Interaction is ignored while timeScale is 0. A missed ray leaves raycastHit without
            // a collider, so the trigger comparison fails.
            if (InteractScript.Intracting && Time.timeScale != 0f && Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out raycastHit) & raycastHit.collider == this.trigger && Vector3.Distance(this.player.position, this.transform.position) < 10f)
            {
                // Each interaction uses up one silent open, so Silence buys four quiet ones. baldi
                // is alerted only when its script is active.
                if (this.silentOpens <= 0 && this.baldi.isActiveAndEnabled)
                {
                    this.baldi.Hear(this.transform.position, 1f);
                }
                this.OpenDoor();
                if (this.silentOpens > 0)
                    this.silentOpens -= 1;

                playerScript.ResetGuilt("lockers", 1f);
            }
            if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit raycastHit2) & raycastHit2.collider == this.trigger && Vector3.Distance(this.player.position, this.transform.position) < 10f)
            {
                if (this.click == null)
                {
                    this.click = (GameObject)UnityEngine.Object.Instantiate(this.clickCursor);
                    return;
                }
            }
            else if (this.click != null)
            {
                UnityEngine.Object.Destroy(this.click);
            }
        }

        public void Silence()
        {
            // Grants four opens that neither alert baldi nor play the open sound.
            this.silentOpens = 4;
        }

        private int silentOpens;
        /// <summary>
        /// Reopening an open locker plays no sound but restarts the 3-second timer.
        /// </summary>
        public void OpenDoor()
        {
            if (silentOpens <= 0 && !this.bDoorOpen)
            {
                this.myAudio.PlayOneShot(this.doorOpen, 1f);
            }
            this.bDoorOpen = true;
            this.invisibleBarrier.enabled = false;
            this.lockerFront.sharedMaterial = this.open;
            this.openTime = 3f;
        }

        [SerializeField]
        private AudioClip doorOpen;

        [SerializeField]
        private AudioSource myAudio;

        public bool bDoorOpen;

        public float openTime;
    }
}
