using System;
using QuateVia.levels;

namespace QuateVia.adaptation
{
    /// <summary>
    /// Makes the adaptation a level's adaptationSettings.adaptation names.
    /// </summary>
    public static class AdaptationFactory
    {
        /// <summary>
        /// A new adaptation for the level, its level and levelSettings set, set up and given the
        /// level's content; throws for a type this game has no adaptation for.
        /// </summary>
        public static AdaptationBase Create(GameLevel level)
        {
            AdaptationBase adaptation;
            switch (level.settings.adaptationSettings.adaptation)
            {
                case AdaptationType.TempleGameAdaptation:
                    adaptation = new TempleGameAdaptation();
                    break;
                case AdaptationType.PictureLocationGame:
                    adaptation = new PictureLocationGameAdaptation();
                    break;
                case AdaptationType.PictureMatchingAdaptation:
                    adaptation = new PictureMatchingAdaptation();
                    break;
                case AdaptationType.FreestyleFormingAdaptation:
                    adaptation = new FreestyleFormingAdaptation();
                    break;
                case AdaptationType.StoryDemoAdaptation:
                    adaptation = new StoryDemoAdaptation();
                    break;
                default:
                    throw new ArgumentException("Adaptation " + level.settings.adaptationSettings.adaptation + " not supported");
            }
            adaptation.level = level;
            adaptation.levelSettings = level.settings;
            adaptation.SetupAdaptation();
            adaptation.SetContent(level.contentRawData);
            return adaptation;
        }
    }
}
