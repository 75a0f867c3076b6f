/*
 * Shows the computer's local clock on a TextMeshPro HUD and reacts when the local hour is 3. Start
 * and the settings event decide whether the clock is visible; while it is hidden, Update only
 * prints debug stats. At 3 AM in the school scene it stops the music and calls threeAM once.
 * threeAM sets time, so Update counts survival seconds, layers creepy sounds every 30 seconds,
 * turns the fog red at 180 seconds and runs Baldi's jumpscare at 210. When online, threeAM also
 * posts a chat message and disconnects.
 */
using UnityEngine;
using Photon.Pun;
using Multiplayer;
using Photon.Realtime;
using TMPro;

using DateTime = System.DateTime;

public class SystemTimeScript : MonoBehaviour
{
  public TMP_Text timeText;

  private bool TimeShown = true;

  public bool threeDarkness;
  public GameControllerScript gc;
  bool doIt;
  public bool time;
  string achievement;
  bool jumpscare;
  public float survival;
  public AudioSource creepySound1;
  public AudioSource creepySound2;
  public AudioSource creepySound3;
  public AudioSource creepySound4;
  public AudioSource creepySound5;
  public AudioSource creepySound6;
  public AudioSource creepySound7;
  public GameObject redStatic;
  public BaldiScript baldiScript;
  void Start()
  {
    TimeShown = Settings.GetString("TimeHud", "true") == "true";
    // The handler is removed again in OnDestroy, so the event stops calling this object once it is
    // destroyed.
    Settings.OnSettingChanged += OnSettingChanged;
    if (!TimeShown) timeText.text = "";
  }
  void OnSettingChanged(string name, object val)
  {
    if (name == "TimeHud")
    {
      // Only the string "true" shows the clock; any other string hides it and clears the text.
      TimeShown = ((string)val == "true");
      if (!TimeShown) timeText.text = "";
    }
  }
  private void OnDestroy()
  {
    Settings.OnSettingChanged -= OnSettingChanged;
  }

  void Update()
  {
    if (!TimeShown)
    {
      if (Settings.GetBool("Debug", false))
      {
        timeText.text = "<size=7><color=grey>" + InputManager.Stats + "</color></size>";
      }
      return;
    }
    // Only the hour decides the 3 AM state, while the displayed text uses the current culture's
    // long time format.
    int gameTime = DateTime.Now.Hour;
    string textOutput = DateTime.Now.ToLongTimeString();

    if (Settings.GetBool("Debug", false))
    {
      textOutput += "\n<size=7><color=grey>" + InputManager.Stats + "</color></size>";
    }

    if (time)
    {
      survival += Time.deltaTime;
      baldiScript.gameController.debugMode = true;

      // Each check restarts its clip whenever the clip stops, so the sounds stack up. For example,
      // at 95 seconds clips 2, 3 and 4 all keep playing together.
      if (survival >= 30 && !jumpscare && !creepySound2.isPlaying)
      {
        creepySound2.Play();
      }
      if (survival >= 60 && !jumpscare && !creepySound3.isPlaying)
      {
        creepySound3.Play();
      }
      if (survival >= 90 && !jumpscare && !creepySound4.isPlaying)
      {
        creepySound4.Play();
      }
      if (survival >= 120 && !jumpscare && !creepySound5.isPlaying)
      {
        creepySound5.Play();
      }
      if (survival >= 150 && !jumpscare && !creepySound6.isPlaying)
      {
        creepySound6.Play();
      }
      // At 180 seconds the red overlay appears and the fog thickens to 0.09 and turns red. These
      // calls repeat on any frame where the seventh clip is not playing.
      if (survival >= 180 && !jumpscare && !creepySound7.isPlaying)
      {
        creepySound7.Play();
        redStatic.SetActive(true);
        FindObjectOfType<FogScript>().stopFog = true;
        FindObjectOfType<FogControllerScript>().FogDensity(0.09f);
        FindObjectOfType<FogControllerScript>().ChangeFogColor(Color.red);
      }
      // jumpscare stays true once set, so the stop and the jumpscare run only once and the guarded
      // clips stay silent afterwards.
      if (survival >= 210 && !jumpscare)
      {
        jumpscare = true;
        creepySound1.Stop();
        creepySound2.Stop();
        creepySound3.Stop();
        creepySound4.Stop();
        creepySound5.Stop();
        creepySound6.Stop();
        creepySound7.Stop();
        redStatic.SetActive(false);
        baldiScript.SpoopyJumpscare();
      }
    }
    timeText.text = textOutput;
    // The colour is red at 3 AM, white in exit mode or the camp scene, and black otherwise or when
    // there is no game controller.
    if (gameTime == 3)
    {
      RedText();
      threeDarkness = true;
    }
    else
    {
      threeDarkness = false;
      if (gc == null)
      {
        BlackText();
      }
      else
      {
        if (gc.exitModeCheatActive || gc.scene == "CampScene")
        {
          WhiteText();
        }
        else
        {
          BlackText();
        }
      }
    }
    // Music is stopped on every frame during that hour, while doIt lets threeAM run only once for
    // this object.
    if (gc != null && gameTime == 3 && gc.scene == InputManager.IsSchoolScene())
    {
      gc.schoolMusic.Stop();
      gc.learnMusic.Stop();

      if (!doIt)
      {
        doIt = true;
        threeAM();
      }
    }
  }

  public void WhiteText()
  {
    timeText.color = Color.white;
  }

  public void BlackText()
  {
    timeText.color = Color.black;
  }

  public void RedText()
  {
    timeText.color = Color.red;
  }

  /// <summary>
  /// Setting time starts the survival count in Update.
  /// </summary>
  public void threeAM()
  {
    creepySound1.Play();
    time = true;
    if (MultiplayerManager.isActive)
    {
      FindObjectOfType<Chat>().isOpened = true;
      FindObjectOfType<Chat>().SendMsg("was kicked for playing at 3 AM and cheating.");
      FindObjectOfType<Chat>().isOpened = false;
      // Client.DisconnectAction is set to a handler that does nothing before the disconnect is
      // made.
      Client.DisconnectAction = (ev, cause) => { return; };
      PhotonNetwork.Disconnect();
      // The message is padded with many blank lines before the instruction text.
      FindObjectOfType<Chat>().AddMessage("\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n\nAccess to chat by pressing the chat button.");
    }
  }
}
