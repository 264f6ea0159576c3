namespace Conditions
{
    /// <summary>
    /// Comparisons used by the rules.
    /// </summary>
    internal static class Ordering
    {
        /// <summary>
        /// True when a is ordered before b.
        /// </summary>
        internal static bool IsBefore(double a, double b)
        {
            return a < b;
        }
    }
}
