namespace QuateVia.ZalnenorTools.serialization
{
    /// <summary>Identifies the kind of a saved data object.</summary>
    public enum ZalnenorSerializableID
    {
        AvatarSettings
    }
}
