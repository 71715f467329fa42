// Stands in for the game's log server (LogServer). It never connects: ConnectionAvailable is
// false and a send answers NoConnection, so logs stay on the device.
using System;
using QuateVia.player;
using QuateVia.user;

namespace QuateVia.connection
{
    public class LogServer
    {
        public static LogServer Instance { get; } = new LogServer();

        public static bool ConnectionAvailable { get { return false; } }

        public static bool InstanceProcessing { get { return false; } }

        /// <summary>Runs the call at once.</summary>
        public void QueueNetworkCall(Action call, int priority)
        {
            call();
        }

        /// <summary>Sends the player's logs and returns when done; the callback may be null.</summary>
        public void SendLogs(User user, Player player, Action<ZalnenorStatusCode> callback, bool fullLogs)
        {
            callback?.Invoke(ZalnenorStatusCode.NoConnection);
        }
    }
}
