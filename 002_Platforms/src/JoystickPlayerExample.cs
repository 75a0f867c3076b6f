using UnityEngine;

public class JoystickPlayerExample : MonoBehaviour
{

    public float speed;
    public VariableJoystick variableJoystick;
    public Rigidbody rb;

    public void FixedUpdate()
    {
        Vector3 direction = Vector3.forward * variableJoystick.Vertical + Vector3.right * variableJoystick.Horizontal;
        // Add a real force to the player
        // In order for this to work, click on the Player and make sure it has a Rigidbody attached
        rb.AddForce(direction * speed * Time.fixedDeltaTime, ForceMode.VelocityChange);
    }
}
