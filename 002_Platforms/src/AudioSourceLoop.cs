/*
 * Loops the attached AudioSource between LoopStart and LoopEnd seconds; a LoopEnd of zero leaves
 * playback untouched.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource)), DisallowMultipleComponent]
public class AudioSourceLoop : MonoBehaviour
{
  

    AudioSource audioSource;
  
  
   
    public float LoopStart = 0; 
    public float LoopEnd = 0;

   



    void Start()
    {
        audioSource = GetComponent<AudioSource>();
       
    }

    void LateUpdate()
    {
         
        if (LoopEnd>0 && audioSource.isPlaying && audioSource.time >= LoopEnd)

        {
            // The overshoot is kept, so with start 2 and end 10 a time of 10.03 jumps to 2.03.
            audioSource.time = (audioSource.time - LoopEnd) + LoopStart;
        }
    }
}
