using Xunit;

namespace Tests
{
    /// <summary>
    /// The framework keeps its platform slots, theme and input manager in statics, so every test
    /// that runs it through the stand-in is in this one collection, run one at a time.
    /// </summary>
    [CollectionDefinition("UI", DisableParallelization = true)]
    public class UiCollection
    {
    }
}
