// Stand-in for Unity.Jobs: JobHandle (jobs run at once on the calling thread, so every handle is complete).
namespace Unity.Jobs
{
    public struct JobHandle
    {
        public void Complete()
        {
        }
    }
}
