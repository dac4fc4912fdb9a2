using Seltalia.Crazytv.GameState;

namespace Seltalia.Crazytv.MadGui
{
    /// <summary>
    /// GUI names of the role jobs, compared directly with GenderRole.Job.
    /// </summary>
    public static class EmployeeJob
    {
        public const JobType Actor = JobType.Actor;
    }
}
