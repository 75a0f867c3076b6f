/*
 * Runs the boot, the logon and the account, shop, leaderboard, store and content flows through
 * Game.RunHost, and checks the text each run returns. The helper arrays are reusable script
 * fragments: Logon builds the logon screen, GameJoltLogon registers bob and switches to the
 * GameJolt form, and LogIn creates and signs in a password account. Runs with the same name share
 * a data directory under Game.DataDir. The alert and content tests rely on this to carry cached
 * files from one run to the next.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The boot, the logon and the site's services, run through the Host as a player runs them, against the site
    // stand-in that each Host run starts (stubs/WebSite); accounts are made as the site's sign-up page makes them.
    public class WebTests
    {
        /// <summary>
        /// Builds the logon screen: an AccountScript on a CanvasGroup, a LogonServers object and a
        /// text named connection. Tests add these after any settings they want the screen to find.
        /// </summary>
        static readonly string[] Logon = { "add CanvasGroup AccountScript", "add LogonServers", "add TextMeshProUGUI in connection" };
        /// <summary>
        /// Registers bob with token tok1 through the GJRegister fields, then switches to the
        /// GameJolt form with bob as the username. The password field is left to each test, which
        /// sets it to tok1 or to a wrong token.
        /// </summary>
        static readonly string[] GameJoltLogon = Logon.Concat(new[] { "add TextMeshProUGUI in GameJoltButton", "add AccountScript.username.placeholder TextMeshProUGUI",
            "add AccountScript.password.placeholder TextMeshProUGUI", "wait 0.1", "set AccountScript.GJRegister1.text bob", "set AccountScript.GJRegister2.text tok1",
            "call AccountScript.Register", "wait 0.1", "call AccountScript.ToggleGameJoltLogin", "set AccountScript.username.text bob" }).ToArray();

        /// <summary>
        /// Adds an account with password pw to the site, fills in the form and logs on. The 1.5 s
        /// wait lets the log-in finish and reach the next scene, so callers can count on a
        /// signed-in account afterwards.
        /// </summary>
        static string[] LogIn(string name) => Logon.Concat(new[] { "call Site.AddAccount " + name + " pw", "set AccountScript.username.text " + name,
            "set AccountScript.password.text pw", "wait 0.1", "call AccountScript.Logon", "wait 1.5" }).ToArray();

        /// <summary>
        /// Run differs from Boot only by putting Game.NoBoot first. Boot takes each argument as
        /// either a string or a string array and flattens them in order, so fragments and single
        /// commands can be mixed; an argument of any other type fails the cast. Boot also strips
        /// carriage returns, so assertions can use plain newlines.
        /// </summary>
        static string Run(string name, params object[] commands) => Boot(name, commands.Prepend(Game.NoBoot).ToArray());

        // A run through the start's boot.
        static string Boot(string name, params object[] commands) =>
            Game.RunHost(Path.Combine(Game.DataDir, "web-" + name), commands.SelectMany(c => c as string[] ?? new[] { (string)c }).ToArray()).Replace("\r", "");

        /// <summary>
        /// Escaping the part makes the brackets in texts such as [Scene] Warning match literally;
        /// the count is of non-overlapping occurrences.
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        // A player who logged on starts the game again: the boot resumes the session through the first scene's account manager,
        // downloads the profile and goes on; the welcome pop-up's Logout ends the session.
        [Fact]
        public void ARelaunchResumesTheSavedSessionAndTheWelcomeLogsOut()
        {
            // Both runs get the same site and the same web-relaunch directory, so carol's account
            // and saved session are still there for the second launch.
            string dir = Path.Combine(Game.DataDir, "web-relaunch"), site = WebSite.Site.Start();
            WebSite.Site.AddAccount("carol", "pw");
            Game.RunHost(dir, Logon.Prepend("wait 3").Concat(new[] { "set AccountScript.username.text carol", "set AccountScript.password.text pw",
                "wait 0.1", "call AccountScript.Logon", "wait 1.5" }).ToArray(), site);
            // The opening wait lets the boot resume the session. Button.onClick.Invoke is expected
            // to reach the welcome pop-up's Logout, after which the Account key must be gone.
            string output = Game.RunHost(dir, new[] { "wait 3", "call AccountManager.getUsername", "add WarningScript", "wait 0.1", "print EventMessage.Message",
                "call Button.onClick.Invoke", "wait 0.5", "call Settings.HasKey Account" }, site).Replace("\r", "");
            // The coin line reports the site's starting 500, so the local coins are left as they
            // are.
            Assert.Contains("Session was validated by the Loading Manager.\n[Account Manager] Getting online coins...\n[Account Manager] Profile texture was received.\n"
                + "[Account Manager] The coin is set to 500, which usually no coins have been set. It will not set the coins on the device.\n[Scene] Warning", output);
            Assert.Contains("AccountManager.getUsername = carol\nEventMessage.Message = <color=#60FF00>Welcome, carol!", output);
            Assert.Contains("User carol has logged out.\nSettings.HasKey = False", output);
        }

        [Fact]
        public void ABootWithAnExpiredSessionLogsOutButAnOfflineOrBusyBootKeepsTheSession()
        {
            // Saved state for a returning player: the first-use key, an account name and a session
            // that the site rejects.
            string[] saved = { "call Settings.SetString GameFirstUse3 _", "call Settings.SetString Account alice",
                "call Settings.SetString AccountSession gone" };
            // With the site online the session is rejected, so the boot deletes it and still
            // reaches Warning.
            string expired = Boot("boot-expired", saved, "wait 5", "call Settings.HasKey AccountSession");
            Assert.Contains("[Error] This session is not valid or has expired.", expired);
            Assert.Contains("[Scene] Warning\nSettings.HasKey = False", expired);

            // With the site stopped, the update check fails. OK_Button dismisses that error and
            // the boot goes on, keeping the session because it could not be checked.
            string offline = Boot("boot-offline", saved, "call Site.Stop", "wait 0.5", "call LoadingAccessories.OK_Button", "wait 5", "call Settings.HasKey AccountSession");
            Assert.Contains("Connection to update URL failed: Connection refused", offline);
            Assert.Contains("[Scene] Warning\nSettings.HasKey = True", offline);

            // With the site reporting busy, the boot must try exactly three times within the 15 s
            // and then go on with the session kept.
            string busy = Boot("boot-busy", saved, "set Site.SessionsBusy true", "wait 15", "call Settings.HasKey AccountSession");
            Assert.Equal(3, Count(busy, "[Error] Servers are too busy!"));
            Assert.Contains("[Scene] Warning\nSettings.HasKey = True", busy);
        }

        [Fact]
        public void TheUpdateCheckOffersANewerVersionNotesABetaAndTheFirstRunNoticeLeadsToTheLogon()
        {
            // A latest version of 1.1 makes the title report a minor update. GoToUpdate opens the
            // download page, and the boot still goes on to Warning.
            string newer = Boot("update", "set Site.LatestVersion 1.1", "call Settings.SetString GameFirstUse3 _", "wait 0.5",
                "print LoadingAccessories.updateTitle.text", "call LoadingAccessories.GoToUpdate", "wait 2");
            Assert.Contains("updateTitle.text = A minor update is available!", newer);
            Assert.Contains("OpenURL: https://downloads.example/site/tud-download?rtm=update", newer);
            Assert.Contains("[Scene] Warning", newer);

            // With 0.9 as the latest version the boot shows the beta dialog instead. Without the
            // first-use key the notice follows; accepting it hides the notice, clears the saved
            // account and leads to Logon.
            string beta = Boot("beta", "set Site.LatestVersion 0.9", "call Settings.SetString Account alice", "wait 0.5",
                "print LoadingAccessories.dialogTitle.text", "call LoadingAccessories.OK_Button", "wait 0.5", "call LoadingAccessories.NoticeYes_Button",
                "wait 0.1", "call LoadingAccessories.noticeDialog.GetBool Shown", "wait 2", "call Settings.HasKey Account");
            Assert.Contains("dialogTitle.text = Beta Testing V1.0", beta);
            Assert.Contains("noticeDialog.GetBool = False", beta);
            Assert.Contains("[Scene] Logon\nSettings.HasKey = False", beta);
        }

        [Fact]
        public void TheLogonScreenShowsTheFormOnlyWhileTheSiteIsUpAndReachable()
        {
            // One run checks three states in turn: the site up shows the form, the site
            // unavailable hides it and shows failure, and a stopped site shows failure again. The
            // last assertion rules out a stack trace from LogonServers.
            string output = Run("status", Logon, "wait 0.1", "print LogonServers.logonScreen.activeSelf",
                "set Site.Available false", "call LogonServers.StartConnection", "wait 0.1", "print LogonServers.logonScreen.activeSelf", "print LogonServers.failure.activeSelf",
                "set Site.Available true", "call Site.Stop", "call LogonServers.StartConnection", "wait 0.1", "print LogonServers.failure.activeSelf");
            Assert.Contains("All services are online.\nLogonServers.logonScreen.activeSelf = True", output);
            Assert.Contains("logonScreen.activeSelf = False\nLogonServers.failure.activeSelf = True\nLogonServers.failure.activeSelf = True", output);
            Assert.DoesNotContain("at LogonServers", output);
        }

        [Fact]
        public void APasswordLogInSavesTheSessionAndAWrongPasswordSaysSo()
        {
            // The wrong password is tried first on the same form. The right one then logs in,
            // saves the name under Account and loads Warning.
            string output = Run("login", Logon, "call Site.AddAccount alice pw", "set AccountScript.username.text alice", "set AccountScript.password.text nope",
                "wait 0.1", "call AccountScript.Logon", "wait 0.2", "print AccountScript.failureText.text", "set AccountScript.password.text pw",
                "call AccountScript.Logon", "wait 1.5", "call Settings.GetString Account", "call AccountManager.getUsername");
            Assert.Contains("failureText.text = Incorrect username or password. (Status Code: 401)", output);
            Assert.Contains("[Scene] Warning\nSettings.GetString = alice\nAccountManager.getUsername = alice", output);
        }

        [Fact]
        public void RegisteringWithGameJoltThenLoggingInWithItsTokenLinksAGameJoltManager()
        {
            // GameJoltLogon already registered bob, so registering again must fail with 409. A
            // wrong token gives 401 and hides the retry button, and tok1 then logs in and links
            // GameJoltManager to bob.
            string output = Run("gamejolt", GameJoltLogon, "call AccountScript.Register", "wait 0.1", "print AccountScript.failureText.text",
                "set AccountScript.password.text wrong", "call AccountScript.Logon", "wait 0.1", "print AccountScript.failureText.text",
                "print AccountScript.RetryButton.gameObject.activeSelf", "set AccountScript.password.text tok1", "call AccountScript.Logon", "wait 1.5",
                "print GameJoltManager.Instance.Username");
            Assert.Contains("failureText.text = That username is taken. (Status Code: 409)", output);
            Assert.Contains("failureText.text = Incorrect GameJolt username or game token. (Status Code: 401)\nAccountScript.RetryButton.gameObject.activeSelf = False", output);
            Assert.Contains("[Scene] Warning", output);
            Assert.Contains("GameJoltManager.Instance.Username = bob", output);
        }

        [Fact]
        public void TheLogonScreenResumesASavedSessionAndDropsAnExpiredOne()
        {
            // LogIn reaches Warning once. Adding the logon objects again must resume the saved
            // session and reach Warning a second time without a new log-in.
            string resumed = Run("resume", LogIn("alice"), Logon, "wait 1", "call Settings.GetString Account");
            Assert.Equal(2, Count(resumed, "[Scene] Warning"));
            Assert.Contains("Settings.GetString = alice", resumed);

            // A rejected session leaves the form showing, says why, and deletes the saved
            // AccountSession key.
            string expired = Run("expired", "call Settings.SetString Account alice", "call Settings.SetString AccountSession gone", Logon, "wait 0.5",
                "print AccountScript.failureText.text", "print LogonServers.logonScreen.activeSelf", "call Settings.HasKey AccountSession");
            Assert.Contains("failureText.text = Could not connect to your account. Your session may have expired.", expired);
            Assert.Contains("logonScreen.activeSelf = True\nSettings.HasKey = False", expired);
        }

        [Fact]
        public void ResumingASessionOfflineSaysThereIsNoConnection()
        {
            // Uses the engine directly rather than a script, so logonFromLaunchProcess can run as
            // a coroutine with a saved name and session.
            Host.Engine engine = Game.Start();
            var accounts = (AccountScript)engine.Add("CanvasGroup AccountScript");
            var logon = (LogonServers)engine.Add("LogonServers");
            engine.Add("TextMeshProUGUI in connection");
            EngineLoop.Run(0.1f);
            string site = Environment.GetEnvironmentVariable("GAME_SITE_URL");
            // The old value is kept first; with GAME_SITE_URL cleared, the resume is expected to
            // behave as offline.
            Environment.SetEnvironmentVariable("GAME_SITE_URL", null);
            try
            {
                accounts.StartCoroutine(accounts.logonFromLaunchProcess("alice", "saved"));
                EngineLoop.Run(0.1f);
                Assert.Equal("No internet connection. Please connect to internet to login.", accounts.failureText.text);
                Assert.True(logon.logonScreen.activeSelf);
            }
            finally
            {
                // The finally block runs even when an assertion fails, so neither the variable nor
                // the two objects outlive this test.
                Environment.SetEnvironmentVariable("GAME_SITE_URL", site);
                UnityEngine.Object.Destroy(accounts.gameObject);
                UnityEngine.Object.Destroy(logon.gameObject);
            }
        }

        [Fact]
        public void TheProfileShowsTheSitesPictureAndLoggingOutDeletesTheSession()
        {
            // The site's picture arrives 64 wide. After logout the name reads Logged Out, and
            // CheckLoggedIn must end the output with Logon.
            string output = Run("profile", LogIn("alice"), "add AccountUI", "wait 0.2", "print AccountUI.accountUsername.text",
                "print AccountUI.profilePicture.texture.width", "call AccountUI.LogoutAccount", "wait 0.2", "print AccountUI.accountUsername.text",
                "call AccountUI.CheckLoggedIn", "wait 0.1");
            Assert.Contains("accountUsername.text = alice\nAccountUI.profilePicture.texture.width = 64", output);
            Assert.Contains("Session has been deleted. User alice has logged out.\nAccountUI.accountUsername.text = Logged Out", output);
            Assert.EndsWith("[Scene] Logon\n", output);
        }

        [Fact]
        public void AGameJoltSessionOpensAndIsPingedAgain()
        {
            // 2.5 s covers the log-on and opening the session. A countdown between 27 and 30 shows
            // a ping happened just before the print.
            string output = Run("gj-session", GameJoltLogon, "set AccountScript.password.text tok1", "call AccountScript.Logon", "wait 2.5",
                "print GameJoltManager.Instance.Session", "print GameJoltManager.Instance.NextSessionPing");
            Assert.Contains("GameJoltManager.Instance.Session = True", output);
            // The invariant culture makes the dot parse as the decimal separator on any machine.
            float next = float.Parse(Regex.Match(output, @"NextSessionPing = ([\d.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(next, 27f, 30f);
        }

        [Fact]
        public void TrophiesGoToGameJoltAndTheSitesListIsTheEarnedList()
        {
            const string list = "set AchievementManager.achievements [{\"name\":\"An Apple!\",\"TrophyId\":\"101\",\"RareType\":\"Common\"},{\"name\":\"Drop it\",\"TrophyId\":\"102\",\"RareType\":\"Common\"}]";
            // Trophy 102 is earned through GameJolt and Achieve_AnApple only locally, yet the
            // first results read False then True, so HasEarned follows the remote list. After Earn
            // 0 and RemoveEarned 0, a fresh manager still reports index 0 as earned.
            string output = Run("trophies", GameJoltLogon, "set AccountScript.password.text tok1", "call AccountScript.Logon", "wait 1.5",
                "call GameJoltManager.Achieve 102", "call Settings.SetBool Achieve_AnApple true", "add AchievementManager", list, "wait 0.2",
                "call AchievementManager.HasEarned 0", "call AchievementManager.HasEarned 1", "call AchievementManager.Earn 0", "wait 0.1",
                "call AchievementManager.RemoveEarned 0", "call Object.Destroy AchievementManager", "wait 0.1", "add AchievementManager", list, "wait 0.2",
                "call AchievementManager.HasEarned 0");
            Assert.Contains("HasEarned = False\nAchievementManager.HasEarned = True", output);
            Assert.EndsWith("AchievementManager.HasEarned = True\n", output);
        }

        [Fact]
        public void CoinsGoToTheAccountAndComeBackUnlessTheSiteHasTheStartingFiveHundred()
        {
            // The site still holds the starting 500, so the profile fetch keeps the local 42. Save
            // 700 sends 700 to the account; after local coins are set to 1, the next fetch brings
            // 700 back.
            string output = Run("coins", LogIn("alice"), "call Settings.SetInt coins 42", "call AccountManager.GetLatestProfile", "wait 0.2",
                "call CoinSaveSystem.Load", "call CoinSaveSystem.Save 700", "wait 0.2", "call Settings.SetInt coins 1", "call AccountManager.GetLatestProfile",
                "wait 0.2", "call CoinSaveSystem.Load");
            Assert.Contains("The coin is set to 500", output);
            Assert.Contains("CoinSaveSystem.Load = 42", output);
            Assert.Contains("Setting local device coins to 700\nCoinSaveSystem.Load = 700", output);
        }

        // The shop scene: its two screens, the item templates (icon, name, price), the sprites and texts per item id.
        static readonly string[] ShopScene = new[] { "add Shop", "add Image in Shop", "add Image in Shop", "add Shop.JohnnyTemplate Button", "add Shop.Template Button" }
            .Concat(new[] { "JohnnyTemplate", "Template" }.SelectMany(t => new[] { "Image", "Image", "TextMeshProUGUI", "TextMeshProUGUI" }.Select(c => "add " + c + " in " + t)))
            .Concat(new[] { "add TextMeshProUGUI in PurchaseButton", "set JohnnyStore.Purchased [null]", "set JohnnyStore.AboutToPurchase [null]", "set JohnnyStore.Thanks [null]",
                "set Shop.ItemSprites [" + string.Join(",", Enumerable.Repeat("null", 26)) + "]", "set Shop.ItemDescriptions [" + string.Join(",", Enumerable.Repeat("\"\"", 26)) + "]" }).ToArray();

        [Fact]
        public void TheShopSyncsTheBalanceShowsJohnnysOffersAtOnceAndLeavesForTheMainMenu()
        {
            // The balance is synced on entry. Saving 900 mid-visit must show in Shop.Coins within
            // the 6 s wait, and Exit must end on MainMenu.
            string output = Run("shop", LogIn("alice"), "call Settings.SetInt coins 800", ShopScene, "wait 1", "print Shop.statusText.text",
                "print Shop.JohnnyStoreItems.1.Sale", "call CoinSaveSystem.Save 900", "wait 6", "print Shop.Coins", "call Shop.Exit", "wait 1");
            Assert.Contains("[Shop] Syncing to online", output);
            Assert.Contains("statusText.text = You're going in\nShop.JohnnyStoreItems.1.Sale = 25", output);
            Assert.Contains("Shop.Coins = 900", output);
            Assert.EndsWith("[Scene] MainMenu\n", output);
        }

        [Fact]
        public void BuyingInTheShopChargesTheAccountAndCollectsTheItemOrRefusesWhenShort()
        {
            // Worked numbers: 800 coins buy BSODA at 400, collecting item 4 into slot 0 and
            // leaving 400. The 1000-coin Apple then needs 1000 - 400 = 600 more, so the button is
            // disabled. Setting local coins to 1 and fetching the profile gives 400 back, which
            // shows the charge reached the account.
            string output = Run("buy", LogIn("alice"), "call Settings.SetInt coins 800", ShopScene, "wait 1",
                "call Shop.ItemDetails {\"name\":\"BSODA\",\"cost\":400,\"itemId\":4} true", "call Shop.PurchaseButton.onClick.Invoke", "wait 0.2",
                "call Settings.GetInt ItemCollected0", "call Settings.GetInt coins", "call Shop.Back", "call Shop.ItemDetails {\"name\":\"Apple\",\"cost\":1000,\"itemId\":11}",
                "print Shop.CoinsDescription.text", "print Shop.PurchaseButton.interactable", "call Settings.SetInt coins 1",
                "call AccountManager.GetLatestProfile", "wait 0.2", "call CoinSaveSystem.Load");
            Assert.Contains("Settings.GetInt = 4\nSettings.GetInt = 400", output);
            Assert.Contains("CoinsDescription.text = Not enough to buy 1,000 coins. You need 600 more coins to purchase his item.\nShop.PurchaseButton.interactable = False", output);
            Assert.EndsWith("CoinSaveSystem.Load = 400\n", output);
        }

        [Fact]
        public void MattsStoreChargesTheGamesCoinsOnPhonesAndHasNoneWithoutTheOtherGame()
        {
            string[] store = { "call Settings.SetInt coins 700", "add MattsStore", "set MattsStore.IsOpen true", "wait 0.1", "call MattsStore.Get" };
            // On Android, Buy 200 takes 700 down to 500 in both the store and CoinSaveSystem; the
            // desktop run of the same script reads 0.
            string phone = Run("matt", "platform Android", store, "call MattsStore.Buy 200", "call MattsStore.Get", "call CoinSaveSystem.Load");
            Assert.Contains("MattsStore.Get = 700\nMattsStore.Get = 500\nCoinSaveSystem.Load = 500", phone);
            Assert.Contains("MattsStore.Get = 0", Run("matt-desktop", store));
        }

        [Fact]
        public void TheLeaderboardRanksEachPlayersBestScoreAndShowsOwnRank()
        {
            // alice scores 50 and bob scores 80 and then 60. Only each player's best counts, so
            // bob ranks first with 80 and alice's 50 fills the second row. Dropdown value 2
            // selects Camping; the read before that finds no scores.
            string output = Run("leaderboard", LogIn("alice"), "call AccountManager.SubmitCampingScore 50 30.5", "wait 0.2", "call AccountManager.LogoutSession",
                "wait 0.2", LogIn("bob"), "call AccountManager.SubmitCampingScore 80 12", "wait 0.2", "call AccountManager.SubmitCampingScore 60 12", "wait 0.2",
                "add Leaderboards", "set Leaderboards.Dropdown.options [{\"text\":\"Endless\"},{\"text\":\"Classic\"},{\"text\":\"Camping\"},{\"text\":\"Maze\"},{\"text\":\"Barn\"}]",
                "set Leaderboards.ColorRank {}", "add TextMeshProUGUI in GB", "add TextMeshProUGUI in GB", "add TextMeshProUGUI in GB", "add TextMeshProUGUI in GB",
                "add TextMeshProUGUI in GB", "wait 0.2", "print Leaderboards.MyScore.text", "set Leaderboards.Dropdown.value 2", "call Leaderboards.Refresh", "wait 0.2",
                "print Leaderboards.Username.text", "print Leaderboards.MyScore.text", "print Leaderboards.Scores",
                "print Leaderboards.Scores.0.transform.Children.1.gameObject.Components.1.text", "print Leaderboards.Scores.1.transform.Children.2.gameObject.Components.1.text");
            Assert.Contains("No scores available!\nLeaderboards.MyScore.text = No Score Yet!", output);
            Assert.Contains("Username.text = bob <color=#FFFFFF>#1\nLeaderboards.MyScore.text = 80 points\nLeaderboards.Scores = [GB(Clone) (GameObject), GB(Clone) (GameObject)]", output);
            Assert.Contains("Components.1.text = bob\n", output);
            Assert.Contains("Components.1.text = 50 points\n", output);
        }

        [Fact]
        public void ScoresAreSentOnlyWhenAllowedAndTextWithADotStillUploads()
        {
            // The farm score is sent while AllowLeaderboardStats is false and must be ignored,
            // though its payload still appears in the output. The endless score, whose level name
            // contains a dot, is then the only successful upload.
            string output = Run("submit", LogIn("alice"), "call Settings.SetBool AllowLeaderboardStats false", "call AccountManager.SubmitFarmScore 95.5 3",
                "wait 0.2", "call Settings.SetBool AllowLeaderboardStats true", "call AccountManager.SubmitEndless School.2 7 300.5 true false", "wait 0.2");
            Assert.Contains("Leaderboard stats are ignored.", output);
            Assert.Contains("DATA={\"time\":95.5,\"maze\":3}", output);
            Assert.Equal(1, Count(output, "Successfully submitted!"));
            Assert.DoesNotContain("couldn't be uploaded", output);
        }

        [Fact]
        public void TheSitesAlertShowsAsABannerAndTheElevatorArtIsCachedForWhenItIsGone()
        {
            // The message is hidden before the run; the site's alert must show it with the text,
            // and the painting arrives 256 wide.
            string shown = Run("alert", "set Site.Alert School closes early today", "add Alert", "call Alert.message.SetActive false", "add ArtPainting", "wait 0.2", "print Alert.message.activeSelf",
                "print Alert.text.text", "print ArtPainting.painting.texture.width");
            Assert.Contains("message.activeSelf = True\nAlert.text.text = School closes early today\nArtPainting.painting.texture.width = 256", shown);

            // The same run name means the same directory: with no art on the site, the painting
            // keeps the 256-wide image cached by the first run. With no alert set, the message
            // stays hidden.
            string gone = Run("alert", "set Site.Art false", "add Alert", "call Alert.message.SetActive false", "add ArtPainting", "wait 0.2", "print Alert.message.activeSelf", "print ArtPainting.painting.texture.width");
            Assert.Contains("Receiving paint error: (Error Code 404) No art is on show.", gone);
            Assert.Contains("message.activeSelf = False\nArtPainting.painting.texture.width = 256", gone);
        }

        [Fact]
        public void TheSchoolhouseContentIsDownloadedOnceAndAgainWhenItsChecksumChangesOrAnEarlierDownloadFailed()
        {
            string dir = Path.Combine(Game.DataDir, "web-content");
            string[] load = { "add SceneLoader", "set SceneLoader.isLoadingStarterScenes true", "wait 0.1", "call SceneLoader.LoadSceneAsync School_2", "wait 2",
                "print SceneLoader.LoadedBundle.name" };
            // With no content served the scene still loads, but there is no bundle to print and no
            // crc file is written. The next run must therefore download.
            Assert.Contains("[Scene] School_2\n[ArgumentException] No live SceneLoader", Run("content", "set Site.ContentServed false", load));
            Assert.False(File.Exists(Path.Combine(dir, "DefaultCompany", "Game", "crc")));
            string first = Run("content", load);
            string crc = File.ReadAllText(Path.Combine(dir, "DefaultCompany", "Game", "crc"));
            Assert.Contains("[Scene] School_2\nSceneLoader.LoadedBundle.name = v30_cache", first);
            // A repeat with the same content leaves the crc unchanged; version 2 changes it and
            // rewrites the cached bundle.
            Run("content", load);
            Assert.Equal(crc, File.ReadAllText(Path.Combine(dir, "DefaultCompany", "Game", "crc")));
            Run("content", "set Site.ContentVersion 2", load);
            Assert.NotEqual(crc, File.ReadAllText(Path.Combine(dir, "DefaultCompany", "Game", "crc")));
            Assert.Equal("schoolhouse bundle, version 2", File.ReadAllText(Path.Combine(dir, "DefaultCompany", "Game", "v30_cache")));
        }

        [Fact]
        public void ASceneLoaderThatWaitsForConfirmationLoadsOnlyWhenReady()
        {
            // dontLoadWhenNotReady holds the finished load at Ready! with the button showing; only
            // ReadyToLoad switches to MainMenu.
            string output = Run("ready", "add SceneLoader", "set SceneLoader.dontLoadWhenNotReady true", "wait 0.1", "call SceneLoader.LoadSceneAsync MainMenu",
                "print SceneLoader.textProgress.text", "wait 1", "print SceneLoader.textProgress.text", "print SceneLoader.loadButton.activeSelf", "call SceneLoader.ReadyToLoad", "wait 0.1");
            Assert.Contains("textProgress.text = 0%\nSceneLoader.textProgress.text = Ready!\nSceneLoader.loadButton.activeSelf = True\n[Scene] MainMenu", output);
        }

        [Fact]
        public void TheMultiplayerButtonOpensOnlyForAVersionTheSiteAccepts()
        {
            // Six hover texts are given so that index 5 exists for the multiplayer message.
            string[] starter = { "add StarterScript in Canvas", "set StarterScript.hoverText.texts [\"\",\"\",\"\",\"\",\"\",\"\"]", "set StarterScript.hoverText.enabled false",
                "add StarterScript.ModeSelectScreen CanvasGroup", "wait 1", "print StarterScript.multiplayerButton.interactable", "print StarterScript.hoverText.texts.5" };
            Assert.Contains("interactable = True\nStarterScript.hoverText.texts.5 = Multiplayer is open on linux.", Run("mp", starter));
            // With 1.1 as the latest version, the button is disabled and the text asks for the
            // update.
            Assert.Contains("interactable = False\nStarterScript.hoverText.texts.5 = Update to V1.1 to play multiplayer.", Run("mp-old", "set Site.LatestVersion 1.1", starter));
        }

        [Fact]
        public void TheRoundPrizeScreenGivesItemsAndCoinsThatReachTheAccount()
        {
            string output = Run("prize", LogIn("alice"), "call Settings.SetInt coins 100", "call Settings.SetInt HAS_PWins 3", "add Image", "add WinOrLoseScreen",
                "set WinOrLoseScreen.lowPrizeIndex [1]", "set WinOrLoseScreen.mediumPrizeIndex [2]", "set WinOrLoseScreen.highPrizeIndex [3]",
                "set WinOrLoseScreen.items [null,null,null]", "set WinOrLoseScreen.itemPrizes Image,Image,Image", "set WinOrLoseScreen.starImages Image,Image",
                "set WinOrLoseScreen.win true", "wait 0.2", "print WinOrLoseScreen.coinsText.text", "call Settings.GetInt ItemCollected2",
                "call Settings.SetInt coins 1", "call AccountManager.GetLatestProfile", "wait 0.2", "call CoinSaveSystem.Load", "call WinOrLoseScreen.MainMenu", "wait 0.1");
            // The prize is read from the text and must fall between 113 and 179, the sums of the
            // range ends written in the assertion.
            int coins = int.Parse(Regex.Match(output, @"coinsText.text = \+(\d+) coins.").Groups[1].Value);
            Assert.InRange(coins, 3 + 10 + 100, 9 + 20 + 150);
            Assert.Contains("Settings.GetInt = 3", output);
            // Local coins are set to 1 before the profile fetch, so reading 100 plus the prize
            // shows the prize reached the account.
            Assert.Contains("CoinSaveSystem.Load = " + (100 + coins), output);
            Assert.EndsWith("[Scene] Starter\n", output);
        }

        [Fact]
        public void LosingFocusSendsAnIdlePingAndRegainingItPingsAgainAtOnce()
        {
            // After 31 s without focus the status is idle. Regaining focus must ping at once, so
            // the countdown restarts just under 30 and matches 29 followed by a fraction.
            string output = Run("gj-focus", GameJoltLogon, "set AccountScript.password.text tok1", "call AccountScript.Logon", "wait 2.5",
                "set Application.isFocused false", "wait 31", "print GameJoltManager.Instance.CurrentGameJoltStatus", "set Application.isFocused true",
                "wait 0.1", "print GameJoltManager.Instance.CurrentGameJoltStatus", "print GameJoltManager.Instance.NextSessionPing");
            Assert.Contains("CurrentGameJoltStatus = idle\n", output);
            Assert.Matches(@"CurrentGameJoltStatus = active\nGameJoltManager.Instance.NextSessionPing = 29\.", output);
        }

        [Fact]
        public void ShiftRAtBootResetsTheDataAndTheSettingsReadEarlier()
        {
            // Holding LeftShift and R for the boot's first half second must wipe the coins key set
            // just before, so CoinSaveSystem falls back to 500.
            string output = Boot("reset", "call Settings.SetInt coins 42", "hold LeftShift", "hold R", "wait 0.5", "release LeftShift",
                "release R", "wait 4", "call Settings.HasKey coins", "call CoinSaveSystem.Load");
            Assert.Contains("Settings.HasKey = False\nCoinSaveSystem.Load = 500", output);
        }
    }
}
