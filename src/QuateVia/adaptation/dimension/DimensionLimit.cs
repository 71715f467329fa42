namespace QuateVia.adaptation.dimension
{
    /// <summary>
    /// Holds the content of one type at a limit until any of the named triggers is reached.
    /// </summary>
    public class DimensionLimit
    {
        public readonly ContentType contentType;
        public readonly int limit;
        public readonly string[] triggerNames;
        /// <summary>Levels held back with the content.</summary>
        public readonly string[] levelNames;

        public DimensionLimit(ContentType contentType, int limit, string triggerName, string[] levelNames)
            : this(contentType, limit, new[] { triggerName })
        {
            this.levelNames = levelNames;
        }

        public DimensionLimit(ContentType contentType, int limit, string[] triggerNames)
        {
            this.contentType = contentType;
            this.limit = limit;
            this.triggerNames = triggerNames;
        }
    }
}
