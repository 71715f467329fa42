/*
 * Checks small handler components one at a time: the dimension button against the loaded dimension
 * settings, hiding on pause, the test player set on waking, and the island name the world state
 * saves for each player.
 */
using QuateVia.game;
using QuateVia.map.serialization;
using QuateVia.player;
using UnityEngine;
using Xunit;

namespace QuateVia.Tests
{
    public class HandlersTests : GameTest
    {
        [Fact]
        public void DimensionVisualizerButtonHidesWithoutDimensionsAndOpensTheKnowledgeMenu()
        {
            StartGame(GameID.EkapeliRibbit);
            // With dimensionSettings set to null, as in a game without dimensions, the button must
            // deactivate itself when built.
            typeof(GameSettings).GetProperty(nameof(GameSettings.dimensionSettings)).SetValue(null, null);
            Assert.False(Host.Build<DimensionVisualizerButton>().gameObject.activeSelf);

            GameSettings.LoadSettings(GameID.Graphocup2018);
            var button = Host.Build<DimensionVisualizerButton>();
            Assert.True(button.gameObject.activeSelf);
            button.OnClick();
            Assert.NotNull(GameObject.Find("DimensionKnowledge"));
        }

        [Fact]
        public void DisableOnPauseHidesItsObjectWhenTheGamePauses()
        {
            StartGame(GameID.EkapeliRibbit);
            var hidden = Host.Build<DisableOnPause>();
            Host.Frame();
            // The object is hidden while paused; after unpausing, only the pause flag is checked.
            Game.SetPaused(true, PauseCause.MenuPause);
            Assert.True(Game.Paused);
            Assert.False(hidden.gameObject.activeSelf);
            Game.SetPaused(false, PauseCause.MenuPause);
            Assert.False(Game.Paused);
        }

        [Fact]
        public void InitTestPlayerGivesACurrentPlayerOnWaking()
        {
            PlayerHandler.CurrentPlayer = null;
            Host.Build<InitTestPlayer>();
            Assert.Equal(PlayerHandler.TestPlayerID, PlayerHandler.CurrentPlayer.playerID);
        }

        [Fact]
        public void GameWorldStateSavesLoadsFallsBackAndDeletesTheIsland()
        {
            GameSettings.LoadSettings(GameID.Graphocup2018);
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(3);
            var state = Host.Build<GameWorldState>();
            state.LoadState();
            Assert.Equal("Island1", state.SceneName);

            state.SceneName = "Island3";
            state.SaveState();
            // Reloading player 3 makes LoadState read the saved scene name rather than the one
            // still set; after DeleteSave it falls back to Island1.
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(3);
            state.SceneName = null;
            state.LoadState();
            Assert.Equal("Island3", state.SceneName);

            state.DeleteSave();
            state.LoadState();
            Assert.Equal("Island1", state.SceneName);
        }
    }
}
