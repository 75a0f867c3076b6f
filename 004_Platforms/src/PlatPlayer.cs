using System;
using Platforms.Console.Logger;
using Platforms.XInputDotNetPure;
using UnityEngine;
using Platforms.Internal;
using Platforms.Windows;
namespace Platforms
{
  /// <summary>
  /// PlatformPlayer which grants you access to use windows functions
  /// </summary>
  public class PlatPlayer
  {
    private WindowsSystem system;
    private static string token;
    private bool verified;
    private uint currentType;
    private bool canUseSet;

    internal PlatPlayer() { }

    /// <summary>
    /// Generates an token that you can use to get access to the whole platform system.
    /// </summary>
    /// <returns></returns>
    public static string GenerateToken()
    {
        if (token == "") return "Token is already generated.";
     
        int tokenLength = 20;
        string _finalToken = "";
      
        string[] _alphabet = { "A", "B", "C", "D", "E", "F", "G", "H", "I", "J", "K", "L", "M", "N", "O", "P", "Q", "R", "S", "T", "U", "V", "W", "X", "Y", "Z" };
        for (int i = 0; i < tokenLength; i++)
        {
            if (Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 1.0f)) == 0)
            {
                _finalToken += Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 1.0f)) == 0 ? _alphabet[Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, _alphabet.Length - 1f))].ToLower() : _alphabet[Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, _alphabet.Length - 1f))].ToUpper();
            }
            else
            {
                _finalToken += Mathf.RoundToInt(UnityEngine.Random.Range(0.0f, 9f)).ToString();
            }
        }
        token = _finalToken;
        return _finalToken;
    }

    /// <summary>
    /// Verifies token in PlayerPlatformPlayer and flags it as allowed so you can open the Input API
    /// </summary>
    /// <param name="token"></param>
    public void VerifyToken(string token)
    {
      if (token == PlatPlayer.token)
      {
        verified = true;
      }
    }

    /// <summary>
    /// Logs error 
    /// </summary>
    private void LogVerifyError()
    {
      ConsoleLogger.RunException("You are using the 'new' method on the class PlatPlayer. This is not allowed. Consider using PlatTools.GetPlatformPlayer.");
    }

    /// <summary>
    /// Sets the mouse position in the games screen to the windows screen
    /// </summary>
    public Vector2 TrySetLocalPositionToScreenSize(Vector2 pos)
    {
      return LocalToGlobal(pos);
    }
    /// <summary>
    /// This is because windows likes to slowdown your mouse cursor which game developers cannot control.
    /// This replaces the position
    /// </summary>
    /// <returns></returns>
    private Vector2 LocalToGlobal(Vector2 pos)
    {
      Vector2 GlobalOriginal = Input.mousePosition;
      Vector2 GlobalLocalised = GetGlobalCursorPosition(true);
      int SubtractedX = (int)GlobalLocalised.x - (int)GlobalOriginal.x;
      GlobalOriginal.y = Screen.height - GlobalOriginal.y;
      int SubtractedY = (int)GlobalLocalised.y - (int)GlobalOriginal.y;
      return new Vector2(pos.x + SubtractedX,Screen.height - pos.y + SubtractedY);
    }
    /// <summary>
    /// Returns the global coordinates of your mouse based on windows. Windows only.
    /// </summary>
    /// <param name="windows_view">Set to true if you want it to be more accurate to windows. False if you want it to be in unitys view</param>
    /// <returns></returns>
    public Vector2 GetGlobalCursorPosition(bool windows_view = false)
    {
      if (windows_view && CurrentDevice.currentPlatform == DevicePlatform.Windows)
      {
        if (system == null) system = new WindowsSystem();
        return system.GetGlobalCursorPosition();
      }
      else
      {
        return Input.mousePosition;
      }
      
    }

    /// <summary>
    /// Sets the cursors position based on windows coordinations
    /// </summary>
    /// <param name="pos"></param>
    public void SetGlobalCursorPosition(Vector2 pos)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows)
      {
        Debug.LogError("This function is only supported on windows.");
        return;
      }
      if (system == null) system = new WindowsSystem();
      system.SetGlobalCursorPosition(pos);
    }

    /// <summary>
    /// Sets the cursor position in unitys game view.
    /// </summary>
    /// <param name="pos"></param>
    public void SetLocalCursorPosition(Vector2 pos)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows)
      {
        Debug.LogError("This function is only supported on windows.");
        return;
      }
      pos = LocalToGlobal(pos);
      
      if (system == null) system = new WindowsSystem();
      system.SetGlobalCursorPosition(pos);
    }
    /// <summary>
    /// Performs a windows left mouse click
    /// </summary>
    public void MouseLeftClick()
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows)
      {
        Debug.LogError("This function is only supported on windows.");
        return;
      }
      if (system == null) system = new WindowsSystem();
      system.MouseLeftClick();
    }
    /// <summary>
    /// Performs a windows middle mouse click
    /// </summary>
    public void MouseMiddleClick()
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows)
      {
        Debug.LogError("This function is only supported on windows.");
        return;
      }
      if (system == null) system = new WindowsSystem();

      system.MouseMiddleClick();
    }
    /// <summary>
    /// Performs a windows right mouse click
    /// </summary>
    public void MouseRightClick()
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows)
      {
        Debug.LogError("This function is only supported on windows.");
        return;
      }
      if (system == null) system = new WindowsSystem();

      system.MouseRightClick();
    }

    #region Platform Player Input

      /// <summary>
      /// Gets any button down
      /// </summary>
      public bool GetAnyButtonDown
      {
        get { return Input.anyKeyDown || PlatTools.GetTriggerDown(ControllerTriggers.Left) || PlatTools.GetTriggerDown(ControllerTriggers.Right) ; }
      }

      /// <summary>
      /// Gets any button
      /// </summary>
      public bool GetAnyButton
      {
        get { return Input.anyKey || PlatTools.GetTrigger(ControllerTriggers.Left) || PlatTools.GetTrigger(ControllerTriggers.Right); }
      }
      /// <summary>
      /// Gets the key the axis is currently using.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <returns>The keyboard key.</returns>
      public string GetKeyName(string axisName,bool isAlt = false)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);
          string keyResults = "?";

          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return "None";
          }
          if (GamePadController.isAnyGamepadConnected)
          {
              if (axis.controllerAxisTrigger > ControllerTriggers.None)
              {
                  string trigger = axis.controllerAxisTrigger.ToString();
                  switch (trigger)
                  {
                      case "Left":
                          keyResults = "Left Trigger";
                          break;
                      case "Right":
                          keyResults = "Right Trigger";
                          break;
                      default:
                          keyResults = "Unknown Trigger";
                          break;
                  }
                  return keyResults;
              }
              else if (axis.controllerDPad > ControllerDPad.None)
              {
                  switch (axis.controllerDPad)
                  {
                      case ControllerDPad.AxisX:
                          keyResults = "Axis X DPad";
                          break;
                      case ControllerDPad.AxisY:
                          keyResults = "Y DPad";
                          break;
                      case ControllerDPad.Left:
                          keyResults = "DPad Left";
                          break;
                      case ControllerDPad.Up:
                          keyResults = "DPad Up";
                          break;
                      case ControllerDPad.Down:
                          keyResults = "DPad Down";
                          break;
                      case ControllerDPad.Right:
                          keyResults = "DPad Right";
                          break;
                      default:
                          keyResults = "Unknown DPad";
                          break;
                  }
                  return keyResults;
              }
              else if (axis.controllerStick > ControllerSticks.None)
              {
                  string stick = axis.controllerStick.ToString();
                  switch (stick)
                  {
                      case "X_Left":
                          keyResults = "Joystick X Left Stick";
                          break;
                      case "Y_Left":
                          keyResults = "Joystick Y Left Stick";
                          break;
                      case "X_Right":
                          keyResults = "Joystick X Right Stick";
                          break;
                      case "Y_Right":
                          keyResults = "Joystick Y Right Stick";
                          break;
                      default:
                          keyResults = "Unknown Stick";
                          break;
                  }

                  return keyResults;
              }
              else if (axis.controllerButtons > ControllerButtons.None)
              {
                  return "Button " + axis.controllerButtons.ToString();
              }
              else if (axis.controllerBumpers > ControllerBumpers.None)
              {
                  return axis.controllerBumpers.ToString() + " Bumper";
              }
          }
          string keyName = axis.positiveAxisKey.ToString();
          int keyValue = ((int)axis.positiveAxisKey);
          if (!isAlt && keyValue == 0 && axis.mouseButton != MouseButton.None)
          {
              if (axis.mouseButton == MouseButton.Left)
              {
                  return "Left Mouse Button";
              }
              else if (axis.mouseButton == MouseButton.Middle)
              {
                  return "Middle Mouse Button";
              }
              else if (axis.mouseButton == MouseButton.Right)
              {
                  return "Right Mouse Button";
              }
              else
              {
                  return "Mouse " + ((int)axis.mouseButton - 1).ToString();
              }
          }
          else if (isAlt)
          {
              keyName = axis.negativeAxisKey.ToString();
              keyValue = ((int)axis.negativeAxisKey);
              if (keyValue == 0 && axis.alternativeMouseButton != MouseButton.None)
              {
                  if (axis.alternativeMouseButton == MouseButton.Left)
                  {
                      return "Left Mouse Button";
                  }
                  else if (axis.alternativeMouseButton == MouseButton.Middle)
                  {
                      return "Middle Mouse Button";
                  }
                  else if (axis.alternativeMouseButton == MouseButton.Right)
                  {
                      return "Right Mouse Button";
                  }
                  else
                  {
                      return "Mouse " + ((int)axis.alternativeMouseButton - 1).ToString();
                  }
              }


          }
          if (keyValue == 13)
          {
              keyResults = "Enter";
          }
          else if (keyValue == 48)
          {
              keyResults = "0";
          }
          else if (keyValue == 49)
          {
              keyResults = "1";
          }
          else if (keyValue == 50)
          {
              keyResults = "2";
          }
          else if (keyValue == 51)
          {
              keyResults = "3";
          }
          else if (keyValue == 52)
          {
              keyResults = "4";
          }
          else if (keyValue == 53)
          {
              keyResults = "5";
          }
          else if (keyValue == 54)
          {
              keyResults = "6";
          }
          else if (keyValue == 55)
          {
              keyResults = "7";
          }
          else if (keyValue == 56)
          {
              keyResults = "8";
          }
          else if (keyValue == 57)
          {
              keyResults = "9";
          }
          else if (keyValue == 310 && CurrentDevice.currentPlatform == DevicePlatform.Windows)
          {
              keyResults = "Left Windows Key";
          }
          else if (keyValue == 309 && CurrentDevice.currentPlatform == DevicePlatform.Windows)
          {
              keyResults = "Right Windows Key";
          }
          else
          {
              keyResults = keyName;
          }

          return keyResults;
      }

      /// <summary>
      /// Resets the axis to its default axis bind.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      public void ResetKeyBind(string axisName)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);

          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }
          PlayerPrefs.DeleteKey(axisName+"_pASKey");
          PlayerPrefs.DeleteKey(axisName + "_pASAltKey");
          axis.positiveAxisKey = axis.positiveDefaultKey;
          axis.negativeAxisKey = axis.negativeDefaultKey;
          axis.mouseButton = axis.defaultMouseButton;
          axis.alternativeMouseButton = axis.defaultAltMouseButton;
          axis.controllerAxisTrigger = axis.defaultControllerTrigger;
          axis.controllerDPad = axis.defaultControllerDPad;
          axis.controllerStick = axis.defaultControllerStick;
      }

      /// <summary>
      /// Sets the axis to use a new trigger.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <param name="trigger">trigger.</param>
      public void SetTriggerBind(string axisName, ControllerTriggers trigger)
      {
          
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);
          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }
          PlayerPrefs.SetString(axisName+"_pASKey", "ControllerTrigger_"+trigger.ToString());
          PlayerPrefs.DeleteKey(axisName + "_pASAltKey");
          axis.controllerAxisTrigger = trigger;
          axis.controllerDPad = ControllerDPad.None;
          axis.controllerStick = ControllerSticks.None;
      }

      /// <summary>
      /// Sets the axis to a new d-pad.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <param name="trigger">d-pad.</param>
      public void SetDPadBind(string axisName, ControllerDPad trigger)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);
          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }
          PlayerPrefs.SetString(axisName + "_pASKey", "ControllerDPad_" + trigger.ToString());
          PlayerPrefs.DeleteKey(axisName + "_pASAltKey");
          axis.controllerDPad = trigger;
          axis.controllerAxisTrigger = ControllerTriggers.None;
          axis.controllerStick = ControllerSticks.None;
      }

      /// <summary>
      /// Sets the axis to a new controller stick.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <param name="trigger">stick.</param>
      public void SetStickBind(string axisName, ControllerSticks trigger)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);

          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }
          PlayerPrefs.SetString(axisName + "_pASKey", "ControllerStick_" + trigger.ToString());
          PlayerPrefs.DeleteKey(axisName + "_pASAltKey");
          axis.controllerStick = trigger;
          axis.controllerAxisTrigger = ControllerTriggers.None;
          axis.controllerDPad = ControllerDPad.None;
      }

      /// <summary>
      /// Sets the axis to a new mouse button.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <param name="alt">If set to <c>true</c> changes the alt key bind. Only works for Windows.</param>
      /// <param name="mouseButton">mouse button.</param>
      public void SetMouseBind(string axisName, bool alt, MouseButton mouseButton)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);

          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }

          if (alt)
          {
              PlayerPrefs.SetString(axisName + "_pASAltKey", "MouseButton_" + mouseButton.ToString());
              axis.alternativeMouseButton = mouseButton;
              axis.negativeAxisKey = KeyCode.None;
              return;
          }
          PlayerPrefs.SetString(axisName + "_pASKey", "MouseButton_" + mouseButton.ToString());
          axis.mouseButton = mouseButton;
          axis.positiveAxisKey = KeyCode.None;
      }

      /// <summary>
      /// Sets the axis to a new key bind.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      /// <param name="alt">If set to <c>true</c> changes the alt key bind. Only works for Windows.</param>
      /// <param name="key">key.</param>
      public void SetKeyBind(string axisName, bool alt, KeyCode key)
      {
          if (!verified) LogVerifyError();
          PlatformAxises axis = GetAxisScript.FindAxis(axisName);

          if (axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return;
          }
          if (GamePadController.isAnyGamepadConnected)
          {
              axis.controllerButtons = ControllerButtons.None;
              axis.controllerAxisTrigger = ControllerTriggers.None;
              axis.controllerDPad = ControllerDPad.None;
          }

          if (alt)
          {
              PlayerPrefs.SetString(axisName+"_pASAltKey", key.ToString());
              axis.alternativeMouseButton = MouseButton.None;
              axis.negativeAxisKey = key;
              return;
          }
          PlayerPrefs.SetString(axisName + "_pASKey", key.ToString());
          axis.mouseButton = MouseButton.None;
          axis.positiveAxisKey = key;
          
      }

    public bool CustomAxisExists(string axisName, bool isAlt = false)
    {
      if (isAlt)
      {
        return PlayerPrefs.HasKey(axisName + "_pASAltKey");
      }
      return PlayerPrefs.HasKey(axisName + "_pASKey");
    }

    private object GetSavedKeyBind(string axisName, bool isAlt = false)
    {
      if (!isAlt)
      {
        if (PlayerPrefs.GetString(axisName + "_pASKey").StartsWith("MouseButton_"))
        {
          return (MouseButton)Enum.Parse(typeof(MouseButton), PlayerPrefs.GetString(axisName + "_pASKey", "None").Replace("MouseButton_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASKey").StartsWith("ControllerTrigger_"))
        {
          return (ControllerTriggers)Enum.Parse(typeof(ControllerTriggers), PlayerPrefs.GetString(axisName + "_pASKey", "None").Replace("ControllerTrigger_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASKey").StartsWith("ControllerDPad_"))
        {
          return (ControllerDPad)Enum.Parse(typeof(ControllerDPad), PlayerPrefs.GetString(axisName + "_pASKey", "None").Replace("ControllerDPad_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASKey").StartsWith("ControllerStick_"))
        {
          return (ControllerSticks)Enum.Parse(typeof(ControllerSticks), PlayerPrefs.GetString(axisName + "_pASKey", "None").Replace("ControllerStick_", ""));
        }
        else
        {
          return (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(axisName + "_pASKey", "None"));
        }
      }
      else
      {
        if (PlayerPrefs.GetString(axisName + "_pASAltKey").StartsWith("MouseButton_"))
        {
          return (MouseButton)Enum.Parse(typeof(MouseButton), PlayerPrefs.GetString(axisName + "_pASAltKey", "None").Replace("MouseButton_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASAltKey").StartsWith("ControllerTrigger_"))
        {
          return (ControllerTriggers)Enum.Parse(typeof(ControllerTriggers), PlayerPrefs.GetString(axisName + "_pASAltKey", "None").Replace("ControllerTrigger_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASAltKey").StartsWith("ControllerStick_"))
        {
          return (ControllerSticks)Enum.Parse(typeof(ControllerSticks), PlayerPrefs.GetString(axisName + "_pASAltKey", "None").Replace("ControllerStick_", ""));
        }
        else if (PlayerPrefs.GetString(axisName + "_pASAltKey").StartsWith("ControllerDPad_"))
        {
          return (ControllerDPad)Enum.Parse(typeof(ControllerDPad), PlayerPrefs.GetString(axisName + "_pASAltKey", "None").Replace("ControllerDPad_", ""));
        }
        else
        {
          return (KeyCode)Enum.Parse(typeof(KeyCode), PlayerPrefs.GetString(axisName + "_pASAltKey", "None"));
        }
      }
    }

    #region Input Functions
      /// <summary>
      /// Gets the axis from the Axis System.
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      public float GetAxis(string axisName)
      {
          PlatformAxises Axis = GetAxisScript.FindAxis(axisName);
          if (Axis == null)
          {
            Debug.LogError("The axis " + axisName + " could not be found.");
            return 0f;
          }
        float output = Axis.smoothedValue + ValueStorer.Get<float>(axisName + "_pA", 0f);
          return output;
      }

      /// <summary>
      /// Gets the axis from the Axis System (RAW).
      /// </summary>
      /// <param name="axisName">Axis name.</param>
      public float GetAxisRaw(string axisName)
      {
          PlatformAxises Axis = GetAxisScript.FindAxis(axisName);
          if (Axis == null)
          {
              Debug.LogError("The axis " + axisName + " could not be found.");
              return 0f;
          }
        float output = Axis.value + ValueStorer.Get<float>(axisName + "_pA", 0f);
          return output;
      }

      /// <summary>
      /// Gets the button down.
      /// </summary>
      public bool GetButtonDown(string button)
      {

          PlatformAxises ButtonP = GetAxisScript.FindAxis(button);
          if (ButtonP == null)
          {
              Debug.LogError("The button " + button + " could not be found.");
              return false;
          }
          return ButtonP.pressedDown || MobileInput.GetMobileButtonDown(button);
      }

      /// <summary>
      /// Gets the button.
      /// </summary>
      public bool GetButton(string button)
      {
          PlatformAxises ButtonP = GetAxisScript.FindAxis(button);
          if (ButtonP == null)
          {
              Debug.LogError("The button " + button + " could not be found.");
              return false;
          }
        return ButtonP.pressed || ValueStorer.Get<bool>(button+"_pAPressed",false);
      }
      /// <summary>
      /// Gets the button up.
      /// </summary>
      public bool GetButtonUp(string button)
      {

        PlatformAxises ButtonP1 = GetAxisScript.FindAxis(button);
          if (ButtonP1 == null)
          {
              Debug.LogError("The button " + button + " could not be found.");
              return false;
          }
          return ButtonP1.pressedUp || MobileInput.GetMobileButtonUp(button);
      }
    #endregion

    #endregion

  }
}
