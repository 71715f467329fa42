namespace QuateVia.levelchooser
{
    /// <summary>Chooses levels by the content dimensions, after a pre-assessment stream.</summary>
    public class GeneralDimensionLevelChooser : LevelChooser
    {
        public string preAssessmentStreamName;
    }
}
