/*
 * Decides what happens when the player walks into an exit in story mode after every notebook is
 * collected and three exits have been reached. It raises the exit count to 4, then does one of
 * three things: sets up the cake, handles a multiplayer escape, or switches on one ending object
 * in CheckEnding.
 */
using Discord;
using Multiplayer;
using Photon.Realtime;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Unity.VisualScripting;

public class ExitTriggerScript : MonoBehaviour
{
  public SwingingDoorScript CoinDoor;
	public GameControllerScript gc;

	private void OnTriggerEnter(Collider other)
	{
		// Every condition must hold; exitTaken on the parent EntranceScript stops a closed finale
		// exit from counting.
		if (gc.notebooks >= gc.maxNotebooks && other.tag == "Player" && gc.mode == "story" && gc.exitsReached >= 3 && NullManager.Instance == null && !GetComponentInParent<EntranceScript>().exitTaken)
		{
			gc.exitsReached = 4;
			gc.UpdateExitCount();
			if (BirthdayBash.Instance != null)
      {
				BirthdayBash.Instance.SetupCake();
				return;
			}
			if (!MultiplayerManager.isActive || !MultiplayerManager.instance.isBaldi)
      {
        AchievementManager.Instance.Earn(Achievements.Escape, true);
      }
			if (MultiplayerManager.isActive)
      {
        other.enabled = false;
				// Replaces the disconnect handler so that a dropped connection after escaping logs
				// the reason and returns to the main menu.
				Client.DisconnectAction = (Exception reason, DisconnectCause cause) => { Debug.LogException(reason); SceneManager.LoadSceneAsync("MainMenu"); };
				if (!MultiplayerManager.instance.isBaldi)
        {
					MultiplayerManager.instance.client.Escape();
					// With two players or fewer, escaping ends the match for both, so the other
					// player is told and this one returns to the menu.
					if (!MultiplayerManager.instance.HasMoreThan2Players)
          {
						ClientSend.SendActionToOtherPlayer("end");
						InputManager.DisplayEvent("You escaped! Game over.", 20, null, "OK");
						SceneManager.LoadSceneAsync("MainMenu");
					}
          if (DiscordInstancer.CurrentInstance)
					  DiscordInstancer.CurrentInstance.UpdateActivity(null);
				}
				return;
			}
			CheckEnding();
      if (DiscordInstancer.CurrentInstance)
			  DiscordInstancer.CurrentInstance.UpdateActivity(new int[] { 0, 0, 99 });
		}
	}

	private void CheckEnding()
	{
		if (NullManager.Instance != null)
		{
			return;
		}
		gc.cheatingConsole.schoolEventSystem.StopEventNOW();
		gc.cheatingConsole.schoolEventSystem.PauseRandomEvents();
		gc.AddComponent<DisableSaveSystem>();
		string modeTag = Settings.GetString("ModeType", "");
    // The checks below run in priority order and the first match wins: coin door, then challenge
    // modes, then all notebooks failed, then whether spoopMode is on.
    if (CoinDoor != null && CoinDoor.coinDoor)
    {
      gc.bEnding.SetActive(true);
      return;
    }
		if (modeTag == "Stealthy" || modeTag == "Grapple" || modeTag == "Speedy")
		{
			gc.challengeEnding.SetActive(true);
			return;
		}
    if (gc.failedNotebooks >= gc.maxNotebooks)
    {
      if (gc.schoolMusic.isPlaying)
        gc.schoolMusic.Stop();
      if (CheatScript.cheated)
      {
        gc.cheatedEnding.SetActive(true);
        return;
      }
      gc.gEnding.SetActive(true);
      return;
    }

    if (!gc.spoopMode)
		{
			gc.goodEnding.SetActive(true);
			return;
		}
		gc.badEnding.SetActive(true);
	}
}
