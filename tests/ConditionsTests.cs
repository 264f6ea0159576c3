/*
 * Tests two Rule implementations through Evaluate(previous, first, second). ChainedRule holds only
 * when the previous result is true and the first number is strictly larger, so equal numbers fail.
 * PassThroughRule returns the previous result whatever the numbers are.
 */
using Conditions;
using Xunit;

namespace Tests
{
    public class ConditionsTests
    {
        [Fact]
        public void ChainedRuleHoldsOnlyWhenPreviousAndFirstAboveSecond()
        {
            Rule rule = new ChainedRule();
            Assert.True(rule.Evaluate(true, 2, 1));
            Assert.False(rule.Evaluate(true, 1, 2));
            Assert.False(rule.Evaluate(true, 1, 1));
            Assert.False(rule.Evaluate(false, 2, 1));
        }

        [Fact]
        public void PassThroughRuleReturnsPrevious()
        {
            Rule rule = new PassThroughRule();
            Assert.True(rule.Evaluate(true, 1, 2));
            Assert.False(rule.Evaluate(false, 2, 1));
        }
    }
}
