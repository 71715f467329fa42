/// <summary>
/// What a trial object shows: its item for answering, nothing, or its item greyed out.
/// </summary>
public enum TrialItemState
{
    ACTIVE,
    INACTIVE,
    DISABLED,
}
