/*
 * Drives whole levels through the test host. StartGame loads a profile, installs the test player,
 * builds the level list and picks one level by its full name. Play clicks through a
 * picture-matching level's trials until its summary object turns active. Each test starts a level
 * through GameHandler, closes the instructions, plays, and then checks the summary texts, the
 * player's coins and pass count, and the info GameHandler keeps on the last finished level. No
 * trial is active while the instructions are shown.
 */
using System.Linq;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;
using QuateVia.Start;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class LevelFlowTests : GameTest
    {
        /// <summary>The game started for the profile with the test player, and the named level of the levels file.</summary>
        GameLevel StartGame(GameID id, string levelName)
        {
            StartGame(id);
            PlayerHandler.SetTestPlayer();
            GameLevels.CreateInstance();
            // Single throws if no level, or more than one, has this full name, so a renamed or
            // duplicated entry in the levels file fails the test here.
            return GameLevels.Instance.levels.Single(l => l.FullName == levelName);
        }

        /// <summary>Plays the matching game's trials, each answered right or first wrong, until the summary shows.</summary>
        static LevelSummary Play(PictureMatchingGame game, System.Func<int, bool> rightFirst)
        {
            LevelSummary summary = SceneTable.Get<LevelSummary>(game, "levelSummary");
            // The loop ends when the summary becomes active, not after a fixed count; the trial
            // index only feeds rightFirst.
            for (int trial = 0; !summary.gameObject.activeSelf; trial++)
            {
                // Fails the test after 30 rounds with no summary, instead of looping forever.
                Assert.True(trial < 30);
                // Lets the host run before the items are read, so the trial's items exist; the run
                // after the click lets the game move on.
                Host.Run(2);
                var shown = SceneTable.Get<TrialItemFactory>(game, "trialItemFactory").Items;
                // Clicks the first shown item whose isTarget equals rightFirst(trial): true picks
                // the target, false picks a distractor first.
                shown.First(o => o.Item.isTarget == rightFirst(trial)).GetComponent<Button>().onClick.Invoke();
                Host.Run(2);
            }
            return summary;
        }

        [Fact]
        public void ALevelFromTheLevelsFileEndsInItsSummaryTheFireworksAndTheLevelSelector()
        {
            GameLevel level = StartGame(GameID.QuateVia, "Practice:Kuvat 1");
            GameHandler.Instance.StartLevel(level);
            Host.Run(0.5f);
            Assert.Equal(nameof(SceneName.PictureMatchingGame), loadedScenes.Last());
            var instructions = Object.FindObjectOfType<LevelInstructions>();
            Assert.Equal("Listen, and pick the picture of the word.", SceneTable.Get<TextMeshProUGUI>(instructions, "tmpObj").text);
            var game = Object.FindObjectOfType<PictureMatchingGame>();
            // With the instructions still open, no trial has started.
            Assert.Null(SceneTable.Get<object>(game, "activeTrial"));
            // Closing the instructions is what lets the trials begin.
            instructions.BackToPreviousMenu();

            LevelSummary summary = Play(game, trial => true);
            Assert.Equal("Level passed!", SceneTable.Get<TMP_Text>(summary, "passedText").text);
            Assert.Equal("100%", SceneTable.Get<TMP_Text>(summary, "percentageText").text);
            Assert.Equal(24, PlayerHandler.CurrentPlayer.progress.CoinCount);
            Assert.Equal(1, PlayerHandler.CurrentPlayer.playedLevels.GetTimesPassed());
            // The coin text is only checked after a further run, so the summary shows its coin
            // count after a delay, while the player's coins are already 24.
            Host.Run(2);
            Assert.Equal("24", SceneTable.Get<TMP_Text>(summary, "coinsText").text);

            Host.Run(3);
            Assert.Equal(nameof(SceneName.FireworksReward), loadedScenes.Last());
            // Waits, up to the given limit, until the menu is the last loaded scene after the
            // fireworks.
            Assert.True(Host.RunUntil(() => loadedScenes.Last() == nameof(SceneName.Menu), 60, 0.1f));
            LastFinishedLevelInfo info = GameHandler.Instance.UseLastFinishedLevelInfo();
            Assert.Same(level, info.level);
            Assert.True(info.result.levelPassed);
            // UseLastFinishedLevelInfo hands the info out once: the second call returns null.
            Assert.Null(GameHandler.Instance.UseLastFinishedLevelInfo());
        }

        [Fact]
        public void ADialogOverTheInstructionsLeavesThemAndTheLevelPlaysOneTrialAtATime()
        {
            GameHandler.Instance.StartLevel(StartGame(GameID.QuateVia, "Practice:Temple 1"));
            Host.Run(0.5f);
            var instructions = Object.FindObjectOfType<LevelInstructions>();
            // A disk-space warning opened over the instructions and then closed with
            // BackToPreviousMenu must close only that dialog; the instructions stay active and no
            // trial starts.
            Ekapeli.EkapeliInstance.DiskSpaceWarning();
            MenuManager.Instance.BackToPreviousMenu();
            var game = Object.FindObjectOfType<TempleGame>();
            Assert.True(instructions.gameObject.activeSelf);
            Assert.Null(SceneTable.Get<object>(game, "activeTrial"));
            instructions.BackToPreviousMenu();

            // Loops while a trial is active, so the level ends after its last trial.
            for (int trial = 0; SceneTable.Get<object>(game, "activeTrial") != null; trial++)
            {
                Assert.True(trial < 10);
                Host.Run(1.5f);
                // Single requires exactly one target among each trial's items.
                MiniGameTests.Click((TempleTrialObject)SceneTable.Get<TrialItemFactory>(game, "trialItemFactory").Items.Single(o => o.Item.isTarget));
                Host.Run(5);
            }
            Assert.True(Host.RunUntil(() => GameHandler.Instance.UseLastFinishedLevelInfo() != null, 10, 0.1f));
        }

        [Fact]
        public void ALevelBelowItsPassPercentageFailsWithoutCoins()
        {
            GameLevel level = StartGame(GameID.QuateVia, "Practice:Kuvat 2");
            // The pass rule is changed on the level object before it starts, so this level needs
            // 75% right answers.
            level.settings.passSettings.levelPassType = LevelPassType.CorrectPercentage;
            level.settings.passSettings.levelPassParameter = 75;
            GameHandler.Instance.StartLevel(level);
            Host.Run(0.5f);
            MenuManager.Instance.BackToPreviousMenu();

            // Odd trials are answered right and even ones wrong first, so half are right: 50%,
            // below the 75 needed.
            LevelSummary summary = Play(Object.FindObjectOfType<PictureMatchingGame>(), trial => trial % 2 == 1);
            Assert.Equal("Level failed", SceneTable.Get<TMP_Text>(summary, "passedText").text);
            Assert.Equal("50%", SceneTable.Get<TMP_Text>(summary, "percentageText").text);
            Assert.Equal("Too few right answers.", SceneTable.Get<TMP_Text>(summary, "failReason").text);
            // A failed level gives no coins and no pass.
            Assert.Equal(0, PlayerHandler.CurrentPlayer.progress.CoinCount);
            Assert.Equal(0, PlayerHandler.CurrentPlayer.playedLevels.GetTimesPassed());
            Assert.False(GameHandler.Instance.UseLastFinishedLevelInfo().result.levelPassed);
        }
    }
}
