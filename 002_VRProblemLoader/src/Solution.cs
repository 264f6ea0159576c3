/*
 * Reads a solution from JSON and ties it to an already loaded Problem. Load deserializes the file
 * into the private entry classes, builds ID lookups from the problem's jobs and resources, then
 * turns every route and stop into the problem's own objects. A Route therefore refers to the same
 * Job and Resource instances as the Problem. The result is a pair of read-only lists: the routes
 * in file order and the unassigned jobs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace VRSolver
{
    /// <summary>
    /// A solution read back against its problem: the route of each resource and the jobs left
    /// unassigned.
    /// </summary>
    public class Solution
    {
        Solution( IReadOnlyList<Route> routes, IReadOnlyList<Job> unassigned )
        {
            Routes = routes;
            Unassigned = unassigned;
        }

        public IReadOnlyList<Route> Routes { get; }
        public IReadOnlyList<Job> Unassigned { get; }

        /// <summary>
        /// Reads {"Routes":[{"Resource":"R1","Stops":[{"Job":"J2","Part":0}]}],"Unassigned":["J1"]}
        /// and resolves each ID against the problem's own resources and jobs. A file it cannot
        /// read, an unknown ID or a part index out of range raises an InvalidDataException.
        /// </summary>
        public static Solution Load( Problem problem, String fileName )
        {
            SolutionFile file;
            // Only reading and deserializing sit inside the try; the lookup errors below are
            // thrown as they are, not wrapped.
            try
            {
                file = JsonSerializer.Deserialize<SolutionFile>( File.ReadAllText( fileName ) );
            }
            catch( Exception ex )
            {
                throw new InvalidDataException( "Unable to read solution file '" + fileName + "': " + ex.Message, ex );
            }
            // A file holding just null deserializes to null.
            if( file == null )
                throw new InvalidDataException( "Unable to read solution file '" + fileName + "': it is empty." );

            Dictionary<String, Job> jobs = new Dictionary<String, Job>();
            // TryAdd keeps the first job with a given ID, so a repeated ID resolves to the earlier
            // job; resources below follow the same rule.
            foreach( Job job in problem.Jobs )
                jobs.TryAdd( job.ID, job );
            Dictionary<String, Resource> resources = new Dictionary<String, Resource>();
            foreach( Resource resource in problem.Resources )
                resources.TryAdd( resource.ID, resource );

            List<Route> routes = new List<Route>();
            foreach( RouteEntry r in file.Routes ?? new List<RouteEntry>() )
            {
                // A route without Resource, or naming one the problem lacks, is rejected. Routes
                // or Stops left out of the file count as empty.
                if( r.Resource == null || !resources.TryGetValue( r.Resource, out Resource resource ) )
                    throw new InvalidDataException( "Unknown resource '" + r.Resource + "' in solution file '" + fileName + "'." );
                List<(Job Job, int Part)> stops = new List<(Job Job, int Part)>();
                foreach( StopEntry s in r.Stops ?? new List<StopEntry>() )
                {
                    Job job = FindJob( jobs, s.Job, fileName );
                    // E.g. a job with two parts accepts Part 0 or 1 and rejects 2. A stop without
                    // Part reads as 0.
                    if( s.Part < 0 || s.Part >= job.Parts.Length )
                        throw new InvalidDataException( "Job '" + s.Job + "' has no part " + s.Part + " (solution file '" + fileName + "')." );
                    stops.Add( ( job, s.Part ) );
                }
                routes.Add( new Route( resource, stops.AsReadOnly() ) );
            }

            List<Job> unassigned = new List<Job>();
            // Unassigned IDs resolve like stops. A job listed here may also appear in a route;
            // this is not checked.
            foreach( String id in file.Unassigned ?? new List<String>() )
                unassigned.Add( FindJob( jobs, id, fileName ) );
            return new Solution( routes.AsReadOnly(), unassigned.AsReadOnly() );
        }

        static Job FindJob( Dictionary<String, Job> jobs, String id, String fileName )
        {
            if( id == null || !jobs.TryGetValue( id, out Job job ) )
                throw new InvalidDataException( "Unknown job '" + id + "' in solution file '" + fileName + "'." );
            return job;
        }

        class SolutionFile
        {
            public List<RouteEntry> Routes { get; set; }
            public List<String> Unassigned { get; set; }
        }

        class RouteEntry
        {
            public String Resource { get; set; }
            public List<StopEntry> Stops { get; set; }
        }

        class StopEntry
        {
            public String Job { get; set; }
            public int Part { get; set; }
        }
    }
}
