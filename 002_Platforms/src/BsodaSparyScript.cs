/*
 * Moves the object straight along its facing at a constant speed and destroys it once its
 * lifetime, counted down in seconds, drops below zero.
 */
using UnityEngine;

public class BsodaSparyScript : MonoBehaviour 
{
    public float speed;
    public float lifeSpan = 30;
    public bool FromSelf = true;


    private Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.velocity = transform.forward * speed;
    }

    private void Update()
    {
        // Velocity is reassigned every frame, so the object keeps its full speed along its current
        // facing.
        rb.velocity = transform.forward * speed;
        lifeSpan -= Time.deltaTime;
        if (lifeSpan < 0)
        {
            Destroy (gameObject, 0f);
        }
    }
}
