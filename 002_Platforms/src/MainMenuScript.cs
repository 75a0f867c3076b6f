/*
 * Runs the main menu. Between 3:00 and 3:59 local time, it swaps the music for the no-melody theme
 * and grants the ThreeAM achievement; GoToShop fades out into the Shop scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class MainMenuScript : MonoBehaviour
{
    private EventSystem eventSystem;
    [SerializeField] private GameObject gameobject;
    public GameObject BouncingText;
    public CanvasGroup canvasGroup;
    public AudioSource MusicAudio;
    public AudioClip mus_NoMelodyTheme;
    private float resetTime = 0f;

    void Awake()
    {
        if(DateTime.Now.Hour == 3)
        {
            MusicAudio.clip = mus_NoMelodyTheme;
            MusicAudio.Play();
        }
    }

    void Start()
    {
        eventSystem = GameObject.Find("EventSystem").GetComponent<EventSystem>();
        if(DateTime.Now.Hour == 3)
        {
            AchievementManager.Instance.Earn(Achievements.ThreeAM, true);
        }
    }

    void Update()
    {
        
    }

    public void GoToShop()
    {
        StartCoroutine(FadeAway());
    }

    /// <summary>
    /// Raises canvasGroup alpha from 0 to 1 at 2.5 per second (about 0.4 s), lowering every
    /// AudioSource found at the start by the same amount. It then waits 3 s and loads Shop.
    /// Unscaled and realtime timing keep it running when timeScale is 0.
    /// </summary>
    private IEnumerator FadeAway()
    {
        AudioSource[] audioDevices = FindObjectsOfType<AudioSource>();
        float opacity = 0f;
        
        Debug.Log("Visiting shop...");

        while(opacity < 1f)
        {
            opacity += 2.5f * Time.unscaledDeltaTime;
            if(opacity >= 1f)
            {
                opacity = 1f;
            }
            canvasGroup.alpha = opacity;
            foreach (AudioSource a in audioDevices)
            {
                a.volume = 1f - opacity;
            }
            yield return null;
        }
        
        yield return new WaitForSecondsRealtime(3f);
        
        SceneManager.LoadSceneAsync("Shop");
    }
}
