using System;

namespace VRSolver
{
    /// <summary>
    /// A piece of work made of one or more parts that one resource visits in order. Leaving it
    /// unassigned costs UnassignedWeight.
    /// </summary>
    public class Job
    {
        public String ID { get; set; }
        public double UnassignedWeight { get; set; }
        public JobPart[] Parts { get; set; }
    }
}
