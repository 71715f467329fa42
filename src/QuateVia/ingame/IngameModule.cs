/*
 * Enumerates the in-game module kinds with implicit values counting up from 0 in declaration order
 * to 40; the trailing comments record each member's number.
 */
namespace QuateVia.ingame
{
    public enum IngameModule
    {
        /// <summary>
        /// Generic is 0 and thus the default of an unset IngameModule. Numbers follow position
        /// only, so inserting or removing a member shifts every later value and leaves the trailing
        /// comments out of step, while appending at the end keeps existing values.
        /// </summary>
        Generic,                    // 0
        ClassicGame,                // 1
        PlainClassicGame,           // 2
        WordFormingGame,            // 3
        PirateGame,                 // 4
        LadderGameClassic,          // 5
        LadderGameModern,           // 6
        StoryGame,                  // 7
        FrogGame,                   // 8
        LetterSoundTest,            // 9
        ShootingRangeGame,          // 10
        BaseWritingGame,            // 11
        FlowGame,                   // 12
        DiggingGame,                // 13
        StarGame,                   // 14
        BalloonGameClassic,         // 15
        BalloonGameContinuous,      // 16
        JoinDemo,                   // 17
        StoryDemo,                  // 18
        AuditoryDetection,          // 19
        QuizGame,                   // 20
        PhonologyTest,              // 21
        PhonologyTestLarge,         // 22
        FluencyTest,                // 23
        MemoryTaskColours,          // 24
        SentenceForming,            // 25
        LetterSoundTestGrouped,     // 26
        SelectionDemo,              // 27
        SegmentationTask,           // 28
        SectionPicking,             // 29
        DialogueGame,               // 30
        FlashlightGame,             // 31
        FlashingTextGame,           // 32
        PictureMatchingGame,        // 33
        Karaoke,                    // 34
        FreestyleForming,           // 35
        MinimalPairDemo,            // 36
        IslandsLevelSelector,       // 37
        MicrophoneRecorderGame,     // 38
        TempleGame,                 // 39
        /// <summary>
        /// Last member, currently 40; a member added after it needs a comma here.
        /// </summary>
        PictureLocationGame         // 40
    }
}
