/*
 * Each frame this casts a ray from the reticle. When the player interacts while the ray hits
 * FireClicker within 10 units, it feeds the fire. It keeps a single click cursor instance alive
 * only while the reticle is on that object in range.
 */
using UnityEngine;

public class FireClicker : MonoBehaviour
{
    public FireScript fireS;
    public Transform player;
    public GameObject clickCursor;
    public GameObject click;

    // Update is called once per frame
    void Update()
    {
        RaycastHit raycastHit;
        if (InteractScript.Intracting == true && Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out raycastHit) && raycastHit.transform.name == "FireClicker" & Vector3.Distance(player.position, transform.position) < 10f)
        {
            fireS.WoodInFire();
        }

        if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out raycastHit))
        {

            if (raycastHit.transform.name == "FireClicker" & Vector3.Distance(player.position, transform.position) < 10f)
            {
                if (click == null)
                {
                    click = Instantiate(clickCursor);
                }
            }
            else
            {
                // The cursor is removed when the ray hits something else.
                if (click != null)
                {
                    Destroy(click);
                }
            }
        }
        else if (click != null)
        {
            Destroy(click);
        }
    }
}
