namespace QuateVia.ingame
{
    /// <summary>
    /// What a module does after a wrong answer (module param TrialWrongFeedback).
    /// </summary>
    public enum TrialWrongFeedback
    {
        EndShowCorrect,
        DisableAnswer,
        EndNoFeedback,
    }
}
