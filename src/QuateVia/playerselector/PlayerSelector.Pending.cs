// Holds the two statics of PlayerSelector that LoginScreen calls until the player selector's issue
// joins PlayerSelector.cs; that issue deletes this file.
namespace QuateVia.playerselector
{
    public class PlayerSelector : GameModule
    {
        public static void ForcePlayersReload()
        {
        }

        public static void StartPlayerSelector()
        {
            Game.Instance.ActivateModule(SceneName.PlayerSelector);
        }
    }
}
