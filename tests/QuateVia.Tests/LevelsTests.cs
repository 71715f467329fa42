/*
 * Checks how LevelSettings is filled. SetBaseSettings applies a module's defaults and
 * SetGameSettings lays a profile's defaults over them, after GameSettings.LoadSettings has loaded
 * a profile. It also checks that the level list GameLevels builds for a profile has the expected
 * first level and content.
 */
using System;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.player;
using Xunit;

namespace QuateVia.Tests
{
    public class LevelsTests : EngineTest
    {
        [Fact]
        public void ModuleDefaultsThenProfileDefaults()
        {
            GameSettings.LoadSettings(GameID.Graphocup);

            var assessment = new LevelSettings();
            assessment.SetBaseSettings(IngameModule.FluencyTest);
            assessment.SetGameSettings(GameID.MIINA);
            Assert.Equal(LevelIntention.ASSESSMENT_LEVEL, assessment.analysisSettings.levelIntention);
            Assert.Equal(AdaptationType.GroupedSetsAdaptation, assessment.adaptationSettings.adaptation);
            // Each expected value differs from the fallback given as the second argument, so only
            // a value the settings actually hold makes the assert pass.
            Assert.True(assessment.adaptationSettings.GetAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, false));
            Assert.Equal(3, assessment.adaptationSettings.GetAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 0));
            Assert.Equal(TrialWrongFeedback.EndShowCorrect, assessment.moduleSettings.GetModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.DisableAnswer));
            // Compares maxItems and maxItemsOnScreen as one tuple: 6 and 2.
            Assert.Equal((6, 2), (assessment.adaptationSettings.maxItems, assessment.moduleSettings.maxItemsOnScreen));
            Assert.Equal(LevelPassType.CorrectPercentage, assessment.passSettings.levelPassType);

            var demo = new LevelSettings();
            demo.SetBaseSettings(IngameModule.StoryDemo);
            // StoryDemo does not keep its own name as the module: it becomes StoryGame with the
            // demo adaptation, the DEMO intention and its icon path.
            Assert.Equal((IngameModule.StoryGame, AdaptationType.StoryDemoAdaptation, LevelIntention.DEMO, "LevelIcons/StoryGame.png"),
                (demo.moduleSettings.gameModule, demo.adaptationSettings.adaptation, demo.analysisSettings.levelIntention, demo.levelIcon));

            // SARA picks its own adaptation only for a level whose module left it undefined; its
            // reward applies to both. The extended ID acts as SARA.
            var temple = new LevelSettings();
            temple.SetBaseSettings(IngameModule.TempleGame);
            temple.SetGameSettings(GameID.SARA);
            var classic = new LevelSettings();
            classic.SetBaseSettings(IngameModule.ClassicGame);
            // The extended ID is EXT_BASE_ID plus SARA's number.
            classic.SetGameSettings(GameID.EXT_BASE_ID + (int)GameID.SARA);
            Assert.Equal(AdaptationType.TempleGameAdaptation, temple.adaptationSettings.adaptation);
            // Under SARA, every trial counts towards ending a temple level, not only the correct
            // ones.
            Assert.False(temple.adaptationSettings.CountOnlyCorrectTrialsForLevelEnding);
            Assert.Equal(AdaptationType.LetterAdaptation, classic.adaptationSettings.adaptation);
            Assert.Equal("q,w,c,z,x", classic.adaptationSettings.GetAdaptationParam(LetterAdaptation.AdaptationParams.additionalDistractorLetters, ""));
            Assert.Equal(Reward.RewardType.ConstantCoins, temple.rewardSettings.rewardType);
            Assert.Equal(Reward.RewardType.ConstantCoins, classic.rewardSettings.rewardType);

            // SetBaseSettings rejects IslandsLevelSelector with an ArgumentException.
            Assert.Throws<ArgumentException>(() => new LevelSettings().SetBaseSettings(IngameModule.IslandsLevelSelector));
        }

        [Fact]
        public void LevelListLoads()
        {
            // The order matters: profile settings and the test player come before GameLevels
            // builds the list.
            GameSettings.LoadSettings(GameID.Graphocup2018);
            PlayerHandler.SetTestPlayer();
            GameLevels.CreateInstance();
            GameLevel first = GameLevels.Instance.levels[0];
            Assert.Equal("Practice:Temple 1", first.FullName);
            Assert.Equal(AdaptationType.TempleGameAdaptation, first.settings.adaptationSettings.adaptation);
            // A level that names no sound folder gets the profile's default folder.
            Assert.Equal(GameSettings.defaultSoundFolder, first.settings.trialSettings.soundFolder);
            // contentRawData keeps the words in the order the levels file gives.
            Assert.Equal(new[] { "worm", "apple", "umbrella", "ball", "sun", "hammer", "bee" }, first.contentRawData);
            Assert.Contains(GameLevels.Instance.levels, l => l.settings.moduleSettings.gameModule == IngameModule.PictureLocationGame);
        }
    }
}
