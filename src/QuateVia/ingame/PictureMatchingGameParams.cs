namespace QuateVia.ingame
{
    /// <summary>
    /// Stands in for PictureMatchingGame.cs until the mini-games issue joins it, so that
    /// PictureMatchingAdaptation builds: only the enum members the adaptation reads. That issue
    /// deletes this file when it joins PictureMatchingGame.cs.
    /// </summary>
    public class PictureMatchingGame : BaseTrialGame
    {
        public enum MatchingItemType
        {
            TextAndImage,
            Text,
        }

        public enum ModuleParams
        {
            [Template(typeof(MatchingItemType))]
            ItemType,
        }
    }
}
