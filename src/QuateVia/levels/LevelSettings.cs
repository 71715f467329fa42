using System;
using System.Collections.Generic;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.ingame;

namespace QuateVia.levels
{
    /// <summary>
    /// Settings of one level, grouped by what they steer. LevelSettingsExtensions fills in the
    /// defaults of the level's module and of the game's profile.
    /// </summary>
    public class LevelSettings
    {
        public string levelIcon;
        public string background;
        public ModuleSettings moduleSettings = new ModuleSettings();
        public AnalysisSettings analysisSettings = new AnalysisSettings();
        public AdaptationSettings adaptationSettings = new AdaptationSettings();
        public RewardSettings rewardSettings = new RewardSettings();
        public ItemSettings itemSettings = new ItemSettings();
        public PassSettings passSettings = new PassSettings();
        public TrialSettings trialSettings = new TrialSettings();

        /// <summary>
        /// The module that plays the level and its parameters (keys: the modules' ModuleParams).
        /// </summary>
        public class ModuleSettings
        {
            public IngameModule gameModule;
            public int maxItemsOnScreen;
            private readonly Params moduleParams = new Params();

            public void AddModuleParam<T>(Enum key, T value)
            {
                moduleParams.Add(key, value);
            }

            public T GetModuleParam<T>(Enum key, T defaultValue)
            {
                return moduleParams.Get(key, defaultValue);
            }
        }

        /// <summary>
        /// Parameters under the enum keys of the modules and adaptations.
        /// </summary>
        private class Params
        {
            private readonly Dictionary<Enum, object> values = new Dictionary<Enum, object>();

            public void Add<T>(Enum key, T value)
            {
                values[key] = value;
            }

            /// <summary>
            /// The stored value (the very object for reference types), or defaultValue when none
            /// of type T is stored.
            /// </summary>
            public T Get<T>(Enum key, T defaultValue)
            {
                object value;
                return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
            }
        }

        public class AnalysisSettings
        {
            public LevelIntention levelIntention;
            public AnalysisMethod analysisMethod;
        }

        /// <summary>
        /// The adaptation that makes the trials, its item and trial counts and its parameters
        /// (keys: the adaptations' AdaptationParams).
        /// </summary>
        public class AdaptationSettings
        {
            public AdaptationType adaptation;
            public int minItems = 2;
            public int maxItems = 4;
            public int trialCount = 5;
            public int maximumTrialCount;
            public int practiceTrialsInBeginning;
            public bool CountOnlyCorrectTrialsForLevelEnding;
            private readonly Params adaptationParams = new Params();

            public void AddAdaptationParam<T>(Enum key, T value)
            {
                adaptationParams.Add(key, value);
            }

            public T GetAdaptationParam<T>(Enum key, T defaultValue)
            {
                return adaptationParams.Get(key, defaultValue);
            }
        }

        public class RewardSettings
        {
            public ScoreMeterType scoreMeterType;
            /// <summary>The game's default reward until the level's defaults set one.</summary>
            public Reward.RewardType rewardType = GameSettings.rewardSettings != null ? GameSettings.rewardSettings.defaultReward : Reward.RewardType.None;
            public string rewardParameter;
        }

        public class ItemSettings
        {
            /// <summary>
            /// Whether the player's letter case setting may change the case of the items.
            /// </summary>
            public bool allowChangeItemCase;
        }

        /// <summary>
        /// When the level passes, and its timeouts in seconds.
        /// </summary>
        public class PassSettings
        {
            public LevelPassType levelPassType;
            public int levelPassParameter;
            public int maxMistakesPerItem;
            public int skipLevelAfterTries;
            public float levelPauseTimeout;
            public float trialPauseTimeout;
            public float levelTimeOut;
            public float desiredContentTime;
        }

        public class TrialSettings
        {
            /// <summary>
            /// Seconds after which the stimulus replays by itself; 0 turns this off.
            /// </summary>
            public float automatedReplayStimuliTime;
            /// <summary>
            /// How often the player may replay the stimulus; -1 sets no limit.
            /// </summary>
            public int allowedSoundReplays = -1;
            public string soundFolder;
        }
    }
}
