/*
 * When a collider enters this trigger and the clip isn't already playing, it plays the clip and
 * earns the FourthWall achievement, plus FourthWallFarm in the FarmCamping scene.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class FourthWallScript : MonoBehaviour
{
    public AudioSource aud_prifw;

    private void OnTriggerEnter(Collider other)
    {
        if (!aud_prifw.isPlaying)
        {
            aud_prifw.Play();
            AchievementManager.Instance.Earn(Achievements.FourthWall, true);
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FarmCamping")
            {
                AchievementManager.Instance.Earn(Achievements.FourthWallFarm, true);
            }
        }
    }
}
