// Stand-in for the FenbeRex worker program, which this repository does not hold. It only waits
// for the agent's close event and exits when it is set.
using System.Threading;

namespace FenbeRexWorker
{
    static class Program
    {
        static void Main()
        {
            using (EventWaitHandle otCloseEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "Global\\FenbeRexCloseAgentEvent"))
            {
                otCloseEvent.WaitOne();
            }
        }
    }
}
