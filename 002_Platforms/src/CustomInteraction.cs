/*
 * Raises OnInteract when the player is within Distance, the reticle ray hits this object, the
 * interact input is on and the game is unpaused. While the object is hovered, a click-cursor
 * prefab is shown.
 */
using UnityEngine;
using UnityEngine.Events;

public class CustomInteraction : MonoBehaviour
{
    [SerializeField]
    private GameObject clickCursor;
    private GameObject click;
    [SerializeField]
    private Transform player;
    [SerializeField]
    private float Distance;
    public UnityEvent OnInteract;

    private void Update()
    {
        if(Vector3.Distance(player.position, transform.position) < Distance)
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit) && hit.transform == transform)
            {
                if (click == null)
                {
                    click = Instantiate(clickCursor);
                    // The copy also removes itself after 10.25 seconds. Once it is gone it reads
                    // as null, so a new one is made if the object is still hovered.
                    Destroy(click, 10.25f);
                }

                // A timeScale of 0 blocks interaction while paused.
                if (InteractScript.Intracting && Time.timeScale != 0)
                {
                    OnInteract?.Invoke();
                }
            }
            else if(click != null)
            {
                Destroy(click);
            }
        }
        else if(click != null)
        {
            Destroy(click);
        }
    }
}
