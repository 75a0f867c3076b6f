/*
 * Plays the School scene through its own game scripts, one round per test, and checks the scores,
 * HUD text, items, doors and Baldi's reactions that result. xUnit builds a new instance for each
 * test, so each field and the scene are set up fresh by School() and torn down by Dispose.
 * School() loads the scene, builds and wires the controller, player, Baldi and camera, then
 * records where the game log stands. Tests then drive input through Input and EngineLoop, and
 * reach private members through the reflection helpers Wire and Set. Dispose restores global state
 * and fails the test if the log picked up any exception or error after setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

namespace Tests
{
    // The school round, built as the School scene holds it and played through the game's own scripts.
    public class SchoolTests : IDisposable
    {
        /// <summary>
        /// Each test adds its objects through this engine by a spec string: the usages here list
        /// component type names such as "BoxCollider NavMeshAgent NPC", and an optional "in X"
        /// places the object under a parent named X.
        /// </summary>
        readonly Host.Engine engine = Game.Start();
        /// <summary>
        /// Captured when the instance is built, before School() loads anything, so Dispose can
        /// return to whatever scene was active.
        /// </summary>
        readonly string lastScene = SceneManager.GetActiveScene().name;
        /// <summary>
        /// Ambient light is global and the first exit turns it red, so it is saved here and put
        /// back in Dispose.
        /// </summary>
        readonly Color light = RenderSettings.ambientLight;
        GameControllerScript gc;
        PlayerScript player;
        BaldiScript baldi;
        /// <summary>
        /// Starts at int.MaxValue so that Skip(log) in Dispose yields nothing for a test that never
        /// reached the end of School().
        /// </summary>
        int log = int.MaxValue;

        public void Dispose()
        {
            // Only log lines written after setup are checked, so messages raised while the scene
            // was being assembled never fail a test.
            var faults = Game.Log.Skip(log).Where(l => l.StartsWith("Exception") || l.StartsWith("Error")).ToList();
            // Pausing, a game over and a quiz all set timeScale to 0, and this global would
            // otherwise leak into the next test.
            Time.timeScale = 1f;
            AudioListener.pause = false;
            RenderSettings.ambientLight = light;
            // These settings keys are removed so each round starts from School()'s own values
            // instead of another test's.
            foreach (string key in new[] { "ModeType", "CurrentMode", "Distance", "TurnSensitivity" }) Settings.DeleteKey(key);
            // Reloading the earlier scene destroys every object the test made, and the extra frame
            // lets the load finish.
            SceneManager.LoadScene(lastScene);
            EngineLoop.Frame();
            // The assert comes after all restoration so that a failure here still leaves global
            // state clean.
            Assert.Empty(faults);
        }

        /// <summary>
        /// Host.Engine's private static Fill, fetched once by reflection for Wire.
        /// </summary>
        static readonly MethodInfo fill = typeof(Host.Engine).GetMethod("Fill", BindingFlags.NonPublic | BindingFlags.Static);

        // The Host's blanks for a script's unset references; the scene's live scripts are wired in.
        static T Wire<T>(T c) where T : Component
        {
            // Fill adds every GameObject it creates to this list, so they can be woken once it
            // returns.
            var made = new List<GameObject>();
            // Each call passes the component, the value 1 and the list; Fill is expected to fill
            // the component's unset references.
            fill.Invoke(null, new object[] { c, 1, made });
            // The created objects are activated only after filling, so none of them runs before
            // its references exist.
            made.ForEach(g => g.SetActive(true));
            return c;
        }

        /// <summary>
        /// The object is deactivated before the components go on, so Unity holds back their Awake
        /// and OnEnable until SetActive(true) and the caller can set fields first.
        /// </summary>
        static GameObject Held(string name, params Type[] types)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// Patrol targets at the player's height, y 4, on the x axis.
        /// </summary>
        static Transform Point(float x)
        {
            var t = new GameObject("Point").transform;
            t.position = new Vector3(x, 4, 0);
            return t;
        }

        // The School scene: the controller with its player, Baldi (asleep until spoop mode), camera, patrol points.
        void School()
        {
            // Settings are written before the scene loads so scripts that read them on start see
            // story mode, the Normal mode type and normal time speed.
            Settings.SetFloat("TimeSpeed", 1f);
            Settings.SetString("CurrentMode", "story");
            Settings.SetString("ModeType", "Normal");
            SceneManager.LoadScene("School");
            // LoadScene takes effect on the next frame, so this frame is needed before anything is
            // added to the new scene.
            EngineLoop.Frame();
            var wander = (AILocationSelectorScript)engine.Add("AILocationSelectorScript");
            // Hallways and rooms share the same two points at x 60 and -60, so any wander target
            // has one of those two x values.
            wander.hallways = wander.rooms = new[] { Point(60), Point(-60) };
            wander.ambience.sounds = new[] { new AudioClip() };
            engine.Add("Animator BaldiInidcatorScript");
            engine.Add("Light FlashlightScript");
            engine.Add("InteractScript");
            // These are bare named GameObjects with no components, so lookups by these names find
            // something.
            foreach (string n in new[] { "ElevatorCollider", "ElevatorCollider (1)", "ElevatorCollider (1) (up)" }) new GameObject(n);
            // Each of these scripts gets its own inactive object, so it can be found in the scene
            // but never wakes.
            foreach (Type t in new[] { typeof(PrincipalScript), typeof(Pomp), typeof(DrReflex), typeof(HideAndSeekGame), typeof(RandomEvent), typeof(CaptionsManager), typeof(BaldiTV) })
                Held(t.Name, t);
            var camera = Camera.main.gameObject.AddComponent<CameraScript>();
            camera.enabled = false;
            GameObject p = Held("Player", typeof(CharacterController), typeof(CapsuleCollider));
            p.tag = "Player";
            // The player stands at the origin at y 4 looking along +z, which Ahead and the
            // positions asserted in the tests rely on.
            p.transform.position = new Vector3(0, 4, 0);
            player = p.AddComponent<PlayerScript>();
            player.cc = p.GetComponent<CharacterController>();
            player.UseCharacterController = true;
            // The movement tests do their arithmetic with these values: walking at 10, running at
            // 16, stamina starting at 100 and a rate of 10.
            player.walkSpeed = 10f;
            player.runSpeed = 16f;
            player.maxStamina = 100f;
            player.staminaRate = 10f;
            // A trigger BoxCollider lets Baldi touch the player without pushing him; he spawns 40
            // ahead, out of reach.
            GameObject b = Held("Baldi", typeof(NavMeshAgent), typeof(AudioSource), typeof(BoxCollider));
            b.GetComponent<BoxCollider>().isTrigger = true;
            b.transform.position = new Vector3(0, 4, 40);
            baldi = b.AddComponent<BaldiScript>();
            baldi.speed = 20f;
            // A large timeToMove, left as the tests need it.
            baldi.timeToMove = 1000f;
            gc = (GameControllerScript)engine.Add("GameControllerScript");
            gc.name = "GameController";
            // The HASManager reference is cleared and the hook manager object turned off; the hook
            // test later puts its own GrapplingHook in HookManager.
            gc.HASManager = null;
            gc.HookManager.gameObject.SetActive(false);
            gc.baldi = b;
            gc.baldiTransform = b.transform;
            gc.playerTransform = p.transform;
            gc.cameraTransform = camera.transform;
            // Two notebooks complete the round here, so the second notebook collected in the first
            // test ends it.
            gc.maxNotebooks = 2;
            gc.exitsR.SetActive(false);
            // Sprites and textures item0 to item25 give an entry for every item id the tests use,
            // up to 25 for the peel.
            gc.itemSprites = Enumerable.Range(0, 26).Select(i => Resources.Load<Sprite>("item" + i)).ToArray();
            gc.itemTextures = Enumerable.Range(0, 26).Select(i => Resources.Load<Texture>("item" + i)).ToArray();
            // Wiring comes after the controller is set up, so the player's scene references point
            // at the live controller, Baldi and camera.
            Wire(player);
            // The health text child lets later tests read the health bar through
            // GetComponentInChildren<TMP_Text>.
            new GameObject("Text").AddComponent<TextMeshProUGUI>().transform.SetParent(player.healthBar.transform);
            Wire(baldi);
            Wire(camera).playerPos = p.transform;
            camera.enabled = true;
            // Waking the player last means its Awake and OnEnable run with every reference already
            // in place.
            p.SetActive(true);
            // The log mark is set before the first frame of play, so Dispose judges only what
            // happens from here on.
            log = Game.Log.Count;
            EngineLoop.Frame();
        }

        /// <summary>
        /// Teleports the player on the forward line, then runs one frame so the move takes effect
        /// before the next step.
        /// </summary>
        void MoveTo(float z) { player.transform.position = new Vector3(0, 4, z); EngineLoop.Frame(); }
        /// <summary>
        /// A left-click press followed by 0.05 s of play, so the interaction has run before the
        /// test checks it.
        /// </summary>
        void Click() { Input.Press(KeyCode.Mouse0); EngineLoop.Run(0.05f); }
        void Key(KeyCode k) { Input.Press(k); EngineLoop.Run(0.05f); }

        // Something the reticle points at: straight ahead of the player (who looks along +z from y 4).
        Component Ahead(string types, float z)
        {
            // A BoxCollider always comes first, so the reticle's raycast has something to hit.
            Component c = engine.Add("BoxCollider " + types);
            c.transform.position = new Vector3(0, 4, z);
            return c;
        }

        [Fact]
        public void CollectingEveryNotebookOpensTheExitsAndTheFirstExitTurnsTheLightRed()
        {
            School();
            // At z 5 the notebook is the nearest thing ahead; with no learning game, the click
            // collects it without a quiz.
            var first = (NotebookScript)Ahead("NotebookScript", 5);
            first.learningGame = null;
            Click();
            Assert.Equal("1/2 Notebooks", gc.notebookCount.text);
            // Once collected, the notebook is down, so the next one placed at z 7 is what the
            // reticle hits.
            Assert.False(first.isUp);
            // Exits stay closed with one of two notebooks.
            Assert.False(gc.exitsR.activeSelf);
            ((NotebookScript)Ahead("NotebookScript", 7)).learningGame = null;
            Click();
            Assert.Equal("2/2 Notebooks", gc.notebookCount.text);
            // The second notebook meets maxNotebooks of 2, which starts finale mode and shows the
            // exits counter at 0 of 4.
            Assert.True(gc.finaleMode);
            Assert.True(gc.exitsR.activeSelf);
            Assert.Equal("0/4 Exits", gc.exitCount.text);
            gc.ExitReached();
            Assert.Equal("1/4 Exits", gc.exitCount.text);
            // The test expects the first exit to switch ambient light to the controller's red and
            // leave the notebook text white.
            Assert.Equal(gc.redColor, RenderSettings.ambientLight);
            Assert.Equal(Color.white, gc.notebookCount.color);

            // Escape toggles pause: the first press freezes time and audio and shows the pause
            // text, the second restores both.
            Key(KeyCode.Escape);
            Assert.True(gc.gamePaused && gc.pauseText.activeSelf && AudioListener.pause);
            Assert.Equal(0f, Time.timeScale);
            Key(KeyCode.Escape);
            Assert.False(gc.gamePaused || AudioListener.pause);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void RunningUsesStaminaTheFountainRefillsItAndALongFallHurts()
        {
            School();
            Input.Hold(KeyCode.W);
            Input.Hold(KeyCode.LeftShift);
            // One second running at 16 plus one second walking at 10 gives about z 26 from z 0,
            // hence the 25 to 27 range.
            EngineLoop.Run(1f);
            Input.Release(KeyCode.LeftShift);
            EngineLoop.Run(1f);
            Input.Release(KeyCode.W);
            EngineLoop.Frame();
            Assert.InRange(player.transform.position.z, 25f, 27f);
            // Running for one second at staminaRate 10 drains about 10 of the 100 stamina, leaving
            // about 90.
            Assert.InRange(player.stamina, 89f, 91f);
            // The test expects running to be marked as the player's guilt.
            Assert.Equal("running", player.guiltType);
            // The fountain is put 3 ahead of wherever the run ended, so the click reaches it.
            Ahead("WaterFountainScript", player.transform.position.z + 3);
            Click();
            Assert.Equal(100f, player.stamina);

            var floor = new GameObject("Floor").AddComponent<BoxCollider>();
            // The floor's top face is at 41.5 + 0.5 = 42, just under the player's feet once he is
            // placed at y 44.
            floor.transform.position = new Vector3(0, 41.5f, 0);
            floor.size = new Vector3(100, 1, 100);
            player.gameObject.layer = 8;
            // Layer 8 puts the player outside the ground mask of layer 0, so the ground check sees
            // the floor and not his own collider.
            player.groundMask = new LayerMask { value = 1 };
            player.groundCheck = player.transform;
            player.transform.position = new Vector3(0, 44, 0);
            // The player first settles on the high floor, then the floor is disabled so he drops
            // about 38 units to the scene's ground at y 4.
            EngineLoop.Run(0.2f);
            floor.enabled = false;
            EngineLoop.Run(3f);
            Assert.Equal(4f, player.transform.position.y);
            // The fall costs health; the test accepts between 5 and 20 remaining.
            Assert.InRange(player.health, 5f, 20f);
            Assert.StartsWith("Health ", player.healthBar.GetComponentInChildren<TMP_Text>().text);
        }

        [Fact]
        public void BaldiCatchesThePlayerUnlessAnAppleFeedsHimAndPlaytimeStartsTheJumpRope()
        {
            School();
            gc.ActivateSpoopMode();
            // Slot 2 gets item 11, the apple, which is the case that saves the player when Baldi
            // reaches him.
            gc.GetItem(2, 11);
            baldi.transform.position = player.transform.position;
            EngineLoop.Run(0.1f);
            // Baldi is put on the player in spoop mode, and the apple is eaten and leaves slot 2
            // empty in place of a game over.
            Assert.True(player.appleEat);
            Assert.Equal(0, gc.item[2]);
            Assert.False(player.gameOver);

            // The apple flag is cleared and Baldi moved back to z 40, so the next touch is a plain
            // catch.
            player.appleEat = false;
            baldi.transform.position = new Vector3(0, 4, 40);
            EngineLoop.Run(0.1f);
            var rope = new GameObject("Playtime").AddComponent<BoxCollider>();
            rope.transform.position = player.transform.position;
            rope.isTrigger = true;
            // A trigger named Playtime over the player, along with a held PlaytimeScript, is what
            // starts the jump rope.
            player.playtime = (PlaytimeScript)Held("Playtime", typeof(PlaytimeScript)).GetComponent<PlaytimeScript>();
            EngineLoop.Run(0.1f);
            Assert.True(player.jumpRope && player.jumpRopeScreen.activeSelf);
            // Leaving the rope trigger, by destroying it and stepping 20 aside, is expected to end
            // the jump rope.
            UnityEngine.Object.Destroy(rope.gameObject);
            player.transform.position += new Vector3(20, 0, 0);
            EngineLoop.Run(0.1f);
            Assert.False(player.jumpRope);

            baldi.transform.position = player.transform.position;
            EngineLoop.Run(0.1f);
            // With no apple left, touching Baldi ends the game at once and freezes time.
            Assert.True(player.gameOver);
            Assert.Equal(0f, Time.timeScale);
            // About 0.6 s later the GameOver scene is expected.
            EngineLoop.Run(0.6f);
            Assert.Equal("GameOver", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void HealingStopsAtFullHealthAndDamageToNothingEndsTheGame()
        {
            School();
            var hud = (HudScreenTextScript)engine.Add("HudScreenTextScript");
            hud.name = "Hud";
            // From 100, 10 damage leaves 90, and healing 50 is capped at 100.
            player.TakeDamage(10f);
            player.Heal(50f);
            Assert.Equal(100f, player.health);
            player.Heal(50f);
            // A heal at full health is refused with this HUD message, so the text must match
            // exactly.
            Assert.Equal("You are already at max health.", hud.hudText.text);
            // With all 4 exits reached, the test expects damage to be ignored, so 500 leaves
            // health at 100.
            gc.exitsReached = 4;
            player.TakeDamage(500f);
            Assert.Equal(100f, player.health);
            gc.exitsReached = 0;
            // Back at 0 exits, 500 damage empties health; the bar shows "DEAD 0%" at once while
            // the game over follows about 0.6 s later.
            player.TakeDamage(500f);
            // The true argument lets GetComponentInChildren find the text even if its object is
            // inactive.
            Assert.Equal("DEAD 0%", player.healthBar.GetComponentInChildren<TMP_Text>(true).text);
            Assert.False(player.gameOver);
            EngineLoop.Run(0.6f);
            Assert.True(player.dead && player.gameOver);
        }

        [Fact]
        public void GumSlowsAndFlatteningLowersTheViewUntilTheyWearOff()
        {
            School();
            // Gum for 5 s drops walkSpeed from 10 to 3.
            player.Gummed(5f, new AudioClip());
            // Flattening for 2 s lowers the camera offset to -3.
            player.SetFlatDuration(2f);
            Assert.Equal(3f, player.walkSpeed);
            Assert.True(player.gumScreen.activeSelf && player.IsFlat);
            Assert.Equal(-3f, gc.cameraScript.offset.y);
            EngineLoop.Run(1f);
            // One second in, 1 s remains and a new 1 s duration also ends at 2 s, so the view
            // stays lowered.
            player.SetFlatDuration(1f);
            Assert.Equal(-3f, gc.cameraScript.offset.y);
            // At 2.5 s flattening has worn off and the view is back at 0, but the gum, at 5 s,
            // still holds speed at 3.
            EngineLoop.Run(1.5f);
            Assert.False(player.IsFlat);
            Assert.Equal(0f, gc.cameraScript.offset.y);
            Assert.Equal(3f, player.walkSpeed);
            // At 5.5 s the gum is over: walkSpeed returns to 10 and the gum screen goes away.
            EngineLoop.Run(3f);
            Assert.Equal(10f, player.walkSpeed);
            Assert.False(player.gumScreen.activeSelf);

            player.ResetGuilt("running", 0.1f);
            // Escape for 5 s replaces running for 0.1 s, and bullying for 1 s does not replace it.
            player.ResetGuilt("escape", 5f);
            player.ResetGuilt("bullying", 1f);
            Assert.Equal("escape", player.guiltType);
            player.ResetGuilt("sneaking", float.PositiveInfinity);
            // Against an infinite sneaking time, escape for 0 s cannot take over.
            player.ResetGuilt("escape", 0f);
            Assert.Equal("sneaking", player.guiltType);
        }

        [Fact]
        public void ModeTypesSetUpTheRound()
        {
            School();
            // This name is created so the test can check that Grapple mode removes it.
            new GameObject("NoYCTPNotebook2");
            // Fourteen console characters, so index 11 exists for the Grapple check below.
            gc.cheatingConsole.characters = Enumerable.Range(0, 14).Select(i => new GameObject("Character" + i)).ToArray();
            gc.enableTexts = gc.cheatingConsole.characters.Select(c => c.AddComponent<TextMeshProUGUI>()).ToArray();
            Settings.SetString("ModeType", "Grapple");
            // A ModeDetector reads ModeType when it runs, so the setting is written before it is
            // added and a frame is run.
            engine.Add("ModeDetector");
            EngineLoop.Frame();
            // Grapple mode is expected to put item 20, the hook, in slot 0, set walkSpeed to 0 and
            // hide console character 11.
            Assert.Equal(20, gc.item[0]);
            Assert.Equal(0f, player.walkSpeed);
            Assert.Null(GameObject.Find("NoYCTPNotebook2"));
            Assert.False(gc.cheatingConsole.characters[11].activeSelf);

            // A fixed seed makes Random mode's draws the same on every run, so the ranges below
            // hold.
            Random.InitState(13);
            var books = Enumerable.Range(0, 4).Select(i => (NotebookScript)engine.Add("NotebookScript")).ToArray();
            var pickups = Enumerable.Range(0, 4).Select(i => engine.Add("PickupScript")).ToArray();
            Settings.SetString("ModeType", "Random");
            engine.Add("ModeDetector");
            EngineLoop.Frame();
            Assert.InRange(gc.maxNotebooks, 3, 4);
            // Random mode is expected to pick 3 or 4 notebooks and to leave exactly that many of
            // the four active.
            Assert.Equal(gc.maxNotebooks, books.Count(b => b.gameObject.activeSelf));
            Assert.True(pickups[0].gameObject.activeSelf);
            Assert.True(CheatScript.cheated && SaveSystemStopper.Enabled);
            // Random mode is expected to mark the round as cheated, stop saving and push Baldi's
            // speed into 70 to 80.
            Assert.InRange(baldi.speed, 70f, 80f);
        }

        [Fact]
        public void TheFlashlightTogglesOutsidePauseAndTheCameraRigFollowsTheSettings()
        {
            School();
            Key(KeyCode.F);
            Assert.True(gc.flashlight.on && gc.flashlight.GetComponent<Light>().enabled);
            Time.timeScale = 0f;
            // With timeScale at 0 the F press is ignored and the flashlight stays on.
            Key(KeyCode.F);
            Assert.True(gc.flashlight.on);
            Time.timeScale = 1f;
            Key(KeyCode.F);
            Assert.False(gc.flashlight.GetComponent<Light>().enabled);

            Settings.SetInt("Distance", 1);
            Settings.SetFloat("TurnSensitivity", 2f);
            // The rig spec adds a camera with BaldiCameraScript under a parent named Rig; the
            // mouse turns the parent and the script turns the child.
            var rig = (BaldiCameraScript)engine.Add("Camera BaldiCameraScript in Rig");
            rig.BaldiCam = rig.GetComponent<Camera>();
            EngineLoop.Frame();
            // Distance 1 is expected to give a far clip of 200, and Distance 3 a far clip of 10000
            // with a near clip of 0.1.
            Assert.Equal(200f, rig.BaldiCam.farClipPlane);
            Settings.SetInt("Distance", 3);
            Assert.Equal(10000f, rig.BaldiCam.farClipPlane);
            Assert.Equal(0.1f, rig.BaldiCam.nearClipPlane);
            // Holding C is expected to face the camera backwards at 180 degrees local y, while the
            // mouse movement turns the parent away from 0.
            Input.MoveMouse(new Vector3(10, 0, 0));
            Input.Hold(KeyCode.C);
            EngineLoop.Frame();
            Assert.Equal(180f, rig.transform.localEulerAngles.y, 3);
            Assert.NotEqual(0f, rig.transform.parent.eulerAngles.y);
            Input.Release(KeyCode.C);

            player.ActivateJumpRope();
            // During the jump rope, Space raises the camera's jump height, which returns to 0
            // within a second.
            Key(KeyCode.Space);
            Assert.True(gc.cameraScript.jumpHeight > 0f);
            EngineLoop.Run(1f);
            Assert.Equal(0f, gc.cameraScript.jumpHeight);
        }

        static AudioClip[] Clips(int n) => Enumerable.Range(0, n).Select(i => new AudioClip()).ToArray();

        // A notebook ahead whose quiz (a prefab) the click opens.
        OtherYCTPGame Quiz(float z)
        {
            var quiz = (OtherYCTPGame)engine.Add("OtherYCTPGame in Prefabs");
            // The prefab's parent is inactive, so the original quiz never runs and only the copy
            // opened by the click does.
            quiz.transform.parent.gameObject.SetActive(false);
            quiz.results = Enumerable.Range(0, 3).Select(i => new GameObject("Result").AddComponent<RawImage>()).ToArray();
            quiz.bal_praises = Clips(5);
            quiz.bal_problems = Clips(3);
            // Questions Q0 to Q9 pair with answers A0 to A9 by index, which Answer relies on.
            quiz.questions = Enumerable.Range(0, 10).Select(i => "Q" + i).ToArray();
            quiz.answers = Enumerable.Range(0, 10).Select(i => "A" + i).ToArray();
            quiz.impossibleQuestion = "WHAT IS";
            var book = (NotebookScript)Ahead("NotebookScript", z);
            book.learningGame = quiz.gameObject;
            book.notebookType = "Math";
            Click();
            // FindObjectsOfType skips inactive objects, so the inactive original is left out and
            // Single returns the copy the click opened.
            return UnityEngine.Object.FindObjectsOfType<OtherYCTPGame>().Single();
        }

        static void Answer(OtherYCTPGame quiz, string answer = null)
        {
            string q = quiz.questionText.text;
            // The digit after "\nQ" picks the matching answer: for text ending "\nQ4", IndexOf
            // finds the newline, +2 lands on '4', and the answer is "A4".
            quiz.playerAnswer.text = answer ?? "A" + q[q.IndexOf("\nQ") + 2];
            quiz.ButtonOK();
        }

        [Fact]
        public void AFirstNotebookQuizAnsweredRightKeepsBaldiCalmAndTheTutorGivesAQuarter()
        {
            School();
            OtherYCTPGame quiz = Quiz(5);
            Assert.True(gc.learningActive);
            // An open quiz is expected to freeze time.
            Assert.Equal(0f, Time.timeScale);
            for (int i = 0; i < 3; i++) Answer(quiz);
            Assert.All(quiz.results, r => Assert.Same(quiz.correct, r.texture));
            Assert.Equal("YOU PASSED MATH. I AM SO PROUD OF YOU!", quiz.questionText.text);
            // Just over 5 s after the last answer the quiz closes; Unity's == with null is true
            // for the destroyed object.
            EngineLoop.Run(5.1f);
            Assert.True(quiz == null);
            Assert.False(gc.learningActive || gc.spoopMode);
            Assert.Equal(1f, Time.timeScale);
            // A first notebook passed without errors is expected to show the quarter.
            Assert.True(gc.quarter.activeSelf);
        }

        [Fact]
        public void TheSecondNotebooksImpossibleQuestionWakesBaldiAndAFailedQuizSendsHimToThePlayer()
        {
            School();
            // With one notebook already counted, this quiz is for the second notebook.
            gc.notebooks = 1;
            OtherYCTPGame quiz = Quiz(5);
            Answer(quiz);
            Answer(quiz);
            // The third question is the impossible one, so the test answers it with a fixed
            // string.
            Assert.Contains("WHAT IS", quiz.questionText.text);
            Answer(quiz, "53045009");
            Assert.True(player.flipped);
            Assert.Same(quiz.incorrect, quiz.results[2].texture);
            // That wrong answer wakes Baldi: spoop mode starts and his anger rises to 1.
            Assert.True(gc.spoopMode && baldi.isActiveAndEnabled);
            Assert.Equal(1f, baldi.baldiAnger);
            EngineLoop.Run(5.1f);

            // The notebook at z 5 is gone, so a new one at z 7 is now the nearest thing ahead.
            quiz = Quiz(7);
            // Answering "?" fails all three questions.
            for (int i = 0; i < 3; i++) Answer(quiz, "?");
            Assert.Equal("YOU FAILED MATH! WHY?", quiz.questionText.text);
            Assert.Equal(1, gc.failedNotebooks);
            Assert.Equal(2f, baldi.baldiAnger);
            Assert.Equal(0.5f, baldi.baldiTempAnger, 2);
            // After the failed quiz closes, the test expects Baldi's priority to be 7.
            EngineLoop.Run(5.1f);
            Assert.Equal(7f, baldi.currentPriority);
        }

        [Fact]
        public void TheMathMachineTakesTheRightBalloonForItsNotebookButNotDuringACodeRed()
        {
            School();
            // The notebook sits just behind the machine at z 5, so the reticle hits the machine
            // and the notebook can only come up once the problem is solved.
            var book = (NotebookScript)Ahead("NotebookScript", 6);
            book.learningGame = null;
            var machine = (MathMachine)Ahead("MathMachine", 5);
            machine.objects = new[] { new GameObject("Right"), new GameObject("Wrong") };
            machine.texts = Enumerable.Range(0, 4).Select(i => new GameObject("Text").AddComponent<TextMeshProUGUI>()).ToArray();
            EngineLoop.Frame();
            Assert.False(book.up);
            // texts[0] and texts[2] hold the operands and texts[1] the sign; texts[3] is checked
            // after a solve.
            float a = float.Parse(machine.texts[0].text), b = float.Parse(machine.texts[2].text);
            float solution = machine.texts[1].text == "+" ? a + b : a - b;

            MathBalloon Carry(float number)
            {
                // The balloon at z 3 is nearer than the machine; it is made kinematic so it stays
                // at the reticle for both clicks.
                var balloon = (MathBalloon)Ahead("Rigidbody Balloon MathBalloon", 3);
                balloon.GetComponent<Rigidbody>().isKinematic = true;
                balloon.number = number;
                // The first click picks the balloon up, and the second hands it to the machine.
                Click();
                Assert.True(balloon.beingUsed);
                Click();
                return balloon;
            }
            // A wrong number uses up the balloon and sets spoop mode and Baldi's priority 5
            // without solving.
            Assert.True(Carry(solution + 1) == null);
            Assert.True(gc.spoopMode);
            Assert.Equal(5f, baldi.currentPriority);
            Assert.False(machine.solved);

            gc.cheatingConsole.schoolEventSystem.codeRed = true;
            // During a code red the texts drop to font size 0 within 2 s.
            EngineLoop.Run(2f);
            Assert.Equal(0f, machine.texts[0].fontSize);
            MathBalloon right = Carry(solution);
            // The right balloon is refused and left free, and neither the machine nor the notebook
            // changes.
            Assert.True(right != null && !right.beingUsed);
            Assert.False(machine.solved || book.up);
            UnityEngine.Object.Destroy(right.gameObject);
            // Destroy takes effect at the end of the frame, so this frame removes the balloon
            // before the next carry.
            EngineLoop.Frame();

            gc.cheatingConsole.schoolEventSystem.codeRed = false;
            Assert.True(Carry(solution) == null);
            Assert.True(machine.solved && book.up);
            // 2.1 s after a solve, texts[3] is expected to show the solution, in float.ToString
            // form.
            EngineLoop.Run(2.1f);
            Assert.Equal(solution.ToString(), machine.texts[3].text);
        }

        static void Set(object o, string field, object value) =>
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value);

        // A prefab: its copies start active, the original never wakes.
        static GameObject Prefab(string name, params Type[] types)
        {
            var parent = new GameObject("Prefabs");
            // The parent is inactive before the child is made, so the template never wakes, and
            // Instantiate's root copy of the active child starts active.
            parent.SetActive(false);
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            foreach (Type t in types) go.AddComponent(t);
            return go;
        }

        /// <summary>
        /// FindObjectsOfType skips inactive objects, so the count covers only live copies.
        /// </summary>
        static int Count(string name) => UnityEngine.Object.FindObjectsOfType<GameObject>().Count(g => g.name == name);

        /// <summary>
        /// Puts an item into the selected slot and presses E to use it.
        /// </summary>
        void Use(int item) { gc.GetItem(gc.itemSelected, item); Key(KeyCode.E); }

        [Fact]
        public void PickupsFillTheSlotsAFullInventorySwapsTheSelectedItemAndDroppingLeavesAPickup()
        {
            School();
            gc.itemSlot = Enumerable.Range(0, 6).Select(i => new GameObject("Slot").AddComponent<RawImage>()).ToArray();
            GameObject prefab = Prefab("Pickup", typeof(BoxCollider), typeof(PickupScript));
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(prefab.transform);
            // The pickup prefab is a private field of the controller, so Set reaches it.
            Set(gc, "pickupPrefab", prefab);
            Component soda = Ahead("PickupScript", 3);
            // The pickup's name sets the item: "Pickup_BSODA" gives item 4 with the text "BSODA".
            soda.name = "Pickup_BSODA";
            Click();
            Assert.Equal(4, gc.item[0]);
            Assert.Same(gc.itemTextures[4], gc.itemSlot[0].texture);
            Assert.Equal("BSODA", gc.itemText.text);
            Assert.False(soda.gameObject.activeSelf);

            // Slots 1 to 5 get items 5 to 9, so every one of the 6 slots is full.
            for (int i = 1; i < 6; i++) gc.GetItem(i, i + 4);
            Key(KeyCode.Alpha3);
            Assert.Equal(2, gc.itemSelected);
            // The mouse movement's z of -1 moves the selection on by one, from 2 to 3, onto item
            // 7, the Alarm Clock.
            Input.MoveMouse(new Vector3(0, 0, -1));
            EngineLoop.Frame();
            Assert.Equal(3, gc.itemSelected);
            Assert.Equal("Alarm Clock", gc.itemText.text);
            Component apple = Ahead("PickupScript", 3);
            apple.name = "Pickup_Apple";
            Click();
            // With every slot full, the apple replaces the selected Alarm Clock, which is dropped
            // as a pickup where the apple stood, at (0, 4, 3), with sprite 7.
            Assert.Equal(11, gc.item[3]);
            GameObject clock = GameObject.Find("Pickup_AlarmClock");
            Assert.Equal(new Vector3(0, 4, 3), clock.transform.position);
            Assert.Same(gc.itemSprites[7], clock.GetComponentInChildren<SpriteRenderer>().sprite);

            // G drops the selected apple as a pickup at the player's position and empties slot 3.
            Key(KeyCode.G);
            Assert.Equal(0, gc.item[3]);
            Assert.Equal(player.transform.position, GameObject.Find("Pickup_Apple").transform.position);

            var rare = (ItemDisapperence)engine.Add("ItemDisapperence");
            rare.maxChance = 10;
            var kept = (ItemDisapperence)engine.Add("ItemDisapperence");
            // The test expects one of these to be hidden on its first frame when only maxChance is
            // 10, and the other kept when min and max are both 10.
            kept.maxChance = kept.minChance = 10;
            var quarterSpot = (QuarterSpawnScript)engine.Add("QuarterSpawnScript");
            quarterSpot.location.position = new Vector3(5, 0, 5);
            EngineLoop.Frame();
            Assert.False(rare.gameObject.activeSelf);
            Assert.True(kept.gameObject.activeSelf);
            // The quarter spot is expected to move to its location raised to y 4.
            Assert.Equal(new Vector3(5, 4, 5), quarterSpot.transform.position);
        }

        [Fact]
        public void TheSprayPushesTheTapeDeafensBaldiChalkMakesACloudAndGumSlowsThePlayer()
        {
            School();
            gc.ActivateSpoopMode();
            GameObject spray = Prefab("BSODA", typeof(Rigidbody), typeof(BoxCollider), typeof(BsodaSparyScript));
            spray.tag = "BSODA";
            spray.GetComponent<Rigidbody>().useGravity = false;
            spray.GetComponent<BoxCollider>().isTrigger = true;
            spray.GetComponent<BsodaSparyScript>().speed = 20f;
            gc.bsodaSpray = spray;
            var npc = (BsodaEffectScript)engine.Add("BoxCollider NavMeshAgent BsodaEffectScript");
            npc.transform.position = new Vector3(0, 4, 6);
            // Item 4, the spray, leaves slot 0; in 0.5 s at speed 20 the spray passes z 8 and
            // pushes the NPC from z 6 past z 7.
            Use(4);
            Assert.Equal(0, gc.item[0]);
            EngineLoop.Run(0.5f);
            Assert.True(GameObject.Find("BSODA(Clone)").transform.position.z > 8f);
            Assert.True(npc.transform.position.z > 7f);

            var tape = (TapePlayerScript)Ahead("AudioSource TapePlayerScript", 3);
            tape.sprite.sprite = new Sprite();
            EngineLoop.Frame();
            // Item 6 plays the tape: its sprite goes to closed and for about 30 s Baldi ignores
            // what he hears.
            Use(6);
            Assert.Same(tape.closedSprite, tape.sprite.sprite);
            baldi.currentPriority = 0f;
            baldi.Hear(Vector3.zero, 10f);
            Assert.Equal(0f, baldi.currentPriority);
            EngineLoop.Run(30.5f);
            Assert.NotSame(tape.closedSprite, tape.sprite.sprite);
            baldi.Hear(Vector3.zero, 10f);
            // Once the tape is over, hearing at priority 10 sets his priority to 10 again.
            Assert.Equal(10f, baldi.currentPriority);

            // Item 23, chalk, makes a single cloud.
            Use(23);
            Assert.Equal(1, Count("cloudPrefab(Clone)"));

            var beans = new GameObject("Beans");
            beans.AddComponent<NavMeshAgent>();
            // BeansScript is disabled before it can run; only its second audio device is given,
            // with a held queue.
            beans.AddComponent<BeansScript>().enabled = false;
            Set(beans.GetComponent<BeansScript>(), "audioDevice2", Held("Queue", typeof(AudioQueueScript)).GetComponent<AudioQueueScript>());
            GameObject gum = Prefab("Gum", typeof(Rigidbody), typeof(BoxCollider), typeof(GumScript));
            gum.GetComponent<Rigidbody>().useGravity = false;
            gum.GetComponent<BoxCollider>().isTrigger = true;
            gum.GetComponent<GumScript>().speed = 20f;
            gum.GetComponent<GumScript>().Splat = new AudioClip();
            // The gum is spawned 5 ahead and turned 180 degrees so it flies back at the player; at
            // speed 20 it covers that within 0.5 s.
            UnityEngine.Object.Instantiate(gum, player.transform.position + new Vector3(0, 0, 5), Quaternion.Euler(0, 180, 0));
            EngineLoop.Run(0.5f);
            Assert.True(player.gumScreen.activeSelf);
            Assert.Equal(3f, player.walkSpeed);
            // The hit shows the gum screen, sets walkSpeed to 3 and removes the gum.
            Assert.Equal(0, Count("Gum(Clone)"));
        }

        [Fact]
        public void AThrownPeelTripsAPlayerWalkingOntoIt()
        {
            School();
            GameObject peel = Prefab("Peel", typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource), typeof(BANANAPEELAAAA));
            var banana = peel.GetComponent<BANANAPEELAAAA>();
            banana.rb = peel.GetComponent<Rigidbody>();
            banana.rb.useGravity = false;
            banana.Mine = peel.GetComponent<BoxCollider>();
            banana.audioDevice = peel.GetComponent<AudioSource>();
            banana.SLIP = banana.Splat = banana.SlippingLoop = new AudioClip();
            Set(gc, "bananaPeel", peel);
            // Item 25 throws the peel, which is expected to land between z 18 and 22 within 1 s.
            Use(25);
            EngineLoop.Run(1f);
            Transform thrown = GameObject.Find("Peel(Clone)").transform;
            Assert.InRange(thrown.position.z, 18f, 22f);
            Input.Hold(KeyCode.W);
            EngineLoop.Run(2f);
            float z = player.transform.position.z;
            EngineLoop.Run(0.2f);
            Input.Release(KeyCode.W);
            // Walking at 10 for 0.2 s would cover 2 units; the 4 to 7 expected after reaching the
            // peel show the slide carrying the player faster.
            Assert.InRange(player.transform.position.z - z, 4f, 7f);
        }

        [Fact]
        public void TheHookReelsThePlayerInBootsLastAMinuteTheTeleporterJumpsAndTheHammerFlattens()
        {
            School();
            GameObject hook = Prefab("Hook", typeof(Rigidbody), typeof(BoxCollider), typeof(GrapplingHook));
            // The hook template is wired like the player, so its copies share the scene
            // references.
            var grapple = Wire(hook.GetComponent<GrapplingHook>());
            grapple.rb = hook.GetComponent<Rigidbody>();
            grapple.rb.useGravity = false;
            grapple.GrapplingSpeed = 40f;
            gc.HookManager = grapple;
            var wall = new GameObject("Wall").AddComponent<BoxCollider>();
            wall.transform.position = new Vector3(0, 4, 30);
            // A 20 by 10 wall at z 30 with its near face at z 29.5 gives the hook something to
            // catch.
            wall.size = new Vector3(20, 10, 1);
            Use(20);
            Assert.Equal(0, gc.item[0]);
            EngineLoop.Run(1f);
            // The hook holds one grapple point while reeling, and none once the player has been
            // pulled to between z 22 and 29.
            Assert.Single(player.GrappleLocation);
            EngineLoop.Run(2f);
            Assert.Empty(player.GrappleLocation);
            Assert.InRange(player.transform.position.z, 22f, 29f);
            Assert.Equal(0, Count("Hook(Clone)"));

            Use(10);
            // Item 10 stays in slot 0 at 59 s and is gone by 60.1 s.
            EngineLoop.Run(59f);
            Assert.Equal(10, gc.item[0]);
            EngineLoop.Run(1.1f);
            Assert.Equal(0, gc.item[0]);

            Held("Elevator", typeof(ElevatorScript), typeof(GameOptimizer));
            var teleporter = (DangerousTeleporter)engine.Add("DangerousTeleporter");
            teleporter.teleportTarget = teleporter.teleporter.transform;
            // Item 13 turns on noclip for under 8 s and leaves the player at x 60 or -60, matching
            // the patrol points set in School().
            Use(13);
            Assert.True(gc.noclipEnabled);
            EngineLoop.Run(8f);
            Assert.False(gc.noclipEnabled);
            Assert.Equal(60f, Math.Abs(player.transform.position.x));

            // Item 18 in slot 1 is the pass that UsePass takes away.
            gc.GetItem(1, 18);
            Assert.True(player.PlayerHasPass());
            gc.UsePass();
            Assert.False(player.PlayerHasPass());

            MoveTo(0);
            var npc = (NPC)Ahead("NavMeshAgent NPC", 3);
            // Item 24, the hammer, stays in the slot after use and flattens the NPC 3 ahead.
            Use(24);
            Assert.Equal(24, gc.item[0]);
            EngineLoop.Frame();
            Assert.True(npc.IsFlatten);
            Assert.True(gc.HasHammer());
            gc.TakeAwayHammer();
            Assert.Equal(0, gc.item[0]);
        }

        [Fact]
        public void DarkDoorsOpenAtTwoNotebooksALockShutsThemAndACoinDoorTakesAQuarter()
        {
            School();
            gc.ActivateSpoopMode();
            var door = (SwingingDoorDarkScript)Ahead("AudioSource SwingingDoorDarkScript", 3);
            door.GetComponent<BoxCollider>().isTrigger = true;
            var sale = (SwingingDoorDarkScript)engine.Add("AudioSource BoxCollider SwingingDoorDarkScript");
            sale.coinDoor = true;
            EngineLoop.Frame();
            // With fewer than two notebooks the dark door is shut, and the coin door shows its buy
            // material.
            Assert.True(door.barrier.enabled && door.obstacle.activeSelf);
            Assert.Same(sale.buy, sale.outside.sharedMaterial);
            // At two notebooks the dark door opens, while the coin door's barrier stays up.
            gc.notebooks = 2;
            EngineLoop.Frame();
            Assert.False(door.barrier.enabled || door.obstacle.activeSelf);
            Assert.True(sale.barrier.enabled);

            // Item 2 locks the dark door for 30 s.
            Use(2);
            Assert.Same(door.locked, door.outside.sharedMaterial);
            Assert.True(door.barrier.enabled);
            EngineLoop.Run(30.1f);
            Assert.False(door.barrier.enabled);
            baldi.currentPriority = 0f;
            player.transform.position = door.transform.position;
            // Walking in opens the door, which Baldi hears at priority 1, and it closes again
            // within 2.1 s.
            EngineLoop.Run(0.1f);
            Assert.Same(door.open, door.outside.sharedMaterial);
            Assert.Equal(1f, baldi.currentPriority);
            player.transform.position = Vector3.up * 4;
            EngineLoop.Run(2.1f);
            Assert.Same(door.closed, door.outside.sharedMaterial);

            UnityEngine.Object.Destroy(door.gameObject);
            sale.transform.position = new Vector3(0, 4, 3);
            EngineLoop.Frame();
            gc.notebooks = 1;
            // Item 5, the quarter, is used on the coin door with one notebook; the test expects it
            // back in slot 0 within 0.3 s.
            Use(5);
            Assert.Equal(0, gc.item[0]);
            EngineLoop.Run(0.3f);
            Assert.Equal(5, gc.item[0]);
            gc.notebooks = 2;
            // With two notebooks the quarter left in slot 0 is spent again with E and opens the
            // coin door for good.
            Key(KeyCode.E);
            Assert.False(sale.barrier.enabled || sale.coinDoor);
        }

        [Fact]
        public void AClassroomDoorOpensOnInteractionLocksForDetentionAndABeltCarriesThePlayer()
        {
            School();
            gc.ActivateSpoopMode();
            var door = (DoorScript)engine.Add("AudioSource DoorScript");
            door.player = player.transform;
            door.trigger = new GameObject("Door").AddComponent<MeshCollider>();
            door.trigger.transform.position = new Vector3(0, 4, 3);
            var detention = (DetentionTextScript)engine.Add("TextMeshProUGUI DetentionTextScript");
            detention.door = door;
            baldi.currentPriority = 0f;
            // A click opens the door and Baldi hears it at priority 1; the door shuts itself
            // within 3.1 s.
            Click();
            Assert.True(door.bDoorOpen && !door.barrier.enabled);
            Assert.Equal(1f, baldi.currentPriority);
            EngineLoop.Run(3.1f);
            Assert.False(door.bDoorOpen);
            // A locked door cannot be opened and shows the locked material, and the detention text
            // counts down from 10 s.
            door.LockDoor(10f);
            Click();
            Assert.False(door.bDoorOpen);
            Assert.Same(door.locked, door.inside.sharedMaterial);
            Assert.Equal("You have detention! \n10 seconds remain!", detention.GetComponent<TMP_Text>().text);

            // A 10 unit trigger belt over the player is expected to carry him to between z 2.5 and
            // 4 in half a second.
            var belt = (ConveyorBelt)engine.Add("BoxCollider ConveyorBelt");
            belt.GetComponent<BoxCollider>().isTrigger = true;
            belt.GetComponent<BoxCollider>().size = new Vector3(10, 10, 10);
            belt.transform.position = player.transform.position;
            player.name = "Player";
            EngineLoop.Run(0.5f);
            Assert.InRange(player.transform.position.z, 2.5f, 4f);
        }

        [Fact]
        public void HidingInALockerEndsOnJumpOrTimeAndBaldiHearsItOpenLockersAreSilencedFourTimes()
        {
            School();
            gc.ActivateSpoopMode();
            var locker = (HideableLocker)engine.Add("AudioSource HideableLocker");
            Set(locker, "player", player.transform);
            var spot = Ahead("BoxCollider", 3).GetComponent<BoxCollider>();
            Set(locker, "trigger", spot);
            // The locker's hiding point decides where the player goes: x and z from (0, 0, 6) at
            // the player's y 4.
            locker.lockerAnimTransform.position = new Vector3(0, 0, 6);
            locker.LimitedTime = true;
            locker.HidingDuration = 5f;
            baldi.currentPriority = 0f;
            Click();
            Assert.True(player.hiding);
            EngineLoop.Run(1f);
            Assert.Equal(new Vector3(0, 4, 6), player.transform.position);
            // Space ends hiding early; leaving is heard by Baldi at priority 6.5.
            Key(KeyCode.Space);
            Assert.False(player.hiding);
            Assert.Equal(6.5f, baldi.currentPriority);
            EngineLoop.Run(2f);
            MoveTo(0);
            baldi.currentPriority = 0f;
            Click();
            // With LimitedTime on, hiding ends on its own after 5 s, again heard at 6.5.
            EngineLoop.Run(5.2f);
            Assert.False(player.hiding);
            Assert.Equal(6.5f, baldi.currentPriority);

            UnityEngine.Object.Destroy(locker.gameObject);
            EngineLoop.Frame();
            MoveTo(0);
            var open = (PitStop.OpenLockerScript)engine.Add("AudioSource OpenLockerScript");
            Set(open, "player", player.transform);
            Set(open, "trigger", spot);
            // The private AudioSource is read so each open can be compared with what Baldi heard.
            AudioSource sound = (AudioSource)open.GetType().GetField("myAudio", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
            var heard = new List<bool>();
            var loud = new List<bool>();
            for (int i = 0; i < 6; i++)
            {
                // Silence() before the second of six opens mutes four of them, so only the first
                // and the sixth are heard.
                if (i == 1) open.Silence();
                baldi.currentPriority = 0f;
                Click();
                Assert.True(open.bDoorOpen);
                heard.Add(baldi.currentPriority == 1f);
                loud.Add(sound.isPlaying);
                // Waiting 3.1 s lets the locker close before the next click.
                EngineLoop.Run(3.1f);
            }
            Assert.Equal(new[] { true, false, false, false, false, true }, heard);
            // The sound plays on exactly the opens Baldi hears.
            Assert.Equal(heard, loud);
        }
    }
}
