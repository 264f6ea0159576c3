/*
 * Turns several on-disk vehicle-routing instance formats into a VRSolver Problem. LoadInstance
 * picks a reader from the file name, and each reader here gives every Location a sequential index,
 * sizes a one-layer TravelTime matrix from the final location count, fills it by those indices and
 * then adds resources and jobs to the Problem. Locations must therefore all be known before the
 * matrix is built, which is why most readers pass over their input more than once. The
 * coordinate-based readers compute Euclidean times through CalcTimeDist and keep parsed lines in
 * ParsedJob and ParsedJobParts until pickups can be paired with deliveries. LoadSolution reuses
 * the same dispatch before reading a solution against the loaded problem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using VRSolver;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace VRProblemLoader
{
    /// <summary>
    /// Holds no fields of its own: every loader builds its own lookup tables, matrix and Problem in
    /// local variables, so one instance can load several instances in turn without anything
    /// carrying over between calls.
    /// </summary>
    public class ProblemLoader
    {
        /// <summary>
        /// Selects the tick multiplier in CalcTimeDist, so a Euclidean distance of 1 becomes one
        /// minute of travel under Mins and one second under Secs; the distance stored beside the
        /// time is the same either way.
        /// </summary>
        enum Units
        {
            Mins,
            Secs,
        }
        /// <summary>
        /// Chooses a reader from the file name alone, except that .json content is inspected for a
        /// PlanningParameters key. Extension tests run first, then the name tests in a fixed order,
        /// and the first match wins: prob_v1_a.txt goes to LoadRopke, not Load_tc_Ver1. StartsWith
        /// and EndsWith ignore case, but Contains is ordinal and case-sensitive, so a name holding
        /// _V1_ instead of _v1_ falls through to LoadLiLim, which also takes every name that
        /// matches nothing.
        /// </summary>
        public Problem LoadInstance(String fileName)
        {
            // Only the bare file name is tested, so a directory called demo or one containing _v1_
            // has no effect on which reader is chosen.
            String fName = Path.GetFileName( fileName );
            if( fName.EndsWith( ".vrs", StringComparison.OrdinalIgnoreCase ) || fName.EndsWith( ".json", StringComparison.OrdinalIgnoreCase ) || fName.EndsWith( ".problem", StringComparison.OrdinalIgnoreCase ) )
            {
                if( fName.EndsWith( ".json", StringComparison.OrdinalIgnoreCase ) )
                {
                    // Any failure to open or parse the JSON falls back to Problem.Load, so a
                    // malformed file shows up as whatever Problem.Load reports rather than as a
                    // JSON error. A planning export's own errors are not caught.
                    bool planning = false;
                    try
                    {
                        using( FileStream stream = File.OpenRead( fileName ) )
                        {
                            JsonNode root = JsonSerializer.Deserialize<JsonNode>( stream );
                            // The JsonObject indexer yields null when the key is absent. A root
                            // that is a JSON array or the literal null throws here instead, and
                            // because planning is still false that exception is caught and the
                            // path goes to Problem.Load.
                            planning = root["PlanningParameters"] != null;
                            if( planning )
                                return LoadSyvilinData( fileName );
                            return Problem.Load( fileName );
                        }
                    }
                    catch( Exception ) when( !planning )
                    {
                        return Problem.Load( fileName );
                    }
                }
                return Problem.Load( fileName );
            }
            else if( fName.StartsWith( "demo", StringComparison.OrdinalIgnoreCase ) )
                return LoadDemo( fileName );
            else if( fName.StartsWith( "prob", StringComparison.OrdinalIgnoreCase ) )
                return LoadRopke( fileName );
            else if( fName.Contains( "_v1_" ) )
                return Load_tc_Ver1( fileName );
            else if( fName.Contains( "_v2_" ) )
                return Load_tc_Ver2( fileName );
            else
                return LoadLiLim( fileName );
        }

        /// <summary>
        /// Reads one JSON document with three arrays: TravelTimes (pairs of coordinate codes with a
        /// Duration), Resources (each holding Shifts) and Activities. Every time value in it is
        /// taken as raw .NET ticks, both for TimeSpan durations and DateTime instants. Locations
        /// come only from TravelTimes, so any shift or activity coordinate code missing there makes
        /// a lookup throw KeyNotFoundException and ends the whole load.
        /// </summary>
        Problem LoadSyvilinData( String fileName )
        {
            using( FileStream stream = File.OpenRead( fileName ) )
            {
                JsonNode root = JsonSerializer.Deserialize<JsonNode>( stream );
                Double UnassignedWeight = 1e9;
                Double useCost = 0;
                List<String> jobIDs = new List<String>();
                List<String> resourceIDs = new List<String>();
                Dictionary<String, Location> lookup = new Dictionary<string, Location>();
                CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
                Problem problem = new Problem() { TotalDistanceWeight = 1, TotalWorkTimeWeight = 0, TotalLatenessWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };
                Dictionary<String, Dictionary<String, long>> travelDurations = new Dictionary<String, Dictionary<String, long>>();
                // Bounds for GetRand when a coordinate code does not parse: latitude falls in [52,
                // 53) and longitude in [-2, 0). The Random is seeded with 1, so one file always
                // yields the same coordinates, and the order in which codes first appear decides
                // which draws each code receives.
                Double maxLat = 53;
                Double minLat = 52;
                Double maxLong = 0;
                Double minLong = -2;
                Random rand = new Random( 1 );

                //LOCATIONS
                JsonArray travelTimes = root["TravelTimes"].AsArray();
                // First pass only assigns indices. Each new code gets lookup.Count before it is
                // inserted, so indices run 0..n-1 in first-seen order, with the from code before
                // the to code of a pair; pairs (A,B) then (B,C) give A=0, B=1, C=2.
                foreach( JsonNode travelTime in travelTimes )
                {
                    String from = (String)travelTime?["CoordinateCodeFrom"];
                    String to = (String)travelTime?["CoordinateCodeTo"];
                    long duration = (long)travelTime?["Duration"];
                    if( !lookup.ContainsKey( from ) )
                        lookup.Add( from, new Location( from, lookup.Count, GetRand( rand, maxLat, minLat, from, 0 ), GetRand( rand, maxLong, minLong, from, 1 ) ) );
                    if( !lookup.ContainsKey( to ) )
                        lookup.Add( to, new Location( to, lookup.Count, GetRand( rand, maxLat, minLat, to, 0 ), GetRand( rand, maxLong, minLong, to, 1 ) ) );
                }

                //BUILD TRAVEL TIME MATRIX
                TravelTime[,,] matrix = new TravelTime[1, lookup.Count, lookup.Count];
                // Second pass over the same array, needed because the matrix can only be sized
                // once every code has an index. A pair that occurs twice keeps the duration of its
                // last occurrence.
                foreach( JsonNode travelTime in travelTimes )
                {
                    String from = (String)travelTime?["CoordinateCodeFrom"];
                    String to = (String)travelTime?["CoordinateCodeTo"];
                    long duration = (long)travelTime?["Duration"];
                    int fromIndex = lookup[from].Index;
                    int toIndex = lookup[to].Index;
                    // Duration is used directly as ticks for the time, and Duration / 6e8 as the
                    // distance, which is that time in minutes because 6e8 ticks make 60 seconds. A
                    // Duration of 18,000,000,000 ticks is 30 minutes, giving distance 30.
                    matrix[0, fromIndex, toIndex] = new TravelTime( new TimeSpan( duration ), duration / 6e8 );
                }
                // Sets every diagonal cell to zero, then counts off-diagonal cells still null.
                // Those cells are left null and only reported; with 3 locations and 5 distinct
                // off-diagonal pairs in the file, missed is 1.
                int missed = 0;
                for( int i = 0; i < lookup.Count; ++i )
                {
                    matrix[0, i, i] = new TravelTime( new TimeSpan( 0 ), 0 );
                    for( int j = 0; j < lookup.Count; ++j )
                    {
                        if( i == j )
                            continue;
                        if( matrix[0, i, j] == null )
                            ++missed;
                    }
                }
                if( missed > 0 )
                    Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );
                problem.SetTravelTimes( matrix );

                //RESOURCES
                JsonArray resources = root["Resources"].AsArray();
                // Every shift becomes its own Resource, with the shift Code as its ID; the
                // enclosing resource contributes only the grouping. EarliestStart and LatestStart
                // are both the shift Start, so the departure time is fixed, and LatestReturn is
                // the shift Finish.
                foreach( JsonNode resource in resources )
                {
                    JsonArray shifts = resource["Shifts"].AsArray();
                    foreach( JsonNode shift in shifts )
                    {
                        problem.AddResource( new Resource()
                        {
                            ID = (String)shift["Code"],
                            UseCost = useCost,
                            TimeMatrixIndex = 0,
                            StartLocation = lookup[(String)shift["StartCoordinateCode"]],
                            EndLocation = lookup[(String)shift["FinishCoordinateCode"]],
                            EarliestStart = new DateTime( (long)shift["Start"] ),
                            LatestStart = new DateTime( (long)shift["Start"] ),
                            LatestReturn = new DateTime( (long)shift["Finish"] )
                        } );
                    }
                }

                //JOBS
                JsonArray activities = root["Activities"].AsArray();
                foreach( JsonNode activity in activities )
                {
                    // A missing ActivityType is treated like Normal. Fixed and Normal both produce
                    // a one-part job, and every other type is logged and skipped without adding
                    // anything.
                    String activityType = (String)activity["ActivityType"];
                    if( activityType == null || activityType.Equals( "Fixed", StringComparison.Ordinal ) || activityType.Equals( "Normal", StringComparison.Ordinal ) )
                    {
                        // The activity Code serves as both job and part ID, and the window
                        // FirstArrival..LastArrival bounds the arrival time while Duration sets
                        // the time spent on site.
                        JobPart[] parts = new JobPart[]
                        {
                            new JobPart()
                            {
                                ID = (String)activity["Code"],
                                Loc = lookup[(String)activity["CoordinateCode"]],
                                WindowOpen = new DateTime( (long)activity["FirstArrival"] ),
                                WindowClose = new DateTime( (long)activity["LastArrival"] ),
                                JobTime = new TimeSpan( (long)activity["Duration"] )
                            }
                        };
                        problem.AddJob( new Job() { ID = (String)activity["Code"], UnassignedWeight = UnassignedWeight, Parts = parts } );
                        // For Fixed activities the window is replaced after AddJob with
                        // InputStart..InputFinish minus Duration, so arrival at the window close
                        // still finishes by InputFinish; InputFinish three hours after InputStart
                        // with a one-hour Duration leaves a two-hour window. The job is then tied
                        // to the resource whose ID equals the activity ShiftCode, which matches
                        // the shift Code used as resource ID above.
                        if( activityType != null && activityType.Equals( "Fixed", StringComparison.Ordinal ) )
                        {
                            parts[0].WindowOpen = new DateTime( (long)activity["InputStart"] );
                            parts[0].WindowClose = new DateTime( (long)activity["InputFinish"] - (long)activity["Duration"] );
                            if( parts[0].WindowClose < parts[0].WindowOpen )
                                Console.WriteLine( "Warning : parts[0].WindowClose < parts[0].WindowOpen" );
                            problem.SetFixAssign( (String)activity["Code"], (String)activity["ShiftCode"] );
                        }
                    }
                    else
                        Console.WriteLine( "Warning : Unknown ActivityType '" + activityType + "'" );
                }

                return problem;
            }
        }

        /// <summary>
        /// Reads two files from the directory that holds fileName: locations.txt and the distances
        /// file named below; the named file itself supplies only its directory. Locations become
        /// jobs, the last kept location is the depot, and a fixed fleet is created there.
        /// </summary>
        Problem LoadEMST( String fileName )
        {
            Double UnassignedWeight = 1e9;
            Double useCost = 100000;
            int serviceTimeMinutes = 5; //set this to 0 if there is no service time
            Char[] splitter = new Char[] { '\t' };
            String directory = Path.GetDirectoryName( fileName );
            List<String> jobIDs = new List<String>();
            List<String> resourceIDs = new List<String>();
            List<Location> locations = new List<Location>();
            Dictionary<String, Location> lookup = new Dictionary<string, Location>();
            CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalLatenessWeight = 0, TotalWorkTimeWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };
            Char[] pipeSplitter = new Char[] { '|' };


            //LOCATIONS
            String line;
            Int32 index = 0;
            Location depot;
            // locations.txt is pipe-separated with one header line, skipped by the counter. Only
            // rows whose column 1 is the integer 1 are kept, columns 3 and 4 become Lat and Long
            // in that order, and index++ numbers kept rows in file order.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "locations.txt" ) ) )
            {
                int lcounter = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lcounter++;
                    if( lcounter == 1 ) continue;

                    String[] split = line.Split( pipeSplitter );
                    String Code = split[0];

                    Int32 lt = Int32.Parse( split[1] );
                    if( lt != 1 ) continue; //SERVICE type

                   
                    Double val1 = Double.Parse( split[3], CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( split[4], CultureInfo.InvariantCulture );
                    Location ll = new Location( Code, index++, val1, val2 );
                    locations.Add( ll );
                    // Dictionary.Add throws on a repeated code, so type-1 codes in locations.txt
                    // must be unique or the load fails here.
                    lookup.Add( Code, ll );
                }
                file.Close();
            }
            Console.WriteLine( "Found " + locations.Count + " unique locations." );
            // The last kept row is the depot. A file with no type-1 rows makes locations.Count - 1
            // equal -1 and the indexer throws.
            depot = locations[locations.Count - 1];
            Console.WriteLine( "DEPOT ID = " + depot.ID );
           

            //BUILD TRAVEL TIME MATRIX
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            // The distances file is tab-separated with one header line. Columns 2 and 3 are
            // location codes, 4 a distance and 5 a time in seconds; rows naming an unknown code
            // are logged and skipped. A blank distance puts in 1e6 and 86,400 seconds instead of
            // parsing. Distance is divided by 1000, so a row with 2500 and 300 gives distance 2.5
            // and five minutes.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "distances.txt.CAR.FINAL.txt" ) ) )
            {
                file.ReadLine(); //discard header line
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String colFrom = split[2];
                    String colTo = split[3];
                    String colDist = split[4];
                    String colDuration = split[5];
                    Boolean lookup1Found = lookup.TryGetValue( colFrom, out Location from );
                    Boolean lookup2Found = lookup.TryGetValue( colTo, out Location to );
                    if( !lookup1Found || !lookup2Found )
                    {
                        Console.WriteLine( "Warning : Missing Location." );
                        continue;
                    }
                    Double d;
                    Double t;
                    if( String.IsNullOrEmpty( colDist ) )
                    {
                        d = 1e6;
                        t = 24 * 3600;
                        Console.WriteLine( "Warning : Missing distance." );
                    }
                    else
                    {
                        d = Double.Parse( colDist, CultureInfo.InvariantCulture );
                        t = Double.Parse( colDuration, CultureInfo.InvariantCulture );
                    }
                    // Multiplying by TicksPerSecond and casting to long truncates toward zero, so
                    // 1.5 seconds becomes exactly 15,000,000 ticks and any sub-tick fraction is
                    // dropped.
                    matrix[0, from.Index, to.Index] = new TravelTime( new TimeSpan( (long)( TimeSpan.TicksPerSecond * t ) ), d / 1000.0 );
                }
                file.Close();
            }
            problem.SetTravelTimes( matrix );
            //value the missing elements
            int missed = 0;
            // Diagonal cells are set to zero; other null cells are only counted and reported, and
            // stay null.
            for( int i = 0; i < locations.Count; ++i )
            {
                matrix[0, i, i] = new TravelTime( TimeSpan.FromMilliseconds( 0 ), 0 );
                for( int j = 0; j < locations.Count; ++j )
                {
                    if( i == j )
                        continue;
                    if( matrix[0, i, j] == null ) //we are missing rows. We should find them
                        ++missed;
                }
            }
            if( missed > 0 )
                Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );

            //ADD JOBS AND RESOURCES
            DateTime start = new DateTime( 2018, 12, 03, 0, 0, 0, 0 );

            //SERVICE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "locations.txt" ) ) )
            {
                int lc = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lc++;
                    if( lc == 1 ) continue;

                    String[] split = line.Split( pipeSplitter );
                    Int32 i = 0;

                    String Code = split[i++];
                    Int32 lt = Int32.Parse( split[i++] );//SERVICE TYPE
                    if( lt != 1 ) continue; //SERVICE type

                    // The depot comparison ignores case, so a second code differing from the depot
                    // only in case is also left without a job.
                    if( Code.Equals( depot.ID, StringComparison.OrdinalIgnoreCase ) ) continue;

                    Double val1 = Double.Parse( split[3], CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( split[4], CultureInfo.InvariantCulture );
                    // Each job has one part with a 24-hour window from the fixed start and
                    // serviceTimeMinutes of work; the job and its part share the location code as
                    // ID.
                    JobPart part1 = new JobPart()
                    {
                        ID = Code,
                        Loc = lookup[Code],
                        WindowOpen = start,
                        WindowClose = start.AddHours( 24 ),
                        JobTime = TimeSpan.FromMinutes( serviceTimeMinutes ),
                        SoftWindowIsUsed = false
                    };
                    JobPart[] jobParts = new JobPart[] { part1 };
                    Job job = new Job() { ID = Code, UnassignedWeight = UnassignedWeight, Parts = jobParts };
                    problem.AddJob( job );
                    jobIDs.Add( Code );

                }
                file.Close();
            }

            //RESOURCES
            int vehicleCount = 5;
            // With vehicleCount 5 this makes 2 + 5 * 5 = 27 resources, Driver0 to Driver26, all
            // starting and ending at the depot. Each may leave only exactly 7 hours after start
            // and must be back by 15 hours after start.
            int vehicleTypes = 2 + vehicleCount * 5;
            for( int i = 0; i < vehicleTypes; ++i )
            {
                String resID = "Driver" + i;
                problem.AddResource( new Resource()
                {
                    ID = resID,
                    UseCost = useCost,
                    TimeMatrixIndex = 0,
                    StartLocation = depot,
                    EndLocation = depot,
                    EarliestStart = start.Add( TimeSpan.FromHours( 7 ) ),
                    LatestStart = start.Add( TimeSpan.FromHours( 7 ) ),
                    LatestReturn = start.Add( TimeSpan.FromHours( 15 ) ),
                } );
                resourceIDs.Add( resID );
            }

            return problem;
        }
        /// <summary>
        /// Reads coordinate field strIndex from a comma-separated code, falling back to a uniform
        /// random value in [min, max). "52.5,-1.2" with index 1 returns -1.2; "ABC" with index 1
        /// has a single field, so the IndexOutOfRangeException is caught and a random value is
        /// drawn. A value is drawn only on fallback, so parsable codes consume nothing from rand
        /// and do not shift later draws.
        /// </summary>
        double GetRand( Random rand, double max,double min,String str, int strIndex )
        {
            try
            {
                //split
                string[] fields = str.Split( ',' );
                if( double.TryParse( fields[strIndex], out double value ) )
                    return value;
            }
            catch( Exception )
            {

            }
            double diff = max - min;
            return rand.NextDouble() * diff + min;
        }

        /// <summary>
        /// Reads tab-separated Resource.txt, Jobs.txt and Matrix.txt from fileName's directory,
        /// plus NotAssign.txt and FixAssign.txt when they exist; no header line is skipped in any
        /// of them. Locations are gathered from resources and jobs first, then the matrix, jobs,
        /// resources and assignment constraints are built in that order. Load changes and
        /// capacities are random draws from a seeded generator rather than values read from the
        /// files.
        /// </summary>
        Problem LoadDemo( String fileName )
        {

            Double UnassignedWeight = 1e9;
            Double useCost = 100000;
            TimeSpan serviceTime = new TimeSpan( 0, 20, 0 );
            Char[] splitter = new Char[] { '\t' };
            String directory = Path.GetDirectoryName( fileName );
            List<String> jobIDs = new List<String>();
            List<String> resourceIDs = new List<String>();
            List<Location> locations = new List<Location>();
            Dictionary<String, Location> lookup = new Dictionary<string, Location>();
            CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalLatenessWeight = 0, TotalWorkTimeWeight = 100, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };


            //RESOURCES
            String line;
            // A location's key is the literal text "lat,lng", so resources at the same text share
            // one Location, while the same point written differently, say 52.5 and 52.50, becomes
            // two locations with two matrix rows.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String resourceId = split[0];
                    String Latt = split[1];
                    String Lgg = split[2];
                    Double val1 = Double.Parse( Latt, CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( Lgg, CultureInfo.InvariantCulture );
                    String Code = Latt + "," + Lgg;
                    if( lookup.ContainsKey( Code ) ) 
                        continue;
                    Location ll = new Location( Code, locations.Count, val1, val2 );
                    locations.Add( ll );
                    lookup.Add( Code, ll );
                }
                file.Close();
            }

            //SERVICE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String Code = split[0];
                    String servicePointId = split[1];
                    String Latt = split[2];
                    String Lgg = split[3];

                    String Code2 = Latt + "," + Lgg;
                    if (!lookup.ContainsKey(Code2))
                    {
                        Location loc = new Location( Code2, locations.Count, Double.Parse( Latt, CultureInfo.InvariantCulture ), Double.Parse( Lgg, CultureInfo.InvariantCulture ) );
                        locations.Add( loc );
                        lookup.Add( Code2, loc );
                    }
                }
                file.Close();
            }
            Console.WriteLine( "Found " + locations.Count + " unique locations." );

            //BUILD TRAVEL TIME MATRIX
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            // Matrix.txt columns 2 and 3 are from and to keys, which must match the "lat,lng" text
            // exactly; rows with unknown keys are skipped silently. Column 6 is used as the
            // distance unchanged, and column 7 is a time in seconds; a blank distance puts in 1e6
            // and 86,400 seconds.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Matrix.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String id = split[0];
                    String fromKey = split[2];
                    String toKey = split[3];
                    String Latt = split[1];
                    String colcode = split[4];
                    String colname = split[5];
                    String colDist = split[6];
                    String colDuration = split[7];

                    Boolean lookup1Found = lookup.TryGetValue( fromKey, out Location from );
                    Boolean lookup2Found = lookup.TryGetValue( toKey, out Location to );
                    if( !lookup1Found || !lookup2Found )
                        continue;
                    Double d;
                    Double t;
                    if( String.IsNullOrEmpty( colDist ) )
                    {
                        d = 1e6;
                        t = 24 * 3600;
                    }
                    else
                    {
                        d = Double.Parse( colDist, CultureInfo.InvariantCulture );
                        t = Double.Parse( colDuration, CultureInfo.InvariantCulture );
                    }
                    matrix[0, from.Index, to.Index] = new TravelTime( new TimeSpan( (long)( TimeSpan.TicksPerSecond * t ) ), d );
                }
                file.Close();
            }
            problem.SetTravelTimes( matrix );
            //value the missing elements
            int missed = 0; //missed time travel
            for( int i = 0; i < locations.Count; ++i )
            {
                // Diagonal cells are set to zero before missing off-diagonal cells are looked for.
                matrix[0, i, i] = new TravelTime( TimeSpan.FromMilliseconds( 0 ), 0 );
                for( int j = 0; j < locations.Count; ++j )
                {
                    if( i == j )
                        continue;
                    if( matrix[0, i, j] == null ) //we are missing rows.
                    {
                        // A missing pair is filled with TimeSpan.TicksPerDay ticks (24 hours) and
                        // distance 1000. This makes the matrix complete, unlike the other
                        // tab-separated loaders.
                        matrix[0, i, j] = new TravelTime( new TimeSpan( TimeSpan.TicksPerDay ), 1000 );
                        ++missed;
                    }
                }
            }
            if( missed > 0 )
                Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );

            //ADD JOBS AND RESOURCES
            DateTime start = new DateTime( 2018, 02, 27, 0, 0, 0, 0 );

            Dictionary<String, Job> oJobs = new Dictionary<String, Job>();
            // Seeded with 1, so every run draws the same sequence. The draws come in a fixed
            // order: three per job row for the loads, one per job for the 30 percent test, then
            // three per resource, so adding, removing or reordering any draw changes every value
            // after it.
            Random rand = new Random( 1 );

            int jobSkipped = 0;
            //SERVICE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                // Second pass over Jobs.txt. Rows sharing a jobid merge into one Job, each row
                // becoming a part in file order. Columns 4 and 5 are TimeSpan text added to the
                // fixed start, so "08:30" is 8.5 hours after it and "1.02:00" is 26 hours; column
                // 6 is whole minutes of work.
                int lc = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lc++;
                    int jj = 0;
                    String[] split = line.Split( splitter, StringSplitOptions.None );

                    String jobid = split[jj++];
                    String servicepointid = split[jj++];
                    String Latt = split[jj++];
                    String Lgg = split[jj++];
                    String starttimedt = split[jj++];
                    String endtimedt = split[jj++];
                    String expduration = split[jj++];
                    String Code2 = Latt + "," + Lgg;
                    // Every job location was registered in the first pass, so a row is skipped
                    // here only when its key is not in lookup; each skip is logged and counted for
                    // the warning at the end.
                    if (!lookup.TryGetValue(Code2, out Location loc))
                    {
                        Console.WriteLine( "Warning: Unknown job location " + Code2 + " - skipping job" );
                        ++jobSkipped;
                        continue;
                    }
                    DateTime dtStartTimeDT = start.Add( TimeSpan.Parse( starttimedt ) );
                    DateTime dtEndTimeDT = start.Add( TimeSpan.Parse( endtimedt ) );
                    TimeSpan expServiceTime = new TimeSpan( 0, int.Parse( expduration ), 0 );
                    if( !oJobs.TryGetValue( jobid, out Job oJob ) )
                    {
                        oJob = new Job();
                        oJob.ID = jobid;
                        oJob.UnassignedWeight = UnassignedWeight;
                        oJob.Parts = new JobPart[0];
                        jobIDs.Add( jobid );
                        oJobs.Add( jobid, oJob );
                    }

                    JobPart jobPart = new JobPart()
                    {
                        ID = servicepointid,
                        Loc = loc,
                        WindowOpen = dtStartTimeDT,
                        WindowClose = dtEndTimeDT,
                        JobTime = expServiceTime
                    };

                    // Random.Next(0, 2) excludes its upper bound, so each of LD1, LD2 and LD3
                    // changes by 0 or 1 at every part.
                    jobPart.LoadChange = new Dictionary<String, double>
                    {
                        ["LD1"] = rand.Next( 0, 2 ),
                        ["LD2"] = rand.Next( 0, 2 ),
                        ["LD3"] = rand.Next( 0, 2 ),
                    };


                    //Add the now part to the jobs parts
                    JobPart[] newJobParts = new JobPart[oJob.Parts.Length + 1];
                    System.Array.Copy( oJob.Parts, newJobParts, oJob.Parts.Length );
                    newJobParts[newJobParts.Length - 1] = jobPart;
                    oJob.Parts = newJobParts;
                }
                file.Close();

                foreach( KeyValuePair<String, Job> kvp in oJobs )
                {
                    Job job = kvp.Value;
                    // Roughly 30 percent of jobs are chosen, one draw per job, and every part of a
                    // chosen job gets Position Middle and a null Loc; parts of one job are never
                    // split between the two treatments.
                    if( rand.NextDouble() < 0.3 ) {
                        for( int i = 0; i < job.Parts.Length; ++i ) {
                            JobPart part = job.Parts[i];
                            part.Position = JobPart.RoutePosition.Middle;
                            part.Loc = null;
                        }
                    }
                }

                // Jobs reach the Problem only after the random marking, so AddJob always receives
                // parts in their final state.
                foreach( KeyValuePair<String, Job> kvp in oJobs )
                {
                    problem.AddJob( kvp.Value );
                }
            }           

            //PEOPLE (RESOURCE)
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                // Third read of Resource.txt, now for the resources themselves. Each row is
                // wrapped in try/catch, so a bad time or short row is logged and skipped while the
                // rest load. LatestStart is 48 hours after the open time, and MaxLoad for each key
                // is a random 0 to 4.
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String resourceid = split[0];
                        String lat = split[1];
                        String lgt = split[2];
                        String openhour = split[3];
                        String closehour = split[4];
                        DateTime openhourdt = start.Add( TimeSpan.Parse( openhour ) );
                        DateTime closehourdt = start.Add( TimeSpan.Parse( closehour ) );

                        String resCode = lat + "," + lgt;
                        if (!lookup.TryGetValue(resCode, out Location loc))
                        {
                            Console.WriteLine( "Warning: Location for resource " + resourceid + " (" + lat + "," + lgt + ") not found - skipping resource" );
                            continue;
                        }

                        Resource resource = new Resource()
                        {
                            ID = resourceid,
                            UseCost = useCost,
                            TimeMatrixIndex = 0,
                            StartLocation = loc,
                            EndLocation = loc,
                            EarliestStart = openhourdt,
                            LatestStart = openhourdt.AddHours( 48 ),
                            LatestReturn = closehourdt
                        };

                        resource.MaxLoad = new Dictionary<String, double>
                        {
                            ["LD1"] = rand.Next(0, 5),
                            ["LD2"] = rand.Next(0, 5),
                            ["LD3"] = rand.Next(0, 5),
                        };

                        problem.AddResource( resource );
                        resourceIDs.Add( resourceid );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Error: Unable to add resource (" + line + ")" );
                        Console.WriteLine( "Exception " + ex.Message );
                    }
                }
                file.Close();
            }

            // Optional file; each row passes column 0 then column 1 to SetNotAssign. Any exception
            // for a row, including a row with fewer than two columns, is only logged, and reading
            // continues.
            if( File.Exists( Path.Combine( directory, "NotAssign.txt" ) ) )
            {
                using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "NotAssign.txt" ) ) )
                {
                    while( ( line = file.ReadLine() ) != null )
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        try
                        {
                            String notassignresourceid = split[0];
                            String notassingservicepointid = split[1];
                            problem.SetNotAssign( notassignresourceid, notassingservicepointid );
                        }
                        catch( Exception ex )
                        {
                            Console.WriteLine( "Exception " + ex.Message );
                        }

                    }
                    file.Close();
                }
            }

            // Optional file; each row passes a job ID from column 0 and a resource ID from column
            // 1 to SetFixAssign, with failures per row logged and skipped.
            if( File.Exists( Path.Combine( directory, "FixAssign.txt" ) ) )
            {
                using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "FixAssign.txt" ) ) )
                {
                    while( ( line = file.ReadLine() ) != null )
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        try
                        {
                            String Jobid = split[0];
                            String resourceid = split[1];
                            problem.SetFixAssign( Jobid, resourceid );
                        }
                        catch( Exception ex )
                        {
                            Console.WriteLine( "Exception " + ex.Message );
                        }

                    }
                    file.Close();
                }
            }

            // Uses the composite-format overload of Console.WriteLine, so {0} is replaced by the
            // count of jobs skipped for unknown locations.
            if( jobSkipped > 0 )
                Console.WriteLine( "Warning: {0} jobs skipped", jobSkipped );

            return problem;
        }

        /// <summary>
        /// Follows the same phases and file layout as LoadDemo, but takes loads from optional
        /// columns instead of random draws and never marks parts as Middle. A job row with an
        /// eighth column adds a "Load" entry to the part's LoadChange, and a resource row with a
        /// sixth column adds a "Load" entry to MaxLoad.
        /// </summary>
        Problem LoadDemo_orig( String fileName )
        {

            Double UnassignedWeight = 1e9;
            Double useCost = 100000;
            TimeSpan serviceTime = new TimeSpan( 0, 20, 0 );
            Char[] splitter = new Char[] { '\t' };
            String directory = Path.GetDirectoryName( fileName );
            List<String> jobIDs = new List<String>();
            List<String> resourceIDs = new List<String>();
            List<Location> locations = new List<Location>();
            Dictionary<String, Location> lookup = new Dictionary<string, Location>();
            CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalLatenessWeight = 0, TotalWorkTimeWeight = 100, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };


            //RESOURCES
            String line;
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String resourceId = split[0];
                    String Latt = split[1];
                    String Lgg = split[2];
                    Double val1 = Double.Parse( Latt, CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( Lgg, CultureInfo.InvariantCulture );
                    String Code = Latt + "," + Lgg;
                    if( lookup.ContainsKey( Code ) ) continue;
                    Location ll = new Location( Code, locations.Count, val1, val2 );
                    locations.Add( ll );
                    lookup.Add( Code, ll );
                }
                file.Close();
            }

            //SERVICE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String Code = split[0];
                    String servicePointId = split[1];
                    String Latt = split[2];
                    String Lgg = split[3];

                    String Code2 = Latt + "," + Lgg;
                    if( !lookup.ContainsKey( Code2 ) )
                    {
                        Location loc = new Location( Code2, locations.Count, Double.Parse( Latt, CultureInfo.InvariantCulture ), Double.Parse( Lgg, CultureInfo.InvariantCulture ) );
                        locations.Add( loc );
                        lookup.Add( Code2, loc );
                    }
                }
                file.Close();
            }
            Console.WriteLine( "Found " + locations.Count + " unique locations." );

            //BUILD TRAVEL TIME MATRIX
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Matrix.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String id = split[0];
                    String fromKey = split[2];
                    String toKey = split[3];
                    String Latt = split[1];
                    String colcode = split[4];
                    String colname = split[5];
                    String colDist = split[6];
                    String colDuration = split[7];

                    Boolean lookup1Found = lookup.TryGetValue( fromKey, out Location from );
                    Boolean lookup2Found = lookup.TryGetValue( toKey, out Location to );
                    if( !lookup1Found || !lookup2Found )
                        continue;
                    Double d;
                    Double t;
                    if( String.IsNullOrEmpty( colDist ) )
                    {
                        d = 1e6;
                        t = 24 * 3600;
                    }
                    else
                    {
                        d = Double.Parse( colDist, CultureInfo.InvariantCulture );
                        t = Double.Parse( colDuration, CultureInfo.InvariantCulture );
                    }
                    matrix[0, from.Index, to.Index] = new TravelTime( new TimeSpan( (long)( TimeSpan.TicksPerSecond * t ) ), d );
                }
                file.Close();
            }
            problem.SetTravelTimes( matrix );
            //value the missing elements
            int missed = 0; //missed time travel
            for( int i = 0; i < locations.Count; ++i )
            {
                matrix[0, i, i] = new TravelTime( TimeSpan.FromMilliseconds( 0 ), 0 );
                for( int j = 0; j < locations.Count; ++j )
                {
                    if( i == j )
                        continue;
                    if( matrix[0, i, j] == null ) //we are missing rows.
                    {
                        matrix[0, i, j] = new TravelTime( new TimeSpan( TimeSpan.TicksPerDay ), 1000 );
                        ++missed;
                    }
                }
            }
            if( missed > 0 )
                Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );

            //ADD JOBS AND RESOURCES
            DateTime start = new DateTime( 2018, 02, 27, 0, 0, 0, 0 );

            Dictionary<String, Job> oJobs = new Dictionary<String, Job>();

            int jobSkipped = 0;
            //SERVICE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                int lc = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lc++;
                    int jj = 0;
                    String[] split = line.Split( splitter, StringSplitOptions.None );

                    String jobid = split[jj++];
                    String servicepointid = split[jj++];
                    String Latt = split[jj++];
                    String Lgg = split[jj++];
                    String starttimedt = split[jj++];
                    String endtimedt = split[jj++];
                    String expduration = split[jj++];
                    String Code2 = Latt + "," + Lgg;
                    if (!lookup.TryGetValue(Code2, out Location loc))
                    {
                        Console.WriteLine( "Warning: Unknown job location " + Code2 + " - skipping job" );
                        ++jobSkipped;
                        continue;
                    }
                    DateTime dtStartTimeDT = start.Add( TimeSpan.Parse( starttimedt ) );
                    DateTime dtEndTimeDT = start.Add( TimeSpan.Parse( endtimedt ) );
                    TimeSpan expServiceTime = new TimeSpan( 0, int.Parse( expduration ), 0 );
                    if( !oJobs.TryGetValue( jobid, out Job oJob ) )
                    {
                        oJob = new Job();
                        oJob.ID = jobid;
                        oJob.UnassignedWeight = UnassignedWeight;
                        oJob.Parts = new JobPart[0];
                        jobIDs.Add( jobid );
                        oJobs.Add( jobid, oJob );
                    }

                    JobPart jobPart = new JobPart()
                    {
                        ID = servicepointid,
                        Loc = loc,
                        WindowOpen = dtStartTimeDT,
                        WindowClose = dtEndTimeDT,
                        JobTime = expServiceTime,
                    };

                    // split.Length > 7 means column index 7 exists. int.Parse throws on
                    // non-integer text, and this job loop has no try/catch, so one bad value ends
                    // the whole load.
                    if( split.Length > 7 )
                    {
                        int loadChange = int.Parse(split[7]);
                        jobPart.LoadChange.Add( "Load", loadChange);
                    }

                    //Add the now part to the jobs parts
                    JobPart[] newJobParts = new JobPart[oJob.Parts.Length + 1];
                    System.Array.Copy( oJob.Parts, newJobParts, oJob.Parts.Length );
                    newJobParts[newJobParts.Length - 1] = jobPart;
                    oJob.Parts = newJobParts;
                }
                file.Close();

                foreach( KeyValuePair<String, Job> kvp in oJobs )
                {
                    problem.AddJob( kvp.Value );
                }
            }

            //PEOPLE (RESOURCE)
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String resourceid = split[0];
                        String lat = split[1];
                        String lgt = split[2];
                        String openhour = split[3];
                        String closehour = split[4];
                        DateTime openhourdt = start.Add( TimeSpan.Parse( openhour ) );
                        DateTime closehourdt = start.Add( TimeSpan.Parse( closehour ) );

                        String resCode = lat + "," + lgt;
                        if (!lookup.TryGetValue(resCode, out Location loc))
                        {
                            Console.WriteLine( "Warning: Location for resource " + resourceid + " (" + lat + "," + lgt + ") not found - skipping resource" );
                            continue;
                        }

                        Resource resource = new Resource()
                        {
                            ID = resourceid,
                            UseCost = useCost,
                            TimeMatrixIndex = 0,
                            StartLocation = loc,
                            EndLocation = loc,
                            EarliestStart = openhourdt,
                            LatestStart = openhourdt.AddHours( 48 ),
                            LatestReturn = closehourdt
                        };

                        // This parse sits inside the resource try/catch, so a non-integer sixth
                        // column logs an error and skips only that resource.
                        if( split.Length > 5 )
                        {
                            int load = int.Parse(split[5]);
                            resource.MaxLoad.Add( "Load", load);
                        }

                        problem.AddResource( resource );
                        resourceIDs.Add( resourceid );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Error: Unable to add resource (" + line + ")" );
                        Console.WriteLine( "Exception " + ex.Message );
                    }
                }
                file.Close();
            }

            if( File.Exists( Path.Combine( directory, "NotAssign.txt" ) ) )
            {
                using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "NotAssign.txt" ) ) )
                {
                    while( ( line = file.ReadLine() ) != null )
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        try
                        {
                            String notassignresourceid = split[0];
                            String notassingservicepointid = split[1];
                            problem.SetNotAssign( notassignresourceid, notassingservicepointid );
                        }
                        catch( Exception ex )
                        {
                            Console.WriteLine( "Exception " + ex.Message );
                        }

                    }
                    file.Close();
                }
            }

            if( File.Exists( Path.Combine( directory, "FixAssign.txt" ) ) )
            {
                using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "FixAssign.txt" ) ) )
                {
                    while( ( line = file.ReadLine() ) != null )
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        try
                        {
                            String Jobid = split[0];
                            String resourceid = split[1];
                            problem.SetFixAssign( Jobid, resourceid );
                        }
                        catch( Exception ex )
                        {
                            Console.WriteLine( "Exception " + ex.Message );
                        }

                    }
                    file.Close();
                }
            }

            if( jobSkipped > 0 )
                Console.WriteLine( "Warning: {0} jobs skipped", jobSkipped );

            return problem;
        }

        /// <summary>
        /// Reads tab-separated Resource.txt, Jobs.txt, Matrix.txt and ResourceSkills.txt, each with
        /// one header line, from fileName's directory. Names are upper-cased to form location keys,
        /// and all times are offsets from a base date taken from the first job row. Each job has a
        /// pickup part, the main part and, when a separate pickup exists, a return part; resources
        /// are then barred from every job and re-allowed through the skills file.
        /// </summary>
        Problem Load_tc_Ver1( String fileName )
        {
            Double UnassignedWeight = 1e9;
            Double useCost = 100000;
            int serviceTimeMinutes = 20; //set this to 0 if there is no service time
            Char[] splitter = new Char[] { '\t' };
            String directory = Path.GetDirectoryName( fileName );
            List<String> jobIDs = new List<String>();
            List<String> resourceIDs = new List<String>();
            List<Location> locations = new List<Location>();
            Dictionary<String, Location> lookup = new Dictionary<string, Location>();
            CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
            DateTime baseDate = new DateTime();
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalLatenessWeight = 0, TotalWorkTimeWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };

            //LOCATIONS
            String line;
            // The header is skipped by the counter, and a name seen again, in any letter case,
            // keeps its first coordinates.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                int lcounter = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lcounter++;
                    if( lcounter == 1 ) continue;
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String name = split[0];
                    String nameUpper = name.ToUpper();
                    if( lookup.ContainsKey( nameUpper ) )
                        continue;
                    String lat = split[1];
                    String lng = split[2];
                    Double val1 = Double.Parse( lat, CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( lng, CultureInfo.InvariantCulture );
                    Location ll = new Location( nameUpper, locations.Count, val1, val2 );
                    locations.Add( ll );
                    lookup.Add( nameUpper, ll );
                }
                file.Close();
            }

            // First pass over Jobs.txt: column 0 is the job's own location name, columns 5 and 6
            // its coordinates, column 11 a count, column 13 a pickup location name and columns 16
            // and 17 the pickup coordinates.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String cctcserialnum = split[0];
                    String deliveryaddressLatt = split[5];
                    String deliveryaddressLong = split[6];
                    String PUTCNumber = split[11];
                    String pickupaddress1 = split[13];
                    String pickupStartTime = split[14];
                    String pickupAddressLat = split[16];
                    String pickupAddressLong = split[17];

                    String deliverynameUpper = cctcserialnum.ToUpper();
                    if (!lookup.ContainsKey(deliverynameUpper))
                    {
                        Location loc1 = new Location( deliverynameUpper, locations.Count, Double.Parse( deliveryaddressLatt, CultureInfo.InvariantCulture ), Double.Parse( deliveryaddressLong, CultureInfo.InvariantCulture ) );
                        locations.Add( loc1 );
                        lookup.Add( deliverynameUpper, loc1 );
                    }
                    //Extra lookup if needed
                    if( !pickupStartTime.Equals( "NULL", StringComparison.Ordinal ) && !PUTCNumber.Equals( "1" ) )
                    {
                        String pickupnameUpper = pickupaddress1.ToUpper();
                        if (!lookup.ContainsKey(pickupnameUpper))
                        {
                            Location loc2 = new Location( pickupnameUpper, locations.Count, Double.Parse( pickupAddressLat, CultureInfo.InvariantCulture ), Double.Parse( pickupAddressLong, CultureInfo.InvariantCulture ) );
                            locations.Add( loc2 );
                            lookup.Add( pickupnameUpper, loc2 );
                        }
                    }
                }
                file.Close();
            }
            Console.WriteLine( "Found " + locations.Count + " unique locations." );

            //BUILD TRAVEL TIME MATRIX
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            // Matrix.txt columns 5 and 9 hold the from and to names, upper-cased to match lookup;
            // column 4 is the distance, divided by 1000, and column 8 a time in seconds. Rows with
            // an unknown name are skipped silently.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Matrix.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String distance = split[4];
                    String deliv = split[5];
                    String id = split[6];
                    String lat = split[7];
                    String lng = split[8];
                    String code = split[9];
                    String pick = split[10];
                    String colCode = split[11];
                    String from = deliv.ToUpper();
                    String to = code.ToUpper();

                    Boolean lookup1Found = lookup.TryGetValue( from, out Location fromL );
                    Boolean lookup2Found = lookup.TryGetValue( to, out Location toL );
                    if( !lookup1Found || !lookup2Found )
                        continue;

                    Double d;
                    Double t;
                    if( String.IsNullOrEmpty( distance ) )
                    {
                        d = 1e6;
                        t = 24 * 3600;
                    }
                    else
                    {
                        d = Double.Parse( distance, CultureInfo.InvariantCulture );
                        t = Double.Parse( lng, CultureInfo.InvariantCulture );
                    }
                    matrix[0, fromL.Index, toL.Index] = new TravelTime( new TimeSpan( (long)( TimeSpan.TicksPerSecond * t ) ), d / 1000.0 );
                }
                file.Close();
            }
            problem.SetTravelTimes( matrix );
            //value the missing elements
            int missed = 0;
            for( int i = 0; i < locations.Count; ++i )
            {
                matrix[0, i, i] = new TravelTime( TimeSpan.FromMilliseconds( 0 ), 0 );
                for( int j = 0; j < locations.Count; ++j )
                {
                    if( i == j )
                        continue;
                    if( matrix[0, i, j] == null )//we are missing rows.
                        ++missed;
                }
            }
            if( missed > 0 )
                Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );

            //BASE DATE
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                file.ReadLine(); //headers
                String[] split = file.ReadLine().Split( splitter, StringSplitOptions.None );
                try
                {
                    String deliveryDate = split[1];
                    baseDate = DateTime.Parse( deliveryDate + " 00:00:00", customCulture );
                }
                catch( Exception ex )
                {
                    Console.WriteLine( "Exception " + ex.Message );
                }
                file.Close();
            }

            //ADD JOBS AND RESOURCES
            int jobSkipped = 0;
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                file.ReadLine(); //headers
                int lcounter = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    ++lcounter;
                    try
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        String cctcserialnum = split[0];
                        String deliveryDate = split[1];
                        String deliveryStartTime = split[2];
                        String deliveryEndTime = split[3];
                        String workTime = split[4];
                        String deliveryaddressLatt = split[5];
                        String deliveryaddressLong = split[6];
                        String column7 = split[7];
                        String column8 = split[8];
                        String column9 = split[9];
                        String column10 = split[10];
                        String PUTCNumber = split[11];
                        String pickupCCTC = split[12];
                        String pickupaddress1 = split[13];
                        String pickupStartTime = split[14];
                        String pickupEndTime = split[15];
                        String pickupAddressLat = split[16];
                        String pickupAddressLong = split[17];
                        String column18 = split[18];

                        // Delivery window times are TimeSpan text added to baseDate, so "09:00" to
                        // "11:00" gives a two-hour window on the base day, and column 4 is whole
                        // minutes of work.
                        DateTime deliveryStartTimeDT = baseDate.Add( TimeSpan.Parse( deliveryStartTime ) );
                        DateTime deliveryEndTimeDT = baseDate.Add( TimeSpan.Parse( deliveryEndTime ) );
                        // The return part, used only when there is a separate pickup, may happen
                        // any time within the 24 hours from baseDate.
                        DateTime pickupDeliverytimeDT = baseDate;
                        DateTime pickupDeliveryEndTimeDT = baseDate.AddHours( 24 );
                        // Defaults used when no separate pickup applies: the first part then sits
                        // at the job's own location, copies the delivery window and has zero job
                        // time.
                        DateTime pickupStartTimeDT = deliveryStartTimeDT;
                        DateTime pickupEndTimeDT = deliveryEndTimeDT;
                        TimeSpan pickupTimeSpan = new TimeSpan( 0, 0, 0 );
                        TimeSpan workTimeTS = new TimeSpan( 0, int.Parse( workTime ), 0 );
                        String uppername = cctcserialnum.ToUpper();
                        if (!lookup.TryGetValue(uppername, out Location loc))
                        {
                            Console.WriteLine( "Warning: Unknown job location " + uppername + " - skipping job" );
                            ++jobSkipped;
                            continue;
                        }
                        Location tasklocation = loc;
                        Boolean hasPickup = false;

                        JobPart[] jobParts;
                        // Both pickup times must be present; "NULL" is compared ignoring case
                        // here. When column 11 is "1" the pickup window is still taken from the
                        // file, but the part stays at the job's own location with zero job time
                        // and no return part is made.
                        if( !pickupStartTime.Equals( "NULL", StringComparison.OrdinalIgnoreCase ) && !pickupEndTime.Equals( "NULL", StringComparison.OrdinalIgnoreCase ) )
                        {
                            pickupStartTimeDT = baseDate.Add( TimeSpan.Parse( pickupStartTime ) );
                            pickupEndTimeDT = baseDate.Add( TimeSpan.Parse( pickupEndTime ) );
                            if( !PUTCNumber.Equals( "1" ) )
                            {
                                pickupTimeSpan = TimeSpan.FromMinutes( serviceTimeMinutes );
                                String pUpper = pickupaddress1.ToUpper();
                                if (!lookup.TryGetValue(pUpper, out Location ploc))
                                {
                                    Console.WriteLine( "Warning: Unknown pickup job location " + pUpper + " - skipping job" );
                                    ++jobSkipped;
                                    continue;
                                }
                                tasklocation = ploc;
                                hasPickup = true;
                            }
                        }
                        // A literal "NULL" pickup name is made distinct per row with the data-row
                        // counter, which counts skipped rows too, so the third data row gives
                        // "NULL-3".
                        if( pickupaddress1.Equals( "NULL" ) )
                            pickupaddress1 = "NULL-" + lcounter;
                        // Parts are ordered pickup, main job, then return. Both the pickup and the
                        // return use the pickup location and serviceTimeMinutes of work, and every
                        // part's SoftWindowClose equals its hard close.
                        jobParts = hasPickup ? new JobPart[3] : new JobPart[2];
                        jobParts[0] = new JobPart()
                        {
                            ID = pickupaddress1,
                            Loc = tasklocation,
                            WindowOpen = pickupStartTimeDT,
                            WindowClose = pickupEndTimeDT,
                            JobTime = pickupTimeSpan,
                            SoftWindowIsUsed = false,
                            SoftWindowClose = pickupEndTimeDT
                        };
                        jobParts[1] = new JobPart()
                        {
                            ID = cctcserialnum,
                            Loc = loc,
                            WindowOpen = deliveryStartTimeDT,
                            WindowClose = deliveryEndTimeDT,
                            JobTime = workTimeTS,
                            SoftWindowIsUsed = false,
                            SoftWindowClose = deliveryEndTimeDT
                        };
                        if( hasPickup )
                        {
                            jobParts[2] = new JobPart()
                            {
                                ID = pickupCCTC,
                                Loc = tasklocation,
                                WindowOpen = pickupDeliverytimeDT,
                                WindowClose = pickupDeliveryEndTimeDT,
                                JobTime = pickupTimeSpan,
                                SoftWindowIsUsed = false,
                                SoftWindowClose = pickupDeliveryEndTimeDT
                            };
                        }
                        // The job ID keeps the original case of column 0, while its location key
                        // is upper-cased, so the two can differ in case.
                        problem.AddJob( new Job() { ID = cctcserialnum, UnassignedWeight = UnassignedWeight, Parts = jobParts } );
                        jobIDs.Add( cctcserialnum );
                    }
                    catch( Exception e )
                    {
                        Console.WriteLine( "Error: Unable to add job (" + line + ")" );
                        Console.WriteLine( "Exception " + e.Message );
                    }
                }
                file.Close();
            }

            // Fourth read of Resource.txt. A start of "#N/A" drops the row silently; each resource
            // starts and ends at its own named location and may leave up to 48 hours after its
            // start.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String name = split[0];
                        String lat = split[1];
                        String lng = split[2];
                        String start = split[3];
                        String end = split[4];
                         
                        if( start.Equals( "#N/A", StringComparison.OrdinalIgnoreCase ) )
                            continue;
                        DateTime startDT;
                        // A start or end is first read as a TimeSpan offset from baseDate, such as
                        // "07:30"; if that fails, it is read as a full en-GB date and time, and a
                        // failure of both lands in the outer catch, which skips the row.
                        try
                        {
                            startDT = baseDate.Add( TimeSpan.Parse( start ) );
                        }
                        catch( Exception )
                        {
                            startDT = DateTime.Parse( start, customCulture );
                        }
                        DateTime endDT;
                        try
                        {
                            endDT = baseDate.Add( TimeSpan.Parse( end ) );
                        }
                        catch( Exception )
                        {
                            endDT = DateTime.Parse( end, customCulture );
                        }
                        if (!lookup.TryGetValue(name.ToUpper(), out Location loc))
                        {
                            Console.WriteLine( "Warning: Location for resource " + name + " (" + lat + "," + lng + ") not found - skipping resource" );
                            continue;
                        }
                        problem.AddResource( new Resource()
                        {
                            ID = name,
                            UseCost = useCost,
                            TimeMatrixIndex = 0,
                            StartLocation = loc,
                            EndLocation = loc,
                            EarliestStart = startDT,
                            LatestStart = startDT.AddHours( 48 ),
                            LatestReturn = endDT
                        } );
                        resourceIDs.Add( name );
                    }
                    catch( Exception e )
                    {
                        Console.WriteLine( "Error: Unable to add resource (" + line + ")" );
                        Console.WriteLine( "Exception " + e.Message );
                    }
                }
                file.Close();
            }

            // Calls SetNotAssign for every job-resource pair, 40 calls for 10 jobs and 4
            // resources, before the skills file is read, so each SetAllowAssign below comes after
            // the blanket pass. Jobs and resources skipped earlier are in neither list and get no
            // calls.
            foreach( String jobId in jobIDs )
            {
                foreach( String resId in resourceIDs )
                {
                    problem.SetNotAssign( jobId, resId );
                }
            }
            // ResourceSkills.txt is opened without an existence check, so its absence throws
            // FileNotFoundException and ends the load. Each row passes column 0 then column 1 to
            // SetAllowAssign.
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "ResourceSkills.txt" ) ) ) //field/skillsets
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String name = split[0];
                        String identifier = split[1];
                        problem.SetAllowAssign( name, identifier );
                    }
                    catch( Exception e )
                    {
                        Console.WriteLine( "Exception " + e.Message );
                    }
                }
                file.Close();
            }

            if( jobSkipped > 0 )
                Console.WriteLine( "Warning: {0} jobs skipped", jobSkipped );

            return problem;
        }

        /// <summary>
        /// Same files, location pass, matrix, base date, resources and skills handling as
        /// Load_tc_Ver1; only the job parts differ. A job without a separate pickup gets a single
        /// part, and a job with one gets pickup, main and return parts, with the pickup and return
        /// each taking 20 minutes.
        /// </summary>
        Problem Load_tc_Ver2( String fileName )
        {
            Double UnassignedWeight = 1e9;
            Double useCost = 100000;
            TimeSpan serviceTime = new TimeSpan( 0, 20, 0 );

            Char[] splitter = new Char[] { '\t' };
            String directory = Path.GetDirectoryName( fileName );
            List<String> jobIDs = new List<String>();
            List<String> resourceIDs = new List<String>();
            List<Location> locations = new List<Location>();
            Dictionary<String, Location> lookup = new Dictionary<string, Location>();
            CultureInfo customCulture = new System.Globalization.CultureInfo( "en-GB" );
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalLatenessWeight = 0, TotalWorkTimeWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = true };

            //LOCATIONS
            String line;
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                int lcounter = 0;
                while( ( line = file.ReadLine() ) != null )
                {
                    lcounter++;
                    if( lcounter == 1 ) continue;
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String name = split[0];
                    String nameUpper = name.ToUpper();
                    if( lookup.ContainsKey( nameUpper ) )
                        continue;
                    String lat = split[1];
                    String lng = split[2];
                    Double val1 = Double.Parse( lat, CultureInfo.InvariantCulture );
                    Double val2 = Double.Parse( lng, CultureInfo.InvariantCulture );
                    Location ll = new Location( nameUpper, locations.Count, val1, val2 );
                    locations.Add( ll );
                    lookup.Add( nameUpper, ll );
                }
                file.Close();
            }

            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String cctcserialnum = split[0];
                    String deliveryaddressLatt = split[5];
                    String deliveryaddressLong = split[6];
                    String PUTCNumber = split[11];
                    String pickupaddress1 = split[13];
                    String pickupStartTime = split[14];
                    String pickupAddressLat = split[16];
                    String pickupAddressLong = split[17];
                    String deliverynameUpper = cctcserialnum.ToUpper();
                    if (!lookup.ContainsKey(deliverynameUpper))
                    {
                        Location loc1 = new Location( deliverynameUpper, locations.Count, Double.Parse( deliveryaddressLatt, CultureInfo.InvariantCulture ), Double.Parse( deliveryaddressLong, CultureInfo.InvariantCulture ) );
                        locations.Add( loc1 );
                        lookup.Add( deliverynameUpper, loc1 );
                    }
                    //Extra lookup if needed
                    if( !pickupStartTime.Equals( "NULL", StringComparison.Ordinal ) && !PUTCNumber.Equals( "1" ) )
                    {
                        String pickupnameUpper = pickupaddress1.ToUpper();
                        if (!lookup.ContainsKey(pickupnameUpper))
                        {
                            Location loc2 = new Location( pickupnameUpper, locations.Count, Double.Parse( pickupAddressLat, CultureInfo.InvariantCulture ), Double.Parse( pickupAddressLong, CultureInfo.InvariantCulture ) );
                            locations.Add( loc2 );
                            lookup.Add( pickupnameUpper, loc2 );
                        }
                    }
                }
                file.Close();
            }
            Console.WriteLine( "Found " + locations.Count + " unique locations." );

            //BUILD TRAVEL TIME MATRIX
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Matrix.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    String distance = split[4];
                    String deliv = split[5];
                    String id = split[6];
                    String lat = split[7];
                    String lng = split[8];
                    String code = split[9];
                    String pick = split[10];
                    String colCode = split[11];
                    String from = deliv.ToUpper();
                    String to = code.ToUpper();
                    Boolean lookup1Found = lookup.TryGetValue( from, out Location fromL );
                    Boolean lookup2Found = lookup.TryGetValue( to, out Location toL );
                    if( !lookup1Found || !lookup2Found )
                        continue;
                    Double d;
                    Double t;
                    if( String.IsNullOrEmpty( distance ) )
                    {
                        d = 1e6;
                        t = 24 * 3600;
                    }
                    else
                    {
                        d = Double.Parse( distance, CultureInfo.InvariantCulture );
                        t = Double.Parse( lng, CultureInfo.InvariantCulture );
                    }
                    matrix[0, fromL.Index, toL.Index] = new TravelTime( new TimeSpan( (long)( TimeSpan.TicksPerSecond * t ) ), d / 1000.0 );
                }
                file.Close();
            }
            problem.SetTravelTimes( matrix );
            //value the missing elements
            int missed = 0;
            for( int i = 0; i < locations.Count; ++i )
            {
                matrix[0, i, i] = new TravelTime( TimeSpan.FromMilliseconds( 0 ), 0 );
                for( int j = 0; j < locations.Count; ++j )
                {
                    if( i == j )
                        continue;
                    if( matrix[0, i, j] == null )//we are missing rows.
                        ++missed;
                }
            }
            if( missed > 0 )
                Console.WriteLine( "Warning: Missing " + missed + " travel times from matrix" );

            //BASE DATE
            DateTime baseDate = new DateTime();
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                file.ReadLine(); //headers
                String[] split = file.ReadLine().Split( splitter, StringSplitOptions.None );
                try
                {
                    String deliveryDate = split[1];
                    baseDate = DateTime.Parse( deliveryDate + " 00:00:00", customCulture );
                }
                catch( Exception ex )
                {
                    Console.WriteLine( "Exception " + ex.Message );
                }
                file.Close();
            }

            //ADD JOBS AND RESOURCES
            int jobSkipped = 0;
            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Jobs.txt" ) ) )
            {
                int lcounter = 0;
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    lcounter++;
                    try
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        String cctcserialnum = split[0];
                        String deliveryDate = split[1];
                        String deliveryStartTime = split[2];
                        String deliveryEndTime = split[3];
                        String workTime = split[4];
                        String deliveryaddressLatt = split[5];
                        String deliveryaddressLong = split[6];
                        String column7 = split[7];
                        String column8 = split[8];
                        String column9 = split[9];
                        String column10 = split[10];
                        String PUTCNumber = split[11];
                        String pickupCCTC = split[12];
                        String pickupaddress1 = split[13];
                        String pickupStartTime = split[14];
                        String pickupEndTime = split[15];
                        String pickupAddressLat = split[16];
                        String pickupAddressLong = split[17];
                        String column18 = split[18];
                        String uppername = cctcserialnum.ToUpper();
                        if (!lookup.TryGetValue(uppername, out Location loc))
                        {
                            Console.WriteLine( "Warning: Unknown job location " + uppername + " - skipping job" );
                            ++jobSkipped;
                            continue;
                        }
                        // Parts are gathered in a list so the job can hold one or three parts
                        // without padding.
                        List<JobPart> jobParts = new List<JobPart>();
                        JobPart pickup = null;
                        JobPart jobPart = null;
                        JobPart delivery = null;
                        DateTime deliveryStartTimeDT = baseDate.Add(TimeSpan.Parse(deliveryStartTime));
                        DateTime deliveryEndTimeDT = baseDate.Add(TimeSpan.Parse(deliveryEndTime));
                        TimeSpan workTimeTS = new TimeSpan(0, int.Parse(workTime), 0);

                        jobPart = new JobPart()
                        {
                            ID = cctcserialnum,
                            Loc = loc,
                            WindowOpen = deliveryStartTimeDT,
                            WindowClose = deliveryEndTimeDT,
                            JobTime = workTimeTS
                        };

                        // A separate pickup needs both pickup times to be other than "NULL",
                        // ignoring case, and column 11 not "1"; if the pickup name is unknown the
                        // whole job is logged and skipped.
                        if (!pickupStartTime.Equals("NULL", StringComparison.OrdinalIgnoreCase) && !pickupEndTime.Equals("NULL", StringComparison.OrdinalIgnoreCase) && !PUTCNumber.Equals("1"))
                        {
                            String pUpper = pickupaddress1.ToUpper();
                            if (!lookup.TryGetValue(pUpper, out Location ploc))
                            {
                                Console.WriteLine( "Warning: Unknown key collection location " + pUpper + " - skipping job" );
                                ++jobSkipped;
                                continue;
                            }

                            DateTime pickupStartTimeDT = baseDate.Add( TimeSpan.Parse( pickupStartTime ) );
                            DateTime pickupEndTimeDT = baseDate.Add( TimeSpan.Parse( pickupEndTime ) );
                            // The return part may happen any time within 24 hours of baseDate, at
                            // the pickup location.
                            DateTime returnStart = baseDate;
                            DateTime returnEnd = baseDate.AddHours( 24 );
                            pickup = new JobPart()
                            {
                                ID = pickupaddress1.Equals("NULL") ? "NULL-" + lcounter : pickupaddress1,
                                Loc = ploc,
                                WindowOpen = pickupStartTimeDT,
                                WindowClose = pickupEndTimeDT,
                                JobTime = serviceTime,
                            };

                            delivery = new JobPart()
                            {
                                ID = pickupCCTC,
                                Loc = ploc,
                                WindowOpen = returnStart,
                                WindowClose = returnEnd,
                                JobTime = serviceTime,
                            };
                        }

                        // Order is pickup, main job, return, with absent parts left out, so a job
                        // without a pickup has only its main part.
                        if (pickup != null)
                            jobParts.Add(pickup);
                        jobParts.Add(jobPart);
                        if (delivery != null)
                            jobParts.Add(delivery);

                        problem.AddJob( new Job() { ID = cctcserialnum, UnassignedWeight = UnassignedWeight, Parts = jobParts.ToArray() } );
                        jobIDs.Add( cctcserialnum );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Error: Unable to add job (" + line + ")" );
                        Console.WriteLine( "Exception " + ex.Message );
                    }
                }
                file.Close();
            }

            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "Resource.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String name = split[0];
                        String lat = split[1];
                        String lng = split[2];
                        String start = split[3];
                        String end = split[4];
                        if( start.Equals( "#N/A", StringComparison.OrdinalIgnoreCase ) )
                            continue;
                        DateTime startDT;
                        try
                        {
                            startDT = baseDate.Add( TimeSpan.Parse( start ) );
                        }
                        catch( Exception )
                        {
                            startDT = DateTime.Parse( start, customCulture );
                        }
                        DateTime endDT;
                        try
                        {
                            endDT = baseDate.Add( TimeSpan.Parse( end ) );
                        }
                        catch( Exception )
                        {
                            endDT = DateTime.Parse( end, customCulture );
                        }

                        if (!lookup.TryGetValue(name.ToUpper(), out Location loc))
                        {
                            Console.WriteLine( "Warning: Location for resource " + name + " (" + lat + "," + lng + ") not found - skipping resource" );
                            continue;
                        }

                        problem.AddResource( new Resource()
                        {
                            ID = name,
                            UseCost = useCost,
                            TimeMatrixIndex = 0,
                            StartLocation = loc,
                            EndLocation = loc,
                            EarliestStart = startDT,
                            LatestStart = startDT.AddHours( 48 ),
                            LatestReturn = endDT
                        } );
                        resourceIDs.Add( name );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Error: Unable to add resource (" + line + ")" );
                        Console.WriteLine( "Exception " + ex.Message );
                    }
                }
                file.Close();
            }

            foreach( String jobId in jobIDs )
            {
                foreach( String resId in resourceIDs )
                {
                    problem.SetNotAssign( jobId, resId );
                }
            }

            using( System.IO.StreamReader file = new System.IO.StreamReader( Path.Combine( directory, "ResourceSkills.txt" ) ) )
            {
                file.ReadLine(); //headers
                while( ( line = file.ReadLine() ) != null )
                {
                    String[] split = line.Split( splitter, StringSplitOptions.None );
                    try
                    {
                        String name = split[0];
                        String identifier = split[1];
                        problem.SetAllowAssign( name, identifier );
                    }
                    catch( Exception ex )
                    {
                        Console.WriteLine( "Exception " + ex.Message );
                    }
                }
                file.Close();
            }

            if( jobSkipped > 0 )
                Console.WriteLine( "Warning: {0} jobs skipped", jobSkipped );

            return problem;
        }


        /// <summary>
        /// Reads one tab-separated file in sections told apart by line number: a header, two
        /// location lines per location count, one line per resource, then forced assignments.
        /// Pickup lines are paired with their delivery lines into two-part jobs with opposite
        /// capacity changes, and travel times are Euclidean, in seconds, over all locations,
        /// including each resource's start and end.
        /// </summary>
        public Problem LoadRopke( String fileName )
        {
            DateTime workingdayend = new DateTime( 2015, 10, 09, 6, 0, 0 );

            Char[] splitter = new Char[] { '\t' };
            Problem problem = new Problem() { TotalLatenessWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = false };

            //-----------------------------------------------------------------
            String line;
            int lineNumber = 0;
            using System.IO.StreamReader file = new System.IO.StreamReader( fileName );

            List<ParsedJobParts> parsedJobs = new List<ParsedJobParts>();
            Int32 numLocations = 0;
            Int32 numResources = 0;
            Dictionary<int, HashSet<int>> validVehs = new Dictionary<int, HashSet<int>>();
            List<Location> locations = new List<Location>();
            List<Int32> resourceIDs = new List<Int32>();
            List<String[]> forcedAssignment = new List<String[]>();
            Double UnassignedWeight = 0;

            while( ( line = file.ReadLine() ) != null )
            {
                //first line: num locations, num resources, distance weight, work weight, unassigned weight
                if( lineNumber == 0 )
                {
                    String[] split0 = line.Split( splitter, StringSplitOptions.None );
                    numLocations = Int32.Parse( split0[0], CultureInfo.InvariantCulture );
                    numResources = Int32.Parse( split0[1], CultureInfo.InvariantCulture );
                    problem.TotalDistanceWeight = Double.Parse( split0[2], CultureInfo.InvariantCulture );
                    // The header's work weight is multiplied by 60, so 0.5 in the file gives a
                    // TotalWorkTimeWeight of 30.
                    problem.TotalWorkTimeWeight = Double.Parse( split0[3], CultureInfo.InvariantCulture ) * 60.0;
                    UnassignedWeight = Double.Parse( split0[4], CultureInfo.InvariantCulture );
                }
                else if( lineNumber <= ( numLocations * 2 ) ) //LOCATIONS-----------------
                {
                    String[] split1 = line.Split( splitter, StringSplitOptions.None );
                    Int32 id = Int32.Parse( split1[0], CultureInfo.InvariantCulture );
                    Int32 xs = Int32.Parse( split1[1], CultureInfo.InvariantCulture );
                    Int32 ys = Int32.Parse( split1[2], CultureInfo.InvariantCulture );
                    Int32 demand = Int32.Parse( split1[3], CultureInfo.InvariantCulture );
                    Int32 ready = Int32.Parse( split1[4], CultureInfo.InvariantCulture );
                    Int32 due = Int32.Parse( split1[5], CultureInfo.InvariantCulture );
                    Int32 service = Int32.Parse( split1[6], CultureInfo.InvariantCulture );
                    Int32 pickupID = Int32.Parse( split1[7], CultureInfo.InvariantCulture );
                    Int32 deliveryID = Int32.Parse( split1[8], CultureInfo.InvariantCulture );
                    Int32 valVehsCount = -1;
                    // Column 9, when present, is a count of allowed vehicles listed from column 10
                    // onward; the list is kept only when the count is positive, and a count that
                    // disagrees with the list only prints a warning. Repeated vehicle IDs collapse
                    // in the HashSet.
                    if( split1.Length >= 10 )
                        valVehsCount = Int32.Parse( split1[9], CultureInfo.InvariantCulture );
                    if( valVehsCount > 0 )
                    {
                        HashSet<Int32> vehs = new HashSet<Int32>();
                        for( Int32 i = 10; i < split1.Length; i++ )
                        {
                            vehs.Add( Int32.Parse( split1[i], CultureInfo.InvariantCulture ) );
                        }
                        if( vehs.Count != valVehsCount )
                            Console.WriteLine( "Warning: validVehs.Count != validResourcesCount" );
                        validVehs.Add( id, vehs );
                    }
                    // A location's ID and index are its position in the list, not the id column;
                    // the id column becomes the ParsedJob ID instead.
                    Location loc = new Location( locations.Count.ToString(), locations.Count, xs, ys );
                    locations.Add( loc );
                    ParsedJob part = new ParsedJob( loc, demand, ready, due, service, id.ToString() );
                    parsedJobs.Add( new ParsedJobParts( part, id, pickupID, deliveryID ) );
                }
                else if( lineNumber <= ( numLocations * 2 ) + numResources ) //RESOURCES-----------------
                {
                    String[] split1 = line.Split( splitter, StringSplitOptions.None );
                    int id = Int32.Parse( split1[0], CultureInfo.InvariantCulture );
                    Int32 xs = Int32.Parse( split1[1], CultureInfo.InvariantCulture );
                    Int32 ys = Int32.Parse( split1[2], CultureInfo.InvariantCulture );
                    Int32 xe = Int32.Parse( split1[3], CultureInfo.InvariantCulture );
                    Int32 ye = Int32.Parse( split1[4], CultureInfo.InvariantCulture );
                    Double capacity = Double.Parse( split1[5], CultureInfo.InvariantCulture );
                    Int32 t1 = Int32.Parse( split1[6], CultureInfo.InvariantCulture );
                    Int32 t2 = Int32.Parse( split1[7], CultureInfo.InvariantCulture );

                    // Each resource adds two locations, start then end, after all job locations,
                    // even when both share the same coordinates.
                    Location loc = new Location( locations.Count.ToString(), locations.Count, xs, ys );
                    locations.Add( loc );

                    Location loc2 = new Location( locations.Count.ToString(), locations.Count, xe, ye );
                    locations.Add( loc2 );

                    problem.AddResource( new Resource()
                    {
                        ID = id.ToString(),
                        UseCost = 0.0,
                        MaxLoad = new Dictionary<String, double>
                        {
                            ["Capacity"] = capacity,
                        },
                        TimeMatrixIndex = 0,
                        StartLocation = loc,
                        EndLocation = loc2,
                        EarliestStart = workingdayend.AddSeconds( t1 ),
                        LatestStart = workingdayend.AddSeconds( t2 ),
                        LatestReturn = workingdayend.AddSeconds( t2 )
                    } );
                    resourceIDs.Add( id );
                }
                else //FORCED ASSIGNMENTS--------------------
                {
                    String[] split2 = line.Split( splitter, StringSplitOptions.None );
                    forcedAssignment.Add( split2 );
                }
                ++lineNumber;
            }

            file.Close();

            foreach( ParsedJobParts j in parsedJobs )
            {
                // Rows with pickupID -1 start a job; their partner is found as
                // parsedJobs[deliveryID], a list position, so delivery IDs must equal the 0-based
                // order of location lines. The pickup adds its demand to Capacity and the delivery
                // subtracts the same amount, whatever the delivery line's own demand.
                if( j.pickupID == -1 )
                {
                    ParsedJob pickup = j.part;
                    ParsedJob delivery = parsedJobs[j.deliveryID].part;
                    problem.AddJob( new Job()
                    {
                        ID = pickup.ID,
                        UnassignedWeight = UnassignedWeight,
                        Parts = new JobPart[] {
                        new JobPart()
                        {
                            ID = pickup.ID,
                            Loc = pickup.Loc,
                            WindowOpen = workingdayend.AddSeconds(pickup.windowStart),
                            WindowClose = workingdayend.AddSeconds(pickup.windowEnd),
                            JobTime = new TimeSpan(0,0,pickup.serviceTime),
                            SoftWindowIsUsed = false,
                            SoftWindowClose = new DateTime(0),
                            LoadChange = new Dictionary<string, double>
                            {
                                ["Capacity"] = pickup.Demand,
                            }
                        },
                        new JobPart()
                        {
                            ID = delivery.ID,
                            Loc = delivery.Loc,
                            WindowOpen = workingdayend.AddSeconds(delivery.windowStart),
                            WindowClose = workingdayend.AddSeconds(delivery.windowEnd),
                            JobTime = new TimeSpan(0,0,delivery.serviceTime),
                            SoftWindowIsUsed = false,
                            SoftWindowClose = new DateTime(0),
                            LoadChange = new Dictionary<string, double>
                            {
                                ["Capacity"] = -pickup.Demand,
                            }
                        }
                    }
                    } );
                }
            }
            // Keys are location ids; each resource missing from a location's allowed set is barred
            // from the job with that id through SetNotAssign. Locations without a list get no
            // restriction.
            foreach( KeyValuePair<int, HashSet<int>> choice in validVehs )
            {
                string jobId = choice.Key.ToString();
                foreach( Int32 vehicleId in resourceIDs )
                {
                    if( !choice.Value.Contains( vehicleId ) )
                        problem.SetNotAssign( jobId, vehicleId.ToString() );
                }
            }
            // Each forced row names a vehicle in column 0 and any number of job IDs after it, each
            // fixed to that vehicle.
            foreach( String[] forced in forcedAssignment )
            {
                String vehId = forced[0];
                for( Int32 i = 1; i < forced.Length; i++ )
                {
                    problem.SetFixAssign( forced[i], vehId );
                }
            }

            // Built after all locations, job and resource ones alike, exist, covering every
            // ordered pair, with times in seconds per unit of distance.
            TravelTime[,,] timeMatrix = new TravelTime[1, locations.Count, locations.Count];
            foreach( Location from in locations )
            {
                foreach( Location to in locations )
                {
                    timeMatrix[0, from.Index, to.Index] = CalcTimeDist( from, to, Units.Secs );//units are in seconds
                }
            }

            problem.SetTravelTimes( timeMatrix );

            // Scaling runs after the matrix is built, so travel uses the unscaled coordinates; x
            // 250 is stored as Lat 25.0 but still counts as 250 in every matrix entry.
            foreach( Location location in locations )
            {
                location.Lat = location.Lat / 10.0;
                location.Long = location.Long / 10.0;
            }

            return problem;
        }
        /// <summary>
        /// Reads one tab-separated file: a header with resource count, vehicle capacity and
        /// location count, then one line per location, the first being the depot. Every resource is
        /// identical and based at the depot, pickup lines are paired with deliveries into two-part
        /// jobs, and travel times are Euclidean in minutes.
        /// </summary>
        public Problem LoadLiLim( String fileName )
        {
            DateTime dt = new DateTime( 2015, 10, 09, 6, 0, 0 ); //workingday end

            Char[] splitter = new Char[] { '\t' };
            Problem problem = new Problem() { TotalDistanceWeight = 1, TotalWorkTimeWeight = 0, TotalLatenessWeight = 0, MaxWorkTime = new TimeSpan( -1 ), MaxDrivingTime = new TimeSpan( -1 ), LeaveStartLocationAsLateAsPossible = false };

            //-----------------------------------------------------------------
            String line;
            UInt32 lineNumber = 0;
            List<ParsedJobParts> parsedJobs = new List<ParsedJobParts>();
            List<Location> locations = new List<Location>();
            Int32 numResources = 0;
            Int32 numLocations = 0;
            Int32 capacity = 0;
            using( System.IO.StreamReader file = new System.IO.StreamReader( fileName ) )
            {
                while( ( line = file.ReadLine() ) != null )
                {
                    // The post-increment tests the old value, so only the very first line is taken
                    // as the header and every later line as a location.
                    if( lineNumber++ == 0 )
                    {
                        String[] split0 = line.Split( splitter, StringSplitOptions.None );
                        numResources = Int32.Parse( split0[0], CultureInfo.InvariantCulture );
                        capacity = Int32.Parse( split0[1], CultureInfo.InvariantCulture );
                        numLocations = Int32.Parse( split0[2], CultureInfo.InvariantCulture );
                    }
                    else
                    {
                        String[] split = line.Split( splitter, StringSplitOptions.None );
                        Int32 id = Int32.Parse( split[0], CultureInfo.InvariantCulture );
                        Int32 x = Int32.Parse( split[1], CultureInfo.InvariantCulture );
                        Int32 y = Int32.Parse( split[2], CultureInfo.InvariantCulture );
                        Int32 demand = Int32.Parse( split[3], CultureInfo.InvariantCulture );
                        Int32 ready = Int32.Parse( split[4], CultureInfo.InvariantCulture );
                        Int32 due = Int32.Parse( split[5], CultureInfo.InvariantCulture );
                        Int32 service = Int32.Parse( split[6], CultureInfo.InvariantCulture );
                        Int32 pickup = Int32.Parse( split[7], CultureInfo.InvariantCulture );
                        Int32 delivery = Int32.Parse( split[8], CultureInfo.InvariantCulture );

                        Location loc = new Location( locations.Count.ToString(), locations.Count, x, y );
                        locations.Add( loc );
                        ParsedJob part = new ParsedJob( loc, demand, ready, due, service, id.ToString() );
                        parsedJobs.Add( new ParsedJobParts( part, id, pickup, delivery ) );
                    }
                }
                file.Close();
            }
            // The first data line is the depot; every resource starts and ends there, with its
            // start window and latest return taken, in minutes, from the depot's ready and due
            // times.
            ParsedJobParts depot = parsedJobs[0];

            for( Int32 v = 0; v < numResources; v++ )
            {
                problem.AddResource( new Resource()
                {
                    ID = v.ToString(),
                    UseCost = 1e5,
                    MaxLoad = new Dictionary<string, double>
                    {
                        ["Capacity"] = capacity,
                    },
                    TimeMatrixIndex = 0,
                    StartLocation = depot.part.Loc,
                    EndLocation = depot.part.Loc,
                    EarliestStart = dt.AddMinutes( depot.part.windowStart ),
                    LatestStart = dt.AddMinutes( depot.part.windowEnd ),
                    LatestReturn = dt.AddMinutes( depot.part.windowEnd ),
                } );
            }
            for( Int32 i = 1; i < parsedJobs.Count; i++ )
            {
                ParsedJobParts j = parsedJobs[i];
                if( j.pickupID == 0 )
                {
                    //need to combine the pick and deliver
                    ParsedJob pickup = j.part;
                    ParsedJob delivery = parsedJobs[j.deliveryID].part;
                    problem.AddJob( new Job()
                    {
                        ID = pickup.ID,
                        UnassignedWeight = 1e6,
                        Parts = new JobPart[] {
                        new JobPart()
                        {
                            ID = pickup.ID,
                            Loc = pickup.Loc,
                            WindowOpen = dt.AddMinutes(pickup.windowStart),
                            WindowClose = dt.AddMinutes(pickup.windowEnd),
                            JobTime = new TimeSpan(0,pickup.serviceTime,0),
                            SoftWindowIsUsed = false,
                            SoftWindowClose = new DateTime(0),
                            LoadChange = new Dictionary<string, double>
                            {
                                ["Capacity"] = pickup.Demand,
                            }
                        },
                        new JobPart()
                        {
                            ID = delivery.ID,
                            Loc = delivery.Loc,
                            WindowOpen = dt.AddMinutes(delivery.windowStart),
                            WindowClose = dt.AddMinutes(delivery.windowEnd),
                            JobTime = new TimeSpan(0,delivery.serviceTime,0),
                            SoftWindowIsUsed = false,
                            SoftWindowClose = new DateTime(0),
                            LoadChange = new Dictionary<string, double>
                            {
                                ["Capacity"] = -pickup.Demand,
                            }
                        }
                    }
                    } );
                }

            }

            // Covers every ordered pair of locations, the depot included, with one minute of
            // travel per unit of Euclidean distance.
            TravelTime[,,] matrix = new TravelTime[1, locations.Count, locations.Count];
            foreach( Location from in locations )
            {
                foreach( Location to in locations )
                {
                    matrix[0, from.Index, to.Index] = CalcTimeDist( from, to, Units.Mins );//units are in minutes
                }
            }
            problem.SetTravelTimes( matrix );

            return problem;
        }

        /// <summary>
        /// Removes every run of whitespace, including tabs and newlines, so "a b\tc" becomes "abc".
        /// </summary>
        String RemoveWS( String v )
        {
            return Regex.Replace( v, @"\s+", "" );
        }

        /// <summary>
        /// Divides by the step, rounds to a whole number and multiplies back; Math.Round rounds
        /// halves to even, so with step 5, 7.5 gives 10 and 12.5 also gives 10.
        /// </summary>
        private double RoundNearest( double val, double nearest )
        {
            return Math.Round( val / nearest, 0 ) * nearest;
        }

        /// <summary>
        /// The distance is the Euclidean length between the two Lat/Long pairs, and the time is
        /// that distance in minutes or seconds rounded up to a whole tick. Points (0,0) and (3,4)
        /// give distance 5 and, in Mins, five minutes; sqrt(2) in Secs gives 14,142,136 ticks. The
        /// same object returns zero at once, and distinct objects at equal coordinates also reach
        /// zero through the formula.
        /// </summary>
        TravelTime CalcTimeDist( Location l1, Location l2, Units units )
        {
            if( ReferenceEquals( l1, l2 ) )
                return new TravelTime( new TimeSpan( 0 ), 0 );
            double timeOrDist;
            //Euclidean
            timeOrDist = Math.Sqrt( ( l1.Lat - l2.Lat ) * ( l1.Lat - l2.Lat ) + ( l1.Long - l2.Long ) * ( l1.Long - l2.Long ) );
            long timeTicks;
            if( units == Units.Mins )
                timeTicks = (long)Math.Ceiling( TimeSpan.TicksPerMinute * timeOrDist );
            else
                timeTicks = (long)Math.Ceiling( TimeSpan.TicksPerSecond * timeOrDist );
            return new TravelTime( new TimeSpan( timeTicks ), timeOrDist );
        }

        /// <summary>
        /// Keeps one parsed location line with its pairing columns until every line has been read,
        /// since a pickup's delivery may appear later in the file.
        /// </summary>
        class ParsedJobParts
        {
            /// <summary>
            /// Position in the parsed list of this line's delivery partner; it is used as a list
            /// index, not looked up by id.
            /// </summary>
            internal Int32 deliveryID;
            internal Int32 id;
            /// <summary>
            /// Marks whether the line starts a job: -1 in LoadRopke files and 0 in LoadLiLim files
            /// denote a pickup line.
            /// </summary>
            internal Int32 pickupID;
            internal ParsedJob part;

            internal ParsedJobParts( ParsedJob part, Int32 id, Int32 pickupID, Int32 deliveryID )
            {
                this.part = part;
                this.id = id;
                this.pickupID = pickupID;
                this.deliveryID = deliveryID;
            }
        }
        /// <summary>
        /// Raw values of one location line. Window and service values are seconds in LoadRopke and
        /// minutes in LoadLiLim, converted only when the job parts are built.
        /// </summary>
        internal class ParsedJob
        {
            internal Double Demand;
            internal String ID;
            internal Location Loc;
            internal Int32 serviceTime;
            internal Int32 windowEnd;
            internal Int32 windowStart;

            internal ParsedJob( Location loc, Double demand, Int32 windowStart, Int32 windowEnd, Int32 serviceTime, String id )
            {
                Loc = loc;
                Demand = demand;
                this.windowStart = windowStart;
                this.windowEnd = windowEnd;
                this.serviceTime = serviceTime;
                ID = id;
            }
        }

        /// <summary>
        /// The problem is loaded through the same name-based dispatch as LoadInstance, so the
        /// problem file must be named as LoadInstance expects before the solution is read against
        /// it.
        /// </summary>
        public Solution LoadSolution( String problemFile, String solutionfile )
        {
            Problem problem = LoadInstance( problemFile );
            return Solution.Load( problem, solutionfile );
        }
    }
}
