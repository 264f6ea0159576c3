/*
 * Runs Example.Program.Main end to end with a Console stream redirected. One test loads a
 * temporary instance file and checks the exit code 0, the printed summary and some quoted cell
 * texts. The other passes a path that does not exist and expects exit code 1 and an error that
 * names the file.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and both tests here swap the
    /// process-wide Console streams.
    /// </summary>
    [Collection("UI")]
    public class ExampleTests
    {
        [Fact]
        public void StartShowsOneRowPerJobOfTheLoadedInstance()
        {
            // A fresh GUID in the name keeps concurrent runs from sharing the file, and the
            // finally block deletes it.
            string file = Path.Combine(Path.GetTempPath(), "lc_start_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "2\t20\t1\n0\t40\t50\t0\t0\t1236\t0\t0\t0\n1\t45\t68\t10\t0\t1127\t90\t0\t2\n"
                + "2\t35\t69\t-10\t0\t1130\t90\t1\t0\n3\t42\t66\t10\t0\t1129\t90\t0\t4\n4\t42\t65\t-10\t0\t1130\t90\t3\t0\n");
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, Example.Program.Main(new[] { file }));
            }
            finally
            {
                // The real stream is restored before any assertion, so a failing assert cannot
                // leave later output captured in the writer.
                Console.SetOut(console);
                File.Delete(file);
            }
            string text = output.ToString();
            // Carriage returns are stripped so the expected text also matches on platforms whose
            // newline is CRLF.
            Assert.StartsWith("VR Problem Viewer\nJobs: 2, resources: 2, locations: 5\n", text.Replace("\r", ""));
            Assert.Contains("\"Window close\"", text);
            Assert.Contains("\"1\"", text);
            Assert.Contains("\"3\"", text);
            Assert.Contains("\"2015-10-10 00:47\"", text);
        }

        [Fact]
        public void StartEndsWithTheErrorOfAFileThatDoesNotLoad()
        {
            var error = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(error);
            try
            {
                Assert.Equal(1, Example.Program.Main(new[] { "/nonexistent/lc_missing.txt" }));
            }
            finally
            {
                Console.SetError(console);
            }
            Assert.Contains("lc_missing.txt", error.ToString());
        }
    }
}
