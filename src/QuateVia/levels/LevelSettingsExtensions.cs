/*
 * Fills in a LevelSettings object with defaults in two layers: one keyed by the in-game module
 * being played, and one keyed by the profile's game ID. SetBaseSettings first stores the icon path
 * from GetOverrideLevelIcon. It then writes module, adaptation, pass, reward and analysis fields
 * for each supported module, and throws for any other. SetGameSettings tunes pacing, reward and
 * pass rules per game ID. It only picks an adaptation where none is set yet, so when it runs after
 * SetBaseSettings the module's adaptation survives, while its unconditional writes replace the
 * module's reward and pass values. Both methods change the passed settings in place and return
 * nothing.
 */
using System;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.ingame.balloongame;
using QuateVia.ingame.freestyleforming;
using QuateVia.ingame.laddergame;
using UnityEngine;

namespace QuateVia.levels
{
    /// <summary>
    /// Holds no state of its own. SetBaseSettings reads the global GameSettings.rewardSettings for
    /// the two letter-sound tests, so what it writes there depends on that global value at the
    /// moment of the call.
    /// </summary>
    public static class LevelSettingsExtensions
    {
        /// <summary>
        /// Maps a module to a resource-relative icon path. Variants share one image: both ladder
        /// modes give LadderGame.png and both balloon modes give BalloonGame.png. Any module
        /// without a case here, including plain StoryGame, LetterSoundTest and SentenceForming,
        /// gets null. SetBaseSettings stores that null too, so those modules end up with a null
        /// levelIcon.
        /// </summary>
        public static string GetOverrideLevelIcon(IngameModule gameModule)
        {
            // Several modules reach the same return through stacked case labels. The switch has no
            // default, so every unmatched value falls through to the null return below.
            switch (gameModule)
            {
                // StoryDemo gets the story icon, while the StoryGame module that StoryDemo
                // actually runs has no entry of its own.
                case IngameModule.StoryDemo:
                    return "LevelIcons/StoryGame.png";
                case IngameModule.LadderGameClassic:
                case IngameModule.LadderGameModern:
                    return "LevelIcons/LadderGame.png";
                case IngameModule.BalloonGameClassic:
                case IngameModule.BalloonGameContinuous:
                    return "LevelIcons/BalloonGame.png";
                case IngameModule.LetterSoundTestGrouped:
                    return "LevelIcons/LetterSoundTest.png";
                // FreestyleForming reuses the SentenceForming image, while SentenceForming itself
                // gets no icon from this method.
                case IngameModule.FreestyleForming:
                    return "LevelIcons/SentenceForming.png";
            }

            // Reached for every module not listed above, for example ClassicGame, QuizGame or any
            // of the demos other than StoryDemo.
            return null;
        }

