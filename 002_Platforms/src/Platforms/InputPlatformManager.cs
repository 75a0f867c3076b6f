/*
 * Keeps one input manager per play session and routes platform errors to on-screen pop-ups. Awake
 * and Start each remove an extra manager, the first by counting live instances and the second
 * through the static instance. The surviving manager can persist across scene loads, subscribes
 * CreateErrorMessage to ConsoleLogger.exceptionReceived, and copies every axis's bindings into
 * that axis's default fields. OnDestroy drops the subscription again.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Platforms.Console.Logger;

namespace Platforms {
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class InputPlatformManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first manager to finish Start in play mode. A later manager that finds a
        /// different instance here destroys its own GameObject.
        /// </summary>
        private static InputPlatformManager instance;
        [Tooltip("Do not destroy the GameObject when switching scenes.")]
        public bool dontDestroyOnLoad;
        [Tooltip("Show the platforms error messages on the game.")]
        public bool showErrorMessagesInGame = true;

        void Awake()
        {
            // FindObjectsOfType also counts this object, so a count of two or more means another
            // manager already exists, such as one kept by DontDestroyOnLoad when a new scene
            // brings its own. This object is then removed at once, so its Start never runs.
            if (Application.isPlaying && FindObjectsOfType<InputPlatformManager>().Length >= 2)
            {
                DestroyImmediate(gameObject);
                return;
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // Because of ExecuteInEditMode this also runs outside play mode, so the two companion
            // components get added in the editor as well.
            if (!GetComponent<GetAxisScript>())
            {
                gameObject.AddComponent<GetAxisScript>();
            }
            if (!GetComponent<PlatformAxisInput>())
            {
                gameObject.AddComponent<PlatformAxisInput>();
            }
            if (Application.isPlaying)
            {
                if (instance != null && instance != this)
                {
                    Destroy(gameObject);
                    return;
                }
                else
                {
                    if (dontDestroyOnLoad)
                    {
                        DontDestroyOnLoad(gameObject);
                    }
                    if (showErrorMessagesInGame)
                    {
                        if (Application.isEditor)
                        {
                            ConsoleLogger.Log("In-game Platforms Error Messages are enabled. If any error was caught in platforms, it will also display in the game.");
                        }
                        // The handler is added only here, in play mode with in-game messages
                        // enabled. Removing it in OnDestroy does no harm when it was never added.
                        ConsoleLogger.exceptionReceived += CreateErrorMessage;
                    }
                    instance = this;
                    foreach (PlatformAxises axis in GetComponent<PlatformAxisInput>().axises)
                    {
                        // Stores the bindings as they stand when the manager starts, before any
                        // reassignment at run time, in each axis's default fields.
                        axis.positiveDefaultKey = axis.positiveAxisKey;
                        axis.negativeDefaultKey = axis.negativeAxisKey;
                        axis.defaultControllerBumpers = axis.controllerBumpers;
                        axis.defaultControllerButtons = axis.controllerButtons;
                        axis.defaultControllerDPad = axis.controllerDPad;
                        axis.defaultControllerStick = axis.controllerStick;
                        axis.defaultControllerTrigger = axis.controllerAxisTrigger;
                        axis.defaultMouseButton = axis.mouseButton;
                        axis.defaultMouseScrollWheel = axis.mouseScrollWheel;
                    }
                }
            }
        }

        void OnDestroy()
        {
            if (!Application.isPlaying)
            {
                return;
            }
            ConsoleLogger.exceptionReceived -= CreateErrorMessage;
        }

        public void CreateErrorMessage(Exception exception)
        {
            // If the Error Message resource is missing, the expected prefab path is logged and
            // nothing is shown. Otherwise the prefab is cloned, and the PlatformsErrorMessage
            // found under its first Canvas shows the exception's message with a timer of 15.0.
            if (Resources.Load("Error Message") == null)
            {
                ConsoleLogger.LogError("The following file doesn't exist: " + Application.dataPath.Replace(Path.DirectorySeparatorChar, '/') + "/Platforms/Resources/Error Message.prefab");
                return;
            }
            GameObject error = Instantiate(Resources.Load<GameObject>("Error Message"));
            PlatformsErrorMessage errorMessage = error.GetComponentInChildren<Canvas>().GetComponentInChildren<PlatformsErrorMessage>();
            errorMessage.StartWork(exception.Message, 15.0f);
        }

        /// <summary>
        /// Works like the overload above, but the caller chooses the timer passed to StartWork.
        /// </summary>
        public void CreateErrorMessage(Exception exception, float timer)
        {
            if (Resources.Load("Error Message") == null)
            {
                ConsoleLogger.LogError("The following file doesn't exist: " + Application.dataPath.Replace(Path.DirectorySeparatorChar, '/') + "/Platforms/Resources/Error Message.prefab");
                return;
            }
            GameObject error = Instantiate(Resources.Load<GameObject>("Error Message"));
            PlatformsErrorMessage errorMessage = error.GetComponentInChildren<Canvas>().GetComponentInChildren<PlatformsErrorMessage>();
            errorMessage.StartWork(exception.Message, timer);
        }
    }
}
