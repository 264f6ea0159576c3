using System.Linq;
using PlatformStub;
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

    /// <summary>
    /// Reads the stand-in's painted output.
    /// </summary>
    public static class Painted
    {
        /// <summary>
        /// The painted lines of one kind of drawing call, e.g. "Text".
        /// </summary>
        public static string[] Lines(string kind)
        {
            return StubPlatform.Paint().Split('\n').Where(l => l.StartsWith(kind + " ")).ToArray();
        }
    }
}
