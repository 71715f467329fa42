using System;
using UnityEngine;

namespace QuateVia
{
    /// <summary>
    /// The game as it runs: Ekapeli.EkapeliInstance is the running game.
    /// </summary>
    public class Ekapeli : Game
    {
        public static Ekapeli EkapeliInstance { get { return Instance as Ekapeli; } }

        /// <summary>True while the test robot plays instead of a player.</summary>
        public bool TestRobotActive { get; private set; }

        /// <summary>True when the given time has passed since the game was first run here.</summary>
        public static bool CheckExpiration(TimeSpan expirationLength)
        {
            bool expired = DateTime.UtcNow - FirstRunDate >= expirationLength;
            if (expired) Debug.LogWarning("The game has expired.");
            return expired;
        }

        /// <summary>Tells the player that the disk is full.</summary>
        public void DiskSpaceWarning()
        {
            MenuManager.Instance.ShowErrorDialog(null, Language.Get("diskFull", "ZalnenorUnity"));
        }

        public void SetTestRobotActive(bool active)
        {
            TestRobotActive = active;
        }

        public static void ExitGame()
        {
            Exited = true;
            Application.Quit();
        }
    }
}
