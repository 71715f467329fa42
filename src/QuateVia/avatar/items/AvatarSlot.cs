namespace QuateVia.avatar.items
{
    /// <summary>Where on the avatar an item is worn; one item shows per slot.</summary>
    public enum AvatarSlot
    {
        feet,
        hair,
        hands,
        pants,
        shirt
    }
}
