/*
 * Lets registered jobs start together. Each CanPlay call counts one more call for that job, and
 * returns true only once that job's count reaches 2 and every registered job has at least 1; with
 * none registered it always returns true.
 */
using System.Collections.Generic;
using Seltalia.Crazytv.GameState.JobFramework.Jobs;

namespace Seltalia.Crazytv.GameState.JobFramework.Jobs
{
    [System.Serializable]
    public class Synchronizer
    {
        private Dictionary<Job, int> jobs = new Dictionary<Job, int>();

        public Synchronizer()
        {
         
        }
        public void AddJob(Job job)
        {
            jobs.Add(job, 0);
        }

        public bool CanPlay(Job job)
        {
            if (jobs.Count == 0) return true;
            // The job must be added with AddJob first, or the indexer throws KeyNotFoundException.
            // With jobs A and B, calls for A, A and B return false, and the next call for A
            // returns true.
            jobs[job] = jobs[job] + 1;
            if (jobs[job] < 2) return false;
            foreach (int x in jobs.Values)
                if (x == 0) return false;
            return true;
        }
    }
}
