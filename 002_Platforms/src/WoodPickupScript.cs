/*
 * A stick in the camping mode. Aiming at it within 10 units shows the click cursor; interacting then
 * adds it to the camp's sticks and takes it away.
 */
using UnityEngine;

public class WoodPickupScript : MonoBehaviour
{
    public Transform player;
    public CampingScript camp;
    public GameObject clickCursor;
    private GameObject click;

    private void Update()
    {
        bool aimed = Physics.Raycast(Camera.main.ScreenPointToRay(ReticleScript.Position()), out RaycastHit hit) && hit.transform == transform
            && Vector3.Distance(player.position, transform.position) < 10f;
        if (aimed && click == null) click = Instantiate(clickCursor);
        else if (!aimed && click != null) Destroy(click);
        if (aimed && InteractScript.Intracting && Time.timeScale != 0f)
        {
            camp.AddSticks(1);
            gameObject.SetActive(false);
        }
    }

    // Taken by the player or by Playtime: the cursor goes too.
    private void OnDisable()
    {
        if (click != null) Destroy(click);
    }
}
