/*
 * While InteractScript reports an interaction, it raycasts from the reticle every frame. A hit on
 * an object named MathNotebook deactivates this object and shows clickCursor, and any other result
 * hides clickCursor. Once this object is inactive, Update no longer runs, so the cursor stays
 * shown.
 */
using UnityEngine;

public class ClickableTest : MonoBehaviour
{
    public GameObject clickCursor;
    private void Start()
    {
        
    }
    private void Update()
    {
        if (InteractScript.Intracting)
        {
            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out hit) && hit.transform.name == "MathNotebook")
            {
                gameObject.SetActive(false);
            }
            RaycastHit hit1;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out hit1) && hit1.transform.name == "MathNotebook")
            {
                clickCursor.SetActive(true);
            }
            else
            {
                clickCursor.SetActive(false);
            }
        }
    }
}
