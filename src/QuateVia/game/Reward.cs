/*
 * Holds the reward kinds and the game-wide reward settings as plain data, with no logic of its
 * own.
 */
namespace QuateVia.game
{
    /// <summary>Rewards for played levels.</summary>
    public static class Reward
    {
        public enum RewardType
        {
            None,
            Coins,
            ConstantCoins
        }

        /// <summary>The game-wide reward settings.</summary>
        public class RewardSettings
        {
            public RewardType defaultReward;
            public int constantCoinsRewardAmount;
            /// <summary>
            /// Starts at 1, the multiplier that leaves a value unchanged.
            /// </summary>
            public float rewardCoinMultiplier = 1;
            public bool showLevelSummary;
            public bool showFireworksReward;
        }
    }
}
