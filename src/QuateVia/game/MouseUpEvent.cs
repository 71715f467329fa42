namespace QuateVia.game
{
    /// <summary>The mouse button was released over the object.</summary>
    public class MouseUpEvent : MouseEvent
    {
    }
}
