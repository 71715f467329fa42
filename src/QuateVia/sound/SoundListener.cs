namespace QuateVia.sound
{
    /// <summary>Called when a sound (the last of a queue) has played.</summary>
    public delegate void SoundListener(PlayingSound sound);
}
