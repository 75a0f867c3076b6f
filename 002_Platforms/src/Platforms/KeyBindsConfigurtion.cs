using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Platforms.Console.Logger;
using Platforms.XInputDotNetPure;

namespace Platforms
{

  /// <summary> Keybinds configuration. </summary>
  public class KeyBindsConfigurtion : MonoBehaviour
  {

    [HideInInspector]
    /// <summary> The key binds. </summary>
    public List<KeyBind> keyBinds = new List<KeyBind>();

    /// <summary> The new key. </summary>
    private KeyCode newKey;

    [HideInInspector]
    /// <summary> Text of the input. </summary>
    public Text textInput;

    /// <summary> The current key event. </summary>
    private Event keyCurrent;

    /// <summary>
    /// True to waiting for key.
    /// </summary>
    public bool waitingForKey;

    /// <summary> The mouse button. </summary>
    private int mouseButton;
    
    /// <summary> The controller trigger. </summary>
    private int Controller_Trigger;
    
    /// <summary> The controller d pad. </summary>
    private int Controller_DPad;
    
    /// <summary> The controller stick. </summary>
    private int Controller_Stick;
    
    /// <summary> The controller button. </summary>
    private int Controller_Button;

    /// <summary> true if this object is active. </summary>
    public static bool IsActive;

    /// <summary>
    /// Platform player, use this to access the actual system for Platforms
    /// that can give a useful manipulation to get, set, and save player
    /// preferences.
    /// </summary>
    private PlatPlayer platformPlayer;

    /// <summary> Starts this object. </summary>
    void Start()
    {
      platformPlayer = PlatTools.GetPlatformPlayer();
    }

    /// <summary> Executes the 'enable' action. </summary>
    void OnEnable(){
      IsActive = true;
    }

    /// <summary> Executes the 'disable' action. </summary>
    void OnDisable(){
      IsActive = false;
    }

    /// <summary> Updates this object. </summary>
    void Update()
    {
      if (waitingForKey)
      {
        if (GamePadController.isAnyGamepadConnected && Controller.isEnabled)
        {
          if (PlatTools.GetTriggerDown(ControllerTriggers.TriggerLeft))
          {
            Controller_Trigger = 1;
            waitingForKey = false;
          }
          else if (PlatTools.GetTriggerDown(ControllerTriggers.TriggerRight))
          {
            Controller_Trigger = 2;
            waitingForKey = false;
          }
          else
          {
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            if (state.ThumbSticks.Left.X != 0)
            {
              Controller_Stick = 1;
              waitingForKey = false;
            }
            else if (state.ThumbSticks.Right.X != 0)
            {
              Controller_Stick = 2;
              waitingForKey = false;
            }
            else if (state.ThumbSticks.Left.Y != 0)
            {
              Controller_Stick = 3;
              waitingForKey = false;
            }
            else if (state.ThumbSticks.Right.Y != 0)
            {
              Controller_Stick = 4;
              waitingForKey = false;
            }
            else if (state.DPad.Left == ButtonState.Pressed)
            {
              Controller_DPad = 3;
              waitingForKey = false;
            }
            else if (state.DPad.Right == ButtonState.Pressed)
            {
              Controller_DPad = 4;
              waitingForKey = false;
            }
            else if (state.DPad.Up == ButtonState.Pressed)
            {
              Controller_DPad = 6;
              waitingForKey = false;
            }
            else if (state.DPad.Down == ButtonState.Pressed)
            {
              Controller_DPad = 5;
              waitingForKey = false;
            }
            else
            {
              for (int i = (int)KeyCode.JoystickButton0; i <= (int)KeyCode.JoystickButton19; i++)
              {
                if (Input.GetKeyDown((KeyCode)i))
                {
                  Controller_Button = 1;
                  newKey = (KeyCode)i;
                  waitingForKey = false;
                  return;
                }
              }
            }
          }
        }
      }
    }

    /// <summary> Executes the GUI action. </summary>
    void OnGUI()
    {
      keyCurrent = Event.current;
      if (waitingForKey)
      {
        if (GamePadController.isAnyGamepadConnected && Controller.isEnabled)
        {
          if (keyCurrent.isKey)
          {
            newKey = keyCurrent.keyCode;
            mouseButton = 0;
            Controller_DPad = -1;
            Controller_Stick = -1;
            Controller_Trigger = -1;
            waitingForKey = false;
          }
          return;
        }
      }
      else
      {
        return;
      }

      if (Input.GetMouseButtonDown(0))
      {
        mouseButton = 1;
        waitingForKey = false;
        return;
      }
      if (Input.GetMouseButtonDown(1))
      {
        mouseButton = 2;
        waitingForKey = false;
        return;
      }
      if (Input.GetMouseButtonDown(2))
      {
        mouseButton = 3;
        waitingForKey = false;
        return;
      }
      if (Input.GetMouseButtonDown(3))
      {
        mouseButton = 4;
        waitingForKey = false;
        return;
      }
      if (Input.GetMouseButtonDown(4))
      {
        mouseButton = 5;
        waitingForKey = false;
        return;
      }
      if (Input.GetMouseButtonDown(5))
      {
        mouseButton = 6;
        waitingForKey = false;
        return;
      }
      if (Input.GetKeyDown(KeyCode.LeftShift))
      {
        newKey = KeyCode.LeftShift;
        mouseButton = 0;
        waitingForKey = false;
        return;
      }
      if (Input.GetKeyDown(KeyCode.RightShift))
      {
        newKey = KeyCode.RightShift;
        mouseButton = 0;
        waitingForKey = false;
        return;
      }
      if (keyCurrent.isKey)
      {
        newKey = keyCurrent.keyCode;
        mouseButton = 0;
        waitingForKey = false;
      }
    }

