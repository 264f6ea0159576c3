using System;
using System.Collections.Generic;

namespace VRSolver
{
    /// <summary>
    /// One visit of a job: where it happens, its time window, how long it takes and how it
    /// changes the load carried.
    /// </summary>
    public class JobPart
    {
        /// <summary>
        /// Where the part may sit in a route. Any is the default and sets no limit.
        /// </summary>
        public enum RoutePosition
        {
            Any,
            Middle,
        }

        public String ID { get; set; }
        public Location Loc { get; set; }
        public DateTime WindowOpen { get; set; }
        public DateTime WindowClose { get; set; }
        public TimeSpan JobTime { get; set; }
        public bool SoftWindowIsUsed { get; set; }
        public DateTime SoftWindowClose { get; set; }
        public Dictionary<String, double> LoadChange { get; set; } = new Dictionary<String, double>();
        public RoutePosition Position { get; set; }
    }
}
