/*
 * Scrolls the belt texture while the player is at height 20 or above, and pushes a player standing
 * on it. It does this by setting the player's windVelocity while inside the trigger.
 */
using UnityEngine;

public class ConveyorBelt : MonoBehaviour
{
    private PlayerScript player;
    public MeshRenderer meshRenderer;
    private float value;
    void Start()
    {
        // Takes the first PlayerScript in the scene; every later frame and trigger uses it.
        player = FindObjectOfType<PlayerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        if (player.transform.position.y >= 20f)
        {
            // The offset grows 0.75 per second, so after 2 seconds it is 1.5.
            value += Time.deltaTime * 0.75f;
            meshRenderer.material.mainTextureOffset = new Vector2(0f, value);
        } 
        else 
        {
            // The material is reset only once, not on every frame while below height 20.
            if (value != 0f) 
            {
                value = 0f;
                meshRenderer.material.mainTextureOffset = new Vector2(0f, value);
            }
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.name == "Player" && !other.isTrigger)
        {
            // Set on every physics step while a non-trigger collider named Player stays inside: 7
            // units along the belt's forward axis.
            player.windVelocity = (transform.forward * 7);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Player")
        {
            // The exit check tests the name only, so leaving by any collider named Player clears
            // the push.
            player.windVelocity = Vector3.zero;
        }
    }
}
