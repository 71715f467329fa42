/*
 * Starts a game the way the start program does, by building an Ekapeli with a game ID and running
 * one frame. The tests then check what a game ID sets: its settings profile, what its dimension
 * triggers store in the player's progress, and which module scene loads first. GameTest wraps the
 * scene builder to record every scene except the islands, which the level selector loads itself.
 */
using System.Collections.Generic;
using System.Linq;
using QuateVia.adaptation;
using QuateVia.adaptation.dimension;
using QuateVia.game;
using QuateVia.level;
using QuateVia.levelchooser;
using QuateVia.levels;
using QuateVia.player;
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    /// <summary>Starts the game as the start program does, noting the modules' scenes it loads (the islands are the level selector's own).</summary>
    public abstract class GameTest : EngineTest
    {
        protected readonly List<string> loadedScenes = new List<string>();

        protected GameTest()
        {
            Host.SceneBuilder = name =>
            {
                // Island scenes are left out of the record, but every name still goes to the scene
                // table to be built.
                if (!name.StartsWith("Island")) loadedScenes.Add(name);
                return QuateVia.Start.SceneTable.BuildScene(name);
            };
        }

        protected Ekapeli StartGame(GameID id)
        {
            Ekapeli game = Host.Build<Ekapeli>("Game", null, g => g.gameID = id);
            // One frame is enough for the game to wake, load its settings and request its first
            // module scene, which the tests check right after.
            Host.Frame();
            return game;
        }
    }

    public class GameStartTests : GameTest
    {
        [Fact]
        public void EachGameIDLoadsItsProfileAndAnUnknownOneLogsTheError()
        {
            StartGame(GameID.QuateVia);
            Assert.Equal(ItemCase.LowerCapitalized, GameSettings.textSettings.letterCase);
            Assert.Equal(LevelSelectorType.STARS, GameSettings.levelSelection.selectorType);
            Assert.Equal(ShopSettings.ProgressType.MagicNumber, GameSettings.shopSettings.progressType);
            Assert.Equal(Reward.RewardType.Coins, GameSettings.rewardSettings.defaultReward);
            Assert.True(GameSettings.researchSettings.automaticProfileExport);

            GameSettings.LoadSettings(GameID.EkapeliRibbit);
            Assert.Equal(ItemCase.Lower, GameSettings.textSettings.letterCase);
            Assert.Equal(LevelSelectorType.MAP, GameSettings.levelSelection.selectorType);
            Assert.IsType<EkapeliMaahanmuuttajaLevelChooser>(GameSettings.levelSelection.levelChooser);
            Assert.Equal(ShopSettings.ProgressType.Dynamic, GameSettings.shopSettings.progressType);
            Assert.Equal(Reward.RewardType.ConstantCoins, GameSettings.rewardSettings.defaultReward);
            Assert.Equal(GameID.EkapeliRibbit, LaunchConfig.Instance.gameID);

            // An undefined GameID logs an error line rather than throwing.
            GameSettings.LoadSettings((GameID)77);
            Assert.Contains("Error: No settings for GameID 77", Debug.Lines);
        }

        [Fact]
        public void Graphocup2018TriggersQueueTheDemoAndSwitchTheLevelsAndDimensions()
        {
            GameSettings.LoadSettings(GameID.Graphocup2018);
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
            PlayerProgress progress = PlayerHandler.CurrentPlayer.progress;
            DimensionTrigger Trigger(string name) => GameSettings.dimensionSettings.triggers.Single(t => t.name == name);

            // The diphtongs trigger leaves the level queue unset, while minimalPairs queues the
            // minimal pair demo.
            Trigger("diphtongs").Enable(progress);
            Assert.Null(progress.GetSetting<List<string>>(ProgressID.levelQueue));
            Trigger("minimalPairs").Enable(progress);
            Assert.Equal(new[] { "Demo:Minimal pair demo 1" }, progress.GetSetting<List<string>>(ProgressID.levelQueue));

            Trigger("FluencyContents").Enable(progress);
            Assert.Equal("levels/fluency_levels.txt", GameLevels.LevelsResourcePath);
            // The player is reloaded so the checks read what the FluencyContents trigger stored
            // rather than in-memory state; each default is the opposite of the expected value, so
            // a missing entry fails.
            progress = PlayerHandler.LoadPlayer(1).progress;
            Assert.Equal("levels/fluency_levels.txt", progress.GetSetting<string>(ProgressID.LevelsFile));
            Assert.Equal(6f, progress.GetSetting(ProgressID.adaptationItemKnowledgeLimit, 0f));
            Assert.False(progress.GetFromDictionary(ProgressID.DimensionOn, (int)ContentType.Letters, true));
            Assert.True(progress.GetFromDictionary(ProgressID.DimensionOn, (int)ContentType.Words, false));
        }

        [Fact]
        public void TheFirstModuleIsTheLoginOrThePlayerSelectorForASavedOrLocalOnlyUser()
        {
            StartGame(GameID.EkapeliRibbit);
            Assert.Equal(new[] { "Login" }, loadedScenes);

            // Host.Reset and clearing the record give the second game a clean start: Ribbit opens
            // Login, and Graphocup2018 opens the player selector.
            Host.Reset();
            loadedScenes.Clear();
            StartGame(GameID.Graphocup2018);
            Assert.Equal(new[] { "PlayerSelector" }, loadedScenes);
        }
    }
}
