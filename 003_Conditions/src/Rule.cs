namespace Conditions
{
    /// <summary>
    /// Base of the condition rules: decides from the previous result and two values.
    /// </summary>
    internal abstract class Rule
    {
        internal abstract bool Evaluate(bool previous, double first, double second);
    }
}
