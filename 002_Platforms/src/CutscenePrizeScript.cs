/*
 * Sets a motor sound's pitch each frame to Magnitude plus one, so a Magnitude of 0 plays at normal
 * pitch.
 */
using UnityEngine;

public class CutscenePrizeScript : MonoBehaviour
{
  
    private Vector3 LastPos;

    public float Magnitude;

    public AudioSource motorAudio;

    private void Start()
    {
        LastPos = transform.position;
    }

    private void Update()
    {
        motorAudio.pitch = Magnitude + 1f;
    }
}
