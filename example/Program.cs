/*
 * Program.Main takes exactly one instance path, starts the text-painted window, loads the problem
 * and builds a jobs table on the stub's UI thread. It then prints the window title, the problem's
 * counts and the painted drawing calls. The exit code is 2 for a wrong argument count, 1 when
 * loading throws and 0 otherwise.
 */
using System;
using System.Globalization;
using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using VRProblemLoader;
using VRSolver;

namespace Example
{
    /// <summary>
    /// The start: opens the stand-in window, loads a vehicle-routing instance and shows its jobs
    /// in a table, then prints the title, the problem's counts and the painted window.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <instance file>");
                return 2;
            }
            // Start runs on the stub's UI thread and fills the framework's graphics, window and
            // input slots before any control below is created.
            MainSimpleWindow main = StubPlatform.Start(800, 600, "VR Problem Viewer");
            Problem problem;
            try
            {
                // Any exception from loading is reported by its message alone, with exit code 1.
                problem = new ProblemLoader().LoadInstance(args[0]);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            // Invoke builds the controls on the UI thread and waits, so the table is attached
            // before the size is set and Paint runs.
            StubPlatform.Invoke(() =>
            {
                var columns = new[]
                {
                    new TableColumn("ID", 150, 0),
                    new TableColumn("Parts", 60, 1),
                    new TableColumn("Window open", 160, 2),
                    new TableColumn("Window close", 160, 3),
                };
                var dataSource = new TextTableDataSource(columns);
                foreach (Job job in problem.Jobs)
                {
                    // The two window columns come from the first part only, so every job needs at
                    // least one part.
                    JobPart first = job.Parts[0];
                    dataSource.bodyRowSet.AddRow(new[]
                    {
                        new ContentAndStyle(job.ID),
                        new ContentAndStyle(job.Parts.Length.ToString(CultureInfo.InvariantCulture)),
                        new ContentAndStyle(first.WindowOpen.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)),
                        new ContentAndStyle(first.WindowClose.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture)),
                    });
                }
                main.AddChild(new ScrollableTable(dataSource));
            });
            // Start already set this size, so SizeChanged fires again with equal previous and new
            // sizes.
            StubPlatform.Graphics.SetSize(800, 600);

            Console.WriteLine(StubPlatform.Window.Title);
            // The location count is the length of the travel-time matrix's second dimension.
            Console.WriteLine("Jobs: " + problem.Jobs.Count + ", resources: " + problem.Resources.Count + ", locations: " + problem.TravelTimes.GetLength(1));
            Console.Write(StubPlatform.Paint());
            return 0;
        }
    }
}
