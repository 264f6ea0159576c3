/*
 * Runs a repeating loop: Start awaits Interval, raises Tick, then calls
 * SimpleGraphicsManager.Current.Render, until Stop is called or a newer Start takes over. When the
 * loop ends, Render runs one final time, and the task returned by Start completes.
 */
using SimpleFramework;
using System;
using System.Threading.Tasks;

namespace SimpleFramework.Threading
{
    internal class SimpleDispatcherTimer
    {
        public TimeSpan Interval { get; set; } = new TimeSpan(0, 0, 1);
        bool stopped = true;
        // Counts the starts, so a loop left waiting by Stop ends even if Start runs again.
        int runs;

        public event EventHandler Tick;

        internal async Task Start()
        {
            stopped = false;
            int run = ++runs;
            do
            {
                await Task.Delay(Interval);
                if (stopped || run != runs) break;
                Tick?.Invoke(this, EventArgs.Empty);
                SimpleGraphicsManager.Current.Render();
            }
            while (stopped == false);

            SimpleGraphicsManager.Current.Render();
        }

        internal void Stop()
        {
            stopped = true;
        }
    }
}
