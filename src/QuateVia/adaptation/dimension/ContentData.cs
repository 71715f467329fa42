/*
 * Holds one content string with its instance list, which starts empty, and two distractor lists
 * that stay null until assigned.
 */
using System.Collections.Generic;

namespace QuateVia.adaptation.dimension
{
    public class ContentData
    {
        public string                   content;
        public IList<string>            instances = new List<string>();
        public List<string>             distractors;
        public List<string>             forbiddenDistractors;

    }
}
