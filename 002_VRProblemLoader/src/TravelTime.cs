using System;

namespace VRSolver
{
    /// <summary>
    /// One entry of the travel-time matrix: the time and the distance from one location to
    /// another.
    /// </summary>
    public class TravelTime
    {
        public TravelTime( TimeSpan time, double distance )
        {
            Time = time;
            Distance = distance;
        }

        public TimeSpan Time { get; }
        public double Distance { get; }
    }
}
