/*
 * Exercises the input library end to end, with a fresh instance per test: the constructor starts
 * the game and takes the platform player, and Dispose restores the Linux player platform,
 * disconnects pad one and re-enables pad reading so one test's state does not reach the next.
 * Tests drive input by switching Application.platform, holding or pressing keys, setting on-screen
 * controls and connecting pads, and call EngineLoop.Frame where a reading depends on frame
 * changes. Log text is checked through Game.Log, and exceptions through the logger's static
 * exceptionReceived event, which each test unhooks in a finally block.
 */
using System;
using System.IO;
using Platforms;
using Platforms.Console.Exceptions;
using Platforms.Console.Logger;
using Platforms.XInputDotNetPure;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The Platforms input library, through the input manager the Host starts.
    public class PlatformsTests : IDisposable
    {
        /// <summary>
        /// All named-input reads go through this player, fetched once per test after the game has
        /// started.
        /// </summary>
        readonly PlatPlayer player;

        public PlatformsTests()
        {
            Game.Start();
            player = PlatTools.GetPlatformPlayer();
        }

        public void Dispose()
        {
            // On the Linux player a connected pad is not read, as the pad test's first asserts
            // show, so later tests see only keyboard and mouse bindings.
            Application.platform = RuntimePlatform.LinuxPlayer;
            GamePad.Disconnect(PlayerIndex.One);
            Controller.EnablePad();
        }

        [Fact]
        public void DetectsThePlatformAndThrowsOnAnUnknownOneWhenLogging()
        {
            Application.platform = RuntimePlatform.Android;
            // currentPlatform follows Application.platform as it changes, and the editor platform
            // counts as Windows.
            Assert.Equal(PFPlatform.Android, CurrentDevice.currentPlatform);
            Application.platform = RuntimePlatform.WindowsEditor;
            Assert.Equal(PFPlatform.Windows, CurrentDevice.CheckDevice());

            Application.platform = RuntimePlatform.PS4;
            // Without the flag an unrecognised platform such as PS4 quietly yields Unknown;
            // passing true below makes it throw and raise the logger event.
            Assert.Equal(PFPlatform.Unknown, CurrentDevice.CheckDevice());
            Exception received = null;
            // The handler is kept in a local so the same delegate can be removed in finally; a
            // failed assert would otherwise leave it attached to the static event.
            ConsoleLogger.PFExceptionReceived hook = ex => received = ex;
            ConsoleLogger.exceptionReceived += hook;
            try { Assert.Throws<PlatformsErrorException>(() => CurrentDevice.CheckDevice(true)); }
            finally { ConsoleLogger.exceptionReceived -= hook; }
            Assert.Contains("Cannot detect platform", received.Message);
        }

        [Fact]
        public void ReadsNamedInputsFromKeysMouseAndOnScreenControls()
        {
            UnityEngine.Input.Hold(KeyCode.S);
            EngineLoop.Frame();
            // After one frame with S held, Forward reads -1, so S is its negative key.
            Assert.Equal(-1f, player.GetAxisRaw("Forward"));
            Assert.True(player.GetAnyButton);
            UnityEngine.Input.Release(KeyCode.S);
            EngineLoop.Frame();
            Assert.Equal(0f, player.GetAxis("Forward"));

            UnityEngine.Input.Press(KeyCode.Space);
            EngineLoop.Frame();
            Assert.True(player.GetButtonDown("Jump"));
            Assert.True(player.GetButton("Jump"));
            // Press lasts one frame: on the frame after it, Down is over and Up is reported.
            EngineLoop.Frame();
            Assert.False(player.GetButtonDown("Jump"));
            Assert.True(player.GetButtonUp("Jump"));

            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Frame();
            Assert.True(player.GetButtonDown("Interact"));

            // On-screen controls need no Frame call; values read back at once, and the Run
            // trigger's change from true to false reports Up straight away.
            MobileInput.SetAxis("Strafe", 0.5f);
            MobileInput.SetTriggerButton("Run", true);
            Assert.Equal(0.5f, player.GetAxisRaw("Strafe"));
            Assert.True(player.GetButtonDown("Run"));
            Assert.True(player.GetButton("Run"));
            MobileInput.SetAxis("Strafe", 0f);
            MobileInput.SetTriggerButton("Run", false);
            Assert.True(player.GetButtonUp("Run"));
        }

        [Fact]
        public void AnUnknownInputNameLogsAnErrorAndReadsNothing()
        {
            // Teleport has no binding, so the axis reads 0, the button false, an error is logged
            // and its key name is "None".
            Assert.Equal(0f, player.GetAxis("Teleport"));
            Assert.False(player.GetButtonDown("Teleport"));
            Assert.Contains("Error: The button Teleport could not be found.", Game.Log);
            Assert.Equal("None", player.GetKeyName("Teleport"));
        }

        [Fact]
        public void NamesABindingForKeysMouseAndPad()
        {
            // A second argument of true names the alternative binding: Submit is Enter, its
            // alternative KeypadEnter.
            Assert.Equal("Enter", player.GetKeyName("Submit"));
            Assert.Equal("KeypadEnter", player.GetKeyName("Submit", true));
            Assert.Equal("Left Mouse Button", player.GetKeyName("Interact"));
            Assert.Equal("Right Mouse Button", player.GetKeyName("Use", true));
            // Once a pad is connected on Windows, names switch to pad controls for the same
            // inputs.
            Application.platform = RuntimePlatform.WindowsPlayer;
            GamePad.Connect(PlayerIndex.One, new GamePadState());
            Assert.Equal("Right Trigger", player.GetKeyName("Interact"));
            Assert.Equal("Joystick Y Left Stick", player.GetKeyName("Forward"));
        }

        [Fact]
        public void ReadsAPadOnlyOnWindowsAndWhileEnabled()
        {
            var state = new GamePadState();
            state.Triggers.Right = 1f;
            state.ThumbSticks.Left.Y = 0.75f;
            GamePad.Connect(PlayerIndex.One, state);
            // The platform is still Linux here, so the connected pad counts as absent and its
            // trigger reads false.
            Assert.False(GamePadController.isAnyGamepadConnected);
            Assert.False(PlatTools.GetTrigger(ControllerTriggers.Right));

            Application.platform = RuntimePlatform.WindowsPlayer;
            Assert.True(Controller.GamePads[0].isConnected);
            Assert.False(Controller.GamePads[1].isConnected);
            Assert.True(PlatTools.GetTrigger(ControllerTriggers.Right));
            Assert.False(PlatTools.GetTrigger(ControllerTriggers.Left));
            // Down is reported only once while held; the second call, with no Frame between,
            // returns false.
            Assert.True(PlatTools.GetTriggerDown(ControllerTriggers.Right));
            Assert.False(PlatTools.GetTriggerDown(ControllerTriggers.Right));
            // The left stick's 0.75 feeds Forward and the right trigger at 1 holds Interact.
            Assert.Equal(0.75f, player.GetAxisRaw("Forward"));
            Assert.True(player.GetButton("Interact"));

            // Disabling hides the pad even on Windows; Dispose enables it again.
            Controller.DisablePad();
            Assert.False(GamePadController.isAnyGamepadConnected);
            Assert.Equal(0f, player.GetAxisRaw("Forward"));
        }

        [Fact]
        public void VibratesThePadForAWhileOnWindowsAndThePhoneOnAndroid()
        {
            Application.platform = RuntimePlatform.WindowsPlayer;
            // The two-argument form keeps the motors at the given pair until stopped.
            CurrentDevice.VibrateController(0.25f, 0.5f);
            Assert.Equal(new Vector2(0.25f, 0.5f), GamePad.GetVibration(PlayerIndex.One));
            CurrentDevice.StopVibrateController();
            Assert.Equal(Vector2.zero, GamePad.GetVibration(PlayerIndex.One));

            // This form stops by itself: after 600 ms the vibration is zero without
            // StopVibrateController.
            CurrentDevice.VibrateController(1, 0.5f, 0.5f, 0.2f);
            Assert.Equal(new Vector2(0.5f, 0.5f), GamePad.GetVibration(PlayerIndex.One));
            System.Threading.Thread.Sleep(600);
            Assert.Equal(Vector2.zero, GamePad.GetVibration(PlayerIndex.One));

            Application.platform = RuntimePlatform.Android;
            Assert.True(Platforms.HandheldDevice.Vibration.HasVibrator());
            // 0.2 seconds reaches the Android vibrator as vibrate(200), in milliseconds.
            CurrentDevice.VibrateDevice(0.2f);
            Assert.Contains("vibrator.vibrate(200)", AndroidJavaObject.Calls);
        }

        [Fact]
        public void TheLoggerPrefixesMessagesAndRaisesThenThrows()
        {
            ConsoleLogger.LogWarning("low battery");
            // Warnings carry the library tag and WARNING level, and reach the log behind "Warning:
            // ".
            Assert.Contains("Warning: [Unity Input Platforms, WARNING] low battery", Game.Log);
            Exception received = null;
            ConsoleLogger.PFExceptionReceived hook = ex => received = ex;
            ConsoleLogger.exceptionReceived += hook;
            // The event sees the message with the EXCEPTION ERROR prefix, and then the input
            // exception is thrown.
            try { Assert.Throws<PlatformsErrorInputException>(() => ConsoleLogger.RunInputException("no axis")); }
            finally { ConsoleLogger.exceptionReceived -= hook; }
            Assert.StartsWith("[Unity Input Platforms, EXCEPTION ERROR] no axis", received.Message);
            // The input manager shows it in the library's error pop-up.
            Assert.Contains(GameObject.FindObjectsOfType<PlatformsErrorMessage>(), p => p.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text == received.Message);
        }

        [Fact]
        public void BindsAreSavedAndLoadedAgainInANewRun()
        {
            // False sets the primary bind and true the alternative one; they are saved under the
            // axis name plus _pASKey or _pASAltKey, with mouse buttons stored as MouseButton_ plus
            // the button name.
            player.SetKeyBind("Jump", false, KeyCode.K);
            player.SetMouseBind("Use", true, MouseButton.Middle);
            Assert.Equal("K", PlayerPrefs.GetString("Jump_pASKey"));
            Assert.Equal("MouseButton_Middle", PlayerPrefs.GetString("Use_pASAltKey"));
            Assert.True(player.CustomAxisExists("Use", true));

            // Jump and Use are axes 10 and 13 of the shipped InputAxes.json.
            string next = Game.RunHost(Game.DataDir, "wait 0.1", "print PlatformAxisInput.axises.10.positiveAxisKey", "print PlatformAxisInput.axises.13.alternativeMouseButton");
            Assert.Contains("Loaded axis: Forward", next);
            Assert.Contains("axises.10.positiveAxisKey = K", next);
            Assert.Contains("axises.13.alternativeMouseButton = Middle", next);

            // Resetting drops the custom binds, and the names go back to the shipped Right Mouse
            // Button and Space.
            player.ResetKeyBind("Use");
            player.ResetKeyBind("Jump");
            Assert.False(player.CustomAxisExists("Use", true));
            Assert.Equal("Right Mouse Button", player.GetKeyName("Use", true));
            Assert.Equal("Space", player.GetKeyName("Jump"));
        }
    }
}
