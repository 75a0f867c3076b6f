/*
 * Runs the game's intro, menus, achievements, options, cursor and console through Game.RunHost,
 * one isolated data directory per test, and checks the host's printed output. Every test builds a
 * command script, and the host executes it top to bottom: adding components, setting fields,
 * calling methods, pressing keys and waiting. Assertions then search the combined output for
 * printed values and for "[Scene]" lines that mark scene loads. Where order matters, carriage
 * returns are stripped so consecutive lines can be matched with "\n".
 */
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    // The intro, menus and the game's local services, run through the Host as a player runs them.
    public class ServiceTests
    {
        /// <summary>
        /// Each run gets its own folder under Game.DataDir, so saved settings and coins never leak
        /// between tests. Game.NoBoot is put ahead of the caller's commands, so it always runs
        /// first.
        /// </summary>
        static string Run(string name, params string[] commands) => Game.RunHost(Path.Combine(Game.DataDir, name), commands.Prepend(Game.NoBoot).ToArray());

        [Fact]
        public void TheWarningScreenStepsThroughItsTextsThenLoadsTheMainMenu()
        {
            // Each print falls between Space presses, so it records one step of the sequence. No
            // presses gives the continue prompt, one press gives the version text, three presses
            // give a count of 3, and the fourth press loads the main menu.
            string output = Run("warning", "add WarningScript", "wait 0.1", "print WarningScript.continueText.text",
                "key Space", "wait 0.1", "print WarningScript.mainText.text",
                "key Space", "wait 0.1", "key Space", "wait 0.1", "print WarningScript.pressed", "key Space", "wait 0.5");
            Assert.Contains("continueText.text = PRESS ANY KEY OR CLICK TO CONTINUE", output);
            Assert.Contains("The mod version you're playing on is v1.0.", output);
            Assert.Contains("WarningScript.pressed = 3", output);
            Assert.Contains("[Scene] MainMenu", output);
        }

        [Fact]
        public void TheMainMenuFadesOutToTheShop()
        {
            // The alpha is read one second into the fade. The 2.5 s wait that follows gives the
            // shop scene time to load.
            string output = Run("shop", "add MainMenuScript", "wait 0.1", "call MainMenuScript.GoToShop", "wait 1",
                "print MainMenuScript.canvasGroup.alpha", "wait 2.5");
            Assert.Contains("Visiting shop...", output);
            Assert.Contains("canvasGroup.alpha = 1", output);
            Assert.Contains("[Scene] Shop", output);
        }

        [Fact]
        public void TheStarterForcesAModeChoiceOnTheFirstRunAndStoresTheChosenMode()
        {
            // The hover texts (six empty strings), the disabled hover text and the mode screen's
            // CanvasGroup are all set up before the two-second wait. Only then is chooseMode read.
            string output = Run("starter", "add StarterScript in Canvas", "set StarterScript.hoverText.texts [\"\",\"\",\"\",\"\",\"\",\"\"]",
                "set StarterScript.hoverText.enabled false", "add StarterScript.ModeSelectScreen CanvasGroup", "wait 2",
                "print StarterScript.chooseMode", "call StarterScript.ChooseStoryMode Multiplayer", "wait 1",
                "print StarterScript.sceneLoadAwake.sceneName", "print StarterScript.mainMenuButton.interactable",
                "call Settings.GetString CurrentMode", "call Settings.GetString ModeType", "call Settings.GetBool ModeChoosen",
                "call StarterScript.ChooseEndlessModeToPlay School_2", "call Settings.GetString CurrentMode");
            // With nothing stored, the first run must require a choice. Picking multiplayer story
            // mode targets the MM_Connect scene, stores "story", "Multiplayer" and ModeChoosen,
            // and unlocks the main menu button.
            Assert.Contains("StarterScript.chooseMode = True", output);
            Assert.Contains("sceneLoadAwake.sceneName = MM_Connect", output);
            Assert.Contains("mainMenuButton.interactable = True", output);
            Assert.Contains("Settings.GetString = story", output);
            Assert.Contains("Settings.GetString = Multiplayer", output);
            Assert.Contains("Settings.GetBool = True", output);
            // ChooseEndlessModeToPlay replaces the stored mode with "endless". Contains ignores
            // order, so the earlier "story" line still matches on its own.
            Assert.Contains("Settings.GetString = endless", output);
        }

        [Fact]
        public void AnAchievementIsEarnedOncePaysCoinsByRarityAndTheResetButtonClearsThemAll()
        {
            // Index 0 is the Legendary achievement and index 1 the Uncommon one. Earn 1 is called
            // twice to cover a duplicate earn. The two-argument Earn calls pass false, and the
            // reset button is a Button carrying ResetAchievementsScript.
            string output = Run("achievements", "add AchievementManager",
                "set AchievementManager.achievements [{\"name\":\"An Apple!\",\"RareType\":\"Legendary\"},{\"name\":\"Drop it\",\"RareType\":\"Uncommon\"}]",
                "call AchievementManager.Earn 1", "call AchievementManager.Earn 1", "wait 0.1", "print AchievementManager.coinsText.text",
                "call CoinSaveSystem.Load", "call AchievementManager.Earn 0 false", "call AchievementManager.HasEarned 0", "call CoinSaveSystem.Load",
                "add Button ResetAchievementsScript", "wait 0.1", "call Button.onClick.Invoke", "call AchievementManager.HasEarned 0",
                "call AchievementManager.HasEarned 1", "call AchievementManager.Earn 1 false", "call AchievementManager.Earn 0 false",
                "print AchievementManager.achievementText.text", "wait 0.1", "print AchievementManager.achievementText.text");
            Assert.Contains("coinsText.text = +100 Coins", output);
            // The popup for the first achievement earned after the reset shows at once. The second
            // popup replaces it 0.1 s later, and these must be the last two lines of output.
            Assert.EndsWith("achievementText.text = Drop it\nAchievementManager.achievementText.text = An Apple!\n", output.Replace("\r", ""));
            // The coin balance reads 600 both before and after Earn 0 false, so that call marks
            // the achievement as earned without changing the balance.
            Assert.Contains("CoinSaveSystem.Load = 600\nAchievementManager.HasEarned = True\nCoinSaveSystem.Load = 600", output.Replace("\r", ""));
            // After the reset click, neither achievement counts as earned.
            Assert.Contains("AchievementManager.HasEarned = False\nAchievementManager.HasEarned = False", output.Replace("\r", ""));
        }

        [Fact]
        public void TheQuitButtonShowsTheCreditsFirstAndQuitsOnTheSecondPress()
        {
            // The one-second clip lets the first press reach the Credits scene within the run.
            // CanQuit is read before that and must still be false.
            string credits = Run("credits", "add Button ExitButtonScript", "set ExitButtonScript.audio2.length 1", "wait 0.1",
                "call Button.onClick.Invoke", "wait 0.5", "print ApplicationConfigure.CanQuit", "wait 1");
            Assert.Contains("[Scene] Credits", credits);
            Assert.Contains("CanQuit = False", credits);

            // The three-second clip means the second press, half a second after the first, comes
            // before any Credits load. Nothing after the quit is printed, including the frame
            // count.
            string quit = Run("quit", "add Button ExitButtonScript", "set ExitButtonScript.audio2.length 3", "wait 0.1",
                "call Button.onClick.Invoke", "wait 0.5", "call Button.onClick.Invoke", "wait 3", "print Time.frameCount");
            Assert.Contains("Application quitted.", quit);
            Assert.DoesNotContain("[Scene] Credits", quit);
            Assert.DoesNotContain("Time.frameCount", quit);
        }

        [Fact]
        public void TheCursorIsConfinedAndHiddenWhenLockedAndFreedWhenUnlocked()
        {
            string output = Run("cursor", "call CursorControllerScript.LockCursor", "print Cursor.lockState", "print Cursor.visible",
                "call CursorControllerScript.UnlockCursor", "print Cursor.lockState", "print Cursor.visible");
            // Locking confines and hides the cursor, and unlocking frees it and shows it again.
            // The four values must appear in exactly this order.
            Assert.Contains("Cursor.lockState = Confined\nCursor.visible = False\nCursor.lockState = None\nCursor.visible = True", output.Replace("\r", ""));
        }

        [Fact]
        public void ConsoleCommandsLoadScenesRejectUnknownOnesAndAnAbortShowsTheRestartScreen()
        {
            // This covers three cases: an unknown command, "scene load" with no scene name, and a
            // valid load. AbortApplication takes a message and an error code; the code reaches the
            // restart screen's errorCode.
            string output = Run("console", "call GameSystem.SendCommand nope", "call GameSystem.SendCommand scene load",
                "call GameSystem.SendCommand scene load TestRoom", "wait 0.1", "call GameSystem.AbortApplication Broken E01", "wait 0.1",
                "print GameAbortedScript.errorCode");
            Assert.Contains("The command nope does not exist.", output);
            Assert.Contains("Please type a scene to load.", output);
            Assert.Contains("[Scene] TestRoom", output);
            Assert.Contains("[Scene] RestartError", output);
            Assert.Contains("GameAbortedScript.errorCode = E01", output);
        }
        [Fact]
        public void OptionsTogglesSaveTheirSettingsTheShaderOptionReachesDoorsAndDeleteDataWipesEverything()
        {
            string output = Run("options", "add SettingsManager", "wait 0.1", "set SettingsManager.optimizer.isOn false",
                "set SettingsManager.NoYCTP.isOn false", "call Settings.GetBool Optimize", "call Settings.GetBool NoYCTP",
                "add DoorScript", "add ShadersManager", "set ShadersManager.DiffuseShader.name Diffuse", "wait 0.1",
                "call Settings.SetBool 1.4Shaders true", "print DoorScript.open.shader.name",
                "call SettingsManager.DeleteData", "wait 0.1", "call PlayerPrefs.HasKey Optimize");
            // Switching both toggles off stores Optimize as false but NoYCTP as true. The two
            // settings are saved with opposite sense.
            Assert.Contains("Settings.GetBool = False\nSettings.GetBool = True", output.Replace("\r", ""));
            // Setting 1.4Shaders after the door and shader manager exist is enough to switch the
            // door's open material to the Diffuse shader.
            Assert.Contains("DoorScript.open.shader.name = Diffuse", output);
            Assert.Contains("[Data] Data has been deleted.", output);
            Assert.Contains("[Scene] GameRestarter", output);
            // DeleteData logs the wipe, loads GameRestarter, and leaves no Optimize key in
            // PlayerPrefs.
            Assert.Contains("PlayerPrefs.HasKey = False", output);
        }
        [Fact]
        public void TheFirstNullRunHoldsTheMenuThenShowsItsBackgroundAndCanBeAborted()
        {
            // The settings seeded before StarterScript is added describe a NULL-mode player on the
            // first NULL run with the mode already chosen. The slider gets a RectTransform the
            // script needs.
            string output = Run("null-style", "call Settings.SetString ModeType NULL", "call Settings.SetInt NULL_FirstTime 1",
                "call Settings.SetBool NULL_Discovery true", "call Settings.SetBool SkipUpdatesAndGaps true", "call Settings.SetBool ModeChoosen true",
                "add StarterScript in Canvas", "set StarterScript.hoverText.texts [\"\",\"\",\"\",\"\",\"\",\"\"]", "set StarterScript.hoverText.enabled false",
                "add StarterScript.slider RectTransform", "wait 2", "print StarterScript.SHHModes.activeSelf", "call StarterScript.Play", "wait 1",
                "call Settings.GetInt NULL_FirstTime", "print StarterScript.NULLBG.activeSelf", "call StarterScript.AbortNullStyle",
                "call Settings.GetInt NULL_FirstTime", "call StarterScript.OpenSaves", "wait 0.1");
            Assert.Contains("SHHModes.activeSelf = True", output);
            // Play moves NULL_FirstTime from 1 to 2 and shows the NULL background. AbortNullStyle
            // then resets the counter to 0.
            Assert.Contains("Settings.GetInt = 2\nStarterScript.NULLBG.activeSelf = True\nSettings.GetInt = 0", output.Replace("\r", ""));
            Assert.Contains("[Scene] SaveSystem (additive)", output);
        }

        [Fact]
        public void TheConsoleWindowSendsATypedCommandClearsItsLogAndCloses()
        {
            // F8 opens the console over the Menu scene. Sending the typed text runs it as a
            // command. Disabling and re-enabling the component before the final Debug.Log checks
            // how logging behaves after a re-enable.
            string output = Run("console-window", "call SceneManager.LoadScene Menu", "wait 0.1", "key F8", "wait 0.1", "type scene load TestRoom", "press Send", "wait 0.1",
                "print ConsoleTraceInGame.commandText", "press Clear", "wait 0.1", "print ConsoleTraceInGame.logs.Count", "press Close", "wait 0.1",
                "print ConsoleTraceInGame.shown", "set ConsoleTraceInGame.enabled false", "set ConsoleTraceInGame.enabled true", "wait 0.1",
                "call Debug.Log Again", "print ConsoleTraceInGame.logs.Count");
            Assert.Contains("[Scene] TestRoom", output);
            // After sending, the input is empty. Clear empties the log list and Close hides the
            // window.
            Assert.Contains("commandText = \nConsoleTraceInGame.logs.Count = 0\nConsoleTraceInGame.shown = False", output.Replace("\r", ""));
            // The only entry after re-enabling is the single log line, so it is captured once and
            // not duplicated.
            Assert.EndsWith("ConsoleTraceInGame.logs.Count = 1\n", output.Replace("\r", ""));
        }
    }
}
