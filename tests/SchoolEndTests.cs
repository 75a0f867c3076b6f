/*
 * Drives the school scene frame by frame to check how a round ends and the systems beside it:
 * exits and endings, elevators, the pause, save and cheat menus, random events, the map, the TV
 * and the clock-driven effects. Most tests build a round with School(), which wires a player, a
 * still Baldi and the random events into the scene's game controller, then add the scripts under
 * test; Elevator, Lockdown, Trophies and SaveScreen supply the extra parts some of them use. Time
 * moves on only as a test calls EngineLoop.Frame or EngineLoop.Run, and keys are fed through
 * UnityEngine.Input, so every assertion sits at a known point of simulated time. Much of the state
 * involved is static or kept in Settings and PlayerPrefs, so Dispose and the finally blocks reset
 * it before the next test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The end of the school round and what runs beside it, in a school scene built for each test.
    public class SchoolEndTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for every test, and field initialisers run
        /// before the constructor body, so each test gets its own engine from Game.Start before its
        /// scene is loaded.
        /// </summary>
        readonly Host.Engine engine = Game.Start();

        // Each test starts in an empty school scene and leaves one behind.
        public SchoolEndTests()
        {
            // Unity applies a scene load on the following frame, so one frame is stepped here
            // before the test body starts adding objects to the scene.
            SceneManager.LoadScene("School");
            EngineLoop.Frame();
        }

        public void Dispose()
        {
            // Resets the static flags and saved keys that tests change, so that an online, paused
            // or muted test cannot leak into the next one.
            MultiplayerManager.isActive = false;
            // All five keys are deleted whether or not the test that just ran wrote them; deleting
            // an absent key has no effect.
            foreach (string key in new[] { "ModeType", "Optimize", "CurrentMode", "ModeSelected", "Save" }) Settings.DeleteKey(key);
            Time.timeScale = 1f;
            AudioListener.pause = false;
            // Reloading here leaves a fresh school scene behind for whatever runs next, as the
            // class's constructor also does.
            SceneManager.LoadScene("School");
            EngineLoop.Frame();
        }

        // The controller as the school scene holds it, its random events, and a player (with a character controller)
        // that walks into triggers; the player's, cheat console's and flashlight's own scripts stay idle, and Baldi is
        // awake but still, like the other characters the controller holds (their jobs are others').
        GameControllerScript School()
        {
            // The player object stays inactive until the end of this method because Unity delays
            // Awake and OnEnable on an inactive object until it is activated, so the player's
            // components wake only once the controller already points at it; PlayerScript is also
            // disabled, so its Update never runs.
            var p = new GameObject("Player") { tag = "Player" };
            p.SetActive(false);
            p.AddComponent<CapsuleCollider>();
            var player = p.AddComponent<PlayerScript>();
            // Movement goes through a CharacterController, and a maximum of 100 for both stamina
            // and health leaves room for the 42 and 55 the save test writes and expects back.
            player.UseCharacterController = true;
            player.maxStamina = player.maxHealth = 100f;
            player.cc = p.AddComponent<CharacterController>();
            player.enabled = false;
            // The characters are built under an inactive parent, so their scripts exist but none
            // of them wakes; only Baldi's object gets a name, "Baldi", that differs from its
            // script's name.
            var held = new GameObject("Characters");
            held.SetActive(false);
            foreach (string t in new[] { "BaldiScript", "PrincipalScript", "Pomp", "DrReflex", "HideAndSeekGame", "PlaytimeScript", "SweepScript", "FirstPrizeScript" })
                Under(held.transform, t == "BaldiScript" ? "Baldi" : t).AddComponent(Host.Engine.FindType(t));
            engine.Add("AILocationSelectorScript");
            var flood = new GameObject("Flood");
            flood.SetActive(false);
            flood.AddComponent<AudioSource>();
            flood.AddComponent<MeshRenderer>();
            flood.AddComponent<FloodScript>();
            // engine.Add returns something GetComponent can be called on, and here that object
            // also carries an AudioSource and a FogScript; the cheat console is given the
            // FogScript's events as its school event system, which later tests reach through
            // gc.cheatingConsole.schoolEventSystem.
            var gc = engine.Add("AudioSource GameControllerScript FogScript").GetComponent<GameControllerScript>();
            gc.name = "GameController";
            gc.HASManager = null;
            // Disabled, the cheat console and the flashlight get no Update calls, so they take no
            // part in the key presses later tests make.
            gc.cheatingConsole.enabled = gc.flashlight.enabled = false;
            gc.cheatingConsole.schoolEventSystem = gc.GetComponent<FogScript>().events;
            // timeY is set to true on the random events and left so for every test that uses them.
            RandomEvent events = (RandomEvent)engine.Add("RandomEvent.gameObject RandomEvent");
            events.timeY = true;
            engine.Add("PlayerScript.gameObject PlayerScript");
            engine.Add("BaldiScript.gameObject NavMeshAgent BaldiScript");
            engine.Add("FloodScript.gameObject FloodScript");
            // Baldi's indicator gets an Animator added to its object.
            gc.baldiScrpt.BaldiInidcator.gameObject.AddComponent<Animator>();
            gc.playerTransform = p.transform;
            // Baldi is detached from any parent, his script disabled and his object made inactive,
            // so he stays still; the odd-door test later checks that the tenth click makes this
            // same object active.
            gc.baldi = gc.baldiScrpt.gameObject;
            gc.baldiTransform = gc.baldi.transform;
            gc.baldi.transform.SetParent(null);
            gc.baldiScrpt.enabled = false;
            gc.baldi.SetActive(false);
            // BaldiClips is a private field, so it is filled through Serialized with eight named
            // clips.
            Serialized(events, "BaldiClips", Enumerable.Range(0, 8).Select(i => new AudioClip { name = "Event" + i }).ToArray());
            events.Gifts = Objects(3);
            // The three gifts, the legendary prize and the object event all start hidden.
            foreach (GameObject off in events.Gifts.Append(events.legendaryPrize).Append(events.objectEvent)) off.SetActive(false);
            // Every ending picture, Baldi's spoopy text and the pause text start hidden, so later
            // assertions can tell exactly which one the code turned on.
            foreach (GameObject off in new[] { gc.baldiScrpt.spoopyText, gc.bEnding, gc.challengeEnding, gc.cheatedEnding, gc.gEnding, gc.goodEnding, gc.badEnding, gc.pauseText })
                off.SetActive(false);
            // Activating the player last runs its delayed Awake and OnEnable with the controller
            // already wired to it.
            p.SetActive(true);
            return gc;
        }

        // The achievements as the game lists them (twenty), none earned yet.
        AchievementManager Trophies()
        {
            // AchievementManager.Instance outlives a test, so a manager is added only when none
            // exists yet.
            if (AchievementManager.Instance == null) engine.Add("AchievementManager");
            // The list is replaced with twenty common achievements; the achievement indices the
            // tests check (Escape, Lockdown, BaldiRolled) are used as indices into this list.
            AchievementManager.Instance.achievements = Enumerable.Range(0, 20).Select(i => new AchievementManager.Achievement { name = "Test" + i, RareType = AchievementManager.AchievementType.Common }).ToArray();
            // Every entry is marked not earned, so an award from an earlier test cannot make a
            // HasEarned check pass here.
            for (int i = 0; i < 20; i++) AchievementManager.Instance.RemoveEarned(i);
            return AchievementManager.Instance;
        }

        // A private serialized field, set as the scene holds it.
        static void Serialized(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);

        // An elevator on the second floor, its button in front of the camera.
        ElevatorScript Elevator(GameControllerScript gc)
        {
            // With floor 2, DownFloor "Floor 1" and UpFloor "Floor 2", the elevator test sees its
            // out text read "Floor 1" before a ride and "Floor 2" after it.
            var elevator = (ElevatorScript)engine.Add("ElevatorScript");
            elevator.floor = 2;
            elevator.DownFloor = "Floor 1";
            elevator.UpFloor = "Floor 2";
            // Two out texts, two black screens and two NPC spaces are given; the elevator test
            // reads outTexts[0] and outTexts[1].
            elevator.outTexts = Texts(2);
            elevator.blackS = Objects(2);
            elevator.npcSpaces = Objects(2);
            elevator.player = gc.playerTransform;
            // The button is renamed "Button1" and given a BoxCollider for clicks to hit.
            GameObject button = elevator.buttonRenderer.gameObject;
            button.name = "Button1";
            button.AddComponent<BoxCollider>();
            button.transform.position = new Vector3(0f, 0f, 5f);
            // The "Arrow" child's SpriteRenderer is the one whose flipX the elevator test checks
            // after a ride.
            Under(button.transform, "Arrow").AddComponent<SpriteRenderer>();
            return elevator;
        }

        // The ten lockdown doors (raised, open) and the HUD text the outage tip goes to.
        LockDownDoor[] Lockdown(RandomEvent events)
        {
            // The HUD text script is added first; the code red test later reads the outage tip
            // from the instance FindObjectOfType returns.
            engine.Add("HudScreenTextScript");
            LockDownDoor[] doors = Enumerable.Range(0, 10).Select(i =>
            {
                var door = (LockDownDoor)engine.Add("NavMeshObstacle LockDownDoor");
                // Each door's guy starts hidden.
                door.guy.SetActive(false);
                GameObject wall = Under(door, "Wall");
                // Each door gets a "Wall" child holding six empty children.
                for (int k = 0; k < 6; k++) Under(wall.transform);
                // Doors stand 100 units apart along x (0, 100, … 900), each 14.5 units up, and all
                // start opened.
                door.transform.position = new Vector3(i * 100f, 14.5f, 0f);
                door.opened = true;
                return door;
            }).ToArray();
            // The main lockdown holds all ten doors but maxiumDoors is 9; the code red test
            // accordingly checks only the first nine for reopening.
            events.lockDownDoorMain.doors = doors;
            events.lockDownDoorMain.maxiumDoors = 9;
            return doors;
        }

        /// <summary>
        /// Presses the key and steps exactly one frame, so that frame's Update scripts see the
        /// press.
        /// </summary>
        static void Key(KeyCode k) { UnityEngine.Input.Press(k); EngineLoop.Frame(); }

        /// <summary>
        /// Any component works as the parent, so callers can pass a script or a transform;
        /// SetParent keeps the child's world position by default, and a child with no name given is
        /// called "Part".
        /// </summary>
        static GameObject Under(Component parent, string name = "Part")
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>
        /// Each text sits on its own root object and is returned typed as TMP_Text.
        /// </summary>
        static TMP_Text[] Texts(int n) => Enumerable.Range(0, n).Select(i => new GameObject("Text" + i).AddComponent<TextMeshPro>()).ToArray<TMP_Text>();
        static GameObject[] Objects(int n) => Enumerable.Range(0, n).Select(i => new GameObject("Object" + i)).ToArray();

        // Clicking the button closes the elevator, rides it ten seconds, opens it on the other floor and cools down.
        [Fact]
        public void TheElevatorButtonRidesTenSecondsCoolsDownAndTheElevatorIsUnavailableFromTheThirdExit()
        {
            var gc = School();
            // The Mouse0 presses in this test are expected to reach the elevator's button with
            // InteractScript in the scene.
            engine.Add("InteractScript");
            var elevator = Elevator(gc);
            // One frame lets the elevator fill its out texts before the first assertion.
            EngineLoop.Frame();
            Assert.Equal("Elevator is in\nFloor 1", elevator.outTexts[0].text);

            // Timeline after the click: closing by 1 s, elevating by 3 s with the white button
            // material, open again with the cooldown text by 13 s, and back to "Floor 2" with the
            // arrow flipped and the green material by 43 s; the 30-second run steps in quarter
            // seconds.
            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Run(1f);
            Assert.Equal("Elevator is Closing", elevator.outTexts[1].text);
            Assert.False(elevator.entrance.isElevatorOpened);
            EngineLoop.Run(2f);
            Assert.StartsWith("Elevator Elevating:\n", elevator.outTexts[0].text);
            Assert.Same(elevator.white, elevator.buttonRenderer.sharedMaterial);
            EngineLoop.Run(10f);
            Assert.True(elevator.entrance.isElevatorOpened);
            Assert.StartsWith("Elevator Cooldown:\n", elevator.outTexts[0].text);
            EngineLoop.Run(30f, 0.25f);
            Assert.Equal("Elevator is in\nFloor 2", elevator.outTexts[0].text);
            Assert.True(elevator.buttonRenderer.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX);
            Assert.Same(elevator.green, elevator.buttonRenderer.sharedMaterial);

            // Three exits reached makes the elevator unavailable on the next frame; a later click
            // and three seconds start no ride.
            gc.exitsReached = 3;
            EngineLoop.Frame();
            Assert.True(elevator.unavailable);
            Assert.Equal("Unavailable", elevator.elevatorText.text);
            Assert.Equal("Elevator is Unavailable", elevator.outTexts[0].text);
            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Run(3f);
            Assert.False(elevator.elevating);
        }

        // Three exits close as the player reaches them in the finale; the fourth, taken with every notebook, ends the round.
        [Fact]
        public void InTheFinaleTheExitsCloseAsReachedAndTheFourthStartsTheEnding()
        {
            var gc = School();
            Trophies();
            // Seven notebooks out of seven puts the controller into finale mode after one frame.
            gc.maxNotebooks = gc.notebooks = 7;
            EngineLoop.Frame();
            Assert.True(gc.finaleMode);
            var entrances = new EntranceScript[4];
            // Four exits 100 units apart on x, each with a Door holding two children; the first
            // three get an enabled near-exit trigger only.
            for (int i = 0; i < 4; i++)
            {
                entrances[i] = (EntranceScript)engine.Add("EntranceScript");
                var near = new GameObject("Near").AddComponent<NearExitTriggerScript>();
                near.gc = gc;
                near.es = entrances[i];
                near.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                near.transform.position = new Vector3(100f * (i + 1), 0f, 0f);
                GameObject door = Under(near.es, "Door");
                Under(door.transform);
                Under(door.transform);
                // The fourth exit's near trigger is disabled and an ExitTriggerScript sits at the
                // same spot under its entrance, so reaching it counts only through the exit
                // trigger.
                if (i < 3) continue;
                near.enabled = false;
                var exit = new GameObject("Exit").AddComponent<ExitTriggerScript>();
                exit.gc = gc;
                exit.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                exit.transform.SetParent(near.es.transform);
                exit.transform.position = near.transform.position;
            }
            EngineLoop.Frame();
            // The player is placed on each of the first three triggers in turn with 0.1 s to enter
            // it; after that the count reads 3/4, the first entrance is taken and closed, and exit
            // mode is on, while the fourth is untouched.
            for (int i = 0; i < 3; i++)
            {
                gc.player.transform.position = new Vector3(100f * (i + 1), 0f, 0f);
                EngineLoop.Run(0.1f);
            }
            Assert.Equal("3/4 Exits", gc.exitCount.text);
            Assert.True(entrances[0].exitTaken && !entrances[0].isElevatorOpened);
            Assert.True(gc.exitModeCheatActive);
            Assert.False(entrances[3].exitTaken);

            // Entering the fourth exit with every notebook gives 4/4, the good ending rather than
            // the bad one, the Escape achievement and a stopped save system.
            gc.player.transform.position = new Vector3(400f, 0f, 0f);
            EngineLoop.Run(0.1f);
            Assert.Equal("4/4 Exits", gc.exitCount.text);
            Assert.True(gc.goodEnding.activeSelf);
            Assert.False(gc.badEnding.activeSelf);
            Assert.True(AchievementManager.Instance.HasEarned((int)Achievements.Escape));
            Assert.True(SaveSystemStopper.Enabled);
        }

        // The ending goes by the first that holds: coin door bought, challenge mode, every notebook failed (cheated or not), spoop mode.
        [Fact]
        public void TheFourthExitPicksTheCoinDoorChallengeCheatedNotebookOrBadEndingInThatOrder()
        {
            var gc = School();
            Trophies();
            // Story mode is set because in endless mode the exit picks no ending at all, as the
            // last step below shows.
            gc.mode = "story";
            gc.maxNotebooks = gc.notebooks = 7;
            var exit = (ExitTriggerScript)engine.Add("BoxCollider ExitTriggerScript");
            exit.GetComponent<BoxCollider>().isTrigger = true;
            // The exit trigger is parented to an entrance and placed 50 units away on x, clear of
            // the origin Reach walks back to.
            exit.transform.SetParent(((EntranceScript)engine.Add("EntranceScript")).transform);
            exit.transform.position = new Vector3(50f, 0f, 0f);
            GameObject[] endings = { gc.bEnding, gc.challengeEnding, gc.cheatedEnding, gc.gEnding, gc.goodEnding, gc.badEnding };
            // Each call sets three exits reached, walks the player out to the origin so the next
            // entry is a fresh one, hides all six endings and walks back into the exit;
            // SingleOrDefault returns the single ending shown, null for none, and throws if two
            // show, so each step also proves only one ending was picked.
            GameObject Reach()
            {
                gc.exitsReached = 3;
                gc.player.transform.position = Vector3.zero;
                EngineLoop.Run(0.1f);
                foreach (GameObject e in endings) e.SetActive(false);
                gc.player.transform.position = exit.transform.position;
                EngineLoop.Run(0.1f);
                return endings.SingleOrDefault(e => e.activeSelf);
            }
            try
            {
                // The coin door wins even with the Speedy mode type set, which the next step shows
                // gives the challenge ending on its own.
                exit.CoinDoor.coinDoor = true;
                Settings.SetString("ModeType", "Speedy");
                Assert.Same(gc.bEnding, Reach());
                exit.CoinDoor.coinDoor = false;
                Assert.Same(gc.challengeEnding, Reach());
                Settings.SetString("ModeType", "Normal");
                // Seven failed notebooks out of seven with the cheat flag set gives the cheated
                // ending; the same without cheating gives gEnding and stops the playing school
                // music.
                gc.failedNotebooks = 7;
                CheatScript.cheated = true;
                Assert.Same(gc.cheatedEnding, Reach());
                CheatScript.cheated = false;
                gc.schoolMusic.Play();
                Assert.Same(gc.gEnding, Reach());
                Assert.False(gc.schoolMusic.isPlaying);
                // Six failed out of seven no longer counts as every notebook failed, so spoop mode
                // decides and the bad ending shows.
                gc.failedNotebooks = 6;
                gc.spoopMode = true;
                Assert.Same(gc.badEnding, Reach());
                // In endless mode no ending shows, and the count stays at the 3 Reach set instead
                // of rising to 4.
                gc.mode = "endless";
                Assert.Null(Reach());
                Assert.Equal(3, gc.exitsReached);
            }
            finally { CheatScript.cheated = false; }
        }

        // The normal ending strips the school to a walk to the door, and walking out goes back to the starter menu.
        [Fact]
        public void TheNormalEndingClearsTheRoundAndWalkingOutReturnsToTheStarter()
        {
            var gc = School();
            // An item is put in the inventory so the ending has something to clear; every slot is
            // expected back at 0 afterwards.
            gc.GetItem(2, 5);
            engine.Add("Daylight");
            // This plain Environment object is expected to be inactive after the first frame.
            var environment = new GameObject("Environment");
            var ending = (NormalEndingScript)engine.Add("NormalEndingScript");
            ending.collide = ending.gameObject.AddComponent<BoxCollider>();
            ending.collide.isTrigger = true;
            // The walk-out trigger starts disabled; opening the door is what turns it on.
            ending.collide.enabled = false;
            // The ending trigger is at z −70 and the door at z −62; after one frame the player is
            // expected at z −55, seven units past the door on the side away from the trigger.
            ending.transform.position = new Vector3(-784f, 4f, -70f);
            DoorScript door = ending.door;
            door.gameObject.AddComponent<AudioSource>();
            door.player = gc.playerTransform;
            door.transform.position = new Vector3(-784f, 4f, -62f);
            // The door's trigger sits five units ahead of the origin, where the click below opens
            // it, and its barrier is moved 50 units below.
            door.trigger.transform.position = new Vector3(0f, 0f, 5f);
            door.barrier.transform.position = new Vector3(0f, -50f, 0f);
            EngineLoop.Frame();
            Assert.Equal(new Vector3(-784f, 4f, -55f), gc.player.transform.position);
            Assert.False(gc.hud.activeSelf);
            Assert.False(environment.activeSelf);
            Assert.All(gc.item, i => Assert.Equal(0, i));
            Assert.True(gc.GetComponent<FogScript>().stopFog);

            // Clicking the door opens it and enables the ending collider; walking the player onto
            // the ending then loads the Starter scene.
            engine.Add("InteractScript");
            UnityEngine.Input.Press(KeyCode.Mouse0);
            EngineLoop.Run(0.1f);
            Assert.True(door.bDoorOpen);
            Assert.True(ending.collide.enabled);
            gc.player.transform.position = ending.transform.position;
            EngineLoop.Run(0.1f);
            Assert.Equal("Starter", SceneManager.GetActiveScene().name);
        }

        // Each of the seven notebooks is placed once; an eighth placer starts the set again.
        [Fact]
        public void TheEndingNotebooksAreEachPlacedOnceThenTheSetStartsAgain()
        {
            var gc = School();
            engine.Add("InteractScript");
            var shelf = (EndingNotebook)engine.Add("EndingNotebook");
            shelf.player = gc.playerTransform;
            // The shelf's _1 object starts hidden; it is expected to show from the seventh
            // placement on.
            shelf._1.SetActive(false);
            shelf.NotebooksSprites = Enumerable.Range(0, 7).Select(i => new Sprite { name = "Notebook" + i }).ToArray();
            var placed = new List<Sprite>();
            for (int i = 0; i < 8; i++)
            {
                // Each pass makes a new placer five units ahead; a click renames it to
                // ENDING_NOTEBOOKPLACED and gives its child sprite a notebook.
                var placer = new GameObject("ENDING_NOTEBOOKPLACER");
                placer.AddComponent<BoxCollider>();
                placer.transform.position = new Vector3(0f, 0f, 5f);
                var sprite = Under(placer.transform).AddComponent<SpriteRenderer>();
                EngineLoop.Frame();
                Key(KeyCode.Mouse0);
                Assert.Equal("ENDING_NOTEBOOKPLACED", placer.name);
                placed.Add(sprite.sprite);
                // The placed one is then moved 100 units per pass straight up, so the next click
                // finds only the new placer.
                placer.transform.position = new Vector3(0f, 100f * (i + 1), 0f);
                // i >= 6 makes the seventh placement (i = 6) the first to show _1, and the eighth
                // keeps it shown.
                Assert.Equal(i >= 6, shelf._1.activeSelf);
            }
            // The first seven sprites are all different, so each notebook was used once; the
            // eighth is again one of the set.
            Assert.Equal(7, placed.Take(7).Distinct().Count());
            Assert.Contains(placed[7], shelf.NotebooksSprites);
        }

        // A challenge pays 1200-1500 coins, more (x1.5-2) when done within five minutes of the round, then leaves for the starter.
        [Fact]
        public void AChallengeEndingPaysMoreCoinsWithinFiveMinutes()
        {
            var gc = School();
            // Random events are paused for the whole test.
            gc.cheatingConsole.schoolEventSystem.PauseRandomEvents();
            Settings.SetString("ModeType", "Speedy");
            // Each call records the coin total, adds a fresh award whose text holds a placeholder
            // and whose looping source is playing, steps one frame, then checks the text names the
            // coins actually added and returns that amount.
            int Award()
            {
                int before = CoinSaveSystem.Load();
                var award = (ChallengeAwards)engine.Add("ChallengeAwards");
                award.Text.text = "You got +32 coins!";
                award.source.clip = new AudioClip();
                award.source.loop = true;
                award.source.Play();
                EngineLoop.Frame();
                Assert.Equal("You got +" + (CoinSaveSystem.Load() - before) + " coins!", award.Text.text);
                return CoinSaveSystem.Load() - before;
            }
            // Within five minutes the base 1200–1500 is multiplied by 1.5–2, so the pay is at
            // least 1200 × 1.5 = 1800 and at most 1500 × 2 = 3000; the HUD is hidden as well.
            Assert.InRange(Award(), 1800, 3000);
            Assert.False(gc.hud.activeSelf);
            // 301 s in half-second steps takes the round past five minutes, so the second award is
            // back in the base range.
            EngineLoop.Run(301f, 0.5f);
            Assert.InRange(Award(), 1200, 1500);
            // With looping turned off on every award, 1.1 s later the active scene is Starter.
            foreach (var award in UnityEngine.Object.FindObjectsOfType<ChallengeAwards>()) award.source.loop = false;
            EngineLoop.Run(1.1f);
            Assert.Equal("Starter", SceneManager.GetActiveScene().name);
        }

        // Escape pauses the round; the pause menu's keys resume, or ask before restarting or quitting to the starter.
        [Fact]
        public void EscapePausesAndThePauseKeysResumeOrAskBeforeQuitting()
        {
            var gc = School();
            // TimeSpeed is 1, the time scale the asserts below expect after a resume.
            Settings.SetFloat("TimeSpeed", 1f);
            var pause = (PauseScript)engine.Add("PauseScript");
            pause.quitText.SetActive(false);
            pause.restart.SetActive(false);
            EngineLoop.Frame();
            // Escape pauses: the paused flag, the pause text and the audio pause are all on and
            // time stops; R resumes and gives time back.
            Key(KeyCode.Escape);
            Assert.True(gc.gamePaused && gc.pauseText.activeSelf && AudioListener.pause);
            Assert.Equal(0f, Time.timeScale);
            Key(KeyCode.R);
            Assert.False(gc.gamePaused || gc.pauseText.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // In the pause menu E opens the restart prompt and N backs out of it; Q opens the quit
            // prompt, where R does not resume (the round stays paused) and N goes back to the main
            // text.
            Key(KeyCode.Escape);
            Key(KeyCode.E);
            Assert.True(pause.restart.activeSelf && !pause.mainText.activeSelf);
            Key(KeyCode.N);
            Assert.True(!pause.restart.activeSelf && pause.mainText.activeSelf);
            Key(KeyCode.Q);
            Assert.True(pause.quitText.activeSelf && !pause.mainText.activeSelf);
            Key(KeyCode.R);
            Assert.True(gc.gamePaused);
            Key(KeyCode.N);
            Assert.True(pause.mainText.activeSelf);

            // The touch pause button shows its play sprite while the round is paused; Pause()
            // resumes the round and swaps to the pause sprite.
            var mobile = (PauseMobileScript)engine.Add("Image PauseMobileScript");
            EngineLoop.Frame();
            Assert.Same(mobile.play, mobile.GetComponent<Image>().sprite);
            mobile.Pause();
            EngineLoop.Frame();
            Assert.False(gc.gamePaused);
            Assert.Same(mobile.pause, mobile.GetComponent<Image>().sprite);

            // A lost controller signal shows the display, stops time and frees the mouse; choosing
            // the PC hides it and gives time back.
            var lost = (LostConnectionDisplay)engine.Add("LostConnectionDisplay");
            InputManager.lostControllerSignal = true;
            EngineLoop.Frame();
            Assert.True(lost.Object.activeSelf && gc.lostConnection && !gc.mouseLocked);
            Assert.Equal(0f, Time.timeScale);
            lost.UsePC();
            InputManager.lostControllerSignal = false;
            Assert.False(lost.Object.activeSelf);
            Assert.Equal(1f, Time.timeScale);

            // Quitting with Escape, Q and Y lowers the static attempt count from 2 to 1 and loads
            // the starter; it is set to 0 again afterwards.
            PitStop.NullScript.Attempts = 2;
            Key(KeyCode.Escape);
            Key(KeyCode.Q);
            Key(KeyCode.Y);
            Assert.Equal(1, PitStop.NullScript.Attempts);
            Assert.Equal("Starter", SceneManager.GetActiveScene().name);
            PitStop.NullScript.Attempts = 0;
        }

        // The game over picture stays five seconds, then the starter menu loads; the rare picture turns red, screams and quits.
        [Fact]
        public void TheGameOverScreenReturnsToTheStarterOrWithTheRarePictureQuits()
        {
            // Runs the game over screen in a separate host process with its own data folder and a
            // command script, returning what it prints: at 0.1 s the chance is forced, at 4.9 s
            // the time scale is printed, at 5.1 s the picture's colour and the sound, and 5 s
            // later the frame count.
            string Over(string name, string chance) => Game.RunHost(Path.Combine(Game.DataDir, name), Game.NoBoot, "call Settings.SetFloat TimeSpeed 1",
                "add RawImage AudioSource GameOverScript", "wait 0.1", "set GameOverScript.chance " + chance, "wait 4.8",
                "print Time.timeScale", "wait 0.2", "print RawImage.color", "print AudioSource.isPlaying", "wait 5", "print Time.frameCount");
            // A chance of 50 gives the normal picture and 98.5 the rare one, as the assertions on
            // each output show.
            string normal = Over("gameover", "50"), rare = Over("gameover-rare", "98.5");
            // At 3 AM the normal screen loads the THREEAM scene instead of the starter, and the
            // rare checks are skipped.
            bool threeAM = DateTime.Now.Hour == 3;
            Assert.Contains("Time.timeScale = 1", normal);
            Assert.Contains(threeAM ? "[Scene] THREEAM" : "[Scene] Starter", normal);
            if (threeAM) return;
            // The rare screen loads no scene, turns the picture fully red, plays its sound and
            // quits before the last print, so the frame count never appears.
            Assert.DoesNotContain("[Scene]", rare);
            Assert.Contains("RawImage.color = {\"r\":1.0,\"g\":0.0,\"b\":0.0,\"a\":1.0}", rare);
            Assert.Contains("AudioSource.isPlaying = True", rare);
            Assert.Contains("Application quitted.", rare);
            Assert.DoesNotContain("Time.frameCount", rare);
        }

        // Clicking the odd door: the fifth click shows the secret link (the game pauses until it is opened), the tenth brings Baldi.
        [Fact]
        public void ClicksOnTheOddDoorShowTheSecretLinkThenBaldiEndsTheRound()
        {
            // Optimize is set to false before the round is built.
            Settings.SetBool("Optimize", false);
            var gc = School();
            engine.Add("InteractScript");
            var scare = (JumpscareScript)engine.Add("JumpscareScript");
            var link = (LinkScript)engine.Add("LinkScript");
            // The jumpscare's hidden link and the link's own white object are both the link
            // object, which starts hidden along with the crazy text.
            scare.hiddenLink = link.white = link.gameObject;
            scare.crazyText.SetActive(false);
            link.gameObject.SetActive(false);
            var door = new GameObject("Door") { tag = "JumpscareDoor" };
            door.AddComponent<BoxCollider>();
            door.transform.position = new Vector3(0f, 0f, 5f);
            EngineLoop.Frame();
            // Four clicks show the crazy text; the fifth shows the link and pauses the round.
            for (int i = 0; i < 4; i++) Key(KeyCode.Mouse0);
            Assert.True(scare.crazyText.activeSelf);
            Assert.False(link.gameObject.activeSelf);
            Key(KeyCode.Mouse0);
            Assert.True(link.gameObject.activeSelf && gc.gamePaused);
            // Opening the link logs an OpenURL for the secret door page, hides the link and
            // resumes the round.
            link.clickLink();
            Assert.Contains(Game.Log, l => l.Contains("OpenURL: https://studio-site.example/site/secretdoor"));
            Assert.False(link.gameObject.activeSelf || gc.gamePaused);
            // Five more clicks, the tenth in all, wake Baldi, show his spoopy text and set the
            // player's game over; time stops on the next frame, and 0.6 s later the GameOver scene
            // is active.
            for (int i = 0; i < 5; i++) Key(KeyCode.Mouse0);
            Assert.True(gc.baldi.activeSelf && gc.baldiScrpt.spoopyText.activeSelf && gc.player.gameOver);
            EngineLoop.Frame();
            Assert.Equal(0f, Time.timeScale);
            EngineLoop.Run(0.6f);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        }

        // A HUD message hides after its time unless a new one restarts it; the clock shows the time, white in exit mode.
        [Fact]
        public void AHudMessageHidesAfterItsTimeAndTheClockTurnsWhiteInExitMode()
        {
            var gc = School();
            var hud = (HudScreenTextScript)engine.Add("HudScreenTextScript");
            hud.hudScreen.SetActive(false);
            // The two-line event message is top-aligned and the one-line "Hello" centred.
            hud.ShowHudText(2f, "Bell Event:\nParty!");
            Assert.True(hud.hudScreen.activeSelf);
            Assert.Equal(TextAlignmentOptions.Top, hud.hudText.alignment);
            // The second message, shown at 1.5 s, restarts the timer: at 3.0 s it is still up (the
            // first would have gone at 2 s), and by 3.6 s, past 1.5 + 2 = 3.5, the screen is
            // hidden and its text emptied.
            EngineLoop.Run(1.5f);
            hud.ShowHudText(2f, "Hello");
            Assert.Equal(TextAlignmentOptions.Center, hud.hudText.alignment);
            EngineLoop.Run(1.5f);
            Assert.Equal("Hello", hud.hudText.text);
            EngineLoop.Run(0.6f);
            Assert.False(hud.hudScreen.activeSelf);
            Assert.Equal("", hud.hudText.text);

            // The clock text is compared with the long time both before and after the frame, in
            // case the second ticks over between them.
            var clock = (SystemTimeScript)engine.Add("TextMeshProUGUI SystemTimeScript");
            string before = DateTime.Now.ToLongTimeString();
            EngineLoop.Frame();
            Assert.Contains(clock.timeText.text, new[] { before, DateTime.Now.ToLongTimeString() });
            // Outside 3 AM the clock is black, and exit mode turns it white on the next frame.
            if (DateTime.Now.Hour == 3) return;
            Assert.Equal(Color.black, clock.timeText.color);
            gc.EnableExitMode(true);
            EngineLoop.Frame();
            Assert.Equal(Color.white, clock.timeText.color);
        }

        // At 3 AM the creepy sounds pile up until Baldi's jumpscare at 210 seconds, which silences them for good.
        [Fact]
        public void AtThreeAmTheCreepySoundsStopForGoodAtTheJumpscare()
        {
            var gc = School();
            var clock = (SystemTimeScript)engine.Add("SystemTimeScript");
            AudioSource[] sounds = { clock.creepySound1, clock.creepySound2, clock.creepySound3, clock.creepySound4, clock.creepySound5, clock.creepySound6, clock.creepySound7 };
            // All seven sounds are stopped first, so isPlaying afterwards shows only what threeAM
            // and the frames started.
            foreach (AudioSource s in sounds) s.Stop();
            // threeAM starts the first sound at once; at 209.8 s of survival one frame adds the
            // other six, the red static and red fog.
            clock.threeAM();
            Assert.True(clock.creepySound1.isPlaying);
            clock.survival = 209.8f;
            EngineLoop.Frame();
            Assert.All(sounds.Skip(1), s => Assert.True(s.isPlaying));
            Assert.True(clock.redStatic.activeSelf);
            Assert.Equal(Color.red, RenderSettings.fogColor);
            // 0.3 s later survival passes 210 s: the player's game over is set, the static goes
            // and all seven sounds stop.
            EngineLoop.Run(0.3f);
            Assert.True(gc.player.gameOver);
            Assert.False(clock.redStatic.activeSelf);
            Assert.All(sounds, s => Assert.False(s.isPlaying));
        }

        // M opens the minimap (its camera follows 70 above the player); N flies it in advanced mode with the world stopped.
        [Fact]
        public void TheMapOpensWithMAndItsAdvancedModeFliesTheCameraWhileTheWorldStops()
        {
            var gc = School();
            var mapCamera = new GameObject("MiniMapCamera").AddComponent<Camera>();
            Under(mapCamera, "View");
            var minimap = (MinimapScript)engine.Add("MinimapScript");
            minimap.miniAnim.gameObject.SetActive(false);
            var advanced = (AdvancedMap)engine.Add("AdvancedMap");
            advanced.miniCamera = mapCamera.transform;
            // The map camera follows the main camera 70 units up, so (10, 4, 20) gives (10, 74,
            // 20) once the opening has run.
            Camera.main.transform.position = new Vector3(10f, 4f, 20f);
            Key(KeyCode.M);
            Assert.True(minimap.miniAnim.gameObject.activeSelf && minimap.miniAnim.GetBool("open"));
            Assert.False(mapCamera.enabled);
            // The map camera is still off right after M and on by 0.8 s.
            EngineLoop.Run(0.8f);
            Assert.True(mapCamera.enabled);
            Assert.Equal(new Vector3(10f, 74f, 20f), mapCamera.transform.position);
            Assert.Equal("Press N to turn on advanced mode.", advanced.text.text);

            // N turns on advanced mode with time stopped and the text offering to turn it off.
            Key(KeyCode.N);
            Assert.True(advanced.m.activeSelf);
            Assert.Equal("You can now move. Press N to turn off advanced mode.", advanced.text.text);
            Assert.Equal(0f, Time.timeScale);
            // W held for ten sixtieths of a second moves the map camera 7.5 units along its View
            // child's forward although Time.timeScale is 0.
            Vector3 start = mapCamera.transform.position, ahead = mapCamera.transform.GetChild(0).forward;
            UnityEngine.Input.Hold(KeyCode.W);
            EngineLoop.Run(10f / 60f);
            UnityEngine.Input.Release(KeyCode.W);
            Assert.True(Vector3.Distance(start + ahead * 7.5f, mapCamera.transform.position) < 0.01f);

            // N turns advanced mode off, puts the camera back at (10, 74, 20) and gives time back.
            Key(KeyCode.N);
            Assert.False(advanced.m.activeSelf);
            Assert.Equal(new Vector3(10f, 74f, 20f), mapCamera.transform.position);
            Assert.Equal(1f, Time.timeScale);
            // M during advanced mode ends it and gives time back; the next M closes the map, which
            // 0.9 s later is hidden with its camera off.
            Key(KeyCode.N);
            Key(KeyCode.M);
            Assert.False(advanced.m.activeSelf);
            Assert.Equal(1f, Time.timeScale);
            Key(KeyCode.M);
            EngineLoop.Run(0.9f);
            Assert.False(minimap.miniAnim.gameObject.activeSelf || mapCamera.enabled);
        }

        // Online the advanced map pauses the player's movement instead of time; it cannot start during chat, and the key ends it;
        // on a touch screen the map button pauses and frees the movement too.
        [Fact]
        public void OnlineTheAdvancedMapKeyEndsItButCannotStartItDuringChat()
        {
            var mp = new GameObject("MultiplayerManager");
            // The manager's object stays inactive, so its Awake never runs; only its instance and
            // its PauseMovement flag are used.
            mp.SetActive(false);
            MultiplayerManager.instance = mp.AddComponent<MultiplayerManager>();
            MultiplayerManager.isActive = true;
            try
            {
                var advanced = (AdvancedMap)engine.Add("AdvancedMap");
                Under(advanced.miniCamera, "View");
                Key(KeyCode.N);
                // Online, N pauses the player's movement and leaves Time.timeScale at 1; a second
                // N frees it again.
                Assert.True(advanced.m.activeSelf && MultiplayerManager.instance.PauseMovement);
                Assert.Equal(1f, Time.timeScale);
                Key(KeyCode.N);
                Assert.False(advanced.m.activeSelf || MultiplayerManager.instance.PauseMovement);
                // With PauseMovement already set beforehand, N does not start advanced mode.
                MultiplayerManager.instance.PauseMovement = true;
                Key(KeyCode.N);
                Assert.False(advanced.m.activeSelf);

                MultiplayerManager.instance.PauseMovement = false;
                // On a touch screen, MapPressed turns the movement pause on and the next call
                // turns it off.
                InputManager.instance.touchTest = true;
                advanced.MapPressed();
                Assert.True(MultiplayerManager.instance.PauseMovement);
                advanced.MapPressed();
                Assert.False(MultiplayerManager.instance.PauseMovement);
            }
            finally { MultiplayerManager.instance = null; InputManager.instance.touchTest = false; }
        }

        // The save screen as the school's pause menu opens it: its list entries, details and buttons.
        SaveSystemScript SaveScreen()
        {
            var screen = (SaveSystemScript)engine.Add("SaveSystemScript");
            // Twenty empty slots are given; listed saves fill them, and the tests take the first
            // non-null one.
            screen.saves = new GameObject[20];
            // The entry template gets a RectTransform, a Button and two texts; the tests read the
            // first text as the save's title.
            screen.saveObject.AddComponent<RectTransform>();
            screen.saveObject.AddComponent<Button>();
            Under(screen.saveObject.transform).AddComponent<TextMeshPro>();
            Under(screen.saveObject.transform).AddComponent<TextMeshPro>();
            // The details template holds four placeholders joined by "|", so the filled details
            // read as four "|"-separated parts.
            screen.saveDetails.text = "{SAVE_NAME}|{FILE_NAME}|{VERSION}|{PROBLEMS}";
            return screen;
        }

        // A round saved from the school is listed by its title, shows its details, loads back into its scene and can be deleted.
        [Fact]
        public void ARoundSavedInTheSchoolIsListedLoadedAndDeleted()
        {
            var gc = School();
            Settings.SetString("ModeType", "Normal");
            var screen = SaveScreen();
            EngineLoop.Frame();
            // In Normal mode, one frame later, the save button shows and the save stopper reports
            // on.
            Assert.True(screen.saveButton.gameObject.activeSelf && SaveSystemStopper.isOn);
            var name = new GameObject("Name").AddComponent<TMP_InputField>();
            // The title "My Run/1" is saved as "My-Run1.sav": the space becomes a hyphen and the
            // slash is dropped, while the list keeps the title as typed.
            name.text = "My Run/1";
            screen.SaveFile(name);
            string file = Path.Combine(SaveSystem.directoryPath, "My-Run1.sav");
            Assert.True(File.Exists(file));
            var entry = screen.saves.First(e => e != null);
            Assert.Equal("My Run/1", entry.GetComponentsInChildren<TMP_Text>()[0].text);

            // Clicking the entry fills the details: title, file name, Application.version and the
            // up-to-date message.
            entry.GetComponent<Button>().onClick.Invoke();
            Assert.True(screen.saveDetailsObject.activeSelf);
            Assert.Equal("My Run/1|My-Run1.sav|" + Application.version + "|<#16f51a>Save is up to date! No problems found.", screen.saveDetails.text);
            // Deleting removes both the file and its list entry.
            screen.DeleteFile();
            Assert.False(File.Exists(file));
            Assert.DoesNotContain(screen.saves, e => e != null);
            // Saved again, selected and loaded, the round reloads School 0.1 s later with
            // PlayerPrefs "Save" naming the file; the screen was destroyed with the old scene,
            // which Unity's == null reports as null.
            screen.SaveFile(name);
            entry = screen.saves.First(e => e != null);
            entry.GetComponent<Button>().onClick.Invoke();
            screen.LoadFile();
            EngineLoop.Run(0.1f);
            Assert.Equal("My-Run1.sav", PlayerPrefs.GetString("Save"));
            Assert.Equal("School", SceneManager.GetActiveScene().name);
            Assert.True(screen == null);
            File.Delete(file);
        }

        // Off macOS the folder button opens the saves folder too; a broken file is listed as unknown; a NULL save loads
        // only after the first NULL run (or its achievement), and brings back the NULL progress it was saved with.
        [Fact]
        public void TheSavesFolderOpensABrokenSaveIsUnknownAndANullSaveNeedsAFirstNullRun()
        {
            var gc = School();
            Trophies();
            var screen = SaveScreen();
            EngineLoop.Frame();
            RuntimePlatform platform = Application.platform;
            // The platform is set to Windows only around the call, so the non-macOS branch runs,
            // and it is restored at once; the logged OpenURL is the folder's file URI without a
            // trailing slash.
            Application.platform = RuntimePlatform.WindowsPlayer;
            screen.OpenFolder();
            Application.platform = platform;
            Assert.Contains(Game.Log, l => l.EndsWith("OpenURL: " + new Uri(SaveSystem.directoryPath).AbsoluteUri.TrimEnd('/')));

            string broken = Path.Combine(SaveSystem.directoryPath, "Broken.sav");
            // A file that is not a save is listed as "Unknown Name", and its details end with an
            // unknown version and a corruption message.
            File.WriteAllText(broken, "not a save");
            screen.RefreshSaves();
            var entry = screen.saves.First(e => e != null);
            Assert.Equal("Unknown Name", entry.GetComponentsInChildren<TMP_Text>()[0].text);
            entry.GetComponent<Button>().onClick.Invoke();
            Assert.EndsWith("|UNKNOWN VERSION|<#ff0000>Unable to read save details. The save may be corrupted.", screen.saveDetails.text);
            File.Delete(broken);

            // A NULL save is written while NULL_FirstTime is 2, then loaded with it at 0: loading
            // is refused with NULL_ACCESS_DENIED and ModeType removed.
            Settings.SetString("ModeType", "NULL");
            Settings.SetInt("NULL_FirstTime", 2);
            var name = new GameObject("Name").AddComponent<TMP_InputField>();
            name.text = "Null";
            screen.SaveFile(name);
            screen.saves.First(e => e != null).GetComponent<Button>().onClick.Invoke();
            Settings.SetInt("NULL_FirstTime", 0);
            screen.LoadFile();
            Assert.Equal("NULL_ACCESS_DENIED", GameAbortedScript.errorCode);
            Assert.False(Settings.HasKey("ModeType"));
            // At 1 the same save loads, setting ModeType back to NULL and NULL_FirstTime back to
            // the 2 it was saved with.
            Settings.SetInt("NULL_FirstTime", 1);
            screen.LoadFile();
            Assert.Equal("NULL", Settings.GetString("ModeType"));
            Assert.Equal(2, Settings.GetInt("NULL_FirstTime"));
            File.Delete(Path.Combine(SaveSystem.directoryPath, "Null.sav"));
            Settings.DeleteKey("NULL_FirstTime");
        }

        // The TV slides down, plays its clip after a burst of static, then slides back up; with an alert it can drop at once.
        [Fact]
        public void TheTvSlidesDownPlaysItsClipAfterStaticAndGoesBackUp()
        {
            var tv = (BaldiTV)engine.Add("BaldiTV");
            // The TV's screen is the private "Base" field, read through reflection.
            RectTransform screen = (RectTransform)tv.GetType().GetField("Base", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tv);
            EngineLoop.Frame();
            // The screen rests at y 64.29525 when up and −64.29525 when down, compared to three
            // decimal places; DescendTV takes it down within 2.1 s.
            Assert.Equal(64.29525f, screen.anchoredPosition.y, 3);
            tv.DescendTV();
            EngineLoop.Run(2.1f);
            Assert.Equal(-64.29525f, screen.anchoredPosition.y, 3);
            // Static plays first: the source plays and loops while IsPlaying is still false; after
            // 0.3 s IsPlaying is true.
            tv.PlayAudioBeforeAscend(new AudioClip { name = "Hello" });
            Assert.True(tv.Audio.isPlaying && tv.Audio.loop && !tv.IsPlaying);
            EngineLoop.Run(0.3f);
            Assert.True(tv.IsPlaying && tv.Audio.isPlaying);
            Assert.Null(tv.Audio.clip);
            // 1 s later nothing is broadcasting or playing, and 2.5 s after that the screen is
            // back up.
            EngineLoop.Run(1f);
            Assert.False(tv.IsBroadcasting || tv.IsPlaying);
            EngineLoop.Run(2.5f);
            Assert.Equal(64.29525f, screen.anchoredPosition.y, 3);
            // With an alert the TV is broadcasting and down at once, with no slide.
            tv.DescendWithAlert(true);
            Assert.True(tv.IsBroadcasting);
            Assert.Equal(-64.29525f, screen.anchoredPosition.y, 3);
        }

        // Every 180 s the bell rings, the TV comes down with an alert and, 3 s later, an event starts; stopping it starts the wait again.
        [Fact]
        public void EveryThreeMinutesTheBellStartsAnEventAndStoppingItRestartsTheWait()
        {
            var gc = School();
            Trophies();
            RandomEvent events = gc.cheatingConsole.schoolEventSystem;
            Lockdown(events);
            events.bell.clip = new AudioClip();
            EngineLoop.Frame();
            // The wait starts at 180 s (to one decimal place); setting it to 1 rings the bell and
            // brings the TV down with an alert 1.1 s later, while the event itself has not
            // started.
            Assert.Equal(180f, events.eventTimer, 1);
            events.eventTimer = 1f;
            EngineLoop.Run(1.1f);
            Assert.True(events.bell.isPlaying && gc.TV.IsBroadcasting);
            Assert.False(events.eventStarted);
            // 3 s after the bell the event is running, its text begins "Bell Event:" and its end
            // timer is between 30 and 180 s.
            EngineLoop.Run(3f);
            Assert.True(events.eventStarted);
            Assert.StartsWith("Bell Event:\n", events.eventText.text);
            Assert.InRange(events.eventEndTimer, 30f, 180f);
            // Stopping the event at once ends it and puts the wait back to 180 s on the next
            // frame.
            events.StopEventNOW();
            EngineLoop.Frame();
            Assert.False(events.eventStarted);
            Assert.Equal(180f, events.eventTimer, 1);
        }

        // A code red cuts the lights and the elevators and shuts three lockdown doors; once over, all comes back as it was.
        [Fact]
        public void ACodeRedCutsLightsAndElevatorsShutsDoorsThenRestoresThem()
        {
            var gc = School();
            Trophies();
            RandomEvent events = gc.cheatingConsole.schoolEventSystem;
            LockDownDoor[] doors = Lockdown(events);
            ElevatorScript down = Elevator(gc), up = Elevator(gc);
            // The second elevator is already unavailable before the event, so the restore can be
            // seen to keep that.
            up.unavailable = true;
            EngineLoop.Frame();
            // The school music is muted as soon as event 5 is chosen with a length of 10 s.
            events.InstantChooseEvent(5, 10f);
            Assert.Equal(0f, gc.schoolMusic.volume);
            // By 1.5 s the code red has shut the system down: black ambient light, both elevators
            // unavailable, three of the ten doors closed, a tip beginning "Tip:\nPress F" on the
            // HUD and ERROR on the status board.
            EngineLoop.Run(1.5f);
            Assert.True(events.codeRed && events.lockDownDoorMain.systemShutdown);
            Assert.Equal(Color.black, RenderSettings.ambientLight);
            Assert.True(down.unavailable && up.unavailable);
            Assert.Equal(3, doors.Count(d => d.closed));
            Assert.StartsWith("Tip:\nPress F", UnityEngine.Object.FindObjectOfType<HudScreenTextScript>().hudText.text);
            Assert.Contains("ERROR", events.statusBoardScreen.statusText.text);
            // By 10.5 s it is over: white light, the first elevator available again, the second
            // still unavailable as before, the all-clear text and the Lockdown achievement.
            EngineLoop.Run(9f);
            Assert.False(events.codeRed || events.lockDownDoorMain.systemShutdown);
            Assert.Equal(Color.white, RenderSettings.ambientLight);
            Assert.False(down.unavailable);
            Assert.True(up.unavailable);
            Assert.StartsWith("Event Ended:\nAll systems are back online!", events.eventText.text);
            Assert.True(AchievementManager.Instance.HasEarned((int)Achievements.Lockdown));
            // 11 s more and the first nine doors, the maxiumDoors count, are open again.
            EngineLoop.Run(11f);
            Assert.All(doors.Take(9), d => Assert.True(d.opened));
        }

        // The cheat menu gives items, speed and characters and marks the round cheated; the custom game menu holds the
        // round still while its notebooks, anger, speed and items are set (within their limits), and saving is off.
        [Fact]
        public void TheCheatMenuAndTheCustomGameSetTheRoundUpAndMarkItCheated()
        {
            var gc = School();
            CheatScript cheat = gc.cheatingConsole;
            try
            {
                // With slot 2 chosen, SetItem(5) puts item 5 in that slot and marks the round
                // cheated.
                cheat.slot = 2;
                cheat.SetItem(5);
                Assert.Equal(5, gc.item[2]);
                Assert.True(CheatScript.cheated);
                // With the FOV toggle on, a speed of "20" gives a walk speed of 20, a run speed of
                // 26 and a field of view of 70.
                cheat.FOV.isOn = true;
                cheat.SetSpeed("20");
                Assert.Equal(20f, gc.player.walkSpeed);
                Assert.Equal(26f, gc.player.runSpeed);
                Assert.Equal(70f, Camera.main.fieldOfView);
                cheat.SetUnlimitedItems(true);
                Assert.True(gc.infiniteItems);
                // The character list is replaced with one object; SetCharacterState(0) makes its
                // button read "Enable Gotta Sweep", and cloning it makes an object named "Gotta
                // Sweep(C.0)".
                cheat.characters = new[] { new GameObject("Gotta Sweep") };
                cheat.SetCharacterState(0);
                Assert.Equal("Enable Gotta Sweep", cheat.currentTextEdit.text);
                cheat.CloneCharacter(0);
                Assert.NotNull(GameObject.Find("Gotta Sweep(C.0)"));

                var notebooks = Enumerable.Range(0, 9).Select(i => new GameObject("Notebook").AddComponent<NotebookScript>()).ToArray();
                var pickups = Enumerable.Range(0, 3).Select(i => new GameObject("Pickup").AddComponent<PickupScript>()).ToArray();
                // Opening the custom game opens the cheat console, pauses audio and stops saving
                // at once, and its item field shows "3", the number of pickups in the scene.
                var custom = (CustomSettings)engine.Add("CustomSettings");
                custom.notebooks = notebooks;
                custom.baldi = gc.baldiScrpt;
                Assert.True(gc.cheatConsoleActive && AudioListener.pause && SaveSystemStopper.Enabled);
                Assert.Equal("3", custom.itemField.text);
                EngineLoop.Frame();
                Assert.Equal(0f, Time.timeScale);
                // Notebook counts are held between 2 and the 9 notebooks given: "12" reads back as
                // 9 and "1" as 2, leaving two notebooks active and "0/2 Notebooks".
                custom.SetMaxNotebooks("12");
                Assert.Equal("9", custom.field.text);
                custom.SetMaxNotebooks("1");
                Assert.Equal("2", custom.field.text);
                Assert.Equal("0/2 Notebooks", gc.notebookCount.text);
                Assert.Equal(2, notebooks.Count(n => n.gameObject.activeSelf));
                custom.SetBaldiAnger("2.5");
                Assert.Equal(2.5f, gc.baldiScrpt.angerMultiplier);
                // A negative speed of "-3" leaves Baldi at 70.
                custom.SetSpeed("-3");
                Assert.Equal(70f, gc.baldiScrpt.speed);
                // With the German culture, where the decimal separator is a comma, "80.5" still
                // reads as 80.5; the culture is restored even if the call throws.
                var culture = CultureInfo.CurrentCulture;
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                try { custom.SetSpeed("80.5"); }
                finally { CultureInfo.CurrentCulture = culture; }
                Assert.Equal(80.5f, gc.baldiScrpt.speed);
                // An item count of "1" leaves one pickup active; Play then closes the menu and
                // unpauses audio while the round stays marked cheated.
                custom.SetItemCount("1");
                Assert.Equal(1, pickups.Count(p => p.gameObject.activeSelf));
                custom.Play();
                Assert.False(gc.cheatConsoleActive || AudioListener.pause || custom.gameObject.activeSelf);
                Assert.True(CheatScript.cheated);
            }
            finally { CheatScript.cheated = false; }
        }

        // Typing BALDIROLLL (when not in the finale) rolls: notebooks, characters and events go away, the doors shut; at 80 s two
        // notebooks count and the doors open; when the song ends the round comes back as it was.
        [Fact]
        public void TypingTheSecretCodeRollsTheSchoolForTheSongThenRestoresIt()
        {
            // Optimize is set to false before the round is built.
            Settings.SetBool("Optimize", false);
            var gc = School();
            Trophies();
            RandomEvent events = gc.cheatingConsole.schoolEventSystem;
            LockDownDoor[] doors = Lockdown(events);
            var music = new GameObject("ElevatorMusic").AddComponent<AudioSource>();
            events.lockDownDoorMain.ElevatorMusics = new[] { music.gameObject };
            var notebook = new GameObject("Notebook").AddComponent<NotebookScript>();
            // The round starts with 3 of 7 notebooks, the count the roll must give back.
            gc.notebooks = 3;
            gc.maxNotebooks = 7;
            var roll = (RollTrigger)engine.Add("RollTrigger");
            roll.rollSound = new AudioClip();
            // AudioClip.length is set to 100 s through reflection, which sets how long the roll
            // lasts here.
            typeof(AudioClip).GetProperty("length").SetValue(roll.rollSound, 100f);
            roll.rollBaller.enabled = false;
            roll.text = "Roll!";
            EngineLoop.Frame();
            // Each letter is parsed to its KeyCode (for example "B" to KeyCode.B) and pressed with
            // a frame of its own.
            foreach (char c in "BALDIROLLL") Key((KeyCode)Enum.Parse(typeof(KeyCode), c.ToString()));
            EngineLoop.Frame();
            // The roll earns BaldiRolled, hides the notebook, sets the counter text to
            // "BaldiRolled!" and the count to 0, mutes the elevator music and shows the roll text
            // on the HUD.
            Assert.True(AchievementManager.Instance.HasEarned((int)Achievements.BaldiRolled));
            Assert.False(notebook.gameObject.activeSelf);
            Assert.Equal("BaldiRolled!", gc.notebookCount.text);
            Assert.Equal(0, gc.notebooks);
            Assert.True(music.mute);
            Assert.Equal("Roll!", UnityEngine.Object.FindObjectOfType<HudScreenTextScript>().hudText.text);
            // Timeline in half-second steps: doors closed by 1 s, the roll ball enabled by 31 s,
            // two notebooks counted and the doors open by 81 s, and by 101 s the trigger is
            // destroyed with 3 notebooks, the notebook shown and the music unmuted.
            EngineLoop.Run(1f);
            Assert.All(doors, d => Assert.True(d.closed));
            EngineLoop.Run(30f, 0.5f);
            Assert.True(roll.rollBaller.enabled);
            EngineLoop.Run(50f, 0.5f);
            Assert.Equal(2, gc.notebooks);
            Assert.All(doors, d => Assert.True(d.opened));
            EngineLoop.Run(20f, 0.5f);
            Assert.True(roll == null);
            Assert.Equal(3, gc.notebooks);
            Assert.True(notebook.gameObject.activeSelf);
            Assert.False(music.mute);
        }

        // Optimized, only the floor the camera is on is drawn; a room's cameras draw only while the player is inside or its door is open.
        [Fact]
        public void OptimizedOnlyThePlayersFloorAndTheRoomsInViewAreDrawn()
        {
            // Optimize is set to true before the round is built.
            Settings.SetBool("Optimize", true);
            var gc = School();
            var floors = (GameOptimizer)engine.Add("GameOptimizer");
            Transform eye = gc.cameraScript.transform;
            bool[] Shown() => new[] { floors.Floor1.activeSelf, floors.Floor2.activeSelf, floors.Floor3.activeSelf };
            EngineLoop.Frame();
            // The camera at y 0 shows floor 1, at y 25 floor 2 and at y 45 floor 3; back at y 0
            // floor 1 shows again.
            Assert.Equal(new[] { true, false, false }, Shown());
            eye.position = new Vector3(0f, 25f, 0f);
            EngineLoop.Frame();
            Assert.Equal(new[] { false, true, false }, Shown());
            eye.position = new Vector3(0f, 45f, 0f);
            EngineLoop.Frame();
            Assert.Equal(new[] { false, false, true }, Shown());
            eye.position = Vector3.zero;
            EngineLoop.Frame();
            Assert.Equal(new[] { true, false, false }, Shown());

            // The room is a 10-unit trigger box at z 50 whose door script is disabled; the player
            // at z 20 is outside it.
            var room = (OptimizationCollider)engine.Add("BoxCollider OptimizationCollider");
            room.GetComponent<BoxCollider>().isTrigger = true;
            room.GetComponent<BoxCollider>().size = new Vector3(10f, 10f, 10f);
            room.Player = gc.playerTransform;
            room.Door.enabled = false;
            room.transform.position = new Vector3(0f, 0f, 50f);
            gc.player.transform.position = new Vector3(0f, 0f, 20f);
            EngineLoop.Frame();
            Assert.False(room.Cameras.activeSelf);
            // An open door shows the room's cameras even with the player outside.
            room.Door.bDoorOpen = true;
            EngineLoop.Frame();
            Assert.True(room.Cameras.activeSelf);
            // With the door shut the cameras stay shown while the player is inside the box, and go
            // once the player moves out to z 200.
            room.Door.bDoorOpen = false;
            gc.player.transform.position = room.transform.position;
            EngineLoop.Run(0.1f);
            Assert.True(room.Cameras.activeSelf);
            gc.player.transform.position = new Vector3(0f, 0f, 200f);
            EngineLoop.Run(0.1f);
            Assert.False(room.Cameras.activeSelf);
        }

        // The sky follows the real clock: the tint is the gradient at the time from the nearest midnight (0 at midnight, 0.5 at noon).
        [Fact]
        public void TheSkyTintFollowsTheClockBothBeforeAndAfterNoon()
        {
            var daylight = (Daylight)engine.Add("Daylight");
            // The gradient runs from black at 0 to white at 0.5, so the red channel of the tint
            // equals the gradient position up to 0.5.
            daylight.timeGradient = new Gradient { colorKeys = new[] { new GradientColorKey(Color.black, 0f), new GradientColorKey(Color.white, 0.5f) } };
            daylight.day.SetColor("_Tint", Color.red);
            daylight.night.SetColor("_Tint", Color.red);
            EngineLoop.Frame();
            // At 06:00, seconds is 21600 and the expected value is 21600 / 43200 = 0.5; at 18:00,
            // 86400 − 64800 = 21600 gives the same.
            double seconds = (DateTime.Now - DateTime.Today).TotalSeconds;
            float expected = (float)(Math.Min(seconds, 86400 - seconds) / 43200);
            // The tint is read from the skybox material's private values dictionary.
            var values = (Dictionary<string, object>)typeof(Material).GetField("values", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RenderSettings.skybox);
            Assert.Equal(expected, ((Color)values["_Tint"]).r, 3);
            // The day material is the skybox from 18000 s (05:00) until 75600 s (21:00), and the
            // night one otherwise.
            Assert.Same(seconds >= 18000 && seconds < 75600 ? daylight.day : daylight.night, RenderSettings.skybox);
        }

        // F5 opens the save screen over the round, which holds it until it closes. The school loaded with a save (new or old
        // format) resumes its round: the player, notebooks, items, exits, spoop mode and Baldi's anger; a broken save aborts.
        [Fact]
        public void F5SavesTheRoundAndALoadedSaveResumesItOrABrokenOneAborts()
        {
            var gc = School();
            gc.maxNotebooks = 7;
            gc.notebooksActive = new[] { new GameObject("Notebook").AddComponent<NotebookScript>() };
            // F5 loads a second scene, so two scenes are loaded one frame later.
            Key(KeyCode.F5);
            EngineLoop.Frame();
            Assert.Equal(2, SceneManager.sceneCount);
            var screen = SaveScreen();
            // A save screen with a SaveSystemStopper stops time and frees the mouse once a frame
            // has run.
            screen.gameObject.AddComponent<SaveSystemStopper>();
            EngineLoop.Frame();
            Assert.True(Time.timeScale == 0f && !gc.mouseLocked);
            // The round state saved as "Resume": 3 notebooks, 1 exit reached, stamina 42, health
            // 55, an item in the inventory, anger 3.5, the notebook put down, the player at (10,
            // 4, 20) and spoop mode on.
            gc.notebooks = 3;
            gc.exitsReached = 1;
            gc.player.stamina = 42f;
            gc.player.health = 55f;
            gc.GetItem(2, 4);
            gc.baldiScrpt.baldiAnger = 3.5f;
            gc.notebooksActive[0].SetDown(true);
            gc.playerTransform.position = new Vector3(10f, 4f, 20f);
            gc.ActivateSpoopMode();
            SaveSystem.SavePlayer(gc, "Resume");
            // After that save, 1 notebook and stamina 80 are written in the older binary format as
            // "Old.dat".
            gc.notebooks = 1;
            gc.player.stamina = 80f;
            using (FileStream old = File.Create(Path.Combine(SaveSystem.directoryPath, "Old.dat")))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(old, new PlayerData(gc, "Old"));
            // Destroying the screen gives time back and locks the mouse within 0.05 s.
            UnityEngine.Object.Destroy(screen.gameObject);
            EngineLoop.Run(0.05f);
            Assert.True(Time.timeScale == 1f && gc.mouseLocked);

            // Sets the save to load, reloads School, rebuilds the round with School() and gives it
            // 0.05 s to apply the save.
            GameControllerScript Load(string file)
            {
                PlayerPrefs.SetString("Save", file);
                SceneManager.LoadScene("School");
                EngineLoop.Frame();
                GameControllerScript round = School();
                round.maxNotebooks = 7;
                round.notebooksActive = new[] { new GameObject("Notebook").AddComponent<NotebookScript>() };
                EngineLoop.Run(0.05f);
                return round;
            }
            gc = Load("Resume.sav");
            Assert.Equal(new Vector3(10f, 4f, 20f), gc.playerTransform.position);
            // The new format brings back every saved value, and 1 exit reached is shown as "1/4
            // Exits" with exit mode on.
            Assert.Equal("3/7 Notebooks|1/4 Exits|BSODA|42|55|3.5", string.Join("|", gc.notebookCount.text, gc.exitCount.text, gc.item.Contains(4) ? "BSODA" : "", gc.player.stamina, gc.player.health, gc.baldiScrpt.baldiAnger));
            Assert.True(gc.spoopMode && !gc.notebooksActive[0].isUp && gc.exitModeCheatActive);
            // The old format brings back its own 1 notebook and stamina 80.
            gc = Load("Old.dat");
            Assert.Equal("1/7 Notebooks|80", gc.notebookCount.text + "|" + gc.player.stamina);

            // A broken save aborts with SAVE_LOAD_CORRUPTED, goes to the RestartError scene and
            // removes the Save key.
            File.WriteAllText(Path.Combine(SaveSystem.directoryPath, "Broken.sav"), "not a save");
            Load("Broken.sav");
            Assert.Equal("SAVE_LOAD_CORRUPTED", GameAbortedScript.errorCode);
            Assert.Equal("RestartError", SceneManager.GetActiveScene().name);
            Assert.False(PlayerPrefs.HasKey("Save"));
            foreach (string file in new[] { "Resume.sav", "Old.dat", "Broken.sav" }) File.Delete(Path.Combine(SaveSystem.directoryPath, file));
        }

        // The back quote key opens the cheat menu (mouse free, reticle hidden, its speed field filled) and closes it; the
        // custom game's menu holds the round until Play gives time back, and its temporary anger is Baldi's own; saves stay off.
        [Fact]
        public void TheBackQuoteKeyTogglesTheCheatMenuAndPlayingACustomGameGivesTimeBack()
        {
            var gc = School();
            // The console starts hidden, and a walk speed of 12 is what its speed field is
            // expected to show.
            gc.cheatConsole.SetActive(false);
            gc.player.walkSpeed = 12f;
            EngineLoop.Frame();
            Key(KeyCode.BackQuote);
            Assert.True(gc.cheatConsoleActive && gc.cheatConsole.activeSelf && !gc.reticle.activeSelf && !gc.mouseLocked);
            Assert.Equal("12", gc.cheatingConsole.speedField.text);
            // Escape while the cheat menu is open does not pause the round.
            Key(KeyCode.Escape);
            Assert.False(gc.gamePaused);
            Key(KeyCode.BackQuote);
            Assert.True(!gc.cheatConsoleActive && !gc.cheatConsole.activeSelf && gc.reticle.activeSelf && gc.mouseLocked);

            var custom = (CustomSettings)engine.Add("CustomSettings");
            custom.baldi = gc.baldiScrpt;
            custom.SetBaldiAnger("2.5");
            // A temporary anger of 0.5 with an anger of 2.5 reads back as 2, and the anger
            // multiplier stays at 2.5.
            custom.SetTempBaldiAnger("0.5");
            Assert.Equal(2.5f, gc.baldiScrpt.angerMultiplier);
            Assert.Equal(2f, gc.baldiScrpt.tempAngerMultiplier);
            EngineLoop.Frame();
            // With the custom game menu present, the back quote key stops time and the console
            // stays hidden until Play gives time back and locks the mouse.
            Key(KeyCode.BackQuote);
            Assert.True(Time.timeScale == 0f && !gc.cheatConsole.activeSelf);
            custom.Play();
            EngineLoop.Frame();
            Assert.True(Time.timeScale == 1f && gc.mouseLocked);
            // After the custom game F5 loads no save scene, so only one scene stays loaded.
            Key(KeyCode.F5);
            EngineLoop.Frame();
            Assert.Equal(1, SceneManager.sceneCount);
            // The cheat flag is static and is cleared for the tests that follow.
            CheatScript.cheated = false;
        }
    }
}
