/*
 * Picks a random element from a list while recording the ToString() value of every pick it makes,
 * so that a pick matching both of the two most recent picks is redrawn. An empty list gives
 * default(T), and a one-element list returns that element without recording it.
 */
using System;
using System.Collections.Generic;
using QuateVia;

namespace QuateVia.adaptation
{
    /// <summary>
    /// For selecting which item out of a given list is the target
    /// </summary>
    public class TargetSelector
    {
        private readonly IList<string> previousQuestions = new List<string>();

        public virtual T GetTarget<T>(IList<T> instances, System.Random rand)
        {
            if (instances.Count <= 0)
            {
                return default(T);
            }
            else if (instances.Count == 1)
            {
                return instances[0];
            }

            T selected = instances[rand.Next(instances.Count)];

            if (previousQuestions.Count > 1)
            {
                bool newTargetNeeded = true;

                for (int tryCount = 0; newTargetNeeded && tryCount < 100; tryCount++)
                {
                    selected = instances[rand.Next(instances.Count)];
                    newTargetNeeded = false;

                    int prevAnswerCount = 1;
                    // Compares the candidate with the last two recorded picks, case-insensitively
                    // by ToString(). The count starts at 1, so 3 means this would be the third
                    // identical pick in a row. In that case up to 100 redraws are tried, and the
                    // last draw is kept whatever it is.
                    for (int i = previousQuestions.Count - 2; i < previousQuestions.Count; i++)
                    {
                        if (previousQuestions[i].Equals(selected.ToString(),
                                                        StringComparison.OrdinalIgnoreCase))
                        {
                            prevAnswerCount++;
                        }
                    }
                    if (prevAnswerCount > 2)
                    {
                        newTargetNeeded = true;
                    }
                }
            }
            previousQuestions.Add(selected.ToString());

            return selected;
        }
    }
}
