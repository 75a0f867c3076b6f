/*
 * On a character: BSODA spray it stands in pushes it along with the spray, and gum (Gummed) slows it to a quarter
 * of its pace for 10 seconds, as long as the gum on it lasts. Jumps of 10 or more a frame (warps) are kept.
 */
using UnityEngine;
using UnityEngine.AI;

public class BsodaEffectScript : MonoBehaviour
{
    Vector3 last;
    float gum;

    public void Gummed()
    {
        gum = 10f;
        last = transform.position;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "BSODA") GetComponent<NavMeshAgent>().Move(other.GetComponent<Rigidbody>().velocity * Time.deltaTime);
    }

    void LateUpdate()
    {
        Vector3 step = transform.position - last;
        if (gum > 0f)
        {
            gum -= Time.deltaTime;
            if (step.magnitude < 10f) GetComponent<NavMeshAgent>().Move(step * -0.75f);
        }
        last = transform.position;
    }
}
