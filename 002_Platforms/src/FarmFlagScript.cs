using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class FarmFlagScript : MonoBehaviour
{
	public GameObject winObject;
	public AudioSourceLoop MainMusic;
	public AudioSource MelodyMusic;
	public FarmScript farm;
	public bool winned;
	
	private void Start()
	{
		MainMusic.LoopEnd = Settings.GetBool("CopyrightMusic", true) ? 0 : 16f;
		Settings.OnSettingChanged += OnCopyrightMusicChange;
	}

	void OnCopyrightMusicChange(string key, object val)
	{
		if (key == "CopyrightMusic")
			MainMusic.LoopEnd = ((bool)val) ? 0 : 16f;
	}
	void OnDestroy()
	{
		Settings.OnSettingChanged -= OnCopyrightMusicChange;
	}

	private void Update()
	{
		if (winned)
		{
			if (!MultiplayerManager.isActive)
				Time.timeScale = 0f;

      if (Input.GetKeyDown(KeyCode.Q) || Input.GetButtonDown("Cancel") || OnTap())
			{
				SceneManager.LoadScene("Starter");
			}
		}
	}
	
	public bool OnTap()
	{
		if (!Input.touchSupported)
      return false;

		if (Input.touchCount > 0)
    {
      return Input.GetTouch(0).phase == TouchPhase.Began;
    }
    return false;
	}

	public void OnTriggerStay(Collider other)
	{
		if (other.transform.name == "Player")
		{
			// Only the first contact starts the fade, since the trigger keeps firing while the
			// player stays.
			if (!winned)
			{
        StartCoroutine(FadeMusicUp());
      }
			winned = true;
			if (!MultiplayerManager.isActive)
        Time.timeScale = 0;
			winObject.SetActive(true);
		}
	}

	IEnumerator FadeMusicUp()
	{
    while (MelodyMusic.volume < 1f)
    {
      // Uses unscaled time because time is frozen; at 2 per second, volume rises from 0 to 1 in
      // half a second.
      MelodyMusic.volume += Time.unscaledDeltaTime * 2;
      yield return null;
    }
    MelodyMusic.volume = 1f;
  }
}
