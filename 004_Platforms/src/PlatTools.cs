using System;
using Platforms.Windows;
using UnityEngine;
using Platforms.XInputDotNetPure;
using UnityEngine.SceneManagement;
using Platforms.Internal;
namespace Platforms
{
  /// <summary>
  /// The main core class that controls the Platforms System.
  /// 
  /// HOW TO USE:
  /// In PlatTools, you can create a platform player. This gets useful when needing to get input from a specific axis.
  /// 
  /// To Create a player you can use the .GetPlatformPlayer method.
  ///
  /// To do this, you can say, "PlatPlayer pPlayer = PlatTools.GetPlatformPlayer();"
  ///
  /// Don't use the "new" keyword for PlatPlayer, this is not allowed and can mess the whole system up.
  /// 
  /// From here, you can use your normal unity functions which can be accessed later in this document, or you can use the settings such as:
  /// "pplayer.SetKeyBind("Horizontal", false, KeyCode.KeypadEnter);"
  /// "pplayer.SetGlobalCursorPosition(new Vector3(-500,20,0));"
  /// "pplayer.MouseRightClick();"
  /// "bool mypressedPlayerButton = pPlayer.GetButton("Submit");"
  /// 
  /// In the Platforms System, you can create controller support easily. For each function located in the Platforms > Inputs, Platforms can compile controller & gamepad support
  /// directly into your game easily.
  /// Example
  /// GetAxis("Horizontal"); //Can be controlled by D-Key, Controller Joystick, Controller Triggers, Keyboard Keys and Mouse Axis.
  /// 
  /// </summary>
  [HelpURL("https://platforms-docs.example/unityplatforms/docs/PlatTools")]
  public class PlatTools
  {
    public static int GamePadIndex = 0;
    protected static string tokenToInput;
    /// <summary>
    /// Gets the PlatformPlayer token
    /// </summary>
    /// <returns>The active token to use in the platform player</returns>
    private static string GetToken()
    {

      if (string.IsNullOrEmpty(tokenToInput))
      {
        return tokenToInput = PlatPlayer.GenerateToken();
      }
      else
      {
        return tokenToInput;
      }
    }

    private static PlatPlayer platformPlayer;
    
    /// <summary>
    /// Gets the platform player.
    /// </summary>
    /// <returns>The platform player.</returns>
    /// 
    public static PlatPlayer GetPlatformPlayer()
    {
      if (platformPlayer == null)
      {
        platformPlayer = new PlatPlayer();
        string token = GetToken();
        platformPlayer.VerifyToken(token);
        return platformPlayer;
      }
      else
      {
        return platformPlayer;
      }
    }
    [Obsolete("Getting platform player with index is no longer neccessary. You can now just use PlatTools.GetPlatformPlayer()")]
    /// <summary>
    /// Gets the platform player.
    /// </summary>
    /// <returns>The platform player.</returns>
    /// <param name="i">Not used</param>
    public static PlatPlayer GetPlatformPlayer(uint i)
    {
      return GetPlatformPlayer();
    }


    private static bool pressedLeftTrigger;
    private static bool pressedRightTrigger;
    private static bool pressedLeftTriggerUp;
    private static bool pressedRightTriggerUp;

