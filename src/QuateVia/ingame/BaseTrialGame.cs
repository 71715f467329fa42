namespace QuateVia.ingame
{
    /// <summary>
    /// Base of the trial mini-games; so far only the keys of the parameters every such module
    /// reads (the mini-games issue writes the module itself).
    /// </summary>
    public abstract class BaseTrialGame : GameModule
    {
        public enum BaseModuleParams
        {
            [Template(typeof(QuateVia.ingame.TrialWrongFeedback))]
            TrialWrongFeedback,
            [Template(typeof(QuateVia.ingame.TrialCorrectFeedback))]
            TrialCorrectFeedBack,
            [Template(typeof(float))]
            TrialSkipButtonTime,
            [Template(typeof(bool))]
            RepeatSoundAfterWrong,
            [Template(typeof(bool))]
            ScoreBarIgnoresPracticeTrials,
            [Template(typeof(string))]
            CorrectItemSound,
            [Template(typeof(string))]
            CorrectOnFirstItemSound,
            [Template(typeof(string))]
            WrongItemSound,
        }
    }
}
