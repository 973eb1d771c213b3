/*
 * Runs end-to-end tests of the agent's worker supervision, each in its own AgentService folder.
 * The tests drive the service only through config edits, kill signals and file deletion. They
 * judge it by its log text and by which pids are still alive in /proc.
 */
using System.IO;
using Xunit;

namespace FenbeRexAgent.Tests
{
    /// <summary>
    /// The service as the README starts it. These run one at a time: a forced stop kills every
    /// worker on the machine by name.
    /// </summary>
    public class WatchDogTests
    {
        [Fact]
        public void StartLaunchesTheWorker()
        {
            using (AgentService otAgent = new AgentService())
            {
                otAgent.Start();
                otAgent.WaitForLog("fenberex worker process successfully started", 20);

                // Index 0 is the first worker started. Under Mono the runtime is the process, so
                // the executable name appears as an argument in its command line.
                int iWorkerPid = otAgent.WorkerPids()[0];
                Assert.Contains("FenbeRexWorker.exe", File.ReadAllText("/proc/" + iWorkerPid + "/cmdline"));
                Assert.Contains("FenbeRex Agent service started", otAgent.Log);
            }
        }

        [Fact]
        public void KilledWorkerIsRelaunched()
        {
            using (AgentService otAgent = new AgentService())
            {
                // Lowers the recovery interval from 2 s to 1 s. This works only if the shipped
                // config holds exactly 2; 1 s times 1000 gives the 1000 milliseconds checked
                // below.
                otAgent.EditConfig("<IntervalForWorkerRecoverySec>2<", "<IntervalForWorkerRecoverySec>1<");
                otAgent.Start();
                otAgent.WaitForLog("fenberex worker process successfully started", 20);

                // The worker is killed from outside, and the service has to notice this by itself.
                AgentService.Kill(otAgent.WorkerPids()[0]);
                otAgent.WaitForLog("the fenberex worker has been restarted", 20);

                Assert.Contains("ReLaunch The fenberex worker in 1000 milliseconds", otAgent.Log);
                // There are two started lines: the first launch and the relaunch.
                Assert.Equal(2, otAgent.WorkerPids().Count);
                Assert.True(AgentService.IsRunning(otAgent.WorkerPids()[1]));
            }
        }

        [Fact]
        public void StopKillsTheWorkerAfterTheWait()
        {
            using (AgentService otAgent = new AgentService())
            {
                otAgent.Start();
                otAgent.WaitForLog("fenberex worker process successfully started", 20);

                // SIGTERM asks mono-service to stop the service. The 150 s wait leaves room for
                // the expected 120 s stop timeout.
                otAgent.Run("kill", "-TERM " + otAgent.ServicePid);
                AgentService.WaitFor(() => !AgentService.IsRunning(otAgent.ServicePid), 150, "the service to stop");

                // The double space must match the log text exactly.
                Assert.Contains("Stop timeout is  120 seconds", otAgent.Log);
                Assert.Contains("FenberexWorker process has been force exit successfully", otAgent.Log);
                Assert.Contains("FenbeRex Agent service stopped", otAgent.Log);
                // The worker pid must really be gone, not only reported as killed.
                Assert.False(AgentService.IsRunning(otAgent.WorkerPids()[0]));
            }
        }

        [Fact]
        public void PatchManagementAgentLengthensTheStopWait()
        {
            using (AgentService otAgent = new AgentService())
            {
                // A non-empty install path is expected to raise the stop timeout from 120 to 210
                // seconds.
                otAgent.EditConfig("<PatchManagementAgentInstallPath></PatchManagementAgentInstallPath>", "<PatchManagementAgentInstallPath>/opt/patch</PatchManagementAgentInstallPath>");
                otAgent.Start();
                otAgent.WaitForLog("fenberex worker process successfully started", 20);

                otAgent.Run("kill", "-TERM " + otAgent.ServicePid);
                otAgent.WaitForLog("Stop timeout is  210 seconds", 20);
                // Ending the worker by hand during the wait should let the service log a normal
                // exit instead of a forced one, well within 20 s.
                AgentService.Kill(otAgent.WorkerPids()[0]);
                AgentService.WaitFor(() => !AgentService.IsRunning(otAgent.ServicePid), 20, "the service to stop");

                Assert.Contains("FenberexWorker process has been exit successfully", otAgent.Log);
            }
        }

        [Fact]
        public void MissingWorkerLeavesTheServiceRunning()
        {
            using (AgentService otAgent = new AgentService())
            {
                // Without the worker executable its launch fails, while the service itself still
                // starts.
                File.Delete(Path.Combine(otAgent.Directory, "FenbeRexWorker.exe"));
                otAgent.Start();
                otAgent.WaitForLog("Failed to start fenberex worker process at the beginning", 20);

                // No started line may appear, and the service pid must still be alive.
                Assert.Empty(otAgent.WorkerPids());
                Assert.True(AgentService.IsRunning(otAgent.ServicePid));
            }
        }
    }
}
