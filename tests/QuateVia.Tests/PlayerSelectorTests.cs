/*
 * Exercises the player selection screen against local storage. Players are saved and put into the
 * current user's group, and then the selector is opened. The tests check its card order, search,
 * PIN check, deletion, cheat player, exit export and expiry. Choosing a player loads it on a
 * worker thread, so those tests wait in real time with RunUntil until the Menu scene is loaded.
 * The constructor and Dispose both put the expiry days back to 0, and Dispose also re-enables
 * GInput before the base cleanup.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using QuateVia.files;
using QuateVia.game;
using QuateVia.player;
using QuateVia.playerregistration;
using QuateVia.playerselector;
using QuateVia.ui.menus;
using QuateVia.user;
using QuateVia.ZalnenorTools.serialization;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace QuateVia.Tests
{
    public class PlayerSelectorTests : GameTest
    {
        public PlayerSelectorTests()
        {
            GameSettings.expirationDays = 0;
        }

        public override void Dispose()
        {
            GameSettings.expirationDays = 0;
            GInput.inputEnabled = true;
            base.Dispose();
        }

        static Player SavePlayer(long id, string name, string passCode = null)
        {
            // The player goes to local storage only; it joins no group unless it is passed to
            // SaveGroup.
            var player = new Player(id) { playerName = name, passCode = passCode };
            player.SaveLocalData();
            return player;
        }

        /// <summary>Players saved in the local user's group, in order.</summary>
        static void SaveGroup(params Player[] players)
        {
            // Players are added to the current user's current group in argument order, and the
            // group is written once after all of them are added.
            PlayerGroup group = UserHandler.Instance.CurrentUser.CurrentGroup;
            foreach (Player player in players) group.AddPlayer(player);
            group.SaveToFile();
        }

        PlayerSelector Open()
        {
            PlayerSelector.StartPlayerSelector();
            // Half a second of frames lets the selector build its cards before it is looked up.
            Host.Run(0.5f);
            return Object.FindObjectOfType<PlayerSelector>();
        }

        static string[] Cards(PlayerSelector selector)
        {
            // Returns the card names in displayed order, so assertions on the result check
            // ordering as well as content.
            return selector.visibleSelectablePlayers.Select(c => c.PlayerData.playerName).ToArray();
        }

        static SelectablePlayer Card(PlayerSelector selector, string name)
        {
            return selector.visibleSelectablePlayers.Single(c => c.PlayerData.playerName == name);
        }

        /// <summary>Runs frames, in real time too, as the selection's load runs on a worker thread.</summary>
        static void RunUntil(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls for at most 10,000 ms of wall-clock time, sleeping 1 ms between frames so the
            // worker thread can progress. The closing assert fails the test if the condition never
            // turned true.
            while (!condition() && watch.ElapsedMilliseconds < 10000)
            {
                Host.Frame();
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ListsTheGroupLatestFirstWithoutArchivedAndAdoptsGrouplessPlayers()
        {
            StartGame(GameID.EkapeliRibbit);
            SaveGroup(SavePlayer(1, "Anna"), SavePlayer(2, "Bert"), SavePlayer(3, "Cecilia"));
            SavePlayer(4, "Dora");
            // Player 2 is archived for user 0 and player 3 is marked latest. The expected list
            // therefore drops Bert, puts Cecilia first, keeps Anna next, and appends Dora, who had
            // no group and is then found in one.
            ZalnenorSerializer.SerializeToBinaryFileAuto(new List<long> { 2 }, DataStorage.Instance.GetUserGameFile(0, "ArchivedPlayers"));
            PlayerSelector.SaveLatestPlayersFile(new List<long> { 3 });

            PlayerSelector selector = Open();
            Assert.Equal(new[] { "Cecilia", "Anna", "Dora" }, Cards(selector));
            Assert.Contains(4L, PlayerGroup.GetAllPlayerIDsInGroups());
            Assert.Equal(LoadingStatus.Loaded, PlayerSelector.loadingStatus);
            // Thumbnails are 256 pixels wide. With three cards the search field stays hidden,
            // whereas the six-card test below shows it.
            Assert.Equal(256, Card(selector, "Anna").PlayerData.Thumbnail.width);
            Assert.False(selector.transform.Find("searchField").gameObject.activeSelf);
            Assert.True(selector.GiveLicenseCodeButton.activeSelf);
        }

        [Fact]
        public void SearchFiltersTheCardsByNameAndAnEmptySearchShowsAll()
        {
            StartGame(GameID.EkapeliRibbit);
            string[] names = { "Anna", "Bert", "Hannu", "Dora", "Eemeli", "Fanny" };
            SaveGroup(names.Select((n, i) => SavePlayer(i + 1, n)).ToArray());

            PlayerSelector selector = Open();
            Assert.True(selector.transform.Find("searchField").gameObject.activeSelf);
            // The search ignores case: "an" matches Anna, Hannu and Fanny but not Bert, Dora or
            // Eemeli. The return value is the number of matching cards.
            Assert.Equal(3, selector.UpdateSearchTerm("an", true));
            Assert.Equal(new[] { "Anna", "Hannu", "Fanny" }, Cards(selector));
            // A filtered-out card's object is hidden but still found under the holder, unlike a
            // deleted player's card below.
            Assert.False(selector.transform.Find("playersCanvas/ScrollPanel/playersHolder/Bert").gameObject.activeSelf);
            Assert.Equal(6, selector.UpdateSearchTerm("", true));
        }

        [Fact]
        public void SelectingAsksThePINRefusesAWrongOneThenLoadsRemembersAndLeaves()
        {
            StartGame(GameID.EkapeliRibbit);
            SaveGroup(SavePlayer(1, "Anna", "1234"), SavePlayer(2, "Bert"));
            PlayerSelector selector = Open();

            void TypePIN(string pin)
            {
                // Each attempt clicks Anna's card to open the PIN menu, then types the digits one
                // at a time.
                Card(selector, "Anna").OnClick();
                PINBaseMenu menu = Object.FindObjectOfType<PINBaseMenu>();
                Assert.Equal("Type your PIN", menu.titleText.text);
                foreach (char c in pin) menu.AddToCode(c.ToString());
            }
            TypePIN("9999");
            MessageDialog error = Object.FindObjectOfType<MessageDialog>();
            Assert.Equal("Wrong PIN", error.titleText.text);
            // A wrong PIN leaves no player selected.
            Assert.Null(PlayerHandler.CurrentPlayer);
            error.Answer(true);

            TypePIN("1234");
            // The right PIN starts the load on the worker thread. Once Menu is loaded, Anna is
            // current and saved as the only latest player.
            RunUntil(() => loadedScenes.Last() == "Menu");
            Assert.Equal("Anna", PlayerHandler.CurrentPlayer.playerName);
            Assert.Equal(new List<long> { 1 }, PlayerSelector.LoadLatestPlayersFile());
        }

        [Fact]
        public void APlayerPickedUnderALadderProfileOpensTheIslands()
        {
            StartGame(GameID.SARA);
            SaveGroup(SavePlayer(1, "Anna"));
            // Under the SARA profile, a click on a card without a PIN is enough to reach the Menu
            // scene.
            Card(Open(), "Anna").OnClick();
            RunUntil(() => loadedScenes.Last() == "Menu");
        }

        [Fact]
        public void ADeletedPlayersCardGoesAway()
        {
            StartGame(GameID.EkapeliRibbit);
            SaveGroup(SavePlayer(1, "Anna"), SavePlayer(2, "Bert"), SavePlayer(3, "Cecilia"));
            PlayerSelector selector = Open();

            PlayerHandler.DeletePlayer(UserHandler.Instance.CurrentUser.GetPlayer(2));
            // One frame after the deletion, the card and its object are both gone, and only
            // players 1 and 3 remain stored locally.
            Host.Frame();
            Assert.Equal(new[] { "Anna", "Cecilia" }, Cards(selector));
            Assert.Null(selector.transform.Find("playersCanvas/ScrollPanel/playersHolder/Bert"));
            Assert.Equal(new long[] { 1, 3 }, PlayerHandler.GetAllLocalPlayerIDs().OrderBy(id => id));
        }

        [Fact]
        public void TheCheatPlayerIsCreatedAndSelectableAndTheTestPlayerPlays()
        {
            StartGame(GameID.EkapeliRibbit);
            SaveGroup(SavePlayer(1, "Anna"));
            PlayerSelector selector = Open();

            selector.CreateCheatPlayer();
            // The cheat player has ID -2, a name built from it, and is saved as excluded from
            // analysis.
            SelectablePlayer cheat = Card(selector, "N -2");
            Assert.True(PlayerHandler.LoadPlayer(-2).excludedFromAnalysis);
            // The first click selects nothing. Only after the selector's auto-scroll has stopped
            // does a second click load the player.
            cheat.OnClick();
            Assert.Null(PlayerHandler.CurrentPlayer);
            RunUntil(() => selector.autoScroll.Stopped);
            cheat.OnClick();
            RunUntil(() => loadedScenes.Last() == "Menu");
            Assert.Equal(-2, PlayerHandler.CurrentPlayer.playerID);

            selector = Open();
            // When reopened, the selector lists the cheat player first as the latest one played.
            Assert.Equal(new[] { "N -2", "Anna" }, Cards(selector));
            // The module cheat asks for confirmation. Answering yes makes the test player current
            // and loads Menu within one frame.
            selector.ProcessModuleCheat();
            Object.FindObjectOfType<MessageDialog>().Answer(true);
            Host.Frame();
            Assert.Equal(PlayerHandler.TestPlayerID, PlayerHandler.CurrentPlayer.playerID);
            Assert.Equal("Menu", loadedScenes.Last());
        }

        [Fact]
        public void ExitLeavesTheGameAfterExportingProfilesWhereResearchAsksIt()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerSelector selector = Open();
            selector.OpenMenu();
            // Under EkapeliRibbit, exiting ends the game at once and writes no exports folder.
            Assert.True(selector.ExitModule());
            Assert.True(Game.Exited);
            Assert.False(Directory.Exists(Path.Combine(DataStorage.Instance.root, "exports")));

            Host.Reset();
            StartGame(GameID.QuateVia);
            SavePlayer(1, "Anna");
            // Player 2 is saved as excluded from analysis, so the single export folder must hold
            // only player 1's folder. The QuateVia exit completes over frames and also quits the
            // application.
            new Player(2) { playerName = "N 2", excludedFromAnalysis = true }.SaveLocalData();
            selector = Open();
            Assert.True(selector.ExitModule());
            RunUntil(() => Game.Exited);
            string export = Directory.GetDirectories(Path.Combine(DataStorage.Instance.root, "exports")).Single();
            Assert.Equal(new[] { "1" }, Directory.GetDirectories(export).Select(Path.GetFileName));
            Assert.True(Application.isQuitting);
        }

        [Fact]
        public void AnExpiredGameStopsTheScreenBeforeLoadingPlayers()
        {
            StartGame(GameID.EkapeliRibbit);
            SaveGroup(SavePlayer(1, "Anna"));
            // The first run is dated three days back against a two-day limit, so the game counts
            // as expired before any player is loaded. The expiry info shows, no card list exists
            // and the holder has no children.
            PlayerPrefs.SetString("FirstRunDate", (DateTime.UtcNow - TimeSpan.FromDays(3)).Ticks.ToString());
            GameSettings.expirationDays = 2;

            PlayerSelector selector = Open();
            Assert.True(selector.expirationInfo.activeSelf);
            Assert.Null(selector.visibleSelectablePlayers);
            Assert.Equal(0, selector.transform.Find("playersCanvas/ScrollPanel/playersHolder").childCount);
        }
    }
}
