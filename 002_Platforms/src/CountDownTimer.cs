/*
 * Holds the countdown's text, audio, animator and date fields, and starts the GetEventDate
 * coroutine from Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;
using UnityEngine.Networking;
using System.Collections;
using UnityEngine.SceneManagement;
using Debug = UnityEngine.Debug;

public class CountDownTimer : MonoBehaviour
{
    public TMP_Text text;
    public AudioSource audioDevice;
    public AudioClip audio1;
    public AudioClip audio2;
    private int finishCount = 0;
    public static int e007;
    public Animator e006;
    private DateTime eventDate;
    private DateTime localEventDate;
    private bool dateFound = false;
    private float lastTickTime = 0;
    void Start()
    {
        StartCoroutine(GetEventDate());
    }

    IEnumerator GetEventDate()
    {
        yield break;
    }

    /// <summary>
    /// The ConCommand attribute tags this method with the name test_event.
    /// </summary>
    [ConCommand("test_event")]
    public void TestEvent()
    {
    }

    void Update()
    {
    }

    private void OnCountdownFinished()
    {
    }
}
