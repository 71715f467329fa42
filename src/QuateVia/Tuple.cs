/*
 * A pair whose two values are set by the constructor and are read-only outside the class.
 */
namespace QuateVia
{
    /// <summary>A pair of values.</summary>
    public class Tuple<T1, T2>
    {
        public T1 First { get; private set; }
        public T2 Second { get; private set; }

        public Tuple(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }
}
