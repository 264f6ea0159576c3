/*
 * Holds a vehicle-routing problem and reads one from a JSON file. Problem keeps its jobs,
 * resources and assignment pairs in private collections and hands out read-only views of them, so
 * changes go only through AddJob, AddResource and the Set methods. Load deserializes the file into
 * the private entry classes, checks that the four required lists are there and passes them to
 * Build. Build turns tick counts into times, location IDs into shared Location objects and the
 * nested lists into a three-dimensional matrix. It applies the pair lists last, NotAssign before
 * AllowAssign, so an allowed pair in the file lifts a barred one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace VRSolver
{
    /// <summary>
    /// A routing problem: the cost weights and limits, the travel-time matrix, the jobs and
    /// resources, and which jobs are fixed to, barred from or allowed on which resources. It keeps
    /// the very objects it is given.
    /// </summary>
    public class Problem
    {
        readonly List<Job> jobs = new List<Job>();
        readonly List<Resource> resources = new List<Resource>();
        /// <summary>
        /// Pairs are tuples compared by value, so adding the same job and resource twice keeps one
        /// entry. allowAssign stores the resource first, the reverse of the other two sets.
        /// </summary>
        readonly HashSet<(String Job, String Resource)> fixAssign = new HashSet<(String Job, String Resource)>();
        readonly HashSet<(String Job, String Resource)> notAssign = new HashSet<(String Job, String Resource)>();
        readonly HashSet<(String Resource, String Job)> allowAssign = new HashSet<(String Resource, String Job)>();
        TravelTime[,,] travelTimes;

        public Problem()
        {
            // Jobs and Resources wrap the lists rather than copying them, so a caller holding them
            // sees jobs and resources added later.
            Jobs = jobs.AsReadOnly();
            Resources = resources.AsReadOnly();
            FixAssign = new ReadOnlySet<(String Job, String Resource)>( fixAssign );
            NotAssign = new ReadOnlySet<(String Job, String Resource)>( notAssign );
            AllowAssign = new ReadOnlySet<(String Resource, String Job)>( allowAssign );
        }

        public double TotalDistanceWeight { get; set; }
        public double TotalWorkTimeWeight { get; set; }
        public double TotalLatenessWeight { get; set; }
        /// <summary>A negative span means no limit.</summary>
        public TimeSpan MaxWorkTime { get; set; }
        /// <summary>A negative span means no limit.</summary>
        public TimeSpan MaxDrivingTime { get; set; }
        public bool LeaveStartLocationAsLateAsPossible { get; set; }

        public IReadOnlyList<Job> Jobs { get; }
        public IReadOnlyList<Resource> Resources { get; }
        /// <summary>The matrix as given, indexed [layer, from, to]; entries may be null.</summary>
        public TravelTime[,,] TravelTimes { get { return travelTimes; } }
        public IReadOnlyCollection<(String Job, String Resource)> FixAssign { get; }
        public IReadOnlyCollection<(String Job, String Resource)> NotAssign { get; }
        public IReadOnlyCollection<(String Resource, String Job)> AllowAssign { get; }

        /// <summary>Keeps the array itself, so later changes to it are seen.</summary>
        public void SetTravelTimes( TravelTime[,,] matrix )
        {
            travelTimes = matrix;
        }

        public void AddJob( Job job )
        {
            // No ID check is made here, so a second job with an ID already present is added too.
            jobs.Add( job );
        }

        public void AddResource( Resource resource )
        {
            resources.Add( resource );
        }

        /// <summary>Pins the job to the resource. IDs are not checked.</summary>
        public void SetFixAssign( String jobId, String resourceId )
        {
            // A pinned pair may also be in notAssign; the two sets are not reconciled here.
            fixAssign.Add( ( jobId, resourceId ) );
        }

        /// <summary>Bars the job from the resource. IDs are not checked.</summary>
        public void SetNotAssign( String jobId, String resourceId )
        {
            notAssign.Add( ( jobId, resourceId ) );
        }

        /// <summary>
        /// Allows the job on the resource, lifting a matching SetNotAssign( jobId, resourceId ).
        /// Note the resource comes first here.
        /// </summary>
        public void SetAllowAssign( String resourceId, String jobId )
        {
            // The removal only undoes a barring made earlier. A SetNotAssign for the same pair
            // called afterwards puts it back into notAssign while the allow pair stays, so the
            // order of calls decides the result.
            allowAssign.Add( ( resourceId, jobId ) );
            notAssign.Remove( ( jobId, resourceId ) );
        }

        /// <summary>
        /// Reads a saved problem: a JSON object with the weights, MaxWorkTime and MaxDrivingTime,
        /// LeaveStartLocationAsLateAsPossible, "Locations" [{ID, Index, Lat, Long}], "TravelTimes"
        /// as [layer][from][to] of {Time, Distance} or null, "Resources", "Jobs" with their
        /// "Parts", and the optional pairs "FixAssign" and "NotAssign" [[job, resource]] and
        /// "AllowAssign" [[resource, job]]. Every time, date and span is a tick count, and
        /// locations are referred to by ID. Any failure raises an InvalidDataException naming the
        /// file.
        /// </summary>
        public static Problem Load( String fileName )
        {
            // The try also covers the check below and Build, so their InvalidDataExceptions are
            // wrapped again, e.g. a missing Jobs list gives "Unable to read problem file 'p.json':
            // Locations, TravelTimes, Resources or Jobs is missing."
            try
            {
                JsonSerializerOptions options = new JsonSerializerOptions();
                // Lets enum values such as Position be written by name, e.g. "Middle".
                options.Converters.Add( new JsonStringEnumConverter() );
                ProblemFile file = JsonSerializer.Deserialize<ProblemFile>( File.ReadAllText( fileName ), options );
                // A file holding just null deserializes to null. Parts and the optional pair lists
                // are not required here; Build treats them as empty when absent.
                if( file == null || file.Locations == null || file.TravelTimes == null || file.Resources == null || file.Jobs == null )
                    throw new InvalidDataException( "Locations, TravelTimes, Resources or Jobs is missing." );
                return Build( file );
            }
            catch( Exception ex )
            {
                throw new InvalidDataException( "Unable to read problem file '" + fileName + "': " + ex.Message, ex );
            }
        }

        static Problem Build( ProblemFile file )
        {
            // Spans and dates are built from tick counts of 100 nanoseconds, e.g. 36000000000
            // gives one hour; a negative count gives the negative span that means no limit.
            Problem problem = new Problem()
            {
                TotalDistanceWeight = file.TotalDistanceWeight,
                TotalWorkTimeWeight = file.TotalWorkTimeWeight,
                TotalLatenessWeight = file.TotalLatenessWeight,
                MaxWorkTime = new TimeSpan( file.MaxWorkTime ),
                MaxDrivingTime = new TimeSpan( file.MaxDrivingTime ),
                LeaveStartLocationAsLateAsPossible = file.LeaveStartLocationAsLateAsPossible
            };

            // Add throws on a repeated or null ID, which Load then reports as an unreadable file.
            // Index is taken as given and not compared with the matrix size.
            Dictionary<String, Location> locations = new Dictionary<String, Location>();
            foreach( LocationEntry l in file.Locations )
                locations.Add( l.ID, new Location( l.ID, l.Index, l.Lat, l.Long ) );

            int layers = file.TravelTimes.Count;
            // The first layer's row count fixes n for all layers, e.g. two layers of three rows
            // each give a [2, 3, 3] matrix; an empty TravelTimes gives [0, 0, 0].
            int n = layers == 0 ? 0 : file.TravelTimes[0].Count;
            TravelTime[,,] matrix = new TravelTime[layers, n, n];
            for( int k = 0; k < layers; ++k )
            {
                // Every layer and every row must hold exactly n items, so a ragged list is
                // rejected instead of being read in part.
                if( file.TravelTimes[k].Count != n )
                    throw new InvalidDataException( "TravelTimes is not square." );
                for( int i = 0; i < n; ++i )
                {
                    if( file.TravelTimes[k][i].Count != n )
                        throw new InvalidDataException( "TravelTimes is not square." );
                    for( int j = 0; j < n; ++j )
                    {
                        TravelTimeEntry t = file.TravelTimes[k][i][j];
                        // A null entry in the file stays null in the matrix.
                        if( t != null )
                            matrix[k, i, j] = new TravelTime( new TimeSpan( t.Time ), t.Distance );
                    }
                }
            }
            problem.SetTravelTimes( matrix );

            foreach( ResourceEntry r in file.Resources )
            {
                // TimeMatrixIndex is copied without checking it against the number of layers. A
                // tick count outside DateTime's range throws, and Load reports it.
                Resource resource = new Resource()
                {
                    ID = r.ID,
                    UseCost = r.UseCost,
                    TimeMatrixIndex = r.TimeMatrixIndex,
                    StartLocation = Find( locations, r.StartLocation ),
                    EndLocation = Find( locations, r.EndLocation ),
                    EarliestStart = new DateTime( r.EarliestStart ),
                    LatestStart = new DateTime( r.LatestStart ),
                    LatestReturn = new DateTime( r.LatestReturn )
                };
                // Without MaxLoad in the file the resource keeps its own empty dictionary; with
                // one, the deserialized dictionary itself is stored.
                if( r.MaxLoad != null )
                    resource.MaxLoad = r.MaxLoad;
                problem.AddResource( resource );
            }

            foreach( JobEntry j in file.Jobs )
            {
                List<JobPart> parts = new List<JobPart>();
                // A job without Parts gets an empty Parts array rather than null.
                foreach( PartEntry p in j.Parts ?? new List<PartEntry>() )
                {
                    JobPart part = new JobPart()
                    {
                        ID = p.ID,
                        Loc = Find( locations, p.Loc ),
                        WindowOpen = new DateTime( p.WindowOpen ),
                        WindowClose = new DateTime( p.WindowClose ),
                        JobTime = new TimeSpan( p.JobTime ),
                        SoftWindowIsUsed = p.SoftWindowIsUsed,
                        SoftWindowClose = new DateTime( p.SoftWindowClose ),
                        Position = p.Position
                    };
                    // Same rule as MaxLoad: the part keeps its empty dictionary unless the file
                    // gives one.
                    if( p.LoadChange != null )
                        part.LoadChange = p.LoadChange;
                    parts.Add( part );
                }
                problem.AddJob( new Job() { ID = j.ID, UnassignedWeight = j.UnassignedWeight, Parts = parts.ToArray() } );
            }

            // Only the first two strings of each pair are read; a pair with fewer throws, and Load
            // reports it.
            foreach( String[] pair in file.FixAssign ?? new List<String[]>() )
                problem.SetFixAssign( pair[0], pair[1] );
            foreach( String[] pair in file.NotAssign ?? new List<String[]>() )
                problem.SetNotAssign( pair[0], pair[1] );
            // Applied after NotAssign so that each allow pair can remove the matching barred pair
            // read just before.
            foreach( String[] pair in file.AllowAssign ?? new List<String[]>() )
                problem.SetAllowAssign( pair[0], pair[1] );
            return problem;
        }

        /// <summary>
        /// A null ID means no location was given and yields null, e.g. a resource without
        /// EndLocation; an ID that is set but absent from Locations is an error.
        /// </summary>
        static Location Find( Dictionary<String, Location> locations, String id )
        {
            if( id == null )
                return null;
            if( !locations.TryGetValue( id, out Location location ) )
                throw new InvalidDataException( "Unknown location '" + id + "'." );
            return location;
        }

        /// <summary>
        /// Mirrors the JSON object. A property missing from the file keeps its default of 0, false
        /// or null; missing required lists are caught in Load, missing optional ones become empty
        /// in Build.
        /// </summary>
        class ProblemFile
        {
            public double TotalDistanceWeight { get; set; }
            public double TotalWorkTimeWeight { get; set; }
            public double TotalLatenessWeight { get; set; }
            /// <summary>
            /// Tick counts, turned into TimeSpan values in Build.
            /// </summary>
            public long MaxWorkTime { get; set; }
            public long MaxDrivingTime { get; set; }
            public bool LeaveStartLocationAsLateAsPossible { get; set; }
            public List<LocationEntry> Locations { get; set; }
            /// <summary>
            /// Indexed [layer][from][to], the same order as the built matrix.
            /// </summary>
            public List<List<List<TravelTimeEntry>>> TravelTimes { get; set; }
            public List<ResourceEntry> Resources { get; set; }
            public List<JobEntry> Jobs { get; set; }
            /// <summary>
            /// Each pair is [job, resource]; AllowAssign below is [resource, job].
            /// </summary>
            public List<String[]> FixAssign { get; set; }
            public List<String[]> NotAssign { get; set; }
            public List<String[]> AllowAssign { get; set; }
        }

        class LocationEntry
        {
            public String ID { get; set; }
            public int Index { get; set; }
            public double Lat { get; set; }
            public double Long { get; set; }
        }

        class TravelTimeEntry
        {
            public long Time { get; set; }
            public double Distance { get; set; }
        }

        class ResourceEntry
        {
            public String ID { get; set; }
            public double UseCost { get; set; }
            public int TimeMatrixIndex { get; set; }
            public String StartLocation { get; set; }
            public String EndLocation { get; set; }
            public long EarliestStart { get; set; }
            public long LatestStart { get; set; }
            public long LatestReturn { get; set; }
            public Dictionary<String, double> MaxLoad { get; set; }
        }

        class JobEntry
        {
            public String ID { get; set; }
            public double UnassignedWeight { get; set; }
            public List<PartEntry> Parts { get; set; }
        }

        class PartEntry
        {
            public String ID { get; set; }
            public String Loc { get; set; }
            public long WindowOpen { get; set; }
            public long WindowClose { get; set; }
            public long JobTime { get; set; }
            public bool SoftWindowIsUsed { get; set; }
            public long SoftWindowClose { get; set; }
            public Dictionary<String, double> LoadChange { get; set; }
            /// <summary>
            /// A part without Position gets Any, the enum's first value.
            /// </summary>
            public JobPart.RoutePosition Position { get; set; }
        }
    }
}
