/*
 * Builds and maintains the key-binding menu. GenerateUI clones a prefab, fills one row per input
 * axis with its name and its main and alternative key labels, and then removes the template row.
 * Update waits for the input component to report ready, then wraps each row in a KeyBind whose
 * buttons start a reassignment when clicked. On desktop, LateUpdate tears those bindings down
 * whenever gamepad availability flips, so that the next Update rebuilds them with fresh labels.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Platforms.Console.Logger;

namespace Platforms {
    public class KeyBindEditorMode
    {

    }

    public class KeybindManager : MonoBehaviour
    {
        public PlatformAxisInput PlatformsInputManager;
        public KeyBindsConfigurtion Configuration;
        PlatPlayer player;
        GameObject template;
        /// <summary>
        /// True once the KeyBind list has been built for the current controller state. LateUpdate
        /// clears it to ask for a rebuild.
        /// </summary>
        bool ready;
        /// <summary>
        /// Holds the controller state seen on the previous LateUpdate. It starts false, so a
        /// gamepad already connected at startup causes one rebuild.
        /// </summary>
        bool LastControllerDetected;

        private void Update()
        {
            // While no input component is assigned, look for one and try again next frame.
            if (!PlatformsInputManager & !ready)
            {
                PlatformsInputManager = FindObjectOfType<PlatformAxisInput>();
                return;
            }
            if (!ready && PlatformsInputManager.isReady)
            {
                ready = true;
                // The player is fetched once and reused across rebuilds.
                if (player == null)
                {
                    player = PlatTools.GetPlatformPlayer();
                }
                // Rows are wrapped only while the list is empty, so a rebuild never stacks a
                // second set of click listeners on the same buttons.
                if (PlatformsInputManager != null && Configuration != null && Configuration.keyBinds.Count <= 0)
                {
                    Transform[] children = Configuration.transform.GetComponentInChildren<ScrollRect>().content.Cast<Transform>().ToArray();
                    for (int i = 0; i < children.Length; i++)
                    {
                        Transform panel = children[i];
                        // Rows are matched to axes by the text of their first child, and with
                        // duplicate names the first match wins. A row with no matching axis gets a
                        // placeholder axis that carries only that name.
                        PlatformAxises[] elementsInArray = Array.FindAll(PlatformsInputManager.axises, element => element.AxisName == panel.GetChild(0).GetComponent<Text>().text);
                        PlatformAxises axis;
                        if (elementsInArray.Length == 0)
                        {
                            axis = new PlatformAxises();
                            axis.AxisName = panel.GetChild(0).GetComponent<Text>().text;
                        }
                        else
                        {
                            axis = elementsInArray[0];
                        }
                        KeyBindsConfigurtion.KeyBind keyBind = new KeyBindsConfigurtion.KeyBind();
                        // Row layout: child 0 holds the name, child 1 is the main button, and
                        // child 1 of child 2 is the alternative button.
                        keyBind.MainButton = panel.GetChild(1).GetComponent<Button>();
                        keyBind.AlternativeButton = panel.GetChild(2).transform.GetChild(1).GetComponent<Button>();
                        keyBind.KeyName = axis.AxisName;
                        // The labels come from the player, not from the axis fields; the second
                        // argument selects the alternative key.
                        keyBind.MainButton.GetComponentInChildren<Text>().text = player.GetKeyName(axis.AxisName);
                        keyBind.AlternativeButton.GetComponentInChildren<Text>().text = player.GetKeyName(axis.AxisName, true);
                        // keyBind is a new local on each pass, so every listener captures its own
                        // row. The label to update is handed to Configuration before the
                        // assignment starts.
                        keyBind.MainButton.onClick.AddListener(delegate
                        {
                            Configuration.textInput = keyBind.MainButton.GetComponentInChildren<Text>();
                            Configuration.StartAssignment(keyBind.KeyName);
                        });
                        keyBind.AlternativeButton.onClick.AddListener(delegate
                        {
                            Configuration.textInput = keyBind.AlternativeButton.GetComponentInChildren<Text>();
                            Configuration.StartAssignmentAlt(keyBind.KeyName);
                        });
                        Configuration.keyBinds.Add(keyBind);
                    }
                }
            }
        }
        private void LateUpdate()
        {
            if (!PlatformsInputManager || !PlatformsInputManager.isReady || CurrentDevice.currentPlatform != PFPlatform.Desktop)
            {
                return;
            }
            // Nothing is torn down while a key is being captured, so a controller change during an
            // assignment is handled only after it finishes.
            if (Configuration != null && Configuration.waitingForKey)
            {
                return;
            }
            bool isAnyControllerDetected = GamePadController.isAnyGamepadConnected && Controller.isEnabled;
            // For example, plugging in a gamepad turns false into true. Listeners are stripped and
            // the list is emptied, and with ready false the next Update rebuilds every row.
            if (isAnyControllerDetected != LastControllerDetected)
            {
                ready = false;
                if (Configuration != null)
                {
                    foreach (KeyBindsConfigurtion.KeyBind bind in Configuration.keyBinds)
                    {
                        bind.MainButton.onClick.RemoveAllListeners();
                        bind.AlternativeButton.onClick.RemoveAllListeners();
                    }
                    Configuration.keyBinds.Clear();
                }
            }
            LastControllerDetected = isAnyControllerDetected;
        }

        public void GenerateUI()
        {
            if (Resources.Load("Keybind Prefab") == null)
            {
                ConsoleLogger.LogError("The following file doesn't exist: " + Application.dataPath.Replace(Path.DirectorySeparatorChar, '/') + "/Platforms/Resources/Keybind Prefab.prefab");
                return;
            }
            if (PlatformsInputManager.axises.Length == 0)
            {
                ConsoleLogger.LogError("No Axises were found on the Input Manager.");
                return;
            }
            // This local hides the field. The field is set below to the prefab's first scroll row,
            // which is the source for every clone.
            GameObject template = Resources.Load<GameObject>("Keybind Prefab");
            template = Instantiate(template);
            //Clean the name
            template.name = "Platforms Configuration Manager";
            template.transform.SetParent(transform);
            Configuration = template.GetComponent<KeyBindsConfigurtion>();
            this.template = Configuration.transform.transform.GetComponentInChildren<ScrollRect>().content.GetChild(0).gameObject;
            for (int i = 0; i < PlatformsInputManager.axises.Length; i++)
            {
                PlatformAxises axis = PlatformsInputManager.axises[i];
                Transform newPanel = Instantiate(this.template, this.template.transform.position, this.template.transform.rotation).transform;
                newPanel.SetParent(Configuration.transform.GetChild(1).GetComponent<ScrollRect>().content.transform);
                // SetParent keeps world scale by default, so the local scale is reset to one after
                // reparenting.
                newPanel.localScale = new Vector3(1, 1, 1);
                newPanel.GetChild(0).GetComponent<Text>().text = axis.AxisName;
                // A mouse button is shown only when the key is KeyCode.None and a mouse button is
                // set. The label is then the button's name followed by " Mouse Button".
                if (axis.positiveAxisKey == KeyCode.None && axis.mouseButton != MouseButton.None)
                {
                    newPanel.GetChild(1).GetComponentInChildren<Text>().text = axis.mouseButton.ToString() + " Mouse Button";
                }
                else
                {
                    newPanel.GetChild(1).GetComponentInChildren<Text>().text = axis.positiveAxisKey.ToString();
                }
                // The alternative label uses the negative key, or the alternative mouse button
                // under the same rule.
                if (axis.negativeAxisKey == KeyCode.None && axis.alternativeMouseButton != MouseButton.None)
                {
                    newPanel.GetChild(2).transform.GetChild(1).GetComponentInChildren<Text>().text = axis.alternativeMouseButton.ToString() + " Mouse Button";
                }
                else
                {
                    newPanel.GetChild(2).transform.GetChild(1).GetComponentInChildren<Text>().text = axis.negativeAxisKey.ToString();
                }
                newPanel.GetChild(3).GetComponent<Text>().text = axis.AxisName;
                // Hides child 0 and shows child 3, which holds the same axis name.
                newPanel.GetChild(0).gameObject.SetActive(false);
                newPanel.transform.GetChild(3).gameObject.SetActive(true);
            }
            // DestroyImmediate removes the template at once, so later scans of the scroll content
            // see only axis rows.
            DestroyImmediate(this.template);
        }
    }
}
