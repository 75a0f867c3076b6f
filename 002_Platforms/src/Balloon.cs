/*
 * Moves a balloon across the floor plane at a fixed speed. It picks a new random direction at
 * start and again every ten seconds, and sets the rigidbody's velocity from that direction every
 * frame.
 */
using UnityEngine;

public class Balloon : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;
    public float speed = 10f;
    private Vector3 direction;
    private float directionTime = 10;

    // Start is called before the first frame update
    void Start()
    {
        ChangeDirection();
    }

    // Update is called once per frame
    void Update()
    {
        directionTime -= Time.deltaTime;
        if(directionTime <= 0)
        {
            ChangeDirection();
            directionTime = 10f;
        }
        rb.velocity = direction * speed;
    }

    void ChangeDirection()
    {
        direction.x = Random.Range(-1f, 1f);
        direction.z = Random.Range(-1f, 1f);
        // Only x and z are ever set, so y stays zero and normalizing gives a unit-length direction
        // on the floor plane.
        direction = direction.normalized;
    }

    public void SetPosition(Vector3 pos)
    {
        rb.position = pos;
    }
}
