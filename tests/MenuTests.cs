/*
 * Drives menu screens and local services on the single engine that Game.Start boots, as a player
 * would. Each test adds components by name through engine.Add and casts the result to the last
 * type named. It moves time on with EngineLoop.Frame or EngineLoop.Run and fakes keys, touches and
 * pads through UnityEngine.Input. It then checks labels, saved Settings or PlayerPrefs, and scene
 * objects. Because every test shares one engine and one data folder, tests first set or delete the
 * keys they depend on. They also put back global values such as the platform, version or VSync
 * that they change.
 */
using System.IO;
using System;
using System.Globalization;
using Platforms;
using Platforms.XInputDotNetPure;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Menus and local services, added as the scenes hold them and driven as a player would.
    public class MenuTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, but Game.Start returns the cached engine
        /// after its first call, so all tests share one booted engine.
        /// </summary>
        readonly Host.Engine engine = Game.Start();

        [Fact]
        public void RebindsAKeyOrMouseButtonFromTheKeyBindScreenAndResetsIt()
        {
            var config = (KeyBindsConfigurtion)engine.Add("KeyBindsConfigurtion");
            var main = (Button)engine.Add("Button");
            var alt = (Button)engine.Add("Button");
            new GameObject("Label").AddComponent<Text>().transform.SetParent(main.transform);
            new GameObject("Label").AddComponent<Text>().transform.SetParent(alt.transform);
            // The bind links the Jump action to both buttons. Each button has a Text child, which
            // GetComponentInChildren finds for the label.
            config.keyBinds.Add(new KeyBindsConfigurtion.KeyBind { KeyName = "Jump", MainButton = main, AlternativeButton = alt });
            config.textInput = main.GetComponentInChildren<Text>();
            EngineLoop.Frame();

            // After StartAssignment, the next key seen within the 0.1 seconds run is stored under
            // "Jump_pASKey" and shown on the label in textInput.
            config.StartAssignment("Jump");
            UnityEngine.Input.Press(KeyCode.K);
            EngineLoop.Run(0.1f);
            Assert.Equal("K", PlayerPrefs.GetString("Jump_pASKey"));
            Assert.Equal("K", config.textInput.text);

            // textInput must be pointed at the alternative button's label before the alternative
            // assignment, or the main label would be overwritten.
            config.textInput = alt.GetComponentInChildren<Text>();
            config.StartAssignmentAlt("Jump");
            UnityEngine.Input.Press(KeyCode.Mouse2);
            EngineLoop.Run(0.1f);
            // Mouse buttons are saved under a name ("MouseButton_Middle") and shown with a
            // separate readable label.
            Assert.Equal("MouseButton_Middle", PlayerPrefs.GetString("Jump_pASAltKey"));
            Assert.Equal("Middle Mouse Button", config.textInput.text);

            // A pad with the D-pad held is connected during a new alternative assignment. The
            // saved mouse binding must survive, so the pad input is not taken as the new bind.
            var pad = new GamePadState();
            pad.DPad.Left = ButtonState.Pressed;
            // The platform is switched to WindowsPlayer only while the pad is connected. It is
            // then set back to LinuxPlayer so later tests on the shared engine are unaffected.
            Application.platform = RuntimePlatform.WindowsPlayer;
            GamePad.Connect(PlayerIndex.One, pad);
            config.StartAssignmentAlt("Jump");
            EngineLoop.Run(0.1f);
            GamePad.Disconnect(PlayerIndex.One);
            Application.platform = RuntimePlatform.LinuxPlayer;
            Assert.Equal("MouseButton_Middle", PlayerPrefs.GetString("Jump_pASAltKey"));

            // Reset removes the saved key and puts the default label ("Space" for Jump) back on
            // the main button.
            config.ResetKeyBinds();
            Assert.False(PlayerPrefs.HasKey("Jump_pASKey"));
            Assert.Equal("Space", main.GetComponentInChildren<Text>().text);

            config.textInput = main.GetComponentInChildren<Text>();
            // "Teleport" has no bind in keyBinds. The test expects a fallback label, and an
            // "Unable to locate axis" message captured in Game.Log through
            // Application.logMessageReceived.
            config.StartAssignment("Teleport");
            UnityEngine.Input.Press(KeyCode.L);
            EngineLoop.Run(0.1f);
            Assert.Equal("Contact Game Owner", config.textInput.text);
            Assert.Contains(Game.Log, l => l.Contains("Unable to locate axis Teleport"));
        }

        [Fact]
        public void TheDailyRewardCountsDownADayOnceClaimed()
        {
            // Deleting "_DailyTime" makes the reward claimable on the first frame, whatever
            // earlier runs left in the shared data folder.
            Settings.DeleteKey("_DailyTime");
            var reward = (DailyReward)engine.Add("DailyReward");
            EngineLoop.Frame();
            Assert.Equal("GET DAILY MYSTERY DOOR!", reward.timeLabel.text);

            reward.ClaimReward();
            EngineLoop.Frame();
            // The next claim time is saved as Unix seconds in invariant culture. A day is 86400
            // seconds, and the 86390 lower bound allows up to ten seconds between the claim and
            // this check.
            double next = double.Parse(Settings.GetString("_DailyTime"), CultureInfo.InvariantCulture);
            Assert.InRange(next - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 86390, 86400);
            Assert.False(reward.timerButton.interactable);
            // Just after claiming, the countdown shows 23:59 and some seconds, and the button
            // stays disabled until it ends.
            Assert.StartsWith("Ready in\n23:59:", reward.timeLabel.text);
        }

        [Fact]
        public void OnScreenControlsFeedTheNamedInputs()
        {
            var stick = engine.Add("FixedJoystick JoystickSetAxis").GetComponent<FixedJoystick>();
            // The background RectTransform is a private field of the Joystick base class, so it is
            // read by reflection to give the stick a known size and place.
            RectTransform background = (RectTransform)typeof(Joystick).GetField("background", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(stick);
            background.sizeDelta = new Vector2(200, 200);
            background.anchoredPosition = new Vector2(100, 100);
            // Worked example: the 200 by 200 background has a radius of 100. A press 50 units
            // above its centre at (100, 100) gives a forward value of 50 / 100 = 0.5 and no
            // strafe.
            stick.OnPointerDown(new PointerEventData(null) { position = new Vector2(100, 150) });
            EngineLoop.Frame();
            Assert.Equal(0.5f, JoystickSetAxis.forward, 3);
            Assert.Equal(0f, JoystickSetAxis.strafe, 3);
            // Releasing the stick must return the axis to exactly zero, not leave the last value.
            stick.OnPointerUp(new PointerEventData(null));
            EngineLoop.Frame();
            Assert.Equal(0f, JoystickSetAxis.forward);

            // A tap reaches the scripts' Update in its frame, as the event system runs first; a held button stays down.
            var interact = (VirtualButton)engine.Add("InteractScript VirtualButton");
            interact.buttonName = "Interact";
            var run = (VirtualButton)engine.Add("VirtualButton");
            run.buttonName = "Run";
            // Both buttons go down in one event pass, and Interact is released in the next pass
            // before any frame runs. This is the one-frame tap case.
            EventSystem.Send(() => { interact.OnPointerDown(null); run.OnPointerDown(null); });
            EventSystem.Send(() => interact.OnPointerUp(null));
            EngineLoop.Frame();
            // The tap is seen for exactly one frame, while Run, which is still held, reads as
            // pressed through the platform player until its own release.
            Assert.True(InteractScript.Intracting);
            EngineLoop.Frame();
            Assert.False(InteractScript.Intracting);
            Assert.True(PlatTools.GetPlatformPlayer().GetButton("Run"));
            EventSystem.Send(() => run.OnPointerUp(null));
            EngineLoop.Frame();
            Assert.False(PlatTools.GetPlatformPlayer().GetButton("Run"));
        }

        [Fact]
        public void TheVersionLabelDropsOnlyTrailingZeros()
        {
            // Worked example: "2.0.1" keeps its inner zero and gives "V2.0.1", while "3.0" drops
            // the trailing ".0" and gives "V3".
            Application.version = "2.0.1";
            var label = (ModVersionCheck)engine.Add("TextMeshProUGUI ModVersionCheck");
            EngineLoop.Frame();
            Assert.Equal("V2.0.1", label.GetComponent<TMP_Text>().text);
            Application.version = "3.0";
            label = (ModVersionCheck)engine.Add("TextMeshProUGUI ModVersionCheck");
            EngineLoop.Frame();
            Assert.Equal("V3", label.GetComponent<TMP_Text>().text);
            // Application.version is global on the shared engine, so it is set back afterwards.
            Application.version = "1.0";
        }

        [Fact]
        public void AVolumeSliderSetsTheMixerInDecibelsAndIsSaved()
        {
            var volume = (AudioManagerSlider)engine.Add("Slider AudioManagerSlider");
            volume.VolumeValue = "MusicVolume";
            // Only the number in the percentage text is rewritten. The "Music: " prefix set here
            // survives.
            volume.PercentageText.text = "Music: 100.0%";
            EngineLoop.Frame();
            var slider = volume.GetComponent<Slider>();
            // Worked example: 20·log10(0.5) ≈ -6.02 dB, so half the slider value sets the mixer to
            // -6.02.
            slider.value = 0.5f;
            Assert.True(volume.gameMixer.GetFloat("MusicVolume", out float db));
            Assert.Equal(-6.02f, db, 2);
            Assert.Equal("Music: 50.0%", volume.PercentageText.text);
            // A value of zero cannot go through the logarithm, so the mixer is expected at the -80
            // dB floor. The raw slider value 0 is saved under "Volume_" plus the VolumeValue.
            slider.value = 0f;
            volume.gameMixer.GetFloat("MusicVolume", out db);
            Assert.Equal(-80f, db);
            Assert.Equal(0f, Settings.GetFloat("Volume_MusicVolume", 1f));
        }

        [Fact]
        public void TheAvatarCustomiserRecoloursAPartAndSavesTheLook()
        {
            var settings = (PlayerAvatarSettings)engine.Add("PlayerAvatarSettings");
            PlayerAvatarApplier avatar = settings.Avatar;
            // Each avatar part gets one bare MeshRenderer so the applier has a renderer to colour
            // for every part.
            MeshRenderer Part(string name) => new GameObject(name).AddComponent<MeshRenderer>();
            avatar.Arms = new[] { Part("Arm") };
            avatar.Legs = new[] { Part("Leg") };
            avatar.Body = new[] { Part("Body") };
            avatar.Hair = new[] { Part("Hair") };
            EngineLoop.Frame();

            settings.SetCurrent("Hair");
            settings.ActivateColorPicker();
            // Opening the picker for Hair shows that part's current colour as hex text.
            Assert.Equal("#604222", settings.ColorPickerText.text);
            settings.UpdateCustomAvatarColor("#FF8000");
            // An invalid hex string must be ignored, so the saved colour stays "#FF8000" from the
            // call before.
            settings.UpdateCustomAvatarColor("#nothex");
            settings.Done();
            settings.SaveColors();
            Assert.Equal("#FF8000", Settings.GetString("Avatar_Hair"));
            // Parts that were not edited are saved with their existing colour, and the cosmetic
            // index is saved as 0.
            Assert.Equal("#1479C8", Settings.GetString("Avatar_Arms"));
            Assert.Equal(0, Settings.GetInt("Avatar_Cosmetic", -1));
        }

        [Fact]
        public void AnOnScreenButtonDraggedAfterAHoldKeepsItsPlaceUntilReset()
        {
            // The saved place is deleted first so the button starts from the position it is given
            // here, not from one left by another run.
            Settings.DeleteKey("MobileC_Jump");
            var canvas = new GameObject("Mobile Controls");
            // The canvas stays inactive until the Jump button is parented and placed at (50, 60).
            // That way the layout sees the button in its starting place when it is activated.
            canvas.SetActive(false);
            canvas.AddComponent<RectTransform>();
            var layout = canvas.AddComponent<MBPlacement>();
            var jump = engine.Add("Image MBMovement").GetComponent<MBMovement>();
            jump.name = "Jump";
            jump.transform.SetParent(layout.transform);
            ((RectTransform)jump.transform).anchoredPosition = new Vector2(50, 60);
            canvas.SetActive(true);
            EngineLoop.Frame();

            jump.OnPointerDown(new PointerEventData(null));
            UnityEngine.Input.SetTouches(new Touch { position = new Vector2(300, 400), phase = TouchPhase.Moved });
            // A touch held and moved for 1.2 seconds after the pointer went down turns the press
            // into a drag to (300, 400). The release then saves the place as "x,y|a,b".
            EngineLoop.Run(1.2f);
            UnityEngine.Input.SetTouches();
            jump.OnPointerUp(new PointerEventData(null));
            Assert.Equal("300,400|1,1", Settings.GetString("MobileC_Jump"));

            ((RectTransform)jump.transform).anchoredPosition = Vector2.zero;
            // After the button is moved to zero, RefreshPlacement restores it from the saved
            // string.
            layout.RefreshPlacement();
            Assert.Equal(new Vector3(300, 400, 0), (Vector3)((RectTransform)jump.transform).anchoredPosition);
            var manager = (SimpleManager)engine.Add("SimpleManager");
            // SimpleManager.Reset returns the button to the (50, 60) it had when the layout
            // started.
            manager.Reset();
            Assert.Equal(new Vector3(50, 60, 0), (Vector3)((RectTransform)jump.transform).anchoredPosition);
        }

        [Fact]
        public void ALoadingScreenTypesATipAndTheBusScreenShowsProgressUntilTheSceneLoads()
        {
            Settings.DeleteKey("TimeSpeed");
            // timeScale is set to 0 first to show that adding the loading screen restores it to 1.
            Time.timeScale = 0f;
            var loading = (LoadingScreen)engine.Add("LoadingScreen");
            Assert.Equal(1f, Time.timeScale);
            EngineLoop.Run(2f);
            Assert.StartsWith("<u>TIP: </u>", loading.tipText.text);
            // Two seconds are enough for the tip to finish typing, so no "_" typing cursor
            // remains.
            Assert.DoesNotContain("<color=white>_", loading.tipText.text);

            var bus = (LoadingBusScreen)engine.Add("LoadingBusScreen");
            TMP_Text progress = bus.progressText;
            bus.LoadScene("School");
            // Progress is "0%" on the first frame and "100%" on the next, when the School scene
            // becomes active.
            EngineLoop.Frame();
            Assert.Equal("0%", progress.text);
            EngineLoop.Frame();
            Assert.Equal("100%", progress.text);
            Assert.Equal("School", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            // A destroyed Unity object compares equal to null through Unity's overloaded ==, which
            // is why this uses Assert.True(x == null) rather than Assert.Null. The same holds for
            // the later destroyed-object checks.
            Assert.True(bus == null);
        }

        [Fact]
        public void AnOptionsToggleOrDropdownLoadsAndSavesItsSetting()
        {
            // The saved "false" must win over the toggle being set on before the first frame.
            Settings.SetString("Hud", "false");
            var toggle = (HudToggle)engine.Add("HudToggle");
            toggle.toggle.isOn = true;
            EngineLoop.Frame();
            Assert.False(toggle.toggle.isOn);
            // After loading, changing the toggle saves its new state straight away.
            toggle.toggle.isOn = true;
            Assert.Equal("true", Settings.GetString("Hud"));

            // With no saved HudType, the dropdown starts at index 1, and choosing 0 saves 0.
            Settings.DeleteKey("HudType");
            var dropdown = (HudToggle)engine.Add("HudToggle");
            dropdown.IsTypeHud = true;
            dropdown.Setting = "HudType";
            dropdown.Dropdown.options.Add(new TMP_Dropdown.OptionData("Classic", null));
            dropdown.Dropdown.options.Add(new TMP_Dropdown.OptionData("Remastered", null));
            EngineLoop.Frame();
            Assert.Equal(1, dropdown.Dropdown.value);
            dropdown.Dropdown.value = 0;
            Assert.Equal(0, Settings.GetInt("HudType", 1));
        }
        [Fact]
        public void TheServiceObjectShowsItsShippedPopUpsAppliesTheSavedVolumeReadsMovementAndClearsPopUps()
        {
            // The event box is expected to hold the message in child 0 and the button in child 3.
            // Clicking the button runs the callback given here, which calls Disappear, and the box
            // is gone after 2.1 seconds.
            EventMessage shown = InputManager.DisplayEvent("Welcome!", Color.green, 5f, m => m.Disappear(), "Logout");
            Transform box = shown.transform.GetChild(0);
            Assert.Equal("Welcome!", box.GetChild(0).GetComponent<TMP_Text>().text);
            Assert.Equal("Logout", box.GetChild(3).GetComponentInChildren<TMP_Text>().text);
            box.GetChild(3).GetComponent<Button>().onClick.Invoke();
            EngineLoop.Run(2.1f);
            Assert.True(shown == null);

            InputManager.DisplayException(new IOException("Disk full"));
            // Array.Find picks the box for this exception by its message, since other ErrorMessage
            // objects may be left on the shared engine.
            ErrorMessage error = Array.Find(GameObject.FindObjectsOfType<ErrorMessage>(), e => e.errorMessage == "Disk full");
            Assert.Equal("Disk full", error.transform.GetChild(0).GetComponentInChildren<TMP_Text>().text);
            // The first click of the details button shows the stack text. The second click and the
            // button by the stack text are then clicked, and the countdown timer is expected on.
            error.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.StartsWith("IOException: Disk full", error.stackText.text);
            error.transform.GetChild(0).GetChild(1).GetComponent<Button>().onClick.Invoke();
            error.stackText.transform.parent.GetComponentInChildren<Button>().onClick.Invoke();
            Assert.True(error.countdownTimer);
            // ClearMessages removes the error box by the next frame.
            InputManager.ClearMessages();
            EngineLoop.Frame();
            Assert.True(error == null);

            // Worked example: a saved volume of 0.1 is 20·log10(0.1) = -20 dB. A new Host process
            // reading the same data folder applies it at start and prints that value after
            // waiting.
            Settings.SetFloat("Volume_MusicVolume", 0.1f);
            Assert.Contains("{\"Key\":\"MusicVolume\",\"Value\":-20.0}", Game.RunHost(Game.DataDir, "wait 2", "print InputManager.MainAudioMan.values"));
            Settings.DeleteKey("Volume_MusicVolume");

            // Holding W for one frame gives a forward input of 1. The key is released afterwards
            // so later tests start with no key held.
            UnityEngine.Input.Hold(KeyCode.W);
            EngineLoop.Frame();
            Assert.Equal(1f, InputManager.Forward());
            UnityEngine.Input.Release(KeyCode.W);
            Assert.StartsWith("FPS: ", InputManager.Stats);
        }
        [Fact]
        public void TheCreditsTakeCustomTextsFromTheirConfigOnlyWhenItSaysSo()
        {
            // The credits read their texts and config.ini from a "Credits Data" folder under
            // Application.dataPath, with slides in its SlideShow subfolder.
            string dir = Path.Combine(Application.dataPath, "Credits Data");
            Directory.CreateDirectory(Path.Combine(dir, "SlideShow"));
            File.WriteAllText(Path.Combine(dir, "FullCredits.txt"), "Everyone");
            File.WriteAllText(Path.Combine(dir, "SlideShow", "1.txt"), "Slide one");
            var credits = (Credits)engine.Add("Credits");
            credits.fonts = new[] { new TMP_FontAsset(), new TMP_FontAsset(), new TMP_FontAsset() };
            credits.slideshowTexts = new TMP_Text[] { new GameObject("Slide").AddComponent<TextMeshProUGUI>() };

            File.WriteAllText(Path.Combine(dir, "config.ini"), "custom_credits=false\n");
            credits.ReadConfigAndModify();
            // With custom_credits=false the files are ignored and the full text stays empty.
            Assert.Equal("", credits.fullText.text);

            File.WriteAllText(Path.Combine(dir, "config.ini"), "custom_credits=true\ntext_font=COMIC\n");
            credits.ReadConfigAndModify();
            Assert.Equal("Everyone", credits.fullText.text.Trim());
            Assert.Equal("Slide one", credits.slideshowTexts[0].text.Trim());
            // text_font=COMIC is expected to select the second entry in fonts for the slide text.
            Assert.Same(credits.fonts[1], credits.slideshowTexts[0].font);
        }
        [Fact]
        public void DisplaySettingsApplyACustomResolutionAndRevertUnlessConfirmedWithin15Seconds()
        {
            var display = (ApplicationSettings)engine.Add("ApplicationSettings");
            EngineLoop.Frame();
            int width = Screen.width, height = Screen.height;
            // The added full-screen option is expected to map to FullScreenMode.Windowed.
            display.fullScreenMode.options.Add(new TMP_Dropdown.OptionData("Resizeable Window", null));
            // An index equal to the length of resolutions is one past the listed ones, and it
            // selects the custom size typed into the fields. SetValueWithoutNotify changes it
            // without running the dropdown's change handler.
            display.resolulation.SetValueWithoutNotify(display.resolutions.Length);
            display.widthField.text = "800";
            display.heightField.text = "600";
            display.hzField.text = "59.94";
            display.Save();
            Assert.Equal(800, Screen.width);
            Assert.Equal(FullScreenMode.Windowed, Screen.fullScreenMode);
            Assert.True(display.screenWarning.activeSelf);
            // The change is not confirmed, so after 15 seconds the screen reverts to the size read
            // before it. The extra 0.2 seconds covers frame timing, and the warning closes.
            EngineLoop.Run(15.2f);
            Assert.Equal(width, Screen.width);
            Assert.Equal(height, Screen.height);
            Assert.False(display.screenWarning.activeSelf);

            display.resolulation.SetValueWithoutNotify(display.resolutions.Length);
            display.Save();
            // Confirming with SaveScreenChanges before the 15 seconds end keeps the 800 by 600
            // size.
            display.SaveScreenChanges();
            EngineLoop.Run(15.2f);
            Assert.Equal(600, Screen.height);

            // The FPS dropdown needs at least six options for index 5 to be valid. The test
            // expects index 5 to set a 144 target frame rate.
            for (int i = 0; i < 9; i++) display.FPSDropdown.options.Add(new TMP_Dropdown.OptionData(i.ToString(), null));
            display.FPSDropdown.value = 5;
            Assert.Equal(144, Application.targetFrameRate);
            // Turning VSync on locks the FPS dropdown and shows "VSynced". It is turned off again
            // to leave the shared engine as it was.
            display.VSyncToggle.isOn = true;
            Assert.Equal("VSynced", display.FPSDropdown.captionText.text);
            Assert.False(display.FPSDropdown.interactable);
            display.VSyncToggle.isOn = false;
        }
        [Fact]
        public void ASoundWithACaptionShowsItWhilePlayingFromTheCaptionsFile()
        {
            // The C# "\\n" writes a backslash and n into the file. The manager stores that text
            // raw, and the shown caption turns it into a real line break.
            File.WriteAllText(Path.Combine(Application.dataPath, "Captions.ini"), "[Settings]\nFile=1\nVersion=2.2\n[Captions]\nhello=Hello\\nthere\n");
            var captions = (CaptionsManager)engine.Add("CaptionsManager");
            captions.Template2D.AddComponent<TextMeshProUGUI>();
            EngineLoop.Frame();
            Assert.Equal("Hello\\nthere", captions.CaptionItems["hello"]);

            var source = new GameObject("Teacher").AddComponent<AudioSource>();
            var hello = new AudioClip { name = "hello" };
            source.PlayOneShotWC(hello);
            // Each shown caption is named after its source object and clip, joined by a colon.
            Transform shown = captions.Captions2DManager.Find("Teacher:hello");
            Assert.Equal("Hello\nthere", shown.GetComponent<TMP_Text>().text);
            // A clip with no entry in the captions file adds no caption, so only one child stays.
            source.PlayOneShotWC(new AudioClip { name = "silence" });
            Assert.Equal(1, captions.Captions2DManager.childCount);
            EngineLoop.Run(1.1f);
            Assert.True(shown == null);

            // Play without the captioned helper is still expected to show the caption within 0.1
            // seconds.
            source.clip = hello;
            source.Play();
            EngineLoop.Run(0.1f);
            Assert.NotNull(captions.Captions2DManager.Find("Teacher:hello"));
            captions.DestroyAllCaptions(true);
            EngineLoop.Frame();
            Assert.Equal(0, captions.Captions2DManager.childCount);
            Assert.False(captions.ActivateIntensiveAudioSourceChecking);
        }
        [Fact]
        public void CollectedPrizesAreListedWithoutGapsAndAtMostSixArePicked()
        {
            Settings.SetInt("ItemsCollected", 8);
            // Worked example: eight slots hold 1, 2, 0, 4, 5, 6, 7, 8, where slot 2 is empty.
            // Compacting gives seven items, 1, 2, 4, 5, 6, 7, 8, so slot 2 holds 4 and slot 7 is
            // removed.
            for (int i = 0; i < 8; i++) Settings.SetInt("ItemCollected" + i, i == 2 ? 0 : i + 1);
            var items = (CollectedItems)engine.Add("CollectedItems");
            for (int b = 0; b < 9; b++)
            {
                // Each of the nine buttons gets an Icon child at index 0 and a Name child at index
                // 1, and the label check reads the Name child.
                items.itemButtons[b] = new GameObject("Item" + b).AddComponent<Button>();
                new GameObject("Icon").AddComponent<Image>().transform.SetParent(items.itemButtons[b].transform);
                new GameObject("Name").AddComponent<TextMeshProUGUI>().transform.SetParent(items.itemButtons[b].transform);
            }
            EngineLoop.Frame();
            Assert.Equal(7, Settings.GetInt("ItemsCollected"));
            Assert.Equal(4, Settings.GetInt("ItemCollected2"));
            Assert.False(Settings.HasKey("ItemCollected7"));
            Assert.Equal("BSODA", items.itemButtons[2].transform.GetChild(1).GetComponent<TMP_Text>().text);
            // Only seven items remain, so button 7 has nothing to show and is disabled.
            Assert.False(items.itemButtons[7].interactable);

            // Clicking seven items picks six, since the seventh (id 8) is refused at the cap of
            // six.
            for (int b = 0; b < 7; b++) items.itemButtons[b].onClick.Invoke();
            Assert.Equal("Used 6 of 6", items.itemsUsed.text);
            // Clicking a picked item again unpicks it. That leaves ids 2, 4, 5, 6 and 7 in order,
            // so the first entry is 2 and slot 5 is null.
            items.itemButtons[0].onClick.Invoke();
            Assert.Equal("Used 5 of 6", items.itemsUsed.text);
            Assert.Equal(2, CollectedItems.itemIdsToUse[0].id);
            Assert.Null(CollectedItems.itemIdsToUse[5]);
        }
        [Fact]
        public void AMainMenuButtonHighlightsUnderTheMouseAndClicksWhileTheSoundtrackMovesOn()
        {
            new GameObject("Main Canvas");
            var button = (MainMenuButton)engine.Add("BoxCollider SpriteRenderer MainMenuButton");
            bool clicked = false;
            button.onClick.AddListener(() => clicked = true);
            // The camera is placed 10 units in front of the button so the button sits at the
            // screen centre, under the mouse set on the next line.
            Camera.main.transform.position = button.transform.position - Vector3.forward * 10f;
            UnityEngine.Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
            EngineLoop.Frame();
            Assert.Same(button.hoveredSprite, button.GetComponentInChildren<SpriteRenderer>().sprite);
            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Frame();
            Assert.True(clicked);
            UnityEngine.Input.mousePosition = Vector3.zero;
            EngineLoop.Frame();
            Assert.NotSame(button.hoveredSprite, button.GetComponentInChildren<SpriteRenderer>().sprite);

            // TimeSpeed is set to 1 so the soundtrack runs at normal speed.
            Settings.SetFloat("TimeSpeed", 1f);
            var music = (KickstarterSoundtrack)engine.Add("KickstarterSoundtrack");
            music.music = new[] { new AudioClip { name = "a" }, new AudioClip { name = "b" } };
            music.StartMusic();
            AudioClip first = music.currentMusic, next = music.nextMusic;
            // Within 1.05 seconds the next track becomes the source's clip, and the first track
            // becomes previousMusic.
            EngineLoop.Run(1.05f);
            Assert.Same(next, music.GetComponent<AudioSource>().clip);
            Assert.Same(first, music.previousMusic);
        }
        [Fact]
        public void ABackButtonClosesItsScreenAndAnIntroGivesWayToItsLoop()
        {
            var back = (BackButtonScript)engine.Add("Button BackButtonScript");
            EngineLoop.Frame();
            back.GetComponent<Button>().onClick.Invoke();
            // Clicking the back button hides the screen it belongs to.
            Assert.False(back.screen.activeSelf);

            var intro = (AudioIntroAndLoop)engine.Add("AudioIntroAndLoop");
            AudioSource source = intro.GetComponent<AudioSource>();
            source.clip = new AudioClip { name = "intro" };
            source.Play();
            // The intro clip is still playing at 0.5 seconds. By 1.1 seconds the source has
            // switched to the Loop clip, is looping, and the component has destroyed itself.
            EngineLoop.Run(0.5f);
            Assert.Equal("intro", source.clip.name);
            EngineLoop.Run(0.6f);
            Assert.Same(intro.Loop, source.clip);
            Assert.True(source.loop && source.isPlaying);
            Assert.True(intro == null);
        }
    }
}
