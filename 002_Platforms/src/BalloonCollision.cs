/*
 * Moves a balloon at a constant speed in a random flat direction and never collides with the
 * player. Whenever it keeps touching anything other than the floor, it picks a new direction, at
 * most once every 0.4 seconds.
 */
using UnityEngine;

public class BalloonCollision : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    [SerializeField] private Collider Player;
    [SerializeField] private Collider Mine;
    public float speed = 10f;
    private Vector3 direction;
    private float directionTime = 0.4f;

    void Start()
    {
        ChangeDirection();
        Physics.IgnoreCollision(Mine, Player);
    }

    void Update()
    {
        if (directionTime > 0)
        {
            directionTime -= Time.deltaTime;
        }
        rb.velocity = direction * speed;
    }

    void ChangeDirection()
    {
        direction.x = Random.Range(-1f, 1f);
        direction.z = Random.Range(-1f, 1f);
        direction = direction.normalized;
    }

    void OnCollisionStay(Collision other)
    {
        if (other.transform.tag == "Floor"){
            return;
        }
        // The 0.4 second cooldown stops the balloon from picking a new direction on every physics
        // step while it stays pressed against a wall.
        if (directionTime <= 0)
        {
            ChangeDirection();
            directionTime = 0.4f;
        }
    }
}
