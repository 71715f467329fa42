/*
 * Lists the adaptation kinds available for configuration, each with an explicit number from 0 to
 * 26 and no gaps.
 */
namespace QuateVia.adaptation
{
    /** Enum used for configuring valid adaptation */ 
    public enum AdaptationType
    {
        /// <summary>
        /// UNDEFINED holds 0, which is also the value of an uninitialized AdaptationType field;
        /// because every member is numbered explicitly, reordering or inserting members leaves
        /// existing numbers unchanged, so the next free number is 27.
        /// </summary>
        UNDEFINED                   = 0,
        PseudoRandomAdaptation      = 1,
        VariableLengthLevelAdaptation = 2,
        MemorySpanTaskAdaptation    = 3,
        PictureMatchingAdaptation   = 4,
        GroupedSetsAdaptation       = 5,
        WordFormingAdaptation       = 6,
        SentenceFormingAdaptation   = 7,         
        StoryAdaptation             = 8,
        GeneralDimensionAdaptation  = 9,
        DimensionAdaptation         = 10,
        LetterSoundTestAdaptation   = 11,
        LetterAdaptation            = 12,
        JoinDemoAdaptation          = 13,
        AuditoryDetection           = 14,
        StoryDemoAdaptation         = 15,
        CategoryAdaptation          = 16,
        EkapeliAlkuWordAdaptation   = 17,
        EkapeliAlkuFluencyAdaptation= 18,
        RandomTestAdaptation        = 19,
        SentenceAdaptation          = 20,
        AuditoryDurationAdaptation  = 21,
        FreestyleFormingAdaptation  = 22,
        AuditoryDurationWritingAdaptation = 23,
        PictureLocationGame         = 24,
        TempleGameAdaptation        = 25,
        WritingMissingPartAdaptation = 26,
    }
}
