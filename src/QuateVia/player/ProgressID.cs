/*
 * Defines the ushort keys that identify pieces of player progress, numbered explicitly from 1 to
 * 51. The System namespace is imported for the Obsolete attribute on two retired keys.
 */
using System;

namespace QuateVia.player
{
    /// <summary>
    /// Keys use fixed ushort values, and no key is 0. Never reuse a number; the next new key is 52.
    /// </summary>
    public enum ProgressID : ushort
    {
        /// <summary>
        /// Starting at 1 means default(ProgressID), which is 0, matches no named key.
        /// </summary>
        itemCase = 1,
        levelQueue = 2,
        lastAssessment = 3,
        disallowedLevels = 4,
        helpPlayed = 5,
        rewardLevels = 6,
        taskCoinCount = 7,
        flowGameProgress = 8,
        starGameProgress = 9,
        starGamePatterId = 10,
        mapScreenProgress = 11,
        mapScreenPlayerPosition = 12,
        playerInventory = 13,
        unlockedHairColors = 14,
        unlockedClothesColors = 15,
        levelsPlayedWhenVisitedShopScreen = 16,
        avatarScalerData = 17,
        /// <summary>
        /// Obsolete members stay declared so their numbers 18 and 19 remain reserved; any use of
        /// them produces a compiler warning pointing to shopProgressData.
        /// </summary>
        [Obsolete("Use shopProgressData instead!")]
        shopScreenProgress = 18,
        [Obsolete("Use shopProgressData instead!")]
        playersShopScreenProgress = 19,
        levelsPlayedBeforeShowingNextShopScreen = 20,
        adaptationItemKnowledgeLimit = 21,
        adaptationTrigger = 22,
        stickerBook = 23,
        hasPlayed = 24,
        pendingCoins = 25,
        gameFinished = 26,
        shopProgressData = 27,
        treasureChest = 28,
        playerPicture = 29,
        playerPictureTimeStamp = 30,
        letterCase = 31,
        playerTutorial = 32,
        EkapeliAlkuWordAdaptationIndex = 33,
        SeenDemosCount = 34,
        readingLevelSetting = 35,
        EkapeliAlkuWordAdaptationDistractorCount = 36,
        AdaptiveReadingSpeed = 37,
        EkapeliMaahanmuuttajaContentLanguage = 38,
        LevelToBeRemovedFromQueue = 39,
        MapHasQueuedLevel = 40,
        AuditoryDurationAnswerHistory = 41,
        FreestyleFormingProgress = 42,
        LevelSelectorShouldResetLevels = 43,
        DimensionOn = 44,
        LevelsFile = 45,
        extraActivityTimeRemaining = 46,
        AuditoryDurationWritingAdaptationIndex = 47,
        GameWorldState = 48,
        GameWorld = 49,
        /// <summary>
        /// Values are explicit, so the order of members in this list does not affect any key's
        /// number.
        /// </summary>
        ShopAvailableInventories = 50,
        /// <summary>Times passed by level full name.</summary>
        playedLevels = 51,
    }
}
