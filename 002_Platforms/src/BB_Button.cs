/*
 * Runs one digit of the wall puzzle. While the wall is up, the player is within 7 units and the
 * reticle ray hits this object, a click cursor is shown. Each frame InteractScript.Intracting is
 * true in that state, the digit advances, and BB_ButtonManager reads it.
 */
using UnityEngine;
using TMPro;

public class BB_Button : MonoBehaviour
{
    public Transform player;

    public TMP_Text Text;

    public BB_ButtonManager Manager;

    public int Num;

    public GameObject clickCursor;

    private GameObject click;
    void Awake()
    {
        Text.text = "0";
    }

    void Update()
    {
        // Cast a ray from the camera to the mouse cursor position
        Ray ray = Camera.main.ScreenPointToRay(ReticleScript.Position());
        RaycastHit hit;

        bool raycast = Manager.Wall.activeSelf && Vector3.Distance(player.position, transform.position) < 7 && Physics.Raycast(ray, out hit) && hit.transform == transform;

        // Check if the ray hits this object
        if (InteractScript.Intracting)
        {
            if (raycast)
            {
                Num = Num + 1;
                // Wraps 9 back to 0, so the digit cycles from 0 to 9.
                if(Num >= 10)
                {
                    Num = 0;
                }
                Text.text = Num + "";
            }
        }
        if (raycast)
        {
            // Only one cursor object exists at a time, and it is destroyed as soon as the aim
            // leaves.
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
