namespace QuateVia.game
{
    /// <summary>The mouse button was pressed over the object.</summary>
    public class MouseDownEvent : MouseEvent
    {
    }
}