        /// <summary>
        /// Writes the defaults for one module onto settings. Each case sets
        /// moduleSettings.gameModule, which is not always the module passed in. StoryDemo runs
        /// StoryGame, WordFormingGame runs BaseWritingGame, LadderGameModern runs LadderGameClassic
        /// and BalloonGameContinuous runs BalloonGameClassic; an adaptation or module parameter
        /// tells each variant apart. Fields a case does not touch keep whatever values settings
        /// already had.
        /// </summary>
        public static void SetBaseSettings(this LevelSettings settings, IngameModule ingameModule)
        {
            // Runs before the switch and unconditionally. Any earlier icon is replaced, possibly
            // with null, and even a module that throws below leaves this value written.
            settings.levelIcon = GetOverrideLevelIcon(ingameModule);
            switch (ingameModule)
            {
                #region Assessment Games
                // Assessment setup: fixed-order grouped sets with fixed item order and repeated
                // failed practice trials. Items are capped at two, both in the adaptation and on
                // screen. There is no score meter and no reward, and the level always passes.
                case IngameModule.FluencyTest:
                    settings.moduleSettings.gameModule = IngameModule.FluencyTest;
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    // Boolean adaptation parameters are keyed by constants from the adaptation
                    // class that reads them. That is why GroupedSetsAdaptation keys are used here,
                    // matching the adaptation chosen on the previous line.
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrderItems, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.repeatFailedPracticeTrials, true);
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.adaptationSettings.maxItems = 2;
                    settings.moduleSettings.maxItemsOnScreen = 2;

                    // The wrong-answer and correct-answer feedback modes are passed as module
                    // parameters under BaseTrialGame's base keys. This EndShowCorrect/ShowCorrect
                    // pair recurs in most trial-style modules below.
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;

                    // A levelPauseTimeout of 10 paired with a trialPauseTimeout of 0 appears in
                    // every case here that sets ASSESSMENT_LEVEL intention. Those cases are
                    // FluencyTest, both letter-sound tests, AuditoryDetection, both phonology
                    // tests and MemoryTaskColours.
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                // The four demos share one outline: DEMO intention, always pass, no reward, no
                // score meter and a zero trial pause. They differ in adaptation and, for
                // MinimalPairDemo, in fixed ordering.
                case IngameModule.JoinDemo:
                    settings.moduleSettings.gameModule = IngameModule.JoinDemo;
                    settings.adaptationSettings.adaptation = AdaptationType.JoinDemoAdaptation;
                    settings.analysisSettings.levelIntention = LevelIntention.DEMO;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                case IngameModule.StoryDemo:
                    // StoryDemo runs the StoryGame module, but with StoryDemoAdaptation instead of
                    // the StoryAdaptation used by the StoryGame case below; that adaptation is the
                    // only difference between the two setups.
                    settings.moduleSettings.gameModule = IngameModule.StoryGame;
                    settings.adaptationSettings.adaptation = AdaptationType.StoryDemoAdaptation;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.analysisSettings.levelIntention = LevelIntention.DEMO;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                case IngameModule.SelectionDemo:
                    settings.moduleSettings.gameModule = IngameModule.SelectionDemo;
                    // SelectionDemo gets grouped sets without any order parameters, so unlike
                    // MinimalPairDemo it leaves item ordering to the adaptation's own defaults.
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.analysisSettings.levelIntention = LevelIntention.DEMO;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                case IngameModule.MinimalPairDemo:
                    settings.moduleSettings.gameModule = IngameModule.MinimalPairDemo;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.analysisSettings.levelIntention = LevelIntention.DEMO;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrderItems, true);
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                #endregion

