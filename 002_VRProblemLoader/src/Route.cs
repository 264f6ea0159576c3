using System.Collections.Generic;

namespace VRSolver
{
    /// <summary>
    /// The ordered stops of one resource in a solution. A stop is a job and the index of one of
    /// its parts.
    /// </summary>
    public class Route
    {
        internal Route( Resource resource, IReadOnlyList<(Job Job, int Part)> stops )
        {
            Resource = resource;
            Stops = stops;
        }

        public Resource Resource { get; }
        public IReadOnlyList<(Job Job, int Part)> Stops { get; }
    }
}
