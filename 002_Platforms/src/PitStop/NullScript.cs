/*
 * Drives the NULL enemy as an NPC through two modes chosen by HasBossStarted. In the chase mode,
 * Move, Hear and Wander steer it by sound and line of sight, and timed voice lines queue through
 * an AudioQueueScript. GetToExit and ReachedExit switch it to running toward a point, strip the
 * player's items and play a captioned monologue. A thrown projectile entering its trigger calls
 * Hit, which flickers the material and adds speed once the hit clip ends. Touching the player
 * while NullManager.Instance.KillAllowance is set starts a game-over sequence that distorts nearby
 * meshes or widens the camera view, then collapses the far clip plane.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using static UnityEngine.GraphicsBuffer;

namespace PitStop
{
    public class NullScript : NPC
    {
        public Transform player;
        public bool targetPlayer = true;

        public AudioClip GameOver;
        public AudioSource audioDevice;
        public bool IsHit;
        public float coolDown;
        public Sprite norm;
        public Sprite hit;
        public SpriteRenderer sr;
        public GameControllerScript gc;
        public float baseTime;
        public float speed;
        public float timeToMove;

        [Header("NULL")]
        public AudioClip Null_Hit;
        public AudioClip Null_Regret;
        public AudioClip Null_Start;
        public AudioClip Null_Loop;
        public AudioClip Null_CheatingHaha;

        public AudioClip[] Null_Phrases;

        public Material shader;

        public bool IsMonologuing;
        float GameTimer;

        AudioQueueScript Audio;

        /// <summary>
        /// When set, Start forces speed to 150.
        /// </summary>
        public bool PreV3_0_3Changes;

        /// <summary>
        /// Seconds left in the wait that HadHit runs after a hit. A value above zero tells a new
        /// hit that a wait is already running.
        /// </summary>
        float HasHitTime;
        bool IsHearing;
        /// <summary>
        /// Seconds since the raycast in FixedUpdate last reached the player. GenericPhrase uses it
        /// to gate its phrases.
        /// </summary>
        float TimeSinceLastLook;
        /// <summary>
        /// Being static, the count grows on every Start of any NullScript and is shared across all
        /// instances.
        /// </summary>
        public static int Attempts;


        /// <summary>
        /// Restores the white tint and 0.5 cutoff that AHHH randomizes, so each run starts from the
        /// plain look.
        /// </summary>
        void Start()
        {
            TargetPlayer();
            FrameDependentSpeed = true;

            shader.SetColor("_Color", Color.white);
            shader.SetFloat("_Cutoff", 0.5f);

            Attempts += 1;

            Audio = gameObject.AddComponent<AudioQueueScript>();

            if (PreV3_0_3Changes == true) // pre V3.0.3 changes...
            {
                this.speed = 150f;
            }
        }

        /// <summary>
        /// Silences the main source and removes the AudioQueueScript created in Start.
        /// </summary>
        public void OnLastExit()
        {
            audioDevice.Stop();
            Destroy(Audio);
        }

        /// <summary>
        /// Enters the scripted pre-boss stage. It stops movement and sets NullRunFrom to 4, so
        /// PlaySoundCheck drops phrases, then pauses random events and plays the intro with
        /// captions. It also pins the player at speed 15 with no stamina, empties all six item
        /// slots, hides pickups, raises the projectile cap and disables saving.
        /// </summary>
        public void ReachedExit()
        {
                this.forcedToStop = true;
                this.IsMonologuing = true;
                FrameDependentSpeed = false;
                this.NullRunFrom = 4;
                FindObjectOfType<RandomEvent>().StopEventNOW();
                FindObjectOfType<RandomEvent>().PauseRandomEvents();
                NullManager.Instance.Music.gameObject.SetActive(true);
                this.audioDevice.PlayOneShotWC(this.Null_Start);
                this.ScheduleCaptions();
                this.gc.player.walkSpeed = 15f;
                this.gc.player.runSpeed = 15f;
                this.gc.player.staminaRate = 0f;
                this.gc.player.stamina = -5f;
                this.gc.LoseItem(0);
                this.gc.LoseItem(1);
                this.gc.LoseItem(2);
                this.gc.LoseItem(3);
                this.gc.LoseItem(4);
                this.gc.LoseItem(5);
                foreach (PickupScript pickupScript in UnityEngine.Object.FindObjectsOfType<PickupScript>())
                {
                    pickupScript.gameObject.SetActive(false);
                }
                NullManager.Instance.ProjectileSpawnr.maxObjects = 99;
                GameManager.gameObject.AddComponent<DisableSaveSystem>();
                if (InputManager.usingTouch && GameObject.Find("SaveButton"))
                    GameObject.Find("SaveButton").SetActive(false);
        }

        /// <summary>
        /// Each caption takes a key, a duration and a start offset. Each offset is the previous
        /// offset plus its duration, to within a few hundredths (e.g. 2.8 + 3.2 = 6.0), so the 25
        /// lines run back to back for about 85 s. Nothing is scheduled when the caption manager is
        /// missing or disabled.
        /// </summary>
        private void ScheduleCaptions()
        {                                         
            if (this.gc.CM && this.gc.CM.isActiveAndEnabled)
            {
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_1", 2.8f, 0.0f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_2", 3.2f, 2.8f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_3", 3.0f, 6.0f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_4", 5.34f, 9f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_5", 4.16f, 14.34f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_6", 2.4f, 18.5f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_7", 4.1f, 20.9f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_8", 4.2f, 25f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_9", 4.78f, 29.2f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_10", 3.82f, 33.98f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_11", 1.64f, 37.8f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_12", 4.0f, 39.44f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_13", 2.04f, 43.44f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_14", 2.49f, 45.48f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_15", 1.41f, 47.97f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_16", 1.22f, 49.4f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_17", 3.72f, 50.6f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_18", 3.56f, 54.3f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_19", 4.8f, 57.88f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_20", 1.84f, 62.68f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_21", 2.08f, 64.52f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_22", 6.96f, 66.6f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_23", 4.16f, 73.56f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_24", 3.48f, 77.72f);
                this.gc.CM.CreateCustomCaption(audioDevice, "Null_PreBoss_Intro_25", 4.3f, 81.2f);
            }
        }

        protected override void Update()
        {
            base.Update();
            // With targetPlayer on, TargetPlayer resets coolDown to 1, so the chase target
            // refreshes about once a second. With it off, NULLRunTo is reapplied every frame once
            // the cooldown has run out.
            if (this.HasBossStarted)
            {
                if (this.coolDown > 0f)
                    this.coolDown -= 1f * Time.deltaTime;
                else if (this.targetPlayer)
                    this.TargetPlayer();
                else
                    this.ClearTargetsAndSetTarget(this.NULLRunTo);
                // After the intro clip finishes, the source switches to looping Null_Loop. The
                // loop flag stops this from restarting every frame, and Hit clears it.
                if (this.IsMonologuing && !this.audioDevice.loop && !this.audioDevice.isPlaying)
                {
                    this.audioDevice.clip = this.Null_Loop;
                    this.audioDevice.loop = true;
                    this.audioDevice.Play();
                }
                // Before the fight proper, and while not stopped, speed is 30 for the first 3 s of
                // this stage and 150 after that. TempDuration is not reset here, so that switch
                // happens once.
                if (!NullManager.Instance.BossFight && !this.forcedToStop)
                {
                    this.TempDuration += Time.deltaTime;
                    if (this.TempDuration >= 3f)
                        this.TempSpeed = 150f;
                    else
                        this.TempSpeed = 30f;

                    Speed = TempSpeed;
                }
            }
            else
            {
                // NullRunFrom 1 keeps the destination pinned to NULLRunTo even before the boss
                // stage, the same override Wander applies.
                if (NullRunFrom == 1)
                    ClearTargetsAndSetTarget(NULLRunTo);

                if (this.coolDown > 0f)
                    this.coolDown -= 1f * Time.deltaTime;
                // Temporary anger drains by 0.02 per second and shortens the wait that Move sets
                // between movement pulses.
                if (this.baldiTempAnger > 0f)
                    this.baldiTempAnger -= 0.02f * Time.deltaTime;
                else
                    this.baldiTempAnger = 0f;
                if (this.antiHearingTime > 0f)
                    this.antiHearingTime -= Time.deltaTime;
                else
                    this.antiHearing = false;
                // Movement comes in pulses: when timeToMove runs out, Move grants 10 physics
                // frames of speed and sets the next wait.
                if (this.timeToMove > 0f)
                    this.timeToMove -= 1f * Time.deltaTime;
                else
                    this.Move();
                // Every 10 s a generic phrase is tried. The nothing phrase can also play if the
                // player has no items and no stamina, is within 25 units, and anger has reached
                // 1.2.
                if (this.TimeToSpeak > 0f)
                    this.TimeToSpeak -= Time.deltaTime;
                else
                {
                    this.TimeToSpeak = 10f;
                    if (UnityEngine.Random.Range(0f, 1f) <= 1f)
                        this.GenericPhrase();

                    if (DoesntHaveAnyItem() && this.gc.player.stamina <= 0f && Vector3.Distance(this.transform.position, player.position) <= 25f && this.baldiAnger >= 1.2f)
                        this.NothingPhrase();
                }
                // GameTimer counts only before the boss stage, and the phrase gates in
                // GenericPhrase read it.
                this.GameTimer += Time.deltaTime;
            }
        }

        /// <summary>
        /// Cuts the monologue and captions, blocks killing, freezes movement, and starts two
        /// coroutines that each last the hit clip's length. AHHH flickers the material, while
        /// HadHit waits and then unfreezes.
        /// </summary>
        public void Hit()
        {
            this.audioDevice.Stop();
            this.audioDevice.clip = null;
            this.audioDevice.loop = false;
            this.IsMonologuing =  false;
            if (gc.CM != null)
            {
                gc.CM.DestroyAllCaptions(false);
            }
            NullManager.Instance.KillAllowance = false;
            IsHit = true;
            forcedToStop = true;
            audioDevice.PlayOneShotWC(Null_Hit);
            NullManager.Instance.NullHit();
            NullManager.Instance.Music.Drums(Null_Hit.length);
            StartCoroutine(AHHH());
            StartCoroutine(HadHit());
        }
        IEnumerator HadHit()
        {
            // When health equals 9, HadHit restores nothing, so KillAllowance and forcedToStop
            // stay as Hit left them.
            if (NullManager.Instance.health == 9) 
                yield break;

            // Health 3 shows as "3/10 Hits", or just "3/10" when HudVersion is "2".
            gc.exitCount.text = NullManager.Instance.health.ToString() + "/10" + (gc.HudVersion == "2" ? "" : " Hits");
            // A hit during an earlier wait restarts that wait's countdown and adds 5 speed at
            // once. The coroutine already running then does the single unfreeze, so two quick hits
            // give +10 in total.
            if (HasHitTime > 0f)
            {
                HasHitTime = Null_Hit.length;
                Speed += 5f;
                yield break;
            }

                HasHitTime = Null_Hit.length;
                // The countdown uses unscaled time, so it keeps running while timeScale is 0.
                while (HasHitTime > 0f)
                {
                    HasHitTime -= Time.unscaledDeltaTime;
                    yield return null;
                }
                shader.SetColor("_Color", Color.white);
                shader.SetFloat("_Cutoff", 0.5f);
                Speed += 5f;
                NullManager.Instance.KillAllowance = true;
                this.forcedToStop = false;
            yield break;
        }

        /// <summary>
        /// NextTint is set back to 0 after each change, so a new random colour and cutoff apply on
        /// every frame of the clip. The return to white comes from HadHit.
        /// </summary>
        IEnumerator AHHH()
        {
            float Duration = Null_Hit.length;
            float NextTint = 0f;
            while (Duration > 0f)
            {
                Duration -= Time.unscaledDeltaTime;
                if (NextTint > 0f)
                {
                    NextTint -= Time.unscaledDeltaTime;
                }
                else
                {
                    shader.SetColor("_Color", UnityEngine.Random.ColorHSV());
                    shader.SetFloat("_Cutoff", UnityEngine.Random.Range(0f, 1f));
                    NextTint = 0f;
                }
                yield return null;                
            }
            yield break;
        }

        /// <summary>
        /// The point the enemy runs to when NullRunFrom is 1 or targetPlayer is off. GetToExit
        /// overwrites it.
        /// </summary>
        public Vector3 NULLRunTo = new Vector3(10f, 0f, 170f);
        /// <summary>
        /// Starts the boss stage. NullRunFrom 2 stops PlaySoundCheck from queuing phrases, and
        /// speed stays 0 until the boss branch of Update sets TempSpeed.
        /// </summary>
        public void GetToExit(Vector3 Position)
        {
            NullRunFrom = 2;
            NULLRunTo = Position;
            HasBossStarted = true;
            Speed = 0f;
        }

        /// <summary>
        /// For t seconds Hear ignores sounds until Update clears the flag, and the enemy wanders at
        /// once. The lost indicator is skipped because antiHearing is already true.
        /// </summary>
        public void ActivateAntiHearing(float t)
        {
            BaldiInidcator.TriggerConfused();
            antiHearing = true;
            antiHearingTime = t;
            Wander();
        }
        float TimeToSpeak = 10f;
        /// <summary>
        /// Index 0 is the door phrase, 1 the nothing phrase and 2 to 6 the generic phrases, and
        /// each plays at most once per instance. GenericPhrase indexes this array by Null_Phrases,
        /// so Null_Phrases may hold at most seven clips.
        /// </summary>
        bool[] HasAudioPlayed = new bool[7];

        public float angerMultiplier = 1f;

        void Move()
        {
            // The enemy wanders if it sits exactly where the last pulse left it, or within 2 units
            // of that spot and of the agent's destination. It does so only once coolDown has
            // dropped below zero.
            if ((transform.position == previous || Vector3.Distance(transform.position, this.previous) <= 2f && Vector3.Distance(transform.position, MyAgent.destination) <= 2f) && this.coolDown < 0f)
                this.Wander();

            moveFrames = 10f;
            // The next pulse waits baldiWait minus the temporary anger, e.g. 1.5 − 0.3 gives 1.2
            // s.
            timeToMove = baldiWait - baldiTempAnger;
            previous = transform.position;

            if (gc.baldiScrpt.rumble)
            {
                if (!MultiplayerManager.isActive || !MultiplayerManager.instance.isBaldi)
                {
                    float distance = Vector3.Distance(transform.position, player.position);
                    if (distance < 50)
                    {
                        // Rumble falls linearly from 1 next to the player to 0 at 50 units, giving
                        // 0.6 at 20 units. It is sent only on Windows with a gamepad connected,
                        // and not when MultiplayerManager.instance.isBaldi is true during
                        // multiplayer.
                        float rumble = 1 - distance / 50;
                        if (rumble > 5f)
                            rumble = 4.5f;
                        if (Platforms.CurrentDevice.currentPlatform == Platforms.PFPlatform.Windows && Platforms.GamePadController.isAnyGamepadConnected)
                            Platforms.CurrentDevice.VibrateController(rumble, rumble, 0.2f * Time.timeScale);
                    }
                }
            }

        }

        public void Wander()
        {
            // NullRunFrom 1 replaces wandering with a run to NULLRunTo.
            if (NullRunFrom == 1)
            {
                ClearTargetsAndSetTarget(NULLRunTo);
                return;
            }

            WanderAround(WanderType.All);
            // Resetting currentPriority to 0 lets Hear accept the next sound of any priority.
            // Following a sound before this gives a 1% chance of the door phrase.
            coolDown = 1f;
            if (this.IsHearing)
                this.DoorPhrase(0.01f);
            wandering = true;
            IsHearing = false;
            currentPriority = 0f;
            if (!antiHearing && antiHearingTime <= 0f)
                BaldiInidcator.TriggerLost();
        }

        bool DoesntHaveAnyItem()
        {
            return gc.item[0] == 0 && gc.item[1] == 0 && gc.item[2] == 0 && gc.item[3] == 0 && gc.item[4] == 0 && gc.item[5] == 0;
        }

        /// <summary>
        /// Plays phrase 0 at most once, only while the main source is silent, with the given
        /// chance: 0.01 from Wander and 0.04 at a window collider.
        /// </summary>
        void DoorPhrase(float Chance)
        {
            if (!HasAudioPlayed[0] && !audioDevice.isPlaying && UnityEngine.Random.Range(0f, 1f) <= Chance)
            {
                HasAudioPlayed[0] = true;
                PlaySoundCheck(Null_Phrases[0]);
            }
        }

        /// <summary>
        /// Picks a random unplayed index from 2 upward and plays it only if that phrase's gate
        /// passes. A failed gate leaves the phrase unplayed for a later try.
        /// </summary>
        void GenericPhrase()
        {
            bool allPlayed = true;

            for (int i = 2; i < Null_Phrases.Length; i++)
            {
                if (!HasAudioPlayed[i])
                    allPlayed = false;
            }

            // Returning once every phrase has played keeps the retry loop below from spinning
            // forever.
            if (allPlayed)
                return;

            int phraseIndex = UnityEngine.Random.Range(2, Null_Phrases.Length);

            while (HasAudioPlayed[phraseIndex])
                phraseIndex = UnityEngine.Random.Range(2, Null_Phrases.Length);

            switch (phraseIndex)
            {
                case 2:
                    // Phrases 2 and 4 need the player out of sight at the last physics step, after
                    // 240 s and 60 s of chase respectively. Phrase 3 needs five Starts, and
                    // phrases 5 and 6 need 300 s plus a full minute without sight.
                    if (TimeSinceLastLook > 0f && GameTimer >= 240f)
                    {
                        HasAudioPlayed[phraseIndex] = true;
                        PlaySoundCheck(Null_Phrases[phraseIndex]);
                    }
                    return;
                case 3:
                    if (Attempts >= 5 && GameTimer >= 60f)
                    {
                        HasAudioPlayed[phraseIndex] = true;
                        PlaySoundCheck(Null_Phrases[phraseIndex]);
                    }
                    return;
                case 4:
                    if (TimeSinceLastLook > 0f && GameTimer >= 60f)
                    {
                        HasAudioPlayed[phraseIndex] = true;
                        PlaySoundCheck(Null_Phrases[phraseIndex]);
                    }
                    return;
                case 5:
                    if (GameTimer >= 300f && TimeSinceLastLook >= 60f)
                    {
                        HasAudioPlayed[phraseIndex] = true;
                        PlaySoundCheck(Null_Phrases[phraseIndex]);
                    }
                    return;
                case 6:
                    if (GameTimer >= 300f && TimeSinceLastLook >= 60f)
                    {
                        HasAudioPlayed[phraseIndex] = true;
                        PlaySoundCheck(Null_Phrases[phraseIndex]);
                    }
                    return;
            }
        }

        /// <summary>
        /// Plays phrase 1 at most once, with a 20% chance, and only while the main source is
        /// silent.
        /// </summary>
        void NothingPhrase()
        {
            if (!HasAudioPlayed[1] && !audioDevice.isPlaying && UnityEngine.Random.Range(0f, 1f) <= 0.2f)
            {
                HasAudioPlayed[1] = true;
                PlaySoundCheck(Null_Phrases[1]);
            }
        }

        void PlaySoundCheck(AudioClip clip)
        {
            // Any positive NullRunFrom suppresses phrases, so voice lines queue only during the
            // plain chase.
            if (NullRunFrom > 0)
                return;
            Audio.Queue(clip);
        }

        /// <summary>
        /// Ignored while disabled or during the boss fight. A sound takes over only if anti-hearing
        /// is off and its priority is at least the current one; otherwise the confused indicator
        /// shows.
        /// </summary>
        public void Hear(Vector3 soundLocation, float priority)
        {
            if (!base.isActiveAndEnabled)
                return;

            if (NullManager.Instance.BossFight)
                return;

            if (!this.antiHearing && priority >= this.currentPriority)
            {
                BaldiInidcator.TriggerHear();
                this.wandering = false;
                IsHearing = true;
                this.ClearTargetsAndSetTarget(soundLocation);
                this.currentPriority = priority;
                return;
            }
             BaldiInidcator.TriggerConfused();
        }

        public float antiHearingTime;

        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            Vector3 toPlayer = player.position - this.transform.position;
            RaycastHit raycastHit;
            // The line-of-sight ray uses layer mask 3 (layers 0 and 1) and ignores triggers.
            // Seeing the player resets TimeSinceLastLook and retargets.
            if (this.targetPlayer && !this.gc.player.isInvisible && Physics.Raycast(transform.position, toPlayer, out raycastHit, float.PositiveInfinity, 3, QueryTriggerInteraction.Ignore) && raycastHit.transform.tag == "Player")
            {
                this.TimeSinceLastLook = 0f;
                this.TargetPlayer();
            }
            else
            {
                this.TimeSinceLastLook += Time.deltaTime;
            }
            // Outside the boss stage, speed comes only from the 10-frame pulses Move grants: full
            // speed, or 60% inside a Flood trigger (150 becomes 90), then 0 until the next pulse.
            if (!this.HasBossStarted)
            {
                if (this.moveFrames > 0f)
                {
                    this.moveFrames -= 1f;
                    if (!this.inFlood)
                    {
                        this.Speed = this.speed;
                        return;
                    }
                    this.Speed = this.speed * 0.6f;
                    return;
                }
                else
                {
                    this.Speed = 0f;
                }
            }
        }

        bool inFlood;

        public float baldiAnger;
        public float baldiTempAnger;


        /// <summary>
        /// Value is raised by 10–50% on frames of 0.02 s or longer. Anger is floored at 0.5, and
        /// wait = 3 − 3·anger/(anger + 2/baldiSpeedScale). For example, anger 1 with speed scale 1
        /// gives 3 − 1 = 2 s, and the wait shrinks toward 0 as anger grows.
        /// </summary>
        public void GetAngry(float value)
        {
            if (Time.unscaledDeltaTime >= 0.02f)
                value *= UnityEngine.Random.Range(1.1f, 1.5f);
            this.baldiAnger += value * this.angerMultiplier;
            if (this.baldiAnger < 0.5f)
            {
                this.baldiAnger = 0.5f;
            }
            this.baldiWait = -3f * this.baldiAnger / (this.baldiAnger + 2f / this.baldiSpeedScale) + 3f;
        }

        public float baldiWait;
        public float baldiSpeedScale;

        private float moveFrames;

        /// <summary>
        /// Setting coolDown to 1 also delays the wander check in Move until the cooldown drops
        /// below zero.
        /// </summary>
        void TargetPlayer()
        {
            SetTarget(player.position);
            coolDown = 1f;
        }



        void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Projectile" && other.GetComponent<ProjectileScript>().Thrown)
            {
                // The projectile is removed from the spawner's list and count before it is
                // destroyed, so the spawner can replace it.
                NullManager.Instance.ProjectileSpawnr.Projectiles.Remove(other.gameObject);
                NullManager.Instance.ProjectileSpawnr.objects--;
                Destroy(other.gameObject);
                this.Hit();
            }
            if (other.name == "Window Collider")
            {
                this.DoorPhrase(0.04f);
            }
            // IsKilling keeps repeated trigger contacts from starting the kill sequence twice. The
            // camera is set to look at this enemy during the game over.
            if (other.tag == "Player" && NullManager.Instance.KillAllowance && targetPlayer && !IsKilling)
            {
                IsKilling = true;
                Destroy(NullManager.Instance.Music.gameObject);
                this.gc.SetBuzzClip(null);
                this.gc.SetGameOverDelay(9.61f);
                this.gc.player.gameOver = true;
                this.gc.cameraScript.NoFade = true;
                this.gc.cameraScript.gameOverCharacterTarget = this.transform;
                this.gc.audioDevice.PlayOneShot(this.GameOver);
                StartCoroutine(KillSequence());
            }
        }

        /// <summary>
        /// Flood state is tracked by the trigger's object name and read by FixedUpdate to slow
        /// movement.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            if (other.transform.name == "Flood")
            {
                this.inFlood = true;
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (other.transform.name == "Flood")
            {
                this.inFlood = false;
            }
        }


        public bool antiHearing = false;

        public float currentPriority;

        public bool wandering;

        public bool HasBossStarted = false;

        public BaldiInidcatorScript BaldiInidcator;

        Vector3 previous;

        public int NullRunFrom;

        float TempSpeed;
        float TempDuration;

        #region KillSequence

        bool IsKilling;

        MeshRenderer[] Renderers;

        /// <summary>
        /// After 0.1 s of real time, the Optimize setting picks either the camera-widening effect
        /// or vertex jitter on the renderers found at that moment. ClassicFade starts 8 s later.
        /// All waits use unscaled time.
        /// </summary>
        IEnumerator KillSequence()
        {
            yield return new WaitForSecondsRealtime(0.1f);

            if (Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault))
            {
                StartCoroutine(WallRenderers_Optimized());
            }
            else
            {
                Renderers = FindObjectsOfType<MeshRenderer>();
                StartCoroutine(WallRenderers(0.1f));
            }

            float DelayB = 8f;
            while (DelayB > 0)
            {
                DelayB -= Time.unscaledDeltaTime;
                yield return null;
            }

            StartCoroutine(ClassicFade());

            yield break;
        }

        /// <summary>
        /// Against a black background, the far clip plane shrinks from 400 to 0 over one second, so
        /// the scene disappears from far to near.
        /// </summary>
        IEnumerator ClassicFade()
        {
            Camera mainCamera = Camera.main;
            mainCamera.backgroundColor = Color.black;
            mainCamera.clearFlags = CameraClearFlags.SolidColor;
            mainCamera.nearClipPlane = 0.01f;

            float DelayB = 1f;

            while (DelayB > 0)
            {
                DelayB -= Time.unscaledDeltaTime;
                mainCamera.farClipPlane = DelayB * 400f;
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Over 15 s, Rate grows by speed per second up to a cap of 10, and Intensity grows by
        /// 0.25·Rate·speed per second. With speed 0.1, Rate reaches only 2.5 and Intensity about
        /// 0.66 by the end.
        /// </summary>
        IEnumerator WallRenderers(float speed)
        {
            float Intensity = 0f;
            float Rate = 1f;

            float Duration = 0;
            while (Duration < 15f)
            {
                Duration += Time.unscaledDeltaTime;
                Intensity += Time.unscaledDeltaTime * 0.25f * Rate * speed;

                if (Rate < 10f)
                    Rate += Time.unscaledDeltaTime * speed;

                if (Rate > 10f)
                    Rate = 10f;

                BendMeshRenderers(Intensity);
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// The widening accelerates by 2.5 per second squared. Starting from 60, it takes about 33
        /// s of unscaled time to reach 1500.
        /// </summary>
        IEnumerator WallRenderers_Optimized()
        {
            float Speed = 1f;
            Camera Cam = Camera.main;

            float CurrentFieldOfView = Cam.fieldOfView;

            while (CurrentFieldOfView < 1500)
            {
                Speed += Time.unscaledDeltaTime * 2.5f;
                CurrentFieldOfView += Time.unscaledDeltaTime * Speed;

                Cam.fieldOfView = CurrentFieldOfView;
                yield return null;
            }
            yield break;
        }

        /// <summary>
        /// Skips renderers named Black, those farther than 80 units from the player and
        /// non-readable meshes. Each call offsets every second vertex by up to ±intensity on each
        /// axis, and the offsets pile up from frame to frame.
        /// </summary>
        void BendMeshRenderers(float intensity)
        {
            foreach (MeshRenderer Renderer in Renderers)
            {
                if (Renderer.name == "Black")
                    continue;

                if (Renderer.GetComponent<MeshFilter>())
                {
                    if (Vector3.Distance(gc.playerTransform.position, Renderer.transform.position) <= 80f)
                    {

                        Mesh mesh = Renderer.GetComponent<MeshFilter>().mesh;
                        if (mesh.isReadable)
                        {
                            Vector3[] Vertices = mesh.vertices;
                            for (int j = 0; j < Vertices.Length; j += 2)
                            {

                                Vertices[j] += new Vector3(UnityEngine.Random.Range(-1f, 1f) * intensity, UnityEngine.Random.Range(-1f, 1f) * intensity, UnityEngine.Random.Range(-1f, 1f) * intensity);
                            }
                            mesh.vertices = Vertices;
                        }
                    }
                }
            }
        }

        #endregion KillSequence
    }
}
