/*
 * Restarts through a splash screen. Awake clears two instance flags and destroys every object
 * except this one, the main camera, and objects holding the Photon handler or Discord instancer.
 * Start begins the splash, and Update draws it until it finishes, then loads scene 0 once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using System;

public class RestartManager : MonoBehaviour
{
	private void Awake()
	{
		if (InputManager.instance != null)
        {
			InputManager.instance.instanceCreated = false;
		}
		ConsoleTraceInGame.instanceOpen = false;
		var objs = new Transform[0];
        try
        {
            objs = new Transform[FindObjectsOfType<Transform>().Length];
			objs = FindObjectsOfType<Transform>();
		}
        catch(Exception e)
        {
            Debug.LogException(e);
        }
		// Each object is handled in its own try, so one that throws, such as a child already
		// destroyed with its parent, does not stop the rest.
		foreach (var element in objs)
		{
            try
            {
                if ((element != transform) && element != Camera.main.transform && !element.GetComponent<Photon.Pun.PhotonHandler>()
				    && !element.GetComponent<DiscordInstancer>())
                {
                    DestroyImmediate(element.gameObject);
                }
            }
            catch(Exception e)
            {
                Debug.LogException(e);
            }
		}
		Cursor.lockState = CursorLockMode.None;
		Cursor.SetCursor(null, Vector3.zero, CursorMode.Auto);
	}
	private void Start() => SplashScreen.Begin();
	
	private bool isDone = false;
    private float timer;

	private void Update()
	{
		if (SplashScreen.isFinished)
		{
			if (!isDone)
			{
				isDone = true;
				SceneManager.LoadScene(0);
			}
		}
		else
		{
			SplashScreen.Draw();
		}
	}
}
