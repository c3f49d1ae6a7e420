// Stand-in for Unity.Jobs: JobHandle (jobs run at once on the calling thread, so every handle is complete).
namespace Unity.Jobs
{
    public struct JobHandle
    {
        public bool IsCompleted { get { return true; } }

        public void Complete()
        {
        }

        public static void ScheduleBatchedJobs()
        {
        }

        public static JobHandle CombineDependencies(JobHandle a, JobHandle b)
        {
            return new JobHandle();
        }
    }
}