                #region Special Modes
                // ClassicGame sets only the module and LEVEL intention. Adaptation, pass and
                // reward fields stay as they were, so SetGameSettings can still choose an
                // adaptation if it is UNDEFINED.
                case IngameModule.ClassicGame:
                    settings.moduleSettings.gameModule = IngameModule.ClassicGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                
                case IngameModule.PlainClassicGame:
                    settings.moduleSettings.gameModule = IngameModule.PlainClassicGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    // Same as ClassicGame apart from a maxItemsOnScreen of -1; both letter-sound
                    // tests use -1 as well.
                    settings.moduleSettings.maxItemsOnScreen = -1;
                    break;
                // Though it is a playable module rather than a demo, StoryGame is tagged with DEMO
                // intention. It gets the same always-pass, no-reward, no-meter, zero-pause setup
                // as the demos.
                case IngameModule.StoryGame:
                    settings.moduleSettings.gameModule = IngameModule.StoryGame;
                    settings.adaptationSettings.adaptation = AdaptationType.StoryAdaptation;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.rewardType = Reward.RewardType.None;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.NONE;
                    settings.analysisSettings.levelIntention = LevelIntention.DEMO;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                
                // Letter-sound assessment: its own adaptation that stores knowledge and shuffles,
                // the LetterSoundTest analysis method, and an automated stimulus replay time of
                // 10. The skip-button time is 20f, passed as a float. A fixed assessment
                // background is set and on-screen items are left unlimited with -1.
                case IngameModule.LetterSoundTest:
                    settings.moduleSettings.gameModule = IngameModule.LetterSoundTest;
                    settings.adaptationSettings.adaptation = AdaptationType.LetterSoundTestAdaptation;
                    settings.analysisSettings.analysisMethod = AnalysisMethod.LetterSoundTest;
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    // RADIAL_BOTH is shared with the grouped letter-sound test and
                    // AuditoryDetection; PictureMatchingGame uses plain RADIAL instead.
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.RADIAL_BOTH;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.adaptationSettings.AddAdaptationParam(LetterSoundTestAdaptation.AdaptationParams.storeKnowledge, true);
                    settings.adaptationSettings.AddAdaptationParam(LetterSoundTestAdaptation.AdaptationParams.shuffle, true);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialSkipButtonTime, 20f);
                    // The reward follows the global default reward at call time. When that default
                    // is Coins, the test gives constant coins with the parameter "20", stored as a
                    // string. Otherwise it gives no reward. Changing GameSettings later does not
                    // update settings already built by this call.
                    if (GameSettings.rewardSettings.defaultReward == Reward.RewardType.Coins)
                    {
                        settings.rewardSettings.rewardType = Reward.RewardType.ConstantCoins;
                        settings.rewardSettings.rewardParameter = "20";
                    }
                    else
                    {
                        settings.rewardSettings.rewardType = Reward.RewardType.None;
                    }
                    settings.background = "DefaultBackgrounds/AssessmentBG.jpg";
                    settings.moduleSettings.maxItemsOnScreen = -1;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                // Grouped variant of LetterSoundTest. It keeps the same analysis, replay time,
                // meter, reward rule, background, screen limit and pauses. Grouped sets in fixed
                // order replace LetterSoundTestAdaptation and its storeKnowledge and shuffle
                // parameters. It is also the only letter-sound test that gets an icon.
                case IngameModule.LetterSoundTestGrouped:
                    settings.moduleSettings.gameModule = IngameModule.LetterSoundTestGrouped;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.analysisSettings.analysisMethod = AnalysisMethod.LetterSoundTest;
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.RADIAL_BOTH;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialSkipButtonTime, 20f);
                    if (GameSettings.rewardSettings.defaultReward == Reward.RewardType.Coins)
                    {
                        settings.rewardSettings.rewardType = Reward.RewardType.ConstantCoins;
                        settings.rewardSettings.rewardParameter = "20";
                    }
                    else
                    {
                        settings.rewardSettings.rewardType = Reward.RewardType.None;
                    }
                    settings.background = "DefaultBackgrounds/AssessmentBG.jpg";
                    settings.moduleSettings.maxItemsOnScreen = -1;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                // WordFormingGame writes exactly the same fields and values as the BaseWritingGame
                // case below, including running the BaseWritingGame module. A change meant for
                // both has to be made in both cases.
                case IngameModule.WordFormingGame:
                    settings.moduleSettings.gameModule = IngameModule.BaseWritingGame;
                    settings.adaptationSettings.adaptation = AdaptationType.WordFormingAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.fixedOrder, true);
                    // Word-forming adaptation runs in fixed order with 2 tries and item sounds on.
                    // The writing module gets lockCorrectWordParts set to true, and item case is
                    // allowed to change.
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.tries, 2);
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.playItemSounds, true);
                    settings.moduleSettings.AddModuleParam(BaseWritingGame.ModuleParams.lockCorrectWordParts, true);
                    settings.itemSettings.allowChangeItemCase = true;

                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                // The BaseWritingGame case itself; see WordFormingGame above for the identical
                // setup.
                case IngameModule.BaseWritingGame:
                    settings.moduleSettings.gameModule = IngameModule.BaseWritingGame;
                    settings.adaptationSettings.adaptation = AdaptationType.WordFormingAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.tries, 2);
                    settings.adaptationSettings.AddAdaptationParam(WordFormingAdaptation.AdaptationParams.playItemSounds, true);
                    settings.moduleSettings.AddModuleParam(BaseWritingGame.ModuleParams.lockCorrectWordParts, true);
                    settings.itemSettings.allowChangeItemCase = true;

                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                // Sentence forming uses fixed order and 2 tries and always passes. It sets none of
                // the item-sound, case or locking options that word forming adds.
                case IngameModule.SentenceForming:
                    settings.moduleSettings.gameModule = IngameModule.SentenceForming;
                    settings.adaptationSettings.adaptation = AdaptationType.SentenceFormingAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(SentenceFormingAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(SentenceFormingAdaptation.AdaptationParams.tries, 2);

                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                // A fresh FreeStyleItemKnownChecker is created on every call and stored as an
                // adaptation parameter, so each settings object holds its own checker instance.
                // The level also gets a levelTimeOut of 60, which no other module sets here.
                case IngameModule.FreestyleForming:
                    settings.moduleSettings.gameModule = IngameModule.FreestyleForming;
                    settings.adaptationSettings.adaptation = AdaptationType.FreestyleFormingAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(FreestyleFormingAdaptation.AdaptationParams.itemKnownChecker, new FreeStyleItemKnownChecker());
                    settings.passSettings.levelTimeOut = 60;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                
                // Segmentation and section picking share one setup: sentence adaptation in fixed
                // order with item sounds off, LEVEL intention, and MaxMistakes with a parameter of
                // 0.
                case IngameModule.SegmentationTask:
                    settings.moduleSettings.gameModule = IngameModule.SegmentationTask;
                    settings.adaptationSettings.adaptation = AdaptationType.SentenceAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(SentenceAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(SentenceAdaptation.AdaptationParams.playItemSounds, false);
                    // MaxMistakes with levelPassParameter 0 is the pass rule for every
                    // mistake-limited module in this method. Those are segmentation, section
                    // picking, dialogue, flashlight, flashing text and karaoke.
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                case IngameModule.SectionPicking:
                    settings.moduleSettings.gameModule = IngameModule.SectionPicking;
                    settings.adaptationSettings.adaptation = AdaptationType.SentenceAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(SentenceAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(SentenceAdaptation.AdaptationParams.playItemSounds, false);
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                
                // Dialogue uses grouped sets in fixed order with no item sounds and up to six
                // items. Wrong answers get DisableAnswer feedback, rather than the EndShowCorrect
                // used by the flashlight, flashing-text and karaoke cases below, and practice
                // trials are not repeated.
                case IngameModule.DialogueGame:
                    settings.moduleSettings.gameModule = IngameModule.DialogueGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.noItemSounds, true);
                    settings.adaptationSettings.maxItems = 6;
                    settings.moduleSettings.maxItemsOnScreen = 6;
                    
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.DisableAnswer);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    break;

                // Flashlight, flashing text and karaoke are set up identically apart from the
                // module. Each uses fixed-order grouped sets, repeated failed practice trials, no
                // item sounds, six items in the adaptation and on screen,
                // EndShowCorrect/ShowCorrect feedback, and MaxMistakes 0.
                case IngameModule.FlashlightGame:
                    settings.moduleSettings.gameModule = IngameModule.FlashlightGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.repeatFailedPracticeTrials, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.noItemSounds, true);
                    settings.adaptationSettings.maxItems = 6;
                    settings.moduleSettings.maxItemsOnScreen = 6;

                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);

                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    break;
                case IngameModule.FlashingTextGame:
                    settings.moduleSettings.gameModule = IngameModule.FlashingTextGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.repeatFailedPracticeTrials, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.noItemSounds, true);
                    settings.adaptationSettings.maxItems = 6;
                    settings.moduleSettings.maxItemsOnScreen = 6;

                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);

                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    break;
                case IngameModule.Karaoke:
                    settings.moduleSettings.gameModule = IngameModule.Karaoke;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.repeatFailedPracticeTrials, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.noItemSounds, true);
                    settings.adaptationSettings.maxItems = 6; // set 6, because for example: Nukkekoti
                    settings.moduleSettings.maxItemsOnScreen = 6;   // set 6, because for example: Nukkekoti
                    
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 0;
                    break;
                // The cases from ShootingRangeGame to StarGame mostly set only the module, LEVEL
                // intention and an on-screen limit: 9, 8, 8, 5 or 8, 10, 12, 20 and 10.
                // Adaptation, pass and reward are left untouched here.
                case IngameModule.ShootingRangeGame:
                    settings.moduleSettings.gameModule = IngameModule.ShootingRangeGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 9;
                    break;

                case IngameModule.PirateGame:
                    settings.moduleSettings.gameModule = IngameModule.PirateGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 8;
                    break;

                case IngameModule.FlowGame:
                    settings.moduleSettings.gameModule = IngameModule.FlowGame;
                    settings.moduleSettings.maxItemsOnScreen = 8;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                
                // Classic and modern ladder run the same LadderGameClassic module. The
                // ClassicLadderGame module parameter, true here and false in the modern case, and
                // the on-screen limit of 5 versus 8 tell them apart.
                case IngameModule.LadderGameClassic:
                    settings.moduleSettings.gameModule = IngameModule.LadderGameClassic;
                    settings.moduleSettings.AddModuleParam(LadderGame.ModuleParams.ClassicLadderGame, true);
                    settings.moduleSettings.maxItemsOnScreen = 5;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                case IngameModule.LadderGameModern:
                    settings.moduleSettings.gameModule = IngameModule.LadderGameClassic;
                    settings.moduleSettings.AddModuleParam(LadderGame.ModuleParams.ClassicLadderGame, false);
                    settings.moduleSettings.maxItemsOnScreen = 8;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    break;
                
                case IngameModule.FrogGame:
                    settings.moduleSettings.gameModule = IngameModule.FrogGame;
                    // FrogGame sets automatedReplayStimuliTime to 0, where the other modules in
                    // this method that touch it use 10.
                    settings.trialSettings.automatedReplayStimuliTime = 0;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 10;
                    break;

                case IngameModule.DiggingGame:
                    settings.moduleSettings.gameModule = IngameModule.DiggingGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 12;
                    break;

                // Both balloon modes run BalloonGameClassic with 20 items on screen. Only the
                // classic mode caps maximumTrialCount at 20, and only the continuous mode sets
                // RegenerateBalloons. The continuous level therefore keeps whatever trial cap
                // settings already had.
                case IngameModule.BalloonGameClassic:
                    settings.moduleSettings.gameModule = IngameModule.BalloonGameClassic;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.adaptationSettings.maximumTrialCount = 20;
                    settings.moduleSettings.maxItemsOnScreen = 20;
                    break;
                case IngameModule.BalloonGameContinuous:
                    settings.moduleSettings.gameModule = IngameModule.BalloonGameClassic;
                    settings.moduleSettings.AddModuleParam(BalloonGame.ModuleParams.RegenerateBalloons, true);
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 20;
                    break;
                
                case IngameModule.StarGame:
                    settings.moduleSettings.gameModule = IngameModule.StarGame;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.maxItemsOnScreen = 10;
                    break;
                
                // Auditory detection pins both minItems and maxItems to 2. It uses the assessment
                // pause timing and RADIAL_BOTH meter, and it always passes.
                case IngameModule.AuditoryDetection:
                    settings.moduleSettings.gameModule = IngameModule.AuditoryDetection;
                    settings.adaptationSettings.adaptation = AdaptationType.AuditoryDetection;
                    settings.adaptationSettings.minItems = 2;
                    settings.adaptationSettings.maxItems = 2;
                    settings.moduleSettings.maxItemsOnScreen = 2;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.RADIAL_BOTH;
                    
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;

                // QuizGame sets nothing but the module; every other field, including
                // levelIntention, keeps its previous value.
                case IngameModule.QuizGame:
                    settings.moduleSettings.gameModule = IngameModule.QuizGame;
                    break;
                
                // The two phonology test sizes share an identical setup and differ only in the
                // module. No pass type, reward or item limits are set, so those keep their
                // previous values.
                case IngameModule.PhonologyTest:
                    settings.moduleSettings.gameModule = IngameModule.PhonologyTest;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                case IngameModule.PhonologyTestLarge:
                    settings.moduleSettings.gameModule = IngameModule.PhonologyTestLarge;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndShowCorrect);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                
                // Memory span task: it sets RepeatSoundAfterWrong to false and uses EndNoFeedback
                // and NoFeedback for wrong and correct answers. It is the only case in this method
                // that uses LevelPassType.AdaptationDetermines.
                case IngameModule.MemoryTaskColours:
                    settings.moduleSettings.gameModule = IngameModule.MemoryTaskColours;
                    settings.adaptationSettings.adaptation = AdaptationType.MemorySpanTaskAdaptation;
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.RepeatSoundAfterWrong, false);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.EndNoFeedback);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.NoFeedback);
                    settings.analysisSettings.levelIntention = LevelIntention.ASSESSMENT_LEVEL;
                    settings.passSettings.levelPassType = LevelPassType.AdaptationDetermines;
                    settings.passSettings.levelPauseTimeout = 10;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                
                // Picture matching allows up to four items, with correctPerItemNeeded set to 3. It
                // uses a radial score meter, a replay time of 10 and up to nine items on screen.
                // It always passes, and levelIntention is not set here.
                case IngameModule.PictureMatchingGame:
                    settings.moduleSettings.gameModule = IngameModule.PictureMatchingGame;
                    settings.adaptationSettings.adaptation = AdaptationType.PictureMatchingAdaptation;
                    settings.itemSettings.allowChangeItemCase = true;
                    settings.adaptationSettings.maxItems = 4;
                    settings.adaptationSettings.AddAdaptationParam(PictureMatchingAdaptation.AdaptationParams.correctPerItemNeeded, 3);
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.RADIAL;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    settings.moduleSettings.maxItemsOnScreen = 9;
                    break;
                
                // Neither PictureLocationGame nor MicrophoneRecorderGame sets levelIntention or a
                // pass type. The recorder takes grouped sets with both fixedOrder and
                // fixedOrderItems.
                case IngameModule.PictureLocationGame:
                    settings.moduleSettings.gameModule = IngameModule.PictureLocationGame;
                    settings.adaptationSettings.adaptation = AdaptationType.PictureLocationGame;
                    settings.passSettings.trialPauseTimeout = 0;
                    break;
                  
                case IngameModule.MicrophoneRecorderGame:
                    settings.passSettings.trialPauseTimeout = 0;
                    settings.moduleSettings.gameModule = IngameModule.MicrophoneRecorderGame;
                    settings.adaptationSettings.adaptation = AdaptationType.GroupedSetsAdaptation;
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrder, true);
                    settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.fixedOrderItems, true);
                    break;

                // Temple game uses its own adaptation with a minItems of 2 and no maxItems, LEVEL
                // intention, and the DisableAnswer/ShowCorrect feedback pair also used by
                // DialogueGame.
                case IngameModule.TempleGame:
                    settings.moduleSettings.gameModule = IngameModule.TempleGame;
                    settings.adaptationSettings.adaptation = AdaptationType.TempleGameAdaptation;
                    settings.adaptationSettings.minItems = 2;
                    settings.analysisSettings.levelIntention = LevelIntention.LEVEL;
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialWrongFeedback, TrialWrongFeedback.DisableAnswer);
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.TrialCorrectFeedBack, TrialCorrectFeedback.ShowCorrect);
                    break;
                #endregion
                // Throws for every module without a case above; the message is built by
                // concatenating the enum value's name.
                default:
                    throw new ArgumentException("Module " + ingameModule + " not supported");
            }
        }

        /// <summary>
        /// Layers per-game-ID defaults onto settings. An adaptation is chosen only while it is
        /// still AdaptationType.UNDEFINED, and itemOccurs only where it reads as 0, so values a
        /// module already set survive. Many other fields are written unconditionally and replace
        /// earlier values, such as replay time, reward type and pass rules. IDs without a case
        /// leave settings unchanged and only log in debug builds, unlike SetBaseSettings, which
        /// throws.
        /// </summary>
        public static void SetGameSettings(this LevelSettings settings, GameID gameID)
        {
            //the extended gameIDs represent normal levels for ladder profiles, so set a ladder dependent set
            if (gameID >= GameID.EXT_BASE_ID && gameID <= GameID.EXT_MAX_ID)
            {
                //extended profiles, overwrite definitions
                gameID = (GameID)(gameID - GameID.EXT_BASE_ID);
            }
            
            // Extended IDs have already been folded back above by subtracting EXT_BASE_ID, with
            // both bounds inclusive. So EXT_BASE_ID + k is handled here as ID k; for example,
            // EXT_BASE_ID + 2 reaches the same case as ID 2.
            switch (gameID)
            {
                // LetterAdaptation, correct-only trial counting for level ending and the extra
                // distractor letters are applied only when no adaptation was chosen yet. A module
                // that brought its own adaptation from SetBaseSettings therefore skips all three.
                // The timing, constant-coin reward and always-pass rule below are set regardless.
                case GameID.SARA:
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.LetterAdaptation;
                        settings.adaptationSettings.CountOnlyCorrectTrialsForLevelEnding = true;
                        // The distractor letters are passed as one comma-separated string, not as
                        // a list.
                        settings.adaptationSettings.AddAdaptationParam(LetterAdaptation.AdaptationParams.additionalDistractorLetters, "q,w,c,z,x");
                    }
                    // levelTimeOut 150 and desiredContentTime 60 are set only for this ID. This
                    // overrides, for example, FreestyleForming's levelTimeOut of 60.
                    settings.passSettings.levelTimeOut = 150;
                    settings.passSettings.desiredContentTime = 60;
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    // No rewardParameter is set alongside ConstantCoins. Settings keep whatever
                    // parameter they already had, for example "20" from a letter-sound test built
                    // while the global default reward was Coins.
                    settings.rewardSettings.rewardType = Reward.RewardType.ConstantCoins;
                    settings.passSettings.levelPassType = LevelPassType.Always;
                    break;
                
                // This ID defaults to pseudo-random adaptation. Then, for either pseudo-random or
                // grouped sets, itemOccurs becomes 3 if it reads as 0, which is also the fallback
                // passed to GetAdaptationParam. For example, DialogueGame arrives with
                // GroupedSetsAdaptation and no itemOccurs, so the second check adds 3. A level
                // that already set itemOccurs to 5 keeps 5, and other adaptations get no
                // itemOccurs.
                case GameID.MIINA:
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.PseudoRandomAdaptation;
                    }
                    if (settings.adaptationSettings.adaptation == AdaptationType.PseudoRandomAdaptation && settings.adaptationSettings.GetAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    // The two itemOccurs checks use different key constants, one per adaptation
                    // class, so only the one matching the current adaptation can fire.
                    if (settings.adaptationSettings.adaptation == AdaptationType.GroupedSetsAdaptation && settings.adaptationSettings.GetAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    settings.rewardSettings.rewardType = Reward.RewardType.Coins;
                    // The level passes at 75 percent correct, with at most 2 mistakes per item and
                    // a skip after 5 tries. maxItems is forced to 6 here, replacing, for example,
                    // FluencyTest's 2 or PictureMatchingGame's 4.
                    settings.passSettings.levelPassType = LevelPassType.CorrectPercentage;
                    settings.passSettings.levelPassParameter = 75;
                    settings.passSettings.maxMistakesPerItem = 2;
                    settings.passSettings.skipLevelAfterTries = 5;
                    settings.adaptationSettings.maxItems = 6;
                    break;
                
                // Same adaptation and itemOccurs defaulting as the previous ID, but with a
                // MaxMistakes rule of 5, one mistake per item and a skip after 3 tries. maxItems
                // is not touched.
                case GameID.SINI:
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.PseudoRandomAdaptation;
                    }
                    if (settings.adaptationSettings.adaptation == AdaptationType.PseudoRandomAdaptation && settings.adaptationSettings.GetAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    if (settings.adaptationSettings.adaptation == AdaptationType.GroupedSetsAdaptation && settings.adaptationSettings.GetAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    settings.rewardSettings.rewardType = Reward.RewardType.Coins;
                    // Written unconditionally. This turns always-pass modules such as StoryGame
                    // into mistake-limited ones and replaces the 0 parameter that SegmentationTask
                    // or DialogueGame set with 5.
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 5;
                    settings.passSettings.maxMistakesPerItem = 1;
                    settings.passSettings.skipLevelAfterTries = 3;
                    break;
                
                // Writes the same fields with the same values as the previous case.
                case GameID.AARNE:
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.PseudoRandomAdaptation;
                    }
                    if (settings.adaptationSettings.adaptation == AdaptationType.PseudoRandomAdaptation && settings.adaptationSettings.GetAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(PseudoRandomAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    if (settings.adaptationSettings.adaptation == AdaptationType.GroupedSetsAdaptation && settings.adaptationSettings.GetAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 0) == 0)
                    {
                        settings.adaptationSettings.AddAdaptationParam(GroupedSetsAdaptation.AdaptationParams.itemOccurs, 3);
                    }
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    settings.rewardSettings.rewardType = Reward.RewardType.Coins;
                    settings.passSettings.levelPassType = LevelPassType.MaxMistakes;
                    settings.passSettings.levelPassParameter = 5;
                    settings.passSettings.maxMistakesPerItem = 1;
                    settings.passSettings.skipLevelAfterTries = 3;
                    break;
                
                // Sets the correct, first-correct and wrong item sound paths as module parameters,
                // using the same pop sound for both correct cases. It defaults to pseudo-random
                // adaptation but, unlike the three IDs above, adds no itemOccurs. Pass rule and
                // reward type are not touched.
                case GameID.EELI:
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.CorrectItemSound, "sound/effects/pop0.wav");
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.CorrectOnFirstItemSound, "sound/effects/pop0.wav");
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.WrongItemSound, "sound/effects/wrong.wav");
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.PseudoRandomAdaptation;
                    }
                    // ScoreBarIgnoresPracticeTrials is switched on, and both manual sound replays
                    // and automated stimulus replay are set to 0, overriding the 10 that
                    // letter-sound tests and picture matching chose.
                    settings.moduleSettings.AddModuleParam(BaseTrialGame.BaseModuleParams.ScoreBarIgnoresPracticeTrials, true);
                    settings.trialSettings.allowedSoundReplays = 0;
                    settings.trialSettings.automatedReplayStimuliTime = 0;
                    settings.rewardSettings.scoreMeterType = ScoreMeterType.RADIAL_BOTH;
                    break;
                
                // This ID picks GeneralDimensionAdaptation, a trialCount of 10 and a 50 percent
                // pass rule only when no adaptation was set. A module that already set an
                // adaptation keeps its own pass type as well.
                case GameID.LEO:
                    if (settings.adaptationSettings.adaptation == AdaptationType.UNDEFINED)
                    {
                        settings.adaptationSettings.adaptation = AdaptationType.GeneralDimensionAdaptation;
                        settings.adaptationSettings.trialCount = 10;
                        settings.passSettings.levelPassType = LevelPassType.CorrectPercentage;
                        settings.passSettings.levelPassParameter = 50;
                    }
                    settings.trialSettings.automatedReplayStimuliTime = 10;
                    // Forced to false, which overrides the true set by the word-forming,
                    // base-writing and picture-matching modules.
                    settings.itemSettings.allowChangeItemCase = false;
                    break;
                
                // Unknown IDs, including extended IDs whose folded value has no case, change
                // nothing. The warning is logged only when Game.IsDebugBuild is true, so other
                // builds stay silent.
                default:
                    if (Game.IsDebugBuild) {
                        Debug.LogWarning("No default level settings for game ID " + gameID);
                    }
                    break;
            }
        }
    }
}
