/*
 * Pushes the balloon toward the player with a force of constant size each physics step.
 */
using UnityEngine;

public class BB_SpoopBalloon : MonoBehaviour
{

    [SerializeField] private Rigidbody rb;
    public Transform player;

    public float speed;

    private void FixedUpdate()
    {
        rb.AddForce((player.position - transform.position).normalized * speed);
    }
}
