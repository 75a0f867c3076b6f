/*
 * Checks the Settings store: the typed setters raise OnSettingChanged once for each real change,
 * the values end up in PlayerPrefs, and the getters still return them after Clear.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The settings store and the game's small local services.
    public class SettingsTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Game.Start runs before every test.
        /// </summary>
        public SettingsTests() => Game.Start();

        [Fact]
        public void SettingsAreKeptInPlayerPrefsAndAChangeIsAnnouncedOnce()
        {
            var changes = new List<string>();
            Settings.SettingChangeHandler handler = (key, value) => changes.Add(key + "=" + value);
            Settings.OnSettingChanged += handler;
            try
            {
                Settings.SetBool("Vibrate", true);
                // This is the same value as the line before, so no second Vibrate entry is
                // expected: five sets give four announcements.
                Settings.SetBool("Vibrate", true);
                Settings.SetInt("VibrateSetupTimes", 2);
                Settings.SetFloat("Volume_Music", 0.5f);
                Settings.SetString("MP_DefUser", "Guest");
            }
            finally { Settings.OnSettingChanged -= handler; }
            Assert.Equal(new[] { "Vibrate=True", "VibrateSetupTimes=2", "Volume_Music=0.5", "MP_DefUser=Guest" }, changes);
            Assert.Equal(1, PlayerPrefs.GetInt("Vibrate"));

            // Clear does not lose the values; the getters below still read them back, since they
            // live in PlayerPrefs.
            Settings.Clear();
            Assert.True(Settings.GetBool("Vibrate"));
            Assert.Equal(2, Settings.GetInt("VibrateSetupTimes"));
            Assert.Equal(0.5f, Settings.GetFloat("Volume_Music"));
            Assert.Equal("Guest", Settings.GetString("MP_DefUser"));
            Settings.DeleteKey("VibrateSetupTimes");
            Assert.False(Settings.HasKey("VibrateSetupTimes"));
            Assert.Equal(1, Settings.GetInt("VibrateSetupTimes", 1));
        }
    }
}
