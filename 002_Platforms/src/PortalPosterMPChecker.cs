/*
 * In multiplayer mode, swaps the mesh to the OutOf material and renames the parent. The component
 * then removes itself after this single check.
 */
using UnityEngine;

public class PortalPosterMPChecker : MonoBehaviour
{
    [SerializeField]
    private Material OutOf; //Safeguard material for Multiplayer

    private void Awake()
    {
        if (Settings.GetString("ModeType", "") == "Multiplayer")
        {
            GetComponent<MeshRenderer>().sharedMaterial = OutOf;
            transform.parent.name = "PortalMachine_OutOf";
        }

        Destroy(this);
    }
}
