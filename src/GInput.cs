/// <summary>
/// The game's input switch: off while a sequence such as the fireworks or a player's selection
/// plays, so that the world ignores clicks.
/// </summary>
public static class GInput
{
	public static bool inputEnabled = true;
}
