/*
 * Drives Game.RunHost with scripts of add, call, set, print, wait, hold and quit commands, and
 * checks the text it returns for scene loads, log lines and printed values. A printed member shows
 * as Name.member = value, so each assertion pairs a command with its result. Each test uses its
 * own directory under Game.DataDir.
 */
using System.IO;
using Xunit;

namespace Tests
{
    // The start: the Host program as a player runs it.
    public class StartTests
    {
        [Fact]
        public void TheHostStartsRunsFramesAndLoadsScenes()
        {
            // OptionsMenu loads additively. The later MainMenu load is not additive and is
            // expected to take ManageScenes with it, so the last print finds no live instance. The
            // DuplicateManager added in between is also expected to be gone before it is printed.
            string output = Game.RunHost(Path.Combine(Game.DataDir, "start"),
                "add ManageScenes",
                "call ManageScenes.AddLoad OptionsMenu",
                "wait 0.1",
                "add DuplicateManager",
                "print DuplicateManager.sceneName",
                "call ManageScenes.Load MainMenu",
                "wait 0.1",
                "print PlatformAxisInput.isReady",
                "print ManageScenes.name");
            Assert.Contains("[Unity Input Platforms] Loaded axis: Forward", output);
            Assert.Contains("[Scene] OptionsMenu (additive)", output);
            Assert.Contains("No live DuplicateManager in the scene", output);
            Assert.Contains("[Scene] MainMenu", output);
            Assert.Contains("PlatformAxisInput.isReady = True", output);
            Assert.Contains("No live ManageScenes in the scene", output);
        }

        [Fact]
        public void TheTitleFadesToTheStarterAndThe3AmEggPlaysLoudThenQuits()
        {
            // A 0.5 s transition fits well inside the 3 s wait, so the fade reaches the Starter
            // scene before quit.
            string start = Game.RunHost(Path.Combine(Game.DataDir, "title"),
                "add StarterTransition", "set StarterTransition.TransitionTime 0.5", "wait 3", "quit");
            Assert.Contains("[Scene] Starter", start);

            // The Time.frameCount print must never appear, because the application quits during
            // the one-second wait and that ends the script.
            string egg = Game.RunHost(Path.Combine(Game.DataDir, "egg"),
                "add threeAMJumpscare", "set threeAMJumpscare.test true", "wait 0.5",
                "print AudioListener.volume", "print threeAMJumpscare.audioDevice.isPlaying", "wait 1", "print Time.frameCount");
            Assert.Contains("AudioListener.volume = 2", egg);
            Assert.Contains("audioDevice.isPlaying = True", egg);
            Assert.Contains("Application quitted.", egg);
            Assert.DoesNotContain("Time.frameCount", egg);
        }

        [Fact]
        public void ALaunchLinkLeadsTheBootToTheLobbyAndTheServiceObjectThatWakesThereJoinsItsRoom()
        {
            string output = Game.RunHost(Path.Combine(Game.DataDir, "link"), "set Application.absoluteURL _discord/join?secret=join-ABCDEF-eu_coop",
                "wait 2", "print InputManager.MPJoin", "print InputManager.MPID");
            // The three lines must be adjacent: MM_Connect loads first, and the join flag and the
            // ID taken from the secret are already set when the prints run.
            Assert.Contains("[Scene] MM_Connect\nInputManager.MPJoin = True\nInputManager.MPID = ABCDEF", output.Replace("\r", ""));
        }

        [Fact]
        public void ARestartComesBackThroughTheBootToAWorkingServiceObject()
        {
            string output = Game.RunHost(Path.Combine(Game.DataDir, "restart"), "wait 2", "add RestartManager", "wait 1", "print InputManager.instance",
                "wait 2", "print InputManager.instance", "hold W", "wait 0.1", "call InputManager.Forward");
            Assert.Contains("[Scene] Warning\n[Scene] Loading\n", output.Replace("\r", ""));
            // After RestartManager the instance reads null; then Warning comes back with a live
            // InputManager that reads a held W as Forward = 1.
            Assert.Contains("InputManager.instance = null\n[Scene] Warning\nInputManager.instance = InputManager (InputManager)\nInputManager.Forward = 1", output.Replace("\r", ""));
        }
    }
}
