/*
 * Lets the player click the candle. While Candle is active and the reticle ray hits this object, a
 * click cursor is shown, and InteractScript.Intracting being true calls
 * BirthdayBash.Instance.Glitch.
 */
using UnityEngine;

public class BB_Candle : MonoBehaviour
{
    public GameObject Candle;
    
    public GameObject clickCursor;

    private GameObject click;

    void Update()
    {
        // Cast a ray from the camera to the mouse cursor position
        Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
        RaycastHit hit;

        // Unlike BB_Button there is no distance limit, so the candle can be clicked from any range
        // along the ray.
        bool raycast = Candle.activeSelf && Physics.Raycast(ray, out hit) && hit.transform == transform;

        // Check if the ray hits this object
        if (InteractScript.Intracting)
        {
            if (raycast)
            {
                BirthdayBash.Instance.Glitch();
            }
        }
        if (raycast)
        {
            if (click == null)
            {
                click = Instantiate(clickCursor);
            }
        }
        else
        {
            if (click != null)
            {
                Destroy(click);
            }
        }

    }
}
