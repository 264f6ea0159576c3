using System;

namespace VRSolver
{
    /// <summary>
    /// A point that jobs and resources refer to. Index is its row and column in the travel-time
    /// matrix.
    /// </summary>
    public class Location
    {
        public Location( String id, int index, double lat, double lng )
        {
            ID = id;
            Index = index;
            Lat = lat;
            Long = lng;
        }

        public String ID { get; }
        public int Index { get; }
        public double Lat { get; set; }
        public double Long { get; set; }
    }
}
