/*
 * Runs the built agent under mono-service from its own temporary folder and reads the results back
 * from files: the log, the lock file holding the service pid, and /proc. Tests create it, may edit
 * AgentConfig.xml, call Start, then poll the log with WaitForLog. Worker pids come only from log
 * lines, so a worker the log never reported is invisible to the harness.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace FenbeRexAgent.Tests
{
    /// <summary>
    /// The built agent in a scratch copy of its output folder, started as the README starts it.
    /// Dispose ends the service and every worker that its log names, by pid.
    /// </summary>
    sealed class AgentService : IDisposable
    {
        public readonly string Directory;
        public int ServicePid;

        public AgentService()
        {
            // A fresh GUID-named folder per instance keeps runs from sharing a log or lock file.
            Directory = Path.Combine(Path.GetTempPath(), "FenbeRexAgentTest-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Directory);
            // File.Copy throws if any of these five files is missing from the test output folder.
            foreach (string szName in new[] { "FenbeRexAgent.exe", "FenbeRexAgent.exe.config", "FenbeRexWorker.exe", "FenbeRexWorker.exe.config", "AgentConfig.xml" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, szName), Path.Combine(Directory, szName));
            }
        }

        public string Log => File.Exists(LogPath) ? File.ReadAllText(LogPath) : "";

        string LogPath => Path.Combine(Directory, "FenbeRexAgent.log");

        public void EditConfig(string szFrom, string szTo)
        {
            string szPath = Path.Combine(Directory, "AgentConfig.xml");
            // This is a plain text replace, so a szFrom that does not occur leaves the file
            // unchanged without error.
            File.WriteAllText(szPath, File.ReadAllText(szPath).Replace(szFrom, szTo));
        }

        public void Start()
        {
            string szLock = Path.Combine(Directory, "FenbeRexAgent.lock");
            // The -l option gives mono-service the lock file that it fills with the daemon's pid;
            // Run waits only for mono-service itself to exit.
            Run("mono-service", "-l:" + szLock + " FenbeRexAgent.exe");
            // An empty or half-written lock file fails TryParse and is simply retried for up to 10
            // s. ServicePid is filled through the out argument.
            WaitFor(() => File.Exists(szLock) && int.TryParse(File.ReadAllText(szLock).Trim(), out ServicePid), 10, "the lock file");
        }

        public void Run(string szFile, string szArguments)
        {
            using (Process otProcess = Process.Start(new ProcessStartInfo(szFile, szArguments) { WorkingDirectory = Directory, UseShellExecute = false }))
            {
                otProcess.WaitForExit();
                if (0 != otProcess.ExitCode)
                {
                    throw new Exception(szFile + " exited with " + otProcess.ExitCode);
                }
            }
        }

        public void WaitForLog(string szText, int iSeconds)
        {
            // The message argument is built once at call time, so a timeout shows the log as it
            // was when the wait began.
            WaitFor(() => Log.Contains(szText), iSeconds, "\"" + szText + "\" in the log:\n" + Log);
        }

        public static void WaitFor(Func<bool> otCondition, int iSeconds, string szWhat)
        {
            DateTime otEnd = DateTime.Now.AddSeconds(iSeconds);
            // The condition is checked before the deadline, so one last check follows the sleep
            // that crosses it.
            while (!otCondition())
            {
                if (DateTime.Now > otEnd)
                {
                    throw new TimeoutException("Waited " + iSeconds + " s for " + szWhat);
                }
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// The pids of the workers that the log says were started, oldest first.
        /// </summary>
        public List<int> WorkerPids()
        {
            return Regex.Matches(Log, @"worker process successfully started PID: (\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        /// <summary>
        /// A zombie left after its parent ended has an empty command line and does not count.
        /// </summary>
        public static bool IsRunning(int iPid)
        {
            try
            {
                // A missing /proc entry raises FileNotFoundException or
                // DirectoryNotFoundException, both IOExceptions, and is treated as not running.
                return 0 < File.ReadAllText("/proc/" + iPid + "/cmdline").Length;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public static void Kill(int iPid)
        {
            if (IsRunning(iPid))
            {
                // SIGKILL cannot be caught, so the process ends without running any stop handling.
                Process.Start("kill", "-KILL " + iPid).WaitForExit();
            }
        }

        public void Dispose()
        {
            // The service goes first and then the workers. The log is read before the folder
            // holding it is deleted.
            Kill(ServicePid);
            WorkerPids().ForEach(Kill);
            System.IO.Directory.Delete(Directory, true);
        }
    }
}