    /// <summary>
    /// Gets the trigger.
    /// </summary>
    /// <returns>If the trigger is pressed as a bool</returns>
    /// <param name="trigger">The trigger which can be left or right</param>
    private static bool GetTriggerIndex(ControllerTriggers trigger)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;
      if (!GamePadController.isAnyGamepadConnected) return false;
      GamePadTriggers triggerpressed = GamePad.GetState((PlayerIndex)GamePadIndex).Triggers;
      return triggerpressed.Left == 1.0f && trigger == ControllerTriggers.Left || triggerpressed.Right == 1.0f && trigger == ControllerTriggers.Right;
    }
    private static bool GetTriggerIndexZero(ControllerTriggers trigger)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;
      if (!GamePadController.isAnyGamepadConnected) return false;
      GamePadTriggers triggerpressed = GamePad.GetState(((PlayerIndex)GamePadIndex)).Triggers;
      return triggerpressed.Left == 0.0f && trigger == ControllerTriggers.Left || triggerpressed.Right == 0.0f && trigger == ControllerTriggers.Right;
    }
    /// <summary>
    /// Gets the trigger down.
    /// </summary>
    /// <param name="trigger">The trigger which can be left or right</param>
    public static bool GetTriggerDown(ControllerTriggers trigger)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;
      if (!GamePadController.isAnyGamepadConnected) return false;
      if (GetTriggerIndex(ControllerTriggers.Left) && !pressedLeftTrigger && trigger == ControllerTriggers.Left)
      {
        pressedLeftTrigger = true;
        return true;
      }
      else if (GetTriggerIndex(ControllerTriggers.Right) && !pressedRightTrigger && trigger == ControllerTriggers.Right)
      {
        pressedRightTrigger = true;
        return true;
      }
      else if (GetTriggerIndexZero(ControllerTriggers.Left) && pressedLeftTrigger)
      {
        pressedLeftTrigger = false;
      }
      else if (GetTriggerIndexZero(ControllerTriggers.Right) && pressedRightTrigger)
      {
        pressedRightTrigger = false;
      }

      return false;
    }
    /// <summary>
    /// Gets the trigger.
    /// </summary>
    /// <returns>If the trigger is pressed as a bool</returns>
    /// <param name="trigger">The trigger which can be left or right</param>
    public static bool GetTrigger(ControllerTriggers trigger)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;
      if (!GamePadController.isAnyGamepadConnected) return false;
      return GetTriggerIndex(ControllerTriggers.Left) && trigger == ControllerTriggers.Left || GetTriggerIndex(ControllerTriggers.Right) && trigger == ControllerTriggers.Right;
    }

    /// <summary>
    /// Gets the trigger.
    /// </summary>
    /// <returns>If the trigger is pressed as a bool</returns>
    /// <param name="trigger">The trigger which can be left or right</param>
    /// <param name="player">Player index.</param>
    public static bool GetTrigger(ControllerTriggers trigger, PlayerIndex player)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;
      if (!GamePadController.isAnyGamepadConnected) return false;
      GamePadState state = GamePad.GetState(player);
      return state.Triggers.Left == 1.0f && trigger == ControllerTriggers.Left || state.Triggers.Right == 1.0f && trigger == ControllerTriggers.Right;
    }
    /// <summary>
    /// Gets the trigger up.
    /// </summary>
    /// <returns>If the trigger is let go or not as a bool</returns>
    /// <param name="trigger">The trigger which can be left or right</param>
    /// <param name="player">Player index.</param>
    public static bool GetTriggerUp(ControllerTriggers trigger, PlayerIndex player)
    {
      if (CurrentDevice.currentPlatform != DevicePlatform.Windows) return false;

      if (!GamePadController.isAnyGamepadConnected) return false;

      GamePadState state = GamePad.GetState(player);

      if (state.Triggers.Left == 0f && trigger == ControllerTriggers.Left || state.Triggers.Right == 0f && trigger == ControllerTriggers.Right)
      {
        if (trigger == ControllerTriggers.Left && pressedLeftTriggerUp || trigger == ControllerTriggers.Right && pressedRightTriggerUp)
        {
          if (trigger == ControllerTriggers.Left) pressedLeftTriggerUp = false;
          else pressedRightTriggerUp = false;
          return true;
        }
      }
      else
      {
        if (trigger == ControllerTriggers.Left) pressedLeftTriggerUp = true;
        else if (trigger == ControllerTriggers.Right) pressedRightTriggerUp = true;
        return false;
      }
      return trigger == ControllerTriggers.Left ? pressedLeftTriggerUp : trigger == ControllerTriggers.Right ? pressedRightTriggerUp : false; 
    }


  }
}
