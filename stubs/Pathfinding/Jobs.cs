// Stand-in for the A* Pathfinding Project's Pathfinding.Jobs: IJobParallelForBatched and ScheduleBatch (runs the job at once).
using Unity.Jobs;

namespace Pathfinding.Jobs
{
    public interface IJobParallelForBatched
    {
        void Execute(int startIndex, int count);
    }

    public static class IJobParallelForBatchedExtensions
    {
        /// <summary>Runs Execute over the whole range on the calling thread; the handle is already complete.</summary>
        public static JobHandle ScheduleBatch<T>(this T job, int arrayLength, int minIndicesPerJobCount, JobHandle dependsOn = default(JobHandle)) where T : struct, IJobParallelForBatched
        {
            dependsOn.Complete();
            if (arrayLength > 0)
            {
                job.Execute(0, arrayLength);
            }
            return new JobHandle();
        }
    }
}
