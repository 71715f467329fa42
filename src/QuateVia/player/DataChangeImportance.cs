namespace QuateVia.player
{
    /// <summary>Whether a change of a player's data is to be sent to the server.</summary>
    public enum DataChangeImportance
    {
        Normal,
        DoesNotTriggerSaveToServer
    }
}
