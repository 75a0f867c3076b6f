/*
 * Runs a first-person player: Update handles turning, stamina, guilt, health and the countdown
 * timers, while PlayerMove runs in Update with a CharacterController or in FixedUpdate with a
 * Rigidbody. Trigger callbacks set state flags such as sweeping, hugging, pushed, banana sliding
 * and jump rope. PlayerMove reads those flags in a fixed priority order to choose one velocity per
 * frame. Failsafe timers in Update clear the flags once the triggers stop refreshing them.
 * UpdateGravity snaps the player to fixed floor heights and turns long falls into damage. In
 * multiplayer the isBaldi side lerps toward the network pose in MP_Position and MP_Rotation, and
 * the other side sends its own pose through ClientSend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Multiplayer;
using Platforms;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Color = UnityEngine.Color;
using Random = UnityEngine.Random;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// Chooses the movement mode before any other method runs. With UseCharacterController the
	/// Rigidbody is destroyed and the capsule is disabled but kept for noclip; otherwise the
	/// CharacterController is destroyed. LastY starts the fall-damage baseline at the spawn height.
	/// </summary>
	private void Awake()
	{
		this.stamina = this.maxStamina;
		this.playerRotation = base.transform.rotation;
		if (this.UseCharacterController)
		{
			if (this.rb)
			{
				Object.DestroyImmediate(this.rb);
			}
			// OldCollider is only assigned in this branch, so NoclipEnable depends on
			// CharacterController mode having been chosen here.
			this.OldCollider = base.GetComponent<CapsuleCollider>();
			this.OldCollider.enabled = false;
			this.gc.playerColider = this.cc;
			if (this.gc.cheatingConsole)
			{
				this.gc.cheatingConsole.playerCollider = this.cc;
			}
		}
		if (!this.UseCharacterController && this.cc)
		{
			Object.DestroyImmediate(this.cc);
		}
		this.LastY = base.transform.position.y;
	}

	/// <summary>
	/// Swaps the active collider: noclip enables the capsule as a trigger and disables cc.
	/// currentCollider.isTrigger is how PlayerMove, UpdateGravity and the flood and wind checks
	/// detect noclip. In CharacterController mode a kinematic, fully frozen Rigidbody is added
	/// while noclip is on, so the trigger capsule still gets trigger messages without any physics
	/// motion. It is destroyed again when noclip turns off.
	/// </summary>
	public void NoclipEnable(bool Enable)
	{
		this.OldCollider.isTrigger = Enable;
		this.OldCollider.enabled = Enable;
		this.cc.enabled = !Enable;
		this.currentCollider = (Enable ? this.OldCollider : this.cc);
		if (!this.UseCharacterController)
		{
			return;
		}
		if (!Enable && this.rb)
		{
			Object.DestroyImmediate(this.rb);
			return;
		}
		if (Enable && !this.rb)
		{
			this.rb = base.gameObject.AddComponent<Rigidbody>();
			this.rb.useGravity = false;
			this.rb.constraints = RigidbodyConstraints.FreezeAll;
			this.rb.isKinematic = true;
		}
	}

	/// <summary>
	/// Caches the starting pose as the baseline for network change detection. Health is set up only
	/// in the school scene. A stored sensitivity of 0 is replaced with 0.5 and written back, so
	/// turning is never left disabled.
	/// </summary>
	private void Start()
	{
		this.lastPosition = base.transform.position;
		this.lastRotation = base.transform.rotation;
		this.input = PlatTools.GetPlatformPlayer();
		this.gc.scene = SceneManager.GetActiveScene().name;
		if (this.gc.scene == InputManager.IsSchoolScene())
		{
			this.healthBar.maxValue = this.maxHealth;
			this.health = this.maxHealth;
			this.healthBar.value = this.health;
		}
		this.useStamina = true;
		MobileInput.SetTriggerButton("Run", false);
		this.height = base.transform.position.y;
		// In CharacterController mode this finds nothing, because Awake already destroyed the
		// Rigidbody with DestroyImmediate.
		this.rb = base.GetComponent<Rigidbody>();
		this.mouseSensitivity = Settings.GetFloat("TurnSensitivity", 1f);
		if (this.mouseSensitivity == 0f)
		{
			this.mouseSensitivity = 0.5f;
			Settings.SetFloat("TurnSensitivity", 0.5f);
		}
	}

	private void Update()
	{
		// Baldi-side branch: with more than two players nothing below runs. Otherwise the
		// transform eases toward the network pose by 20 × unscaledDeltaTime of the gap each frame
		// (about a third at 60 fps), unaffected by timeScale. PlayerMove here only drives the
		// other player's model.
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
		{
			if (MultiplayerManager.instance.PlayerList.Length > 2)
			{
				return;
			}
			if (base.transform.position != this.MP_Position)
			{
				base.transform.position = Vector3.Lerp(base.transform.position, this.MP_Position, 20f * Time.unscaledDeltaTime);
			}
			if (base.transform.rotation != this.MP_Rotation)
			{
				base.transform.rotation = Quaternion.Lerp(base.transform.rotation, this.MP_Rotation, 20f * Time.unscaledDeltaTime);
			}
			if (this.UseCharacterController)
			{
				this.PlayerMove();
			}
			return;
		}
		if (this.UseCharacterController)
		{
			this.PlayerMove();
		}
		this.MouseMove();
		this.StaminaCheck();
		this.GuiltCheck();
		this.CheckHealth();
		// Re-read every frame so a sensitivity change in settings applies at once.
		this.mouseSensitivity = Settings.GetFloat("TurnSensitivity", 1f);
		if (this.MovingMagintude() > 0f && !this.gc.mouseLocked && !this.gc.gamePaused && !this.gc.learningActive)
		{
			this.gc.LockMouse();
		}
		// The jump rope breaks once the player is pushed farther than max(walkSpeed, 1) from where
		// it started. With walkSpeed 10 that means more than 10 units.
		if (this.jumpRope)
		{
			double distanceMoved = (double)(base.transform.position - this.frozenPosition).magnitude;
			if (distanceMoved > (double)Math.Max(this.walkSpeed, 1f))
			{
				this.DeactivateJumpRope(false);
			}
		}
		// OnTriggerStay resets this timer to 1 on every contact. One second without a sweep, hug
		// or soda contact clears all four forced-movement flags, even if OnTriggerExit never
		// fired.
		if (this.sweepingFailsave > 0f)
		{
			this.sweepingFailsave -= Time.deltaTime;
		}
		else
		{
			this.sweeping = false;
			this.hugging = false;
			this.hugging1 = false;
			this.pushed = false;
		}
		// IsNearbyABanana sets a 1.2 s window. After it expires, any slide still running is
		// unlinked from the peel.
		if (this.bananaFailsave > 0f)
		{
			this.bananaFailsave -= Time.deltaTime;
		}
		else if (this.SlidingOnBananaPeel)
		{
			if (this.BananaPeel != null)
			{
				this.BananaPeel.Unlink(base.transform);
				this.BananaPeel = null;
			}
			this.SlidingOnBananaPeel = false;
		}
		// Shows the remaining time rounded up: 2.3 s left displays as "3s".
		if (this.NoFacultyAlert > 0f)
		{
			this.NoFacultyAlert -= Time.deltaTime;
			this.FacultyNametagObject.SetActive(true);
			this.FacultyNametagDuration.text = Mathf.CeilToInt(this.NoFacultyAlert).ToString() + "s";
		}
		else if (this.FacultyNametagObject != null && this.FacultyNametagObject.activeSelf)
		{
			this.NoFacultyAlert = 0f;
			this.FacultyNametagObject.SetActive(false);
		}
		// The countdown can step slightly below zero. The next frame clamps it to exactly 0, and
		// from then on DeactivateBoots is called every frame. It only acts on the transition from
		// active.
		if (this.bigBootsTime < 0f)
		{
			this.bigBootsTime = 0f;
		}
		if (this.bigBootsTime > 0f)
		{
			this.bigBootsTime -= Time.deltaTime;
		}
		if (this.bigBootsTime == 0f)
		{
			this.DeactivateBoots();
		}
	}

	/// <summary>
	/// Only in the school scene: the bar is visible only below max health. Health regenerates 0.3
	/// per second while above zero, so going from 50 to 100 takes about 167 s. At 0 there is no
	/// regeneration.
	/// </summary>
	private void CheckHealth()
	{
		if (this.gc.scene == InputManager.IsSchoolScene())
		{
			this.healthBar.gameObject.SetActive(this.health < this.maxHealth);
			if (this.health > 0f)
			{
				this.healthBar.GetComponentInChildren<TMP_Text>(true).text = "Health " + Mathf.RoundToInt(this.health).ToString() + "%";
			}
			if (this.health > 0f && this.health < this.maxHealth)
			{
				this.health += Time.deltaTime * 0.3f;
			}
			this.healthBar.value = this.health;
		}
	}

	/// <summary>
	/// Speed used for stamina drain, guilt and mouse locking. During noclip the CharacterController
	/// is disabled, so the intended moveDirection is measured instead of cc.velocity.
	/// </summary>
	public float MovingMagintude()
	{
		if (this.UseCharacterController)
		{
			if (this.gc.noclipEnabled)
			{
				return this.moveDirection.magnitude;
			}
			return this.cc.velocity.magnitude;
		}
		else
		{
			return this.rb.velocity.magnitude;
		}
	}

	/// <summary>
	/// Tops up health without exceeding maxHealth. At full health only the HUD message is shown.
	/// </summary>
	public void Heal(float health)
	{
		if (this.health >= this.maxHealth)
		{
			GameObject.Find("Hud").GetComponent<HudScreenTextScript>().ShowHudText(3f, "You are already at max health.");
			return;
		}
		this.health = Mathf.Min(this.health + health, this.maxHealth);
	}

	/// <summary>
	/// Damage is ignored in multiplayer and once gc.exitsReached is 4 or more. Reaching 0 clamps
	/// health, labels the bar DEAD and starts the delayed game over; a non-lethal hit flashes the
	/// label instead.
	/// </summary>
	public void TakeDamage(float damage)
	{
		if (MultiplayerManager.isActive)
		{
			return;
		}
		if (this.gc.exitsReached >= 4)
		{
			return;
		}
		this.health -= damage;
		if (this.health <= 0f)
		{
			this.health = 0f;
			this.healthBar.GetComponentInChildren<TMP_Text>(true).text = "DEAD 0%";
			this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.red;
			base.StartCoroutine(this.DeathDelay());
			return;
		}
		base.StartCoroutine(this.FlashRed());
	}

	/// <summary>
	/// Alternates the label colour red and green at 0.1 s steps, about 0.7 s in total, ending on
	/// green.
	/// </summary>
	private IEnumerator FlashRed()
	{
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.red;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.green;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.red;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.green;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.red;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.green;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.red;
		yield return new WaitForSeconds(0.1f);
		this.healthBar.GetComponentInChildren<TMP_Text>(true).color = Color.green;
		yield break;
	}

	/// <summary>
	/// Waits half a real-time second, ignoring timeScale, before flagging the death and game over.
	/// </summary>
	private IEnumerator DeathDelay()
	{
		yield return new WaitForSecondsRealtime(0.5f);
		this.dead = true;
		this.gameOver = true;
		this.cameraScript.GetComponent<Camera>().nearClipPlane = 0.1f;
		yield break;
	}

	/// <summary>
	/// In Rigidbody mode movement runs on the physics step, so the assigned velocity matches the
	/// simulation. Gravity runs here in both modes.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.UseCharacterController)
		{
			this.PlayerMove();
		}
		this.UpdateGravity();
	}

	private void UpdateGravity()
	{
		// Custom gravity applies only in scenes whose names start with "School", with Gravity on,
		// and never on the Baldi side.
		if (this.gc.scene.StartsWith("School") && this.Gravity && (!MultiplayerManager.isActive || !MultiplayerManager.instance.isBaldi))
		{
			this.isGrounded = Physics.CheckSphere(this.groundCheck.position, this.groundDistance, this.groundMask);
			// While airborne above y = 4 and not on an elevator, fallingTime grows by 2 per
			// second. Each step drops the player fallingTime × 10 × dt, so the fall speeds up.
			if (!this.isGrounded && !ElevatorScript.PlayerIsOnElv && base.transform.position.y > 4f)
			{
				this.fallingTime += Time.fixedDeltaTime * 2f;
				base.transform.position -= new Vector3(0f, this.fallingTime * 10f * Time.fixedDeltaTime, 0f);
				return;
			}
			if (!ElevatorScript.PlayerIsOnElv)
			{
				// Snaps to the nearest floor level: below 4 or between 4 and 20 goes to 4, between
				// 20 and 40 to 24, and above 40 to 44.
				if (base.transform.position.y < 4f || (base.transform.position.y > 4f && base.transform.position.y < 20f))
				{
					Vector3 floor1Pos = base.transform.position;
					floor1Pos.y = 4f;
					base.transform.position = floor1Pos;
				}
				if (base.transform.position.y > 40f)
				{
					Vector3 floor3Pos = base.transform.position;
					floor3Pos.y = 44f;
					base.transform.position = floor3Pos;
				}
				else if (base.transform.position.y > 20f)
				{
					Vector3 floor2Pos = base.transform.position;
					floor2Pos.y = 24f;
					base.transform.position = floor2Pos;
				}
				// Damage needs more than about 0.6 s of falling (fallingTime > 1.2) and a drop of
				// over 10 units since LastY. It equals fallingTime × 45 × 0.5 × GravityMultiplier,
				// so fallingTime 2 deals 45. A trigger collider during noclip deals 0.
				if (this.fallingTime > 1.2f && this.LastY - base.transform.position.y > 10f)
				{
					if (this.currentCollider == null)
					{
						this.currentCollider = base.GetComponent<Collider>();
					}
					this.TakeDamage(this.fallingTime * (float)(this.currentCollider.isTrigger ? 0 : 45) * 0.5f * this.GravityMultiplier);
					if (this.health <= 0f)
					{
						this.cameraScript.gameOverCharacterTarget = null;
					}
				}
				// Landing resets the fall timer and records the new baseline height for the next
				// drop.
				this.fallingTime = 0f;
				this.LastY = base.transform.position.y;
			}
		}
	}

	public void ToggleRotation()
	{
		this.rotateMobile = true;
	}

	public void UnToggleRotation()
	{
		this.rotateMobile = false;
	}

	/// <summary>
	/// Turning is skipped while timeScale is 0, so the view cannot rotate while paused.
	/// </summary>
	private void MouseMove()
	{
		if (Time.timeScale != 0f)
		{
			this.PlayerRotate();
		}
	}

	private bool Grapple
	{
		get
		{
			return this.GrappleLocation.Count > 0;
		}
	}

	/// <summary>
	/// Sums the pull of every attached hook. With no hooks the result is zero.
	/// </summary>
	public Vector3 GetAllGrappleHooks()
	{
		Vector3 hookPull = Vector3.zero;
		foreach (GrapplingHookItem grapplingHookItem in this.GrappleLocation)
		{
			hookPull += grapplingHookItem.GetFrom(base.transform.position);
		}
		return hookPull;
	}

	/// <summary>
	/// Only accumulates yaw into playerRotation; PlayerMove writes it to the transform. flipped
	/// inverts the turn direction. Non-Baldi players cannot turn while the multiplayer
	/// PauseMovement is set.
	/// </summary>
	private void PlayerRotate()
	{
		if (MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi && MultiplayerManager.instance.PauseMovement)
		{
			return;
		}
		if (!this.flipped)
		{
			this.playerRotation.eulerAngles += new Vector3(0f, InputManager.TurnX(false) * this.mouseSensitivity, 0f);
			return;
		}
		this.playerRotation.eulerAngles += new Vector3(0f, -InputManager.TurnX(false) * this.mouseSensitivity, 0f);
	}

	/// <summary>
	/// Within the first second after a level load the transform is also set directly. In Rigidbody
	/// mode rb.position is set so the physics body moves too.
	/// </summary>
	public void SetPosition(Vector3 pos)
	{
		if (Time.timeSinceLevelLoad < 1f)
		{
			base.transform.position = pos;
		}
		if (!this.UseCharacterController)
		{
			this.rb.position = pos;
			return;
		}
		base.transform.position = pos;
	}

	/// <summary>
	/// Offline the rotation applies at once. In multiplayer it waits for the next PlayerMove.
	/// </summary>
	public void SetRotation(Quaternion rot)
	{
		this.playerRotation = rot;
		if (!MultiplayerManager.isActive)
		{
			base.transform.rotation = this.playerRotation;
		}
	}

	public void SetOffsetPos()
	{
		// y = 4 is the ground-floor height that UpdateGravity snaps to.
		this.SetPosition(new Vector3(5f, 4f, -15f));
	}

	private void PlayerMove()
	{
		if (MultiplayerManager.isActive)
		{
			// Baldi side with at most two players: shows the other player's model instead of
			// moving. The model is dressed from the first other player's "avatar" custom property,
			// whose first five strings go to Set and whose sixth is parsed as the accessory index.
			// Any failure is logged and the model is still shown.
			if (MultiplayerManager.instance.isBaldi && MultiplayerManager.instance.PlayerList.Length <= 2)
			{
				if (this.model == null)
				{
					this.model = base.transform.GetChild(1).gameObject;
				}
				if (!this.model.activeSelf)
				{
					try
					{
						string[] avatar = (string[])PhotonNetwork.PlayerListOthers[0].CustomProperties["avatar"] ?? new string[] { "", "", "", "", "", "" };
						this.model.GetComponent<PlayerAvatarApplier>().Set(avatar[0], avatar[1], avatar[2], avatar[3], avatar[4]);
						this.model.GetComponent<PlayerAvatarApplier>().SetAccessory(int.Parse(avatar[5]));
					}
					catch (Exception e)
					{
						Debug.LogException(e);
					}
				}
				this.model.SetActive(true);
				// The animator's "w" flag is on when the model moved more than 0.01 units since
				// the last frame.
				this.model.GetComponent<Animator>().SetBool("w", (base.transform.position - this.lastPosition).magnitude > 0.01f);
				this.lastPosition = base.transform.position;
				return;
			}
			// Non-Baldi players send their pose only when it changed. During jump rope the
			// camera's jump height is added to y so others see the jump.
			if (!MultiplayerManager.instance.isBaldi && !this.gameOver && !this.gc.SpectatingDisplay.activeSelf)
			{
				Vector3 netPosition = base.transform.position;
				if (this.jumpRope)
				{
					netPosition.y += this.cameraScript.jumpHeight;
				}
				if (this.lastPosition != netPosition || this.lastRotation != base.transform.rotation)
				{
					ClientSend.PlayerMovement(netPosition, base.transform.rotation.eulerAngles);
					this.lastPosition = netPosition;
					this.lastRotation = base.transform.rotation;
				}
			}
		}
		base.transform.rotation = this.playerRotation;
		bool movementPaused = MultiplayerManager.isActive && !MultiplayerManager.instance.isBaldi && MultiplayerManager.instance.PauseMovement;
		if (!movementPaused)
		{
			this.a = new Vector3(0f, 0f, 0f);
			this.b = new Vector3(0f, 0f, 0f);
		}
		if (this.currentCollider == null)
		{
			this.currentCollider = base.GetComponent<Collider>();
		}
		if (!movementPaused)
		{
			this.a = base.transform.forward * InputManager.Forward(true);
			this.b = base.transform.right * InputManager.Strafe(true) * (float)(this.flipped ? -1 : 1);
		}
		// Caps input strength at 1, so forward plus strafe (magnitude 1.41) is no faster than one
		// axis. Below, the direction is normalized and scaled by this value.
		float inputStrength = Mathf.Clamp((this.a + this.b).magnitude, 0f, 1f);
		// Running needs stamina above 0 and the Run button. Flood water scales either speed by 0.6
		// unless noclip is on; runSpeed 20 in a flood gives 12.
		if (this.stamina > 0f)
		{
			if (!movementPaused)
			{
				this.usingStamina = this.input.GetButton("Run");
			}
			if (this.usingStamina)
			{
				if (!this.inFlood || this.currentCollider.isTrigger)
				{
					this.playerSpeed = this.runSpeed;
				}
				else
				{
					this.playerSpeed = this.runSpeed * 0.6f;
				}
				// Starts the FOV ramp once when running begins, unless runSpeed is 16. The target
				// FOV is walkSpeed + 56.
				if (this.runSpeed != 16f && !this.running)
				{
					this.running = true;
					base.StartCoroutine(this.PlayerMovement(this.walkSpeed + 56f, Camera.main.fieldOfView));
				}
				// Running while moving adds 0.1 s of "running" guilt, except when movement is
				// forced by a hug, sweep, jump rope or grapple.
				if (this.MovingMagintude() > 0.1f & !this.hugging && !this.sweeping && !this.jumpRope && !this.Grapple)
				{
					this.ResetGuilt("running", 0.1f);
				}
			}
			else
			{
				this.running = false;
				if (!this.inFlood || this.currentCollider.isTrigger)
				{
					this.playerSpeed = this.walkSpeed;
				}
				else
				{
					this.playerSpeed = this.walkSpeed * 0.6f;
				}
			}
		}
		else
		{
			this.running = false;
			if (!this.inFlood || this.currentCollider.isTrigger)
			{
				this.playerSpeed = this.walkSpeed;
			}
			else
			{
				this.playerSpeed = this.walkSpeed * 0.6f;
			}
		}
		// Camp scene: each stick beyond 3 slows the player by 8n/(n+2), where n = sticks − 3. Five
		// sticks give 8·2/4 = 4 less speed, approaching 8 as sticks grow. Being trapped stops all
		// motion.
		if (this.gc.scene == "CampScene")
		{
			int sticks = Object.FindObjectOfType<CampingScript>().sticks;
			if (!this.trapped)
			{
				this.moveDirection = (this.a + this.b).normalized * inputStrength * (this.playerSpeed - ((sticks > 3) ? (8f * (float)(sticks - 3) / (float)(sticks - 3 + 2)) : 0f));
			}
			else
			{
				this.moveDirection = Vector3.zero;
			}
		}
		else if (this.Grapple)
		{
			this.moveDirection = this.GetAllGrappleHooks() + (this.a + this.b) * this.playerSpeed * 0.25f;
			this.moveDirection.y = 0f;
		}
		else if ((((!this.sweeping && !this.pushed && !this.hugging && !this.hugging1) || this.bootsActive) && !this.jumpRope && !this.hiding && !this.SlidingOnBananaPeel) || this.currentCollider.isTrigger)
		{
			this.moveDirection = (this.a + this.b).normalized * inputStrength * this.playerSpeed;
		}
		else if (this.pushed && !this.bootsActive)
		{
			this.moveDirection = this.PushedVelocity;
		}
		else if (this.sweeping && !this.bootsActive)
		{
			this.moveDirection = this.gottaSweep.GetVelocity() + (this.a + this.b).normalized * inputStrength * this.playerSpeed * 0.3f;
		}
		else if (this.hugging && !this.bootsActive)
		{
			// The hug drags the player along at 1.2 × the prize's velocity, plus a pull toward a
			// point 3 units ahead of it. The forward vector is rounded to whole axes, so forward
			// (0.9, 0, 0.3) targets prize + (3, 0, 0).
			Vector3 huggerVelocity = this.firstPrize.GetVelocity() * 1.2f;
			Vector3 huggerPos = this.firstPrizeTransform.position;
			float huggerForwardX = (float)Mathf.RoundToInt(this.firstPrizeTransform.forward.x);
			Vector3 huggerForward = this.firstPrizeTransform.forward;
			this.moveDirection = huggerVelocity + (huggerPos + new Vector3(huggerForwardX, 0f, (float)Mathf.RoundToInt(huggerForward.z)) * 3f - base.transform.position);
		}
		else if (this.hugging1 && !this.bootsActive)
		{
			Vector3 huggerVelocity = this.gc.fifthPrize.GetComponent<NavMeshAgent>().velocity * 1.2f;
			Vector3 huggerPos = this.gc.fifthPrize.transform.position;
			float huggerForwardX = (float)Mathf.RoundToInt(this.gc.fifthPrize.transform.forward.x);
			Vector3 huggerForward = this.gc.fifthPrize.transform.forward;
			this.moveDirection = huggerVelocity + (huggerPos + new Vector3(huggerForwardX, 0f, (float)Mathf.RoundToInt(huggerForward.z)) * 3f - base.transform.position);
		}
		else if (this.SlidingOnBananaPeel && this.BananaPeel != null && this.BananaPeel.GetVelocity().magnitude >= 0.1f)
		{
			this.moveDirection = this.BananaPeel.GetVelocity();
			if (this.MovingMagintude() <= 5f)
			{
				this.moveDirection = (this.a + this.b).normalized * inputStrength * this.playerSpeed * 0.1f;
			}
			else
			{
				this.moveDirection += (this.a + this.b).normalized * inputStrength * this.playerSpeed * 0.1f;
			}
		}
		else
		{
			// Otherwise the player stands still, except while airborne in jump rope, where
			// quarter-speed steering is allowed.
			this.moveDirection = ((this.jumpRope && this.cameraScript.jumpHeight > 0f) ? ((this.a + this.b).normalized * inputStrength * this.playerSpeed * 0.25f) : Vector3.zero);
		}
		if (this.windVelocity != Vector3.zero && !this.bootsActive && !this.currentCollider.isTrigger)
		{
			this.moveDirection += this.windVelocity;
		}
		// The slide ends once the peel is gone or has slowed below 0.1.
		if (this.SlidingOnBananaPeel && (this.BananaPeel == null || this.BananaPeel.GetVelocity().magnitude < 0.1f))
		{
			if (this.BananaPeel != null)
			{
				this.BananaPeel.Unlink(base.transform);
				this.BananaPeel = null;
			}
			this.SlidingOnBananaPeel = false;
		}
		// Noclip moves the transform directly with no collision. The CharacterController moves by
		// one frame's distance. Rigidbody mode sets velocity in units per second and lets physics
		// integrate it.
		if (this.UseCharacterController)
		{
			if (this.currentCollider.isTrigger)
			{
				base.transform.position += this.moveDirection * Time.deltaTime;
				return;
			}
			if (this.cc.enabled)
			{
				this.cc.Move(this.moveDirection * Time.deltaTime);
				return;
			}
		}
		else
		{
			this.rb.velocity = this.moveDirection;
		}
	}

	/// <summary>
	/// Runs only when the FOV option is enabled. While running it raises the main camera's FOV by
	/// 20 per second up to runValue and holds it there, then lowers it back to the FOV captured at
	/// the start. With walkSpeed 10 the target is 66.
	/// </summary>
	private IEnumerator PlayerMovement(float runValue, float lastValue)
	{
		if (this.gc.cheatingConsole.IsFOVEnabled)
		{
			while (Camera.main.fieldOfView < runValue && this.running)
			{
				Camera.main.fieldOfView += Time.unscaledDeltaTime * 20f;
				yield return null;
			}
			if (this.running)
			{
				Camera.main.fieldOfView = runValue;
			}
			while (this.running)
			{
				yield return null;
			}
			while (Camera.main.fieldOfView > lastValue)
			{
				Camera.main.fieldOfView -= Time.unscaledDeltaTime * 20f;
				yield return null;
			}
			if (!this.running)
			{
				Camera.main.fieldOfView = lastValue;
			}
		}
		yield break;
	}

	/// <summary>
	/// Moving while holding Run drains staminaRate per second; not moving regenerates it at the
	/// same rate up to maxStamina. Dropping below 0 pushes stamina straight to −5, so it must
	/// regenerate past zero before PlayerMove allows running again.
	/// </summary>
	private void StaminaCheck()
	{
		if (this.MovingMagintude() > 0.1f & this.useStamina)
		{
			if (!MultiplayerManager.isActive || MultiplayerManager.instance.isBaldi || !MultiplayerManager.instance.PauseMovement)
			{
				this.usingStamina = this.input.GetButton("Run");
			}
			if (this.usingStamina & this.stamina > 0f)
			{
				this.stamina -= this.staminaRate * Time.deltaTime;
			}
			if (this.stamina < 0f & this.stamina > -5f)
			{
				this.stamina = -5f;
			}
		}
		else if (this.stamina < this.maxStamina)
		{
			this.stamina += this.staminaRate * Time.deltaTime;
		}
		// During the boss fight the stamina bar becomes a distance meter to NULL. At boss health 5
		// or less, distance clamped to 200 gives 100 − d/2 (50 units → 75). At 7 or less, distance
		// clamped to 50 gives 100 − 2d (20 units → 60).
		if (NullManager.Instance != null && NullManager.Instance.BossFight)
		{
			if (NullManager.Instance.health <= 5)
			{
				Transform nullTransform = NullManager.Instance.NULL.transform;
				float nullDistance = Mathf.Clamp(Vector3.Distance(base.transform.position, nullTransform.position), 0f, 200f);
				this.staminaBar.value = 100f - nullDistance / 2f;
				// Within 25 units the fill toggles every 0.08 s between green and the gc.colored
				// gradient colour.
				if (nullDistance <= 25f)
				{
					this.Flash += Time.deltaTime;
					if (this.Flash >= 0.08f)
					{
						this.Flash = 0f;
						this.FlashToggle = !this.FlashToggle;
					}
					this.staminaBar.fillRect.GetComponent<Image>().color = (this.FlashToggle ? Color.green : this.gc.colored.Evaluate(1f - this.staminaBar.normalizedValue));
					return;
				}
				this.staminaBar.fillRect.GetComponent<Image>().color = this.gc.colored.Evaluate(1f - this.staminaBar.normalizedValue);
				return;
			}
			else if (NullManager.Instance.health <= 7)
			{
				Transform nullTransform = NullManager.Instance.NULL.transform;
				float nullDistance = Mathf.Clamp(Vector3.Distance(base.transform.position, nullTransform.position), 0f, 50f);
				this.staminaBar.value = 100f - nullDistance * 2f;
				if (nullDistance <= 25f)
				{
					this.Flash += Time.deltaTime;
					if (this.Flash >= 0.08f)
					{
						this.Flash = 0f;
						this.FlashToggle = !this.FlashToggle;
					}
					this.staminaBar.fillRect.GetComponent<Image>().color = (this.FlashToggle ? Color.green : this.gc.colored.Evaluate(1f - this.staminaBar.normalizedValue));
					return;
				}
				this.staminaBar.fillRect.GetComponent<Image>().color = this.gc.colored.Evaluate(1f - this.staminaBar.normalizedValue);
				return;
			}
			else
			{
				// Above boss health 7 the meter is set to −5.
				this.staminaBar.value = -5f;
			}
		}
		else
		{
			// Outside the boss fight the bar shows stamina as a percentage of maxStamina.
			this.staminaBar.value = this.stamina / this.maxStamina * 100f;
		}
	}

	/// <summary>
	/// Checks the six inventory slots gc.item[0] to [5] for id 11.
	/// </summary>
	private bool PlayerHasApple()
	{
		return this.gc.item[0] == 11 || this.gc.item[1] == 11 || this.gc.item[2] == 11 || this.gc.item[3] == 11 || this.gc.item[4] == 11 || this.gc.item[5] == 11;
	}

	/// <summary>
	/// Checks the six inventory slots for id 18.
	/// </summary>
	public bool PlayerHasPass()
	{
		return this.gc.item[0] == 18 || this.gc.item[1] == 18 || this.gc.item[2] == 18 || this.gc.item[3] == 18 || this.gc.item[4] == 18 || this.gc.item[5] == 18;
	}

	/// <summary>
	/// Resolves contact with the object named Baldi, unless debug mode is on. A Seeker ends the
	/// round unless the player is flat and baldi's FlattenDuration is not above 0. A flattened
	/// baldi does nothing. Camp and farm scenes end the game at once. appleEat blocks any repeat
	/// after an apple was used.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if (other.transform.name == "Baldi" && !this.gc.debugMode)
		{
			if (this.gc.HASManager != null && this.gc.HASManager.hiderOrSeeker == "Seeker")
			{
				if (this.baldi.FlattenDuration > 0f || !this.IsFlat)
				{
					this.gc.HASManager.EndRound(false);
				}
				return;
			}
			if (this.baldi.IsFlatten)
			{
				return;
			}
			this.sceneName = SceneManager.GetActiveScene().name;
			if (this.sceneName == "CampScene" || this.sceneName.StartsWith("FarmScene"))
			{
				this.gameOver = true;
				this.cameraScript.GetComponent<Camera>().nearClipPlane = 0.1f;
				return;
			}
			if (this.appleEat)
			{
				return;
			}
			// With no HASManager: the Baldi side ignores the contact. Any other player loses
			// unless holding item 11, which is used up and saves baldi's current priority for
			// SetBackBaldiPriority. IsAnimRulerBroken suppresses both outcomes. Multiplayer
			// reports game over through the client.
			if (!this.gc.HASManager)
			{
				if (MultiplayerManager.isActive)
				{
					if (!MultiplayerManager.instance.isBaldi)
					{
						if (!this.PlayerHasApple())
						{
							if (!this.baldi.IsAnimRulerBroken)
							{
								MultiplayerManager.instance.client.GameOver();
							}
						}
						else if (!this.baldi.IsAnimRulerBroken)
						{
							this.baldi.baldiPriority = this.baldi.currentPriority;
							this.appleEat = true;
							this.gc.UseApple();
						}
					}
					return;
				}
				if (!this.PlayerHasApple())
				{
					if (!this.baldi.IsAnimRulerBroken)
					{
						this.gameOver = true;
						// The game-over camera height is 1 when baldi is flattened and 5
						// otherwise.
						this.cameraScript.GM_PositionHeight = ((this.baldi.FlattenDuration > 0f) ? 1f : 5f);
						this.cameraScript.GetComponent<Camera>().nearClipPlane = 0.1f;
						return;
					}
				}
				else if (!this.baldi.IsAnimRulerBroken)
				{
					this.baldi.baldiPriority = this.baldi.currentPriority;
					this.appleEat = true;
					this.gc.UseApple();
					return;
				}
			}
			else if (this.gc.HASManager.seekTimer <= 0f)
			{
				if (this.gc.HASManager.hiderOrSeeker == "Hider")
				{
					if (!this.PlayerHasApple())
					{
						if (!this.baldi.IsAnimRulerBroken)
						{
							this.gameOver = true;
							this.cameraScript.GM_PositionHeight = ((this.baldi.FlattenDuration > 0f) ? 1f : 5f);
							this.cameraScript.GetComponent<Camera>().nearClipPlane = 0.1f;
							return;
						}
					}
					else
					{
						this.baldi.baldiPriority = this.baldi.currentPriority;
						this.appleEat = true;
						this.gc.UseApple();
						return;
					}
				}
				else
				{
					console.log("Captured baldi!");
					this.gc.HASManager.EndRound(false);
				}
			}
		}
		// Outside the school scene a Trap sets trapped, which stops movement in the camp scene.
		if (this.gc.scene != InputManager.IsSchoolScene() && other.transform.name == "Trap")
		{
			this.trapped = true;
		}
	}

	/// <summary>
	/// Unless the peel returns ReturnNone, the player is linked to it and tripped at 28 units per
	/// second along the current move direction. If standing still, the facing direction is used
	/// instead.
	/// </summary>
	public void IsNearbyABanana(BANANAPEELAAAA BananaPeel)
	{
		if (!BananaPeel.ReturnNone)
		{
			this.SlidingOnBananaPeel = true;
			this.BananaPeel = BananaPeel;
			BananaPeel.Link(base.transform);
			Vector3 tripDirection = this.moveDirection.normalized;
			if (tripDirection.magnitude <= 0f)
			{
				tripDirection = base.transform.forward;
			}
			BananaPeel.Trip(tripDirection * 28f);
			this.bananaFailsave = 1.2f;
		}
	}

	public void SetBackBaldiPriority()
	{
		// Restores the priority saved when the apple was used.
		this.baldi.currentPriority = this.baldi.baldiPriority;
	}

	/// <summary>
	/// Fires on each physics step while overlapping, which refreshes the 1 s failsafe checked in
	/// Update. The camp and barn flags are set in any scene; everything after the scene check runs
	/// only in the school scene.
	/// </summary>
	private void OnTriggerStay(Collider other)
	{
		if (other.transform.name == "Crafters Detect" && this.gc.scene == "CampScene")
		{
			this.detected = true;
		}
		if (other.transform.name == "Barn Collider")
		{
			this.isInBarn = true;
		}
		if (this.gc.scene != InputManager.IsSchoolScene())
		{
			return;
		}
		if (other.transform.name == "Gotta Sweep" && other.GetComponent<NPC>() && !this.gc.debugMode)
		{
			if (!other.GetComponent<NPC>().IsFlatten && !other.GetComponent<NPC>().OnPartyHavingFun)
			{
				this.sweeping = true;
			}
			// gottaSweep is re-pointed at the touched sweeper only when ClonesInteract is on;
			// otherwise the existing reference is kept. firstPrize below follows the same rule.
			if (this.gc.cheatingConsole.ClonesInteract && other.GetComponent<SweepScript>())
			{
				this.gottaSweep = other.GetComponent<SweepScript>();
			}
			this.sweepingFailsave = 1f;
			return;
		}
		else
		{
			if (other.transform.name == "1st Prize" && !this.gc.debugMode)
			{
				if (this.gc.cheatingConsole.ClonesInteract && other.GetComponent<FirstPrizeScript>())
				{
					this.firstPrize = other.GetComponent<FirstPrizeScript>();
					this.firstPrizeTransform = other.transform;
				}
				// A hug needs the prize unflattened and moving faster than 5.
				if (!this.firstPrize.IsFlatten && this.firstPrize.GetVelocity().magnitude > 5f)
				{
					this.hugging = true;
					this.sweepingFailsave = 1f;
					return;
				}
			}
			else
			{
				if (other.transform.name == "5th Prize" && !this.gc.fifthPrize.GetComponent<NPC>().IsFlatten)
				{
					if (this.gc.fifthPrize.GetComponent<NavMeshAgent>().velocity.magnitude > 5f && !this.gc.debugMode)
					{
						this.hugging1 = true;
						this.sweepingFailsave = 1f;
						return;
					}
				}
				// Soda spray pushes the player with the spray's horizontal velocity, unless
				// AllowBSODAPush is off or the spray is the player's own.
				if (other.tag == "BSODA" && this.AllowBSODAPush && !other.GetComponent<BsodaSparyScript>().FromSelf)
				{
					this.pushed = true;
					this.PushedVelocity = other.GetComponent<Rigidbody>().velocity;
					this.PushedVelocity.y = 0f;
					this.sweepingFailsave = 1f;
					return;
				}
				// Playtime needs no faculty alert, no current rope, an expired cooldown and an
				// unflattened Playtime. Offline or with two players it starts locally; with more
				// players a non-Baldi client sends an event instead.
				if (other.transform.name == "Playtime" && this.NoFacultyAlert <= 0f && !this.jumpRope && this.playtime.playCool <= 0f && !this.playtime.IsFlatten && !this.gc.debugMode)
				{
					if (!MultiplayerManager.isActive || (!MultiplayerManager.instance.isBaldi && !MultiplayerManager.instance.HasMoreThan2Players))
					{
						this.ActivateJumpRope();
						return;
					}
					if (!MultiplayerManager.instance.isBaldi)
					{
						ClientSend.StartJumpropeEvent();
						return;
					}
				}
				else
				{
					if (other.transform.name == "Cafe Trigger")
					{
						this.inCafe = true;
						return;
					}
					if (other.transform.name == "Flood")
					{
						this.inFlood = true;
						return;
					}
					if (other.transform.name == "Pomp Class" & !this.gc.debugMode)
					{
						this.onClassroom = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Clears the flag of each trigger on exit. Leaving the office adds "escape" guilt for the
	/// door's lock time. The flood, detection and barn checks run independently of the first chain.
	/// </summary>
	private void OnTriggerExit(Collider other)
	{
		if (other.transform.name == "Office Trigger")
		{
			this.ResetGuilt("escape", this.door.lockTime);
		}
		else if (other.transform.name == "Gotta Sweep")
		{
			this.sweeping = false;
		}
		else if (other.transform.name == "1st Prize")
		{
			this.hugging = false;
		}
		else if (other.transform.name == "5th Prize")
		{
			this.hugging1 = false;
		}
		else if (other.transform.name == "Cafe Trigger")
		{
			this.inCafe = false;
		}
		else if (other.transform.name == "Pomp Class")
		{
			this.onClassroom = false;
		}
		else if (other.tag == "BSODA")
		{
			this.pushed = false;
		}
		if (other.transform.name == "Flood")
		{
			this.inFlood = false;
		}
		if (other.transform.name == "Crafters Detect")
		{
			this.detected = false;
		}
		if (other.transform.name == "Barn Collider")
		{
			this.isInBarn = false;
		}
	}

	/// <summary>
	/// The Baldi side keeps no guilt, and "sneaking" guilt cannot be replaced here. A new value
	/// replaces the old when it is at least as large, or when it is 0 of the same type. For
	/// example, 0.5 s of running guilt ignores a new 0.1 until it decays below that.
	/// </summary>
	public void ResetGuilt(string type, float amount)
	{
		if (MultiplayerManager.isActive && MultiplayerManager.instance.isBaldi)
		{
			return;
		}
		if (this.guiltType == "sneaking")
		{
			return;
		}
		if (amount >= this.guilt || (amount == 0f && this.guiltType == type))
		{
			this.guilt = amount;
			this.guiltType = type;
		}
	}

	/// <summary>
	/// Guilt decays by one per second and may end slightly below zero.
	/// </summary>
	private void GuiltCheck()
	{
		if (this.guilt > 0f)
		{
			this.guilt -= Time.deltaTime;
		}
	}

	public void ActivateJumpRope()
	{
		this.jumpRopeScreen.SetActive(true);
		this.jumpRope = true;
		// Records where the rope started so Update can break it if the player is moved away.
		this.frozenPosition = base.transform.position;
	}

	public void DeactivateJumpRope(bool MP_CutRope = false)
	{
		// In games with more than two players, ending an active rope is reported along with
		// whether it was cut, and Playtime gets a 15 s cooldown.
		if (MultiplayerManager.isActive && this.jumpRope && MultiplayerManager.instance.HasMoreThan2Players)
		{
			ClientSend.EndJumpropeEvent(MP_CutRope);
			this.playtime.playCool = 15f;
		}
		this.jumpRopeScreen.SetActive(false);
		this.jumpRope = false;
	}

	public void runMobile()
	{
		if (!this.runNow)
		{
			this.runNow = true;
			return;
		}
		this.runNow = false;
	}

	public void ActivateBoots()
	{
		// Gives 60 s of boots; Update counts them down and calls DeactivateBoots at zero.
		this.bigBootsTime = 60f;
		this.bootsActive = true;
	}

	private void DeactivateBoots()
	{
		// gc.BootsOff is called only on the switch from active to inactive.
		if (this.bootsActive)
		{
			this.gc.BootsOff();
		}
		this.bootsActive = false;
	}

	/// <summary>
	/// Loops every frame until stopped or the object is destroyed, re-applying the HUD, map, rope
	/// screen, noclip and cheat console off states so other code cannot reopen them.
	/// </summary>
	public IEnumerator HudOffForTheRestOfScene()
	{
		for (;;)
		{
			this.gc.SetNoclip(false);
			this.gc.cheatConsole.SetActive(false);
			this.gc.cheatConsoleActive = false;
			this.gc.hud.SetActive(false);
			this.jumpRopeScreen.SetActive(false);
			this.gc.map.SetActive(false);
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Keeps the cheat console closed every frame. Whenever it is found open, the reason is shown
	/// for 5 s.
	/// </summary>
	public IEnumerator CheatingOff(string reason)
	{
		for (;;)
		{
			if (this.gc.cheatConsole.activeSelf)
			{
				InputManager.DisplayEvent(reason, 5f, null, "OK");
			}
			this.gc.cheatConsole.SetActive(false);
			this.gc.cheatConsoleActive = false;
			yield return new WaitForEndOfFrame();
		}
	}

	public void SetHudOff()
	{
		base.StartCoroutine(this.HudOffForTheRestOfScene());
	}

	public void Fliparoo()
	{
		// flipped inverts both turning and strafing; nothing in this class sets it back.
		this.flipped = true;
		this.cameraScript.ChangeCamera(1, 0);
	}

	public void Gummed(float Duration, AudioClip Splat)
	{
		this.gumScreen.SetActive(true);
		this.gc.audioDevice.PlayOneShotWC(Splat);
		// Both speeds drop by 7 (walk 10 becomes 3) until gumTimer adds the 7 back. Overlapping
		// gums stack and each restores its own share.
		this.walkSpeed -= 7f;
		this.runSpeed -= 7f;
		this.playerSpeed = this.walkSpeed;
		base.StartCoroutine(this.gumTimer(Duration));
	}

	public void SetFlatDuration(float t)
	{
		// If already flat, the remaining time is replaced; otherwise flattening starts.
		if (this.IsFlat) this.FlatDuration = t;
		else base.StartCoroutine(this.GoFlat(t));
	}

	/// <summary>
	/// Lowers the camera offset by 3 for the duration, then restores the offset saved at the start.
	/// </summary>
	private IEnumerator GoFlat(float Duration)
	{
		this.IsFlat = true;
		this.FlatDuration = Duration;
		Vector3 Original = this.cameraScript.offset;
		Vector3 offset = this.cameraScript.offset;
		offset.y -= 3f;
		this.cameraScript.offset = offset;
		while (this.FlatDuration > 0f)
		{
			this.FlatDuration -= Time.deltaTime;
			yield return null;
		}
		this.cameraScript.offset = Original;
		this.IsFlat = false;
		yield break;
	}

	private IEnumerator gumTimer(float Duration)
	{
		float timer = Duration;
		// cutGum ends the timer early and is cleared, so the next gum is not cut immediately.
		while (timer > 0f & !this.cutGum)
		{
			timer -= Time.deltaTime;
			yield return null;
		}
		this.cutGum = false;
		this.walkSpeed += 7f;
		this.runSpeed += 7f;
		this.playerSpeed = this.walkSpeed;
		this.gumScreen.SetActive(false);
		yield break;
	}

	/// <summary>
	/// Radius of the ground-check sphere in UpdateGravity.
	/// </summary>
	public float groundDistance = 2f;

	/// <summary>
	/// Target rotation the Baldi side eases toward in Update.
	/// </summary>
	public Quaternion MP_Rotation = Quaternion.identity;

	public float maxHealth = 100f;

	/// <summary>
	/// Last pose sent over the network; it is compared each frame to decide whether to send again.
	/// </summary>
	private Quaternion lastRotation = Quaternion.identity;

	public bool Gravity = true;

	/// <summary>
	/// Scales fall damage only, not fall speed.
	/// </summary>
	public float GravityMultiplier = 1f;

	/// <summary>
	/// Any entry puts PlayerMove into grapple mode.
	/// </summary>
	public List<GrapplingHookItem> GrappleLocation = new List<GrapplingHookItem>();

	public GameControllerScript gc;

	public Transform groundCheck;

	public LayerMask groundMask;

	public BaldiScript baldi;

	public PlatPlayer input;

	public DoorScript door;

	public bool ChangeHuggingPosition;

	public PlaytimeScript playtime;

	public bool gameOver;

	public bool trapped;

	public bool inCafe;

	public bool jumpRope;

	public bool sweeping;

	public bool hugging;

	public bool hugging1;

	public bool AllowBSODAPush;

	public bool pushed;

	/// <summary>
	/// Horizontal soda velocity, used while pushed.
	/// </summary>
	private Vector3 PushedVelocity;

	private bool SlidingOnBananaPeel;

	private BANANAPEELAAAA BananaPeel;

	public bool isInBarn;

	public bool appleEat;

	/// <summary>
	/// Seconds until the sweep, hug and push flags are cleared; each contact refreshes it.
	/// </summary>
	public float sweepingFailsave;

	public float bananaFailsave;

	/// <summary>
	/// Accumulated yaw from PlayerRotate, applied to the transform in PlayerMove.
	/// </summary>
	private Quaternion playerRotation;

	public Vector3 frozenPosition;

	public float mouseSensitivity;

	public float walkSpeed;

	public float runSpeed;

	public bool useStamina;

	public float maxStamina;

	public float staminaRate;

	/// <summary>
	/// Seconds of remaining guilt, reduced by GuiltCheck.
	/// </summary>
	public float guilt;

	public float initGuilt;

	public bool hiding;

	private float playerSpeed;

	public bool playerWalking;

	/// <summary>
	/// Ranges from −5 up to maxStamina.
	/// </summary>
	public float stamina;

	public Rigidbody rb;

	public CharacterController cc;

	/// <summary>
	/// Read in Awake to choose CharacterController or Rigidbody movement.
	/// </summary>
	public bool UseCharacterController;

	public SweepScript gottaSweep;

	public FirstPrizeScript firstPrize;

	public Transform firstPrizeTransform;

	public Slider staminaBar;

	public float fliparoo;

	/// <summary>
	/// Seconds of boots left; 0 means inactive.
	/// </summary>
	public float bigBootsTime;

	public float height;

	public float flipaturn;

	public string guiltType;

	public GameObject jumpRopeScreen;

	public GameObject playerModel;

	public GameObject player;

	public Slider healthBar;

	public Animator playerMovement;

	public Vector3 MP_Position;

	/// <summary>
	/// Added to movement each frame unless boots or noclip are on.
	/// </summary>
	[HideInInspector]
	public Vector3 windVelocity;

	public float health;

	public bool dead;

	public GameObject FacultyNametagObject;

	/// <summary>
	/// While positive, this counts down on screen and blocks Playtime.
	/// </summary>
	public float NoFacultyAlert;

	public TMP_Text FacultyNametagDuration;

	public bool heldObject;

	private Collider OldCollider;

	public bool isGrounded;

	/// <summary>
	/// Grows while airborne in UpdateGravity and sets fall damage; reset on landing.
	/// </summary>
	private float fallingTime;

	private Vector3 lastPosition;

	[HideInInspector]
	public GameObject model;

	private bool falling;

	/// <summary>
	/// Height at the last landing, used to measure drops.
	/// </summary>
	public float LastY;

	[HideInInspector]
	public bool rotateMobile;

	private float rotation1;

	private float rotation2;

	private bool running;

	public bool cutGum;

	public bool isInvisible;

	/// <summary>
	/// The collider in use; isTrigger true means noclip.
	/// </summary>
	private Collider currentCollider;

	/// <summary>
	/// Forward input vector; b holds the strafe vector.
	/// </summary>
	private Vector3 a;

	private Vector3 b;

	private bool usingStamina;

	/// <summary>
	/// Accumulates time for the 0.08 s flash toggle.
	/// </summary>
	private float Flash;

	private bool FlashToggle;

	public bool IsFlat;

	public float FlatDuration;

	public bool runNow;

	public GameObject gumScreen;

	/// <summary>
	/// Velocity chosen in PlayerMove; during noclip it also serves as the measured speed.
	/// </summary>
	private Vector3 moveDirection;

	/// <summary>
	/// Set by Fliparoo; inverts turning and strafing.
	/// </summary>
	[HideInInspector]
	public bool flipped;

	public bool onClassroom;

	public bool inFlood;

	public CameraScript cameraScript;

	private string sceneName;

	private bool bootsActive;

	public bool detected;
}
