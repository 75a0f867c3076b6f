/*
 * Shows the control panels that match a dropdown choice, and can return every MBPlacement to its
 * default spot.
 */
using UnityEngine;

public class SimpleManager : MonoBehaviour
{
    public GameObject MainControls;
    public GameObject BaldiControls;
    public GameObject FirstControls;
    public GameObject MPControls;
    public void OnDropdown(int b)
	{
        // Index 0 shows the main and first panels, 1 the main and MP panels, 2 only BaldiControls;
        // any index above 2 hides all four.
        MainControls.SetActive(b <= 1);
        BaldiControls.SetActive(b == 2);
        FirstControls.SetActive(b == 0);
        MPControls.SetActive(b==1);
	}

    public void Reset()
	{
        foreach (var placement in FindObjectsOfType<MBPlacement>())
		{
            placement.DefaultPlacement();
		}
	}
}
