namespace QuateVia.ingame
{
    /// <summary>
    /// What a module does after a correct answer (module param TrialCorrectFeedBack).
    /// </summary>
    public enum TrialCorrectFeedback
    {
        ShowCorrect,
        NoFeedback,
    }
}
