// Stand-in for the console's Thread.SetProcessorAffinity, which pins a thread to hardware threads:
// a desktop schedules threads itself, so there is nothing to do.
namespace System.Threading
{
    public static class ProcessorAffinity
    {
        public static void SetProcessorAffinity(this Thread aThread, params int[] aHardwareThreads)
        {
        }
    }
}
