/// <summary>
/// The direction SwipeEventTrigger reports; DIAGONAL when neither axis dominates.
/// </summary>
public enum SwipeDirection
{
	UP,
	DOWN,
	LEFT,
	RIGHT,
	DIAGONAL
}
