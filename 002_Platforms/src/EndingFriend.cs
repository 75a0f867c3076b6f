/*
 * Keeps the friend upright and facing the camera until ActivateWalking is called. After that, a
 * NavMeshAgent makes it follow the player.
 */
using UnityEngine;
using UnityEngine.AI;

public class EndingFriend : MonoBehaviour
{
    NavMeshAgent agent;
    [SerializeField] Transform player;
	[SerializeField] PlayerScript playerScript;
    [SerializeField] Animator ModelAnim;
    float Speed;

	bool Billboard = true;
	Transform m_Camera;
	private void Start()
	{
        // Start saves the agent's configured speed and sets the speed to zero, so the agent stays
        // still until ActivateWalking restores it.
        agent = GetComponent<NavMeshAgent>();
        Speed = agent.speed;
		agent.speed = 0;
        m_Camera = Camera.main.transform;
	}

	void Update()
    {
		if(Billboard == false)
		{
			// Targets a point 4 units behind the player. The speed is the player's movement
			// clamped to 10 to 16, so 20 gives 16 and 5 gives 10.
			agent.SetDestination(player.position - player.forward * 4);
			agent.speed = Mathf.Clamp(playerScript.MovingMagintude(), 10, 16);
            ModelAnim.SetBool("w", agent.velocity.magnitude >= 0.1f);
		}
    }

    void LateUpdate()
    {
		if(Billboard)
		{
			transform.LookAt(m_Camera.position, new Vector3(0, 1, 0));
			transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
		}
    }

    public void ActivateWalking()
	{
		Billboard = false;
		agent.speed = Speed;
    }
}
