namespace QuateVia.game
{
    /// <summary>Listens to one type of event on a game object.</summary>
    public delegate void GameEventListener<T>(T e) where T : BaseEvent;
}
