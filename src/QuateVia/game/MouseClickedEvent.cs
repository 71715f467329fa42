namespace QuateVia.game
{
    /// <summary>The mouse button was pressed and released over the same object.</summary>
    public class MouseClickedEvent : MouseEvent
    {
    }
}
