using System.Collections.Generic;
using QuateVia.player;

namespace QuateVia.ingame.freestyleforming
{
    /// <summary>
    /// Knows an item of a freestyle trial when the current player's FreestyleFormingProgress
    /// (trial name to the items known in it) lists it.
    /// </summary>
    public class FreeStyleItemKnownChecker : IFreestyleItemKnownCheck
    {
        public bool IsKnown(string trialname, string item)
        {
            List<string> known = PlayerHandler.CurrentPlayer.progress.GetFromDictionary<string, List<string>>(ProgressID.FreestyleFormingProgress, trialname);
            return known != null && known.Contains(item);
        }
    }
}