    /// <summary> Resets the key binds. </summary>
    public void ResetKeyBinds(){
      StopAllCoroutines();
      waitingForKey = false;
      foreach (KeyBind bind in keyBinds)
      {
        platformPlayer.ResetKeyBind(bind.KeyName);
        bind.MainButton.GetComponentInChildren<Text>().text = platformPlayer.GetKeyName(bind.KeyName, false);
        bind.AlternativeButton.GetComponentInChildren<Text>().text = platformPlayer.GetKeyName(bind.KeyName, true);
      }
    }

    /// <summary> Starts an assignment. </summary>
    /// <param name="name">	The name.</param>
    public void StartAssignment(string name)
    {
      StartAssignment(name, false);
    }

    /// <summary> Starts an assignment alternative. </summary>
    /// <param name="name">	The name.</param>
    public void StartAssignmentAlt(string name)
    {
      StartAssignment(name, true);
    }

    /// <summary> Starts an assignment. </summary>
    /// <param name="KeyName">	The key name.</param>
    /// <param name="alt">  	True to alternative button.</param>
    public void StartAssignment(string KeyName, bool alt)
    {
      if (!waitingForKey)
      {
        StartCoroutine(AssignKey(KeyName, alt));
      }
    }

    /// <summary> Wait for key. </summary>
    IEnumerator WaitForKey()
    {
      while (
        waitingForKey
        && !keyCurrent.isKey
        && mouseButton == 0
        && Controller_DPad == -1
        && Controller_Trigger == -1
        && Controller_Stick == -1
        && Controller_Button == -1
      )
      {
        yield return null;
      }
      yield break;
    }

    /// <summary> Assign key. </summary>
    /// <param name="keyName">	The key name.</param>
    /// <param name="alt">	  	True to alternative button.</param>
    IEnumerator AssignKey(string keyName, bool alt)
    {
      if (waitingForKey)
      {
        yield break;
      }

      textInput.text = $"> {textInput.text} <";
      mouseButton = 0;
      Controller_DPad = -1;
      Controller_Trigger = -1;
      Controller_Stick = -1;
      Controller_Button = -1;

      waitingForKey = true;
      yield return WaitForKey();

      PlatformAxises[] platformAxises = System.Array.FindAll(FindObjectOfType<PlatformAxisInput>().axises, element => element.AxisName == keyName);
      KeyBind[] bind = System.Array.FindAll(keyBinds.ToArray(), element => element.KeyName == keyName);
      if (platformAxises.Length == 0 || bind.Length == 0)
      {
        textInput.text = "ERROR";
        try
        {
          ConsoleLogger.RunException($"Unable to locate axis {keyName}. This can happen if the text label has changed to a different unlocated axis name.");
        }
        catch (System.Exception err)
        {
          UnityEngine.Debug.unityLogger.LogException(err);
        }
        textInput.text = "Contact Game Owner";
        var ipm = FindObjectOfType<InputPlatformManager>();
        if (ipm)
        {
          if (ipm.showErrorMessagesInGame)
            ipm.CreateErrorMessage(new System.Exception("An error occurred. Please contact game owner and give them the error message that will be provided by pressing 'X'."), 30);
          else
            ipm.CreateErrorMessage(new System.Exception("An error occurred. Please contact game owner and send the log file (if possible)."), 30);
        }
        yield break;
      }
      KeyBind platformAxis = bind[0];
      if (Controller_Trigger >= 0 && !alt)
      {
          platformPlayer.SetTriggerBind(platformAxis.KeyName, (ControllerTriggers)Controller_Trigger);
          textInput.text = platformPlayer.GetKeyName(platformAxis.KeyName, alt);
          yield break;
      }

      if (Controller_DPad >= 0 && !alt)
      {
          platformPlayer.SetDPadBind(platformAxis.KeyName, (ControllerDPad)Controller_DPad);
          textInput.text = platformPlayer.GetKeyName(platformAxis.KeyName, alt);
          yield break;
      }

      if (Controller_Stick >= 0 && !alt)
      {
          platformPlayer.SetStickBind(platformAxis.KeyName, (ControllerSticks)Controller_Stick);
          textInput.text = platformPlayer.GetKeyName(platformAxis.KeyName, alt);
          yield break;
      }

      if (mouseButton > 0)
      {
          platformPlayer.SetMouseBind(platformAxis.KeyName, alt, (MouseButton)mouseButton);
          textInput.text = platformPlayer.GetKeyName(platformAxis.KeyName, alt);
          yield break;
      }

      if (Controller_Trigger < 0 && Controller_DPad < 0 && Controller_Stick < 0) platformPlayer.SetKeyBind(platformAxis.KeyName, alt, newKey);
      textInput.text = platformPlayer.GetKeyName(platformAxis.KeyName, alt);
      yield break;
    }

    /// <summary> Sends a text. </summary>
    /// <param name="text"> The text.</param>
    public void SendText(Text text) => textInput = text;

    /// <summary> A key bind. </summary>
    public class KeyBind
    {
      /// <summary> Name of the key. </summary>
      public string KeyName;
      
      /// <summary> The main button. </summary>
      public Button MainButton;
      
      /// <summary> The alternative button. </summary>
      public Button AlternativeButton;
    }
  }
}
