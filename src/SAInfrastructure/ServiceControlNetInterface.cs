using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace FenbeRex.SAInfrastructure.UnmanagedInterface
{
    public static class ServiceControlNetInterface
    {
        /// <summary>
        /// Kills every running process whose name is one of szNames, ignoring case. Returns false
        /// when a kill failed, and true otherwise, also when none was found.
        /// </summary>
        public static bool KillProcessList(string[] szNames)
        {
            bool bRetValue = true;

            foreach (Process otProcess in Process.GetProcesses())
            {
                if (szNames.Any(szName => IsProcessNamed(otProcess, szName)))
                {
                    try
                    {
                        Log4cplus.INFO_LogMessage(string.Format("Info: Killing process PID: {0}", otProcess.Id));
                        otProcess.Kill();
                    }
                    catch (Exception ex)
                    {
                        Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to kill process PID: {0}, {1}", otProcess.Id, ex.Message));
                        bRetValue = false;
                    }
                }
                otProcess.Dispose();
            }
            return bRetValue;
        }

        private static bool IsProcessNamed(Process otProcess, string szName)
        {
            try
            {
                if (string.Equals(otProcess.ProcessName, szName, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                // Under Mono a managed program carries the runtime's process name; the assembly it
                // runs is the first argument of its command line that is no option.
                string szAssembly = File.ReadAllText(string.Format("/proc/{0}/cmdline", otProcess.Id)).Split('\0').Skip(1).FirstOrDefault(szArg => !szArg.StartsWith("-"));
                return string.Equals(Path.GetFileName(szAssembly), szName + ".exe", StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // The process has exited, or its command line cannot be read.
                return false;
            }
        }
    }
}
