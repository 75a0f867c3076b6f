/*
 * This runs a camping round. Update drives a 180-second countdown that calls Win at zero, ties
 * Baldi's talking animation and tutor visibility to the instruction audio, and lets the player
 * drop sticks. Update also shows the crafters while the player is detected. WoodPickupScript
 * instances receive this script as their camp reference, so the stick count is shared with them.
 * Outside optimized mode, showing or hiding the crafters fades fog and skybox exposure in or out
 * through coroutines. After the win, Q, Cancel or a tap loads the "Starter" scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using Platforms;

public class CampingScript : MonoBehaviour {
  public AudioSource bal_instructions; //Baldi hpw-to
  public Animator baldiCamp;
  public GameObject tutorBaldi;

  public GameObject baldi;

  bool played;

  public GameObject finalText;
  public TMP_Text timeText;

  public float time;
  public float score;

  bool winTrue;

  public TMP_Text sticksText;
  public GameObject playerObject;
  public Transform player;
  public FireScript camping;
  public AudioSource win;
  public PlayerScript ps;
  int audioInQueue;
  public GameObject crafters;
  public CraftersScript craftersScript;
  PlatPlayer inputPlayer;
  public GameObject Particle;
  public bool Optimized;
  public GameObject winScreen;
  public int sticks;
  public GameObject stickClone;
  public CampingScript thisScript;
  public GameObject clickCursorObject;
  public Transform playerTransform;

  /// <summary>
  /// This holds the last crafters state. Because it starts as true, the first inactive call hides
  /// the crafters and starts FogOff.
  /// </summary>
  bool Active = true;

  void Awake() {
		// In optimized mode the fog is set once here, and ActivateCrafters never runs the fog
		// coroutines.
		Optimized = Settings.GetBool("Optimize", GameOptimizer.OptimizationDefault);
		if (Optimized)
		{
			RenderSettings.ambientLight = Color.white;
			RenderSettings.fog = true;
            RenderSettings.fogDensity = 0.02f;
		}
		Particle.SetActive (false);
	}
  void Start() {
    inputPlayer = PlatTools.GetPlatformPlayer();
   bal_instructions.Play ();
    played = true;
    time = 180f;
    UpdateStickCount();
    // This is the resting exposure that FogOff restores.
    RenderSettings.skybox.SetFloat ("_Exposure", 0.38f);

  }

  void Update () {
     if (bal_instructions.isPlaying==false){
		   baldiCamp.SetBool ("BaldiCampTalking", false);
	   }
	   else{
		   baldiCamp.SetBool ("BaldiCampTalking", true);
	   }
   // The tutor is hidden only after the instructions have played and stopped. Its caption is
   // removed while the tutor is still active.
   if (bal_instructions.isPlaying==false && played) {
       if (tutorBaldi.activeSelf && FindObjectOfType<CaptionsManager>())
       {
           FindObjectOfType<CaptionsManager>().DeleteClipCaption(bal_instructions.gameObject, bal_instructions.clip.name);
       }
      tutorBaldi.SetActive (false);
    }

	// The countdown is skipped while timeScale is 0. In multiplayer, Win does not pause the game,
	// so it runs again every frame while time stays at 0.
	if(Time.timeScale != 0)
	{
		if(time > 0) {
		  time -= 1 * Time.deltaTime;
		}
		timeText.text = "Time Left: " + time.ToString("0");
		// This clamps an overshoot so the equality check can fire. For example, 0.01 left minus a
		// 0.02-second frame gives -0.01, which becomes 0.
		if(time < 0) {
		  time = 0;
		}
		if(time == 0) {
		  Win ();
		}
	}
  
  if(!winTrue && inputPlayer.GetButtonDown("DropItem") && Time.timeScale != 0 && sticks > 0)
  {
    DropSticks(playerTransform.position);
  }
  else if(winTrue)
  {
    if(Input.GetKeyDown(KeyCode.Q) || Input.GetButtonDown("Cancel") || OnTap())
    {
      SceneManager.LoadScene("Starter");
    }
  }
  // While the crafters are not shown and not angry, their anger is reset every frame.
  if (ps.detected == true && craftersScript.disabled == false) {
      ActivateCrafters(true);
  }
  else if (!craftersScript.angry) {
    ActivateCrafters(false);
      craftersScript.anger = 0f;
      craftersScript.gettingAngry = false;
  }
	}

	void ActivateCrafters(bool b)
    {
        // Acting only on a change keeps the coroutines from restarting every frame. The opposite
        // coroutine is stopped so the two cannot fight over exposure.
        if (Active != b)
        {
            crafters.SetActive(b);
            if (!Optimized)
            {
                if (b)
                {
                    StopCoroutine("FogOff");
                    StartCoroutine("FogOn");
                }
                else
                {
                    StopCoroutine("FogOn");
                    StartCoroutine("FogOff");
                }
            }
        }
        Active = b;
    }

    float fogDivisor = 60f;

    /// <summary>
    /// Exposure drops by 0.15 per second to 0 while density rises as (start − current) / 60. From
    /// 0.38, this takes about 2.5 seconds and ends near 0.0063.
    /// </summary>
    IEnumerator FogOn()
    {
        float val = RenderSettings.skybox.GetFloat("_Exposure");
        float _val = val;
        RenderSettings.fog = true;
        while (val > 0f)
        {
            val -= Time.deltaTime * 0.15f;
            RenderSettings.skybox.SetFloat("_Exposure", val);
            RenderSettings.fogDensity = (_val - val) / fogDivisor;
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Exposure climbs back to 0.38 while density shrinks to 0. Then exposure is set exactly and
    /// fog is turned off.
    /// </summary>
    IEnumerator FogOff()
    {
        float val = RenderSettings.skybox.GetFloat("_Exposure");
        while (val < 0.38f)
        {
            val += Time.deltaTime * 0.15f;
            RenderSettings.skybox.SetFloat("_Exposure", val);
            RenderSettings.fogDensity = Mathf.Max(0f, (0.38f - val) / fogDivisor);
            yield return null;
        }
        RenderSettings.skybox.SetFloat("_Exposure", 0.38f);
        RenderSettings.fog = false;
        yield break;
    }

  public void BaldiMad() {
    baldi.SetActive (true);
    bal_instructions.Stop ();
    tutorBaldi.SetActive (false);
    if (FindObjectOfType<CaptionsManager>())
    {
        FindObjectOfType<CaptionsManager>().DeleteClipCaption(bal_instructions.gameObject, bal_instructions.clip.name);
    }
  }

  /// <summary>
  /// This is true only in the frame a first touch begins, so holding a touch does not repeat it.
  /// </summary>
  public bool OnTap()
	{
		if(!Input.touchSupported) { return false; }

		if(Input.touchCount > 0)
		{
			return Input.GetTouch(0).phase == TouchPhase.Began;
		}

		return false;
	}

    public void Win()
    {
        if (!MultiplayerManager.isActive)
        {
            Time.timeScale = 0f;
        }
        winTrue = true;
        winScreen.SetActive(true);
    }

    public void AddSticks(int amount)
    {
        sticks += amount;
        UpdateStickCount();
    }

    public void UpdateStickCount()
    {
        sticksText.text = sticks.ToString() + " sticks";
    }

    /// <summary>
    /// Adding the negated count resets the count to zero and refreshes the label.
    /// </summary>
    public void clearSticks()
    {
        AddSticks(-sticks);
    }

    public void DropSticks(Vector3 pos)
    {
        // The pickup spawns at a fixed height of 4.5 and receives the references it needs to be
        // collected again.
        GameObject newSticks = Instantiate(stickClone, new Vector3(pos.x, 4.5f, pos.z), playerTransform.rotation);
        newSticks.GetComponent<WoodPickupScript>().player = playerTransform;
        newSticks.GetComponent<WoodPickupScript>().camp = thisScript;
        newSticks.GetComponent<WoodPickupScript>().clickCursor = clickCursorObject;
        newSticks.transform.name = "FirewoodPickup";
        AddSticks(-1);
    }
}
