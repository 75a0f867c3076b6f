/*
 * Lets the player click a nearby ending prop to lock the camera to a fixed viewpoint, then
 * interact again to release it. Within 10 units, aiming the reticle ray at this object shows a
 * click cursor, which removes itself after 10.25 seconds if nothing destroys it sooner.
 */
using UnityEngine;

public class NormalEndingActivity1 : MonoBehaviour
{
    [SerializeField] private PlayerScript Player;

    private GameObject click;

    [SerializeField] private GameObject clickCursor;

    private CameraScript Cam;
    [SerializeField] private Transform CamPosition;

    private bool Clicked;

    void Start()
    {
        Cam = Camera.main.GetComponent<CameraScript>();
    }

    void Update()
    {
        // While the camera is locked, the cursor stays up, and the next interaction restores
        // camera input and the 60 field of view.
        if (Clicked)
        {
            if (click == null)
            {
                click = Instantiate(clickCursor);
                Destroy(click, 10.25f);
            }
            if (InteractScript.Intracting)
            {
                Clicked = false;
                Cam.IgnoreCameraInputs = false;
                Camera.main.fieldOfView = 60f;

                if (click != null)
                {
                    Destroy(click);
                }
            }
        }
        else if (Vector3.Distance(Player.transform.position, base.transform.position) < 10f) //core distance calculation
        {
            RaycastHit objClicked;
            // The ray must hit this object's own transform, so hitting a child collider or
            // anything in front of it hides the cursor.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out objClicked) && objClicked.transform == base.transform)
            {
                if (click == null)
                {
                    click = Instantiate(clickCursor);
                    Destroy(click, 10.25f);
                }
                if (InteractScript.Intracting)
                {
                    Clicked = true;
                    Cam.IgnoreCameraInputs = true;
                    Cam.transform.position = CamPosition.position;
                    Cam.transform.rotation = CamPosition.rotation;
                    Camera.main.fieldOfView = 90f;
                }
            }
            else if (click != null)
            {
                Destroy(click);
            }
        }
        else if (click != null)
        {
            Destroy(click);
        }
    }
}
