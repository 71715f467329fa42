using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class LevelFlowTests : EngineTest
    {
        [Fact]
        public void ALevelFromTheLevelsFileEndsInItsSummaryTheFireworksAndTheLevelSelector()
        {
            var scenes = new List<string>();
            Host.SceneBuilder = name =>
            {
                scenes.Add(name);
                if (name == nameof(SceneName.PictureMatchingGame)) GameScenes.Matching();
                return true;
            };
            Host.AssetLoader = (path, type) => path != "Menus/LevelInstructions" ? null
                : Host.BuildAsset(typeof(LevelInstructions), null, c => c.gameObject.AddComponent<LayoutElement>()).gameObject;
            Host.Build<Ekapeli>("Game", null, g => g.gameID = GameID.QuateVia);
            Host.Frame();
            PlayerHandler.SetTestPlayer();
            GameLevels.CreateInstance();
            GameLevel level = GameLevels.Instance.levels.Single(l => l.FullName == "Practice:Kuvat 1");

            GameHandler.Instance.StartLevel(level);
            Host.Run(0.5f);
            Assert.Equal(nameof(SceneName.PictureMatchingGame), scenes.Last());
            var instructions = Object.FindObjectOfType<LevelInstructions>();
            Assert.Equal("Listen, and pick the picture of the word.", GameScenes.Get<TextMeshProUGUI>(instructions, "tmpObj").text);
            var game = Object.FindObjectOfType<PictureMatchingGame>();
            Assert.Null(GameScenes.Get<object>(game, "activeTrial"));
            instructions.BackToPreviousMenu();

            LevelSummary summary = GameScenes.Get<LevelSummary>(game, "levelSummary");
            for (int trials = 0; !summary.gameObject.activeSelf; trials++)
            {
                Assert.True(trials < 4 * 3);
                Host.Run(2);
                GameScenes.Get<TrialItemFactory>(game, "trialItemFactory").Items.Single(o => o.Item.isTarget).GetComponent<Button>().onClick.Invoke();
                Host.Run(2);
            }
            Assert.Equal("Level passed!", GameScenes.Get<TMP_Text>(summary, "passedText").text);
            Assert.Equal("100%", GameScenes.Get<TMP_Text>(summary, "percentageText").text);
            Assert.Equal(24, PlayerHandler.CurrentPlayer.progress.CoinCount);
            Host.Run(2);
            Assert.Equal("24", GameScenes.Get<TMP_Text>(summary, "coinsText").text);

            Host.Run(3);
            Assert.Equal(nameof(SceneName.FireworksReward), scenes.Last());
            GameHandler.Instance.StartNextModule();
            Host.Frame();
            Assert.Equal(nameof(SceneName.Menu), scenes.Last());
            LastFinishedLevelInfo info = GameHandler.Instance.UseLastFinishedLevelInfo();
            Assert.Same(level, info.level);
            Assert.True(info.result.levelPassed);
            Assert.Null(GameHandler.Instance.UseLastFinishedLevelInfo());
        }
    }
}
