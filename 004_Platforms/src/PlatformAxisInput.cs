using Platforms.Console.Logger;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Platforms.Windows;
using Platforms.Internal;
namespace Platforms
{
    #region Axis '->' Button Master Script Input
    /// <summary>
    /// This is the main axis script. This is what every script refers to when using axis's in the PlatformAxisInput.
    /// </summary>
    public class PlatformAxisInput : MonoBehaviour
    {
        /// <summary>
        /// Makes sure its ready for PlatformInput API
        /// </summary>
        [HideInInspector]
        public bool isReady;
        public bool logLoadedAxises = true;
        public PlatformAxises[] axises;

        void Start()
        {
            //set axises
            foreach (PlatformAxises axis in axises)
            {
                //set default bind
                axis.defaultControllerDPad = axis.controllerDPad;
                axis.defaultControllerBumpers = axis.controllerBumpers;
                axis.defaultControllerButtons = axis.controllerButtons;
                axis.defaultControllerStick = axis.controllerStick;
                axis.defaultControllerTrigger = axis.controllerAxisTrigger;
                axis.defaultMouseButton = axis.mouseButton;
                axis.defaultAltMouseButton = axis.alternativeMouseButton;
                axis.defaultMouseScrollWheel = axis.mouseScrollWheel;
                axis.negativeDefaultKey = axis.negativeAxisKey;
                axis.positiveDefaultKey = axis.positiveAxisKey;
                //override the positive and negative keys with the saved key binds.
                //Check if axisName is saved
                if (CustomAxisExists(axis.AxisName, false))
                {
                    object savedKeybind = GetSavedKeyBind(axis.AxisName);
                    if (savedKeybind.GetType() == typeof(KeyCode))
                    {
                        axis.positiveAxisKey = (KeyCode)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerTriggers))
                    {
                        axis.controllerAxisTrigger = (ControllerTriggers)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(MouseButton))
                    {
                        axis.mouseButton = (MouseButton)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerSticks))
                    {
                        axis.controllerStick = (ControllerSticks)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerDPad))
                    {
                        axis.controllerDPad = (ControllerDPad)savedKeybind;
                    }
                }
                if (CustomAxisExists(axis.AxisName, true))
                {
                    object savedKeybind = GetSavedKeyBind(axis.AxisName, true);
                    if (savedKeybind.GetType() == typeof(KeyCode))
                    {
                        axis.negativeAxisKey = (KeyCode)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerTriggers))
                    {
                        axis.controllerAxisTrigger = (ControllerTriggers)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(MouseButton))
                    {
                        axis.alternativeMouseButton = (MouseButton)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerSticks))
                    {
                        axis.controllerStick = (ControllerSticks)savedKeybind;
                    }
                    else if (savedKeybind.GetType() == typeof(ControllerDPad))
                    {
                        axis.controllerDPad = (ControllerDPad)savedKeybind;
                    }
                }

                //log
                if (logLoadedAxises)
                {
                    ConsoleLogger.Log("Loaded axis: " + axis.AxisName);
                }
            }
            isReady = true;
        }

        private bool CustomAxisExists(string axisName, bool isAlt = false)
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

        /// <summary>
        /// Finds the axisname 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public PlatformAxises[] FindAxisName(string name)
        {
            var PlatformAxis = Array.FindAll(axises, axis => axis.AxisName == name);
            if (PlatformAxis == null || PlatformAxis.Length == 0) return null;
            else if (PlatformAxis.Length > 1)
            {
                ConsoleLogger.RunInputException("You are trying to use this axis that has more than one array. Unfortunately, platforms doesn't have the ability to do that. Please remove one array of the axis.");
            }

            return PlatformAxis;
        }
    }

    #endregion

}
