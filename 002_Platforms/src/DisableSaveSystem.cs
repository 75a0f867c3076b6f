/*
 * Keeps SaveSystemStopper.Enabled true while this component is enabled, and sets it to false when
 * the component is disabled or destroyed.
 */
using UnityEngine;
public class DisableSaveSystem : MonoBehaviour
{
    void Awake()
    {
        SaveSystemStopper.Enabled = true;
    }
    
    void OnEnable()
    {
        SaveSystemStopper.Enabled = true;
    }

    void OnDisable()
    {
        SaveSystemStopper.Enabled = false;
    }

    void OnDestroy()
    {
        SaveSystemStopper.Enabled = false;
    }
}
