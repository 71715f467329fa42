namespace QuateVia.game
{
    /// <summary>Prices and how the shop's stock grows.</summary>
    public class ShopSettings
    {
        public enum ProgressType
        {
            Dynamic,
            /// <summary>The share of the level list passed.</summary>
            PassedLevelsPercentage,
            /// <summary>Times passed over passedLevelsTarget.</summary>
            PassedLevelCountPercentage,
            MagicNumber = PassedLevelsPercentage
        }

        public float shopPriceMultiplier = 1;
        public ProgressType progressType = ProgressType.Dynamic;
        public bool showLockedItems;
        /// <summary>The progress at which every item is unlocked.</summary>
        public float dynamicLimit = 1;
        public float passedLevelsTarget;
    }
}
