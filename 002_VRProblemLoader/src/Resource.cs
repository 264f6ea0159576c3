using System;
using System.Collections.Generic;

namespace VRSolver
{
    /// <summary>
    /// A vehicle or worker: where it starts and ends, its shift times, its cost of use and the
    /// most it can carry of each load kind.
    /// </summary>
    public class Resource
    {
        public String ID { get; set; }
        public double UseCost { get; set; }
        public int TimeMatrixIndex { get; set; }
        public Location StartLocation { get; set; }
        public Location EndLocation { get; set; }
        public DateTime EarliestStart { get; set; }
        public DateTime LatestStart { get; set; }
        public DateTime LatestReturn { get; set; }
        public Dictionary<String, double> MaxLoad { get; set; } = new Dictionary<String, double>();
    }
}
