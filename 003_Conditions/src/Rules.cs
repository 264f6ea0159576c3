namespace Conditions
{
    /// <summary>
    /// Ordering.IsBefore runs only when previous is true; arguments are swapped.
    /// </summary>
    internal class ChainedRule : Rule
    {
        internal override bool Evaluate(bool previous, double first, double second)
        {
            return previous && Ordering.IsBefore(second, first);
        }
    }

    /// <summary>
    /// Ignores both values.
    /// </summary>
    internal class PassThroughRule : Rule
    {
        internal override bool Evaluate(bool previous, double first, double second)
        {
            return previous;
        }
    }
}
