namespace QuateVia.adaptation
{
    /// <summary>
    /// Role of an item in a trial: a model is only shown, a selection item can be picked.
    /// </summary>
    public enum ItemType
    {
        SELECTION,
        MODEL,
    }
}
