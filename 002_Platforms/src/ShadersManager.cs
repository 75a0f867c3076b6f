/*
 * Switches materials between StandardShader and DiffuseShader when the 1.4Shaders bool setting
 * changes: true selects DiffuseShader, false StandardShader. While enabled it listens to
 * Settings.OnSettingChanged, and Start applies the stored value once. Each switch updates the
 * shared materials of the collected mesh renderers, then the door, swinging door, school window
 * and Mats materials. ShadersCompleted records the last applied state so a repeated value does
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShadersManager : MonoBehaviour
{
    /// <summary>
    /// Filled once, the first time the setting is true, from Resources.FindObjectsOfTypeAll, which
    /// also returns inactive objects and assets; reused for later switches.
    /// </summary>
    [HideInInspector]
    MeshRenderer[] MeshRenderers;
    public Shader StandardShader;
    public Shader DiffuseShader;
    /// <summary>
    /// Last applied state; it starts false, so a false value changes nothing until true has been
    /// applied.
    /// </summary>
    bool ShadersCompleted = false;

    public bool IsSchool;

    public WindowScript Window;

    [SerializeField]
    Material[] Skipped;
    [SerializeField]
    Material[] Mats;
    private void OnEnable()
    {
        Settings.OnSettingChanged += OnValChange;
    }
    private void Start()
    {
        OnValChange("1.4Shaders", Settings.GetBool("1.4Shaders", false));
    }
    private void OnDisable()
    {
        Settings.OnSettingChanged -= OnValChange;
    }

    /// <summary>
    /// Materials already handled or skipped during one switch, so a material shared by several
    /// renderers is changed once; cleared after the renderer loop.
    /// </summary>
    List<Material> Materials = new List<Material>();
    void OnValChange(string name, object val)
    {
        if (name == "1.4Shaders")
        {
            bool doshaders = (bool)val;

            if (doshaders)
            {
                if (MeshRenderers == null || MeshRenderers.Length == 0)
                {
                    MeshRenderers = (MeshRenderer[])Resources.FindObjectsOfTypeAll(typeof(MeshRenderer));
                }
            }
            // Example: a stored false at Start leaves MeshRenderers null and does nothing.
            // Switching to true collects the renderers and applies DiffuseShader, and switching
            // back to false applies StandardShader to the same set.
            if (MeshRenderers != null)
            {
                if (ShadersCompleted != doshaders)
                {
                    ShadersCompleted = doshaders;
                    Materials.AddRange(Skipped);
                    
                    foreach (MeshRenderer rend in MeshRenderers)
                    {
                        // Any exception for one renderer is swallowed and the loop moves on.
                        try
                        {
                            if (Materials.Contains(rend.sharedMaterial)) continue;
                            if (rend.GetComponent<TMP_Text>()) continue;
                            if (rend.GetComponent<Text>()) continue;
                            if (rend.sharedMaterial.name == "Sprites_NewDefault") continue;

                            // Changing the shared material affects every object that uses it.
                            rend.sharedMaterial.shader = doshaders ? DiffuseShader : StandardShader;
                            Materials.Add(rend.sharedMaterial);
                        }
                        catch { }
                    }
                    Materials.Clear();

                    // Door, swinging door and Mats materials are deduplicated by name. Of two
                    // materials with the same name only the first is changed, and a locked
                    // material is changed only alongside a newly seen open material.
                    List<string> UpdatedObjects = new List<string>();

                    DoorScript[] Doors = Resources.FindObjectsOfTypeAll<DoorScript>();
                    foreach (DoorScript Door in Doors)
                    {
                        if (!UpdatedObjects.ToList().Contains(Door.open.name))
                        {
                            UpdatedObjects.Add(Door.open.name);

                            Door.open.shader = doshaders ? DiffuseShader : StandardShader;
                            if (Door.locked != null)
                            {
                                Door.locked.shader = doshaders ? DiffuseShader : StandardShader;
                            }
                        }
                    }

                    SwingingDoorScript[] swingingDoors = Resources.FindObjectsOfTypeAll<SwingingDoorScript>();
                    foreach (SwingingDoorScript swingingDoor in swingingDoors)
                    {
                        if (!UpdatedObjects.ToList().Contains(swingingDoor.open.name))
                        {
                            UpdatedObjects.Add(swingingDoor.open.name);

                            swingingDoor.open.shader = doshaders ? DiffuseShader : StandardShader;
                            if (swingingDoor.locked != null)
                            {
                                swingingDoor.locked.shader = doshaders ? DiffuseShader : StandardShader;
                            }
                        }
                    }

                    // The broken window materials change only in school scenes with a window
                    // assigned.
                    if (IsSchool && Window)
                    {
                        Window.DarkBroken.shader = doshaders ? DiffuseShader : StandardShader;
                        Window.Broken.shader = doshaders ? DiffuseShader : StandardShader;
                    }

                    if (IsSchool && Window)
                    {
                        Window.DarkBroken.shader = doshaders ? DiffuseShader : StandardShader;
                        Window.Broken.shader = doshaders ? DiffuseShader : StandardShader;
                    }

                    foreach(Material Mat in Mats)
                    {
                        if (!UpdatedObjects.ToList().Contains(Mat.name))
                        {
                            UpdatedObjects.Add(Mat.name);
                            Mat.shader = doshaders ? DiffuseShader : StandardShader;
                        }
                    }
                }
            }
        }
    }
}
