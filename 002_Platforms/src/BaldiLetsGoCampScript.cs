/*
 * Keeps the BaldiCampTalking animator flag equal to whether baldiLetsGo is playing, and starts
 * that sound 0.1 seconds after an object tagged Player enters the trigger.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaldiLetsGoCampScript : MonoBehaviour
{
    public Animator baldiAnimator;
    public AudioSource baldiLetsGo;
    private void Update()
    {
        if (!baldiLetsGo.isPlaying)
        {
             baldiAnimator.SetBool("BaldiCampTalking", false);
        }
        else
        {
            baldiAnimator.SetBool("BaldiCampTalking", true);
        }
    }


    void OnTriggerEnter(Collider other)
    {
        {
            if (other.tag == "Player")

                this.Invoke("Delay", 0.1f);
        }
    }
    void Delay()
    {
        baldiLetsGo.Play();
    }
}
