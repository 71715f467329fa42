// Stands in for the game's data server (GameServer). It never connects: ConnectionAvailable is
// false and nothing is ever being processed, so the game keeps its data local.
namespace QuateVia.connection
{
    public class GameServer
    {
        public static GameServer Instance { get; } = new GameServer();

        public static bool ConnectionAvailable { get { return false; } }

        public static bool InstanceProcessing { get { return false; } }
    }
}
