/*
 * Supervises a worker executable that sits next to the running assembly, relaunching it after a
 * configured delay whenever it exits. Init builds the worker path, the wait events, the watch
 * thread and the relaunch interval. Start raises the running flag and starts the thread on Run.
 * Run starts the worker, then blocks on a stop event and a worker-exit event; the exit event is
 * set from the Process.Exited callback. Stop clears the flag, sets the stop event and joins the
 * thread; before Run returns, it asks the worker to close through a named event and kills it by
 * name if it does not exit. Init must run before Start, which uses the thread created there.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Runtime.InteropServices;
using FenbeRex.SAInfrastructure.UnmanagedInterface;
using FenbeRex.SAInfrastructure.AgentConfiguration;
using FenbeRex.SAInfrastructure.Error;
using FenbeRex.SAAgentCommon;


namespace RensaRel
{
    class FenbeRexDWatchDog
    {
        /// <summary>
        /// Fallback relaunch delay in milliseconds, used when the config cannot be read or gives
        /// zero or less.
        /// </summary>
        public const int WORKER_RELAUNCH_INTERVAL_DEFAULT_VALUE = 2000;      // 2 seconds in ms

        /// <summary>
        /// Full path of the worker executable, built once in Init from this assembly's folder.
        /// </summary>
        protected string m_szFenberexDWPath;
        /// <summary>
        /// Created in Init with Run as its body and started by Start; a Thread object can be
        /// started only once.
        /// </summary>
        protected Thread m_oWorkingThread;
        /// <summary>
        /// Shared between the caller's thread (Start, Stop) and the watch thread (Run,
        /// WaitBeforeWorkerReLaunch). Run keeps looping while it is true.
        /// </summary>
        protected bool m_bIsRunning;
        /// <summary>
        /// Current worker process, or null before the first start and after
        /// ForceStopFenbeRexWorkerProcess confirms an exit or kill.
        /// </summary>
        protected Process m_oProcess;
        /// <summary>
        /// Set by Stop. It is index 0 in Run's wait array and is also waited on during the relaunch
        /// delay; being auto-reset, one Set releases only one of those waits.
        /// </summary>
        protected System.Threading.AutoResetEvent m_StopEvent;
        /// <summary>
        /// Set by FenbeRexWorkerExitCallBack on a thread-pool thread; index 1 in Run's wait array.
        /// </summary>
        protected System.Threading.AutoResetEvent m_FenbeRexWorkerExitEvent;
        /// <summary>
        /// Named event in the Global namespace, opened or created in Init and set by
        /// ForceStopFenbeRexWorkerProcess; because it is named, another process can open the same
        /// event.
        /// </summary>
        protected System.Threading.EventWaitHandle m_SignalClose;
        /// <summary>
        /// Relaunch delay in milliseconds; after Init it is always positive.
        /// </summary>
        protected int m_iWorkerReLaunchIntervalTime;                 // Time in millisecond
        protected bool m_IsInitialized;

        public FenbeRexDWatchDog()
        {
            Log4cplus.DEBUG_LogMessage("Enter");
            Log4cplus.DEBUG_LogMessage("Leave");
        }

        /// <summary>
        /// Returns true even when the config cannot be read, because it falls back to the default
        /// delay. Returns false only if an exception occurs while building state. A second call
        /// only logs a warning and changes nothing.
        /// </summary>
        public bool Init()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            bool bRetValue = true;
            string szDirectory = null;

            try
            {

                // Check if already initialized.
                if( m_IsInitialized)
                {
                    // Nothing is rebuilt, so the existing thread, events and path are kept.
                    Log4cplus.WARN_LogMessage(string.Format("Warning: The Watchdog object already initialized"));
                    bRetValue = true;
                }
                else
                {
                    // Build path to sysaidworker.exe
                    szDirectory = Assembly.GetExecutingAssembly().Location;
                    szDirectory = Path.GetDirectoryName(szDirectory);
                    // Left unquoted: the start file name is one program name even with spaces in it.
                    m_szFenberexDWPath = Path.Combine(szDirectory, "FenbeRexWorker.exe");

                    // The thread is only created here; Start starts it.
                    m_oWorkingThread = new Thread(new ThreadStart(Run));
                    m_bIsRunning = false;
                    m_oProcess = null;
                    // If the named event already exists, this opens a handle to it, and the
                    // initial state applies only when the event is created here.
                    m_SignalClose = new EventWaitHandle(false, EventResetMode.AutoReset, "Global\\FenbeRexCloseAgentEvent");
                    m_StopEvent = new AutoResetEvent(false);
                    m_FenbeRexWorkerExitEvent = new AutoResetEvent(false);

                    // Get relaunch worker from config, or use default.
                    bRetValue = GetWorkerReLaunchIntervalTimeFromConfig();
                    // Covers both a failed config read and a value of zero or less. For example,
                    // IntervalForWorkerRecoverySec = 0 gives 0 ms, which becomes 2000.
                    if( !bRetValue || 0 >= m_iWorkerReLaunchIntervalTime)
                    {
                        m_iWorkerReLaunchIntervalTime = WORKER_RELAUNCH_INTERVAL_DEFAULT_VALUE;

                        Log4cplus.WARN_LogMessage(string.Format("Warning: Failed to get Worker ReLaunch Interval Time from config file, using default {0}", m_iWorkerReLaunchIntervalTime));
                        // The fallback is not treated as a failure.
                        bRetValue = true;

                    }

                    // Mark as initialized.
                    m_IsInitialized = true;
                }

            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                // An exception leaves m_IsInitialized false, so a later Init starts again from
                // scratch.
                bRetValue = false;
            }
           
            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }

        /// <summary>
        /// Loads the AgentConfig singleton and reads IntervalForWorkerRecoverySec (in seconds) into
        /// the field, converted to milliseconds. On a load failure it returns false and leaves the
        /// field unchanged. On an exception it returns false and sets the field to 0. Init treats
        /// either case as "use the default".
        /// </summary>
        protected Boolean GetWorkerReLaunchIntervalTimeFromConfig()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            Error otError = new Error();
            Boolean bRetValue = true;
            AgentConfig otAgentConfig = null;

            try
            {
                otAgentConfig = CSingleton<AgentConfig>.CreateInstance();
                otError = otAgentConfig.LoadConf();
                if( !otError.Success)
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to Load agent config file"));
                    bRetValue = false;
                }
                else
                {
                    // The value is stored and logged in seconds first, then multiplied by 1000 in
                    // place; for example, 5 becomes 5000 ms. The int multiply is unchecked, and a
                    // wrapped result of zero or less falls back to the default in Init.
                    m_iWorkerReLaunchIntervalTime = otAgentConfig.m_AgentCommunication.m_oAgentSettingsConfig.IntervalForWorkerRecoverySec;
                    Log4cplus.INFO_LogMessage(string.Format("Info: Worker relaunch interval time from config file: {0} Seconds", m_iWorkerReLaunchIntervalTime));
                    bRetValue = true;

                    // Convert to milli..
                    m_iWorkerReLaunchIntervalTime = m_iWorkerReLaunchIntervalTime * 1000;
                }
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                bRetValue = false;
                // Zero makes Init's "0 >= interval" check choose the default.
                m_iWorkerReLaunchIntervalTime = 0;

            }
            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }

        /// <summary>
        /// Watch-thread body. Starts the worker, then loops on the stop and exit events until
        /// m_bIsRunning is cleared, and tries to stop the worker before returning.
        /// </summary>
        protected void Run()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            WaitHandle[] waitHandleArray = null;
            int iWaitEventStatus = 0;

            try
            {
                // Set the wait handle event array
                waitHandleArray = new WaitHandle[] { this.m_StopEvent, this.m_FenbeRexWorkerExitEvent};

                // Start sysaidworker.
                if( !StartFenbeRexWorkerProcess())
                {
                    // No worker is running, so the loop is skipped and the thread ends. Stop then
                    // sees the flag already clear and does not join.
                    m_bIsRunning = false;

                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to start fenberex worker process at the beginning. Stopping agent operations"));
                }
                else
                {

                    // Each pass handles one signal. The condition re-reads m_bIsRunning, which
                    // Stop or the relaunch wait may have cleared.
                    do
                    {
                        // With no timeout, this blocks until one of the two events is set and
                        // consumes that auto-reset signal.
                        iWaitEventStatus = WaitHandle.WaitAny(waitHandleArray);

                        switch (iWaitEventStatus)
                        {
                            case 0:
                                Log4cplus.INFO_LogMessage(string.Format("Info: Agent service received Stop command occurred, Start to stop the fenberex worker"));
                                // Stop has already cleared the flag; clearing it here too ends the
                                // loop.
                                this.m_bIsRunning = false;
                                break;

                            // The worker exited without a stop request, for example after a crash.
                            case 1:
                                Log4cplus.ERROR_LogMessage(string.Format("Info: the fenberex worker has exited with unknown reason"));

                                // wait before re-start worker OR exit if signaled
                                if( !WaitBeforeWorkerReLaunch())
                                {
                                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to wait before worker relaunch"));
                                }
                                else
                                {
                                    // WaitBeforeWorkerReLaunch clears the flag when the stop event
                                    // arrives during the delay, and that wait consumes the signal.
                                    // The loop therefore ends here without a relaunch.
                                    if (this.m_bIsRunning == false)
                                    {
                                        Log4cplus.INFO_LogMessage(string.Format("Info: Agent service received Stop command occurred, Start to stop the fenberex worker"));
                                    }
                                    else
                                    {
                                        // Replaces m_oProcess with a new process. A failed start
                                        // ends the loop.
                                        if( !StartFenbeRexWorkerProcess())
                                        {
                                            m_bIsRunning = false;

                                            Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to start fenberex worker process, Stopping agent operations "));
                                            
                                        }
                                        Log4cplus.ERROR_LogMessage(string.Format("Info: the fenberex worker has been restarted"));
                                    }
                                }
                                break;
                            default:
                                Log4cplus.ERROR_LogMessage(string.Format("Info: Wait event timeout occurred"));
                                break;
                        }

                    }
                    while( m_bIsRunning);

                    // Stop worker.
                    if(  !ForceStopFenbeRexWorkerProcess())
                    {
                        // The worker is stopped here on a normal loop exit; the finally block
                        // below retries if m_oProcess is still set.
                        Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to stop sysaidworker process"));
                    }
                }
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
            }
            finally
            {
                // m_oProcess is still non-null only if the stop above failed or an exception
                // skipped it. ForceStopFenbeRexWorkerProcess sets it to null on success, so this
                // usually does nothing.
                try
                {
                    // Check if we have running process and kill it.
                    if (null != m_oProcess)
                    {
                        ForceStopFenbeRexWorkerProcess();
                        Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to stop sysaidworker process"));
                    }
                }
                catch (Exception ex)
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                }

            }
            Log4cplus.DEBUG_LogMessage("Leave");
        }

        /// <summary>
        /// Releases any previous Process object, builds a new one for the worker path with exit
        /// notification, and starts it. Returns false if Start returns false or throws, for example
        /// when the file is missing.
        /// </summary>
        protected Boolean StartFenbeRexWorkerProcess()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            Boolean bRetValue = true;
            ProcessStartInfo otProcessInfo = null;

            try
            {
                // close if it already exists
                if (null != m_oProcess)
                {
                    // Close and Dispose free the old Process object's resources; they do not
                    // terminate that process.
                    m_oProcess.Close();
                    m_oProcess.Dispose();
                }

                // Build process start info
                otProcessInfo = new ProcessStartInfo();
                otProcessInfo.CreateNoWindow = true;
                otProcessInfo.FileName = m_szFenberexDWPath;

                // Create process
                m_oProcess = new Process();
                m_oProcess.StartInfo = otProcessInfo;
                // Without this, Exited never fires and Run would never learn that the worker
                // stopped.
                m_oProcess.EnableRaisingEvents = true;
                // The handler is attached to each new Process object. The previous object was
                // disposed above.
                m_oProcess.Exited += new EventHandler(FenbeRexWorkerExitCallBack);

                // Start fenberexDW
                bRetValue = m_oProcess.Start();

                // Validate
                if (false == bRetValue)
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to start fenberex worker process {0}", m_szFenberexDWPath));
                    bRetValue = false;
                }
                else
                {
                    // Id is only valid once the process has started.
                    Log4cplus.INFO_LogMessage(string.Format("Info: fenberex worker process successfully started PID: {0}", m_oProcess.Id));
                }

            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                bRetValue = false;
            }
            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }

        /// <summary>
        /// Waits the relaunch interval on the stop event. Returns true both on timeout and on a
        /// stop, and m_bIsRunning tells the caller which; returns false only on an exception.
        /// </summary>
        protected Boolean WaitBeforeWorkerReLaunch()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            Boolean bRetValue = true;

            try
            {
                Log4cplus.INFO_LogMessage(string.Format("Info: ReLaunch The fenberex worker in {0} milliseconds", m_iWorkerReLaunchIntervalTime));
                // Returns true if Stop sets the event within the interval and false on timeout.
                // The auto-reset event consumes the signal, so Run's WaitAny will not see it; that
                // is why the flag is cleared here.
                bRetValue = m_StopEvent.WaitOne(m_iWorkerReLaunchIntervalTime);
                if (true == bRetValue)
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Info: Stop event occurred"));
                    this.m_bIsRunning = false;
                    bRetValue = true;
                }
                else
                {
                    bRetValue = true;
                    Log4cplus.INFO_LogMessage(string.Format("Info: The fenberex worker is ready for reLaunch"));
                }

            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                bRetValue = false;
            }
            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }

        /// <summary>
        /// Sets the named close event and waits for the worker to exit: 210 s when the
        /// PatchManagementAgentInstallPath property is non-empty, otherwise 120 s. On timeout it
        /// kills three processes by name. Returns true when there is no process, the exit is
        /// confirmed, or the kill succeeds, and sets m_oProcess to null in the last two cases.
        /// </summary>
        protected Boolean ForceStopFenbeRexWorkerProcess()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            Error otError = new Error();
            Boolean bRetValue = true;
            int iStopTimeout = 0;
            String result = null;

            try
            {

                // Check if The process exists
                if (null == m_oProcess)
                {
                    // Nothing to stop, so this counts as success.
                    Log4cplus.ERROR_LogMessage(string.Format("Info: The fenberex worker process is not running, No need to stop it"));
                    bRetValue = true;
                }
                else
                {
                    // Check if Patch Management Handler Agent Install
                    otError = ConfigurationHelper.GetPropertiesValue(CSingleton<AgentConfig>.CreateInstance(), "PatchManagementHandler", "PatchManagementAgentInstallPath", ref result);
                    // A failed lookup is handled like an empty property, which leads to the 120 s
                    // timeout.
                    if (otError.Success == false)
                    {
                        Log4cplus.WARN_LogMessage(string.Format("Warning: Failed to get  Properties Value {0}", "PatchManagementAgentInstallPath"));
                        result = null;
                        bRetValue = true;
                    }

                    // bRetValue briefly holds "property is empty"; both branches below reset it to
                    // true.
                    bRetValue = string.IsNullOrEmpty(result);

                    if (bRetValue == false)
                    {
                        // 210 * 1000 = 210000 ms, logged as 210 seconds.
                        iStopTimeout = 210*1000;
                        Log4cplus.INFO_LogMessage(string.Format("Info: The patch management agent install, Stop timeout is  {0} seconds", iStopTimeout / 1000));
                        bRetValue = true;
                    }
                    else
                    {
                        iStopTimeout = 120*1000;
                        Log4cplus.INFO_LogMessage(string.Format("Info: The patch management agent  is not install, Stop timeout is  {0} seconds", iStopTimeout / 1000));
                        bRetValue = true;
                    }

                    // Set close agent event.
                    this.m_SignalClose.Set();
                    
                    // Wait for the worker to exit.
                    bRetValue = this.m_oProcess.WaitForExit(iStopTimeout);
                    // WaitForExit(timeout) is true if the worker exited within iStopTimeout. For
                    // example, no exit after 120000 ms takes the kill path.
                    if (true == bRetValue)
                    {
                        Log4cplus.INFO_LogMessage(string.Format("Info: FenberexWorker process has been exit successfully"));
                        this.m_oProcess = null;
                    }
                    else
                    {
                        Log4cplus.ERROR_LogMessage(string.Format("Info: FenberexWorker process not responded to the stop command, Start to force kill all fenberexWorker process and it sub process"));

                        // The names come from eAgentSubProcesses member names. Kills by name reach
                        // every process with those names, not only the one held in m_oProcess.
                        string[] olProcessList = new string[]
                        {
                            Enum.GetName(typeof(eAgentSubProcesses), eAgentSubProcesses.SRAgentR),
                            Enum.GetName(typeof(eAgentSubProcesses), eAgentSubProcesses.SecurityAgent),
                            Enum.GetName(typeof(eAgentSubProcesses), eAgentSubProcesses.FenberexWorker)
                        };
                        bRetValue = ServiceControlNetInterface.KillProcessList(olProcessList);
                        // On failure m_oProcess stays set, so the finally block in Run tries
                        // again.
                        if (false == bRetValue)
                        {
                            Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to Kill FenberexWorker Process"));
                            bRetValue = false;
                        }
                        else
                        {
                            Log4cplus.ERROR_LogMessage(string.Format("Info: FenberexWorker process has been force exit successfully"));
                            this.m_oProcess = null;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
                // m_oProcess is left as it was, so the caller's null check still triggers a retry.
                bRetValue = false;
            }
            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }



        /// <summary>
        /// Runs on a thread-pool thread when the worker exits, including exits caused by the stop
        /// path. The auto-reset event stays signaled until Run's WaitAny consumes it.
        /// </summary>
        private void FenbeRexWorkerExitCallBack(Object sender, EventArgs e)
        {
            Log4cplus.DEBUG_LogMessage("Enter");
            try
            {
                Log4cplus.INFO_LogMessage(string.Format("Info: FenbeRex worker process has been exit, Raise event"));
                m_FenbeRexWorkerExitEvent.Set();
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
            }
            Log4cplus.DEBUG_LogMessage("Leave");
        }

        /// <summary>
        /// Requires Init first, since it starts the thread created there. Exceptions, such as
        /// starting a thread that has already run, are logged and not rethrown.
        /// </summary>
        public void Start()
        {
            Log4cplus.DEBUG_LogMessage("Enter");
           
            try
            {
                if (m_bIsRunning)
                {
                    Log4cplus.INFO_LogMessage(string.Format("Info: The Watch Dog already started"));
                }
                else
                {
                    // Raise is running flag and start working thread
                    m_bIsRunning = true;
                    // The flag is raised first so that Run's loop condition holds on its first
                    // check.
                    m_oWorkingThread.Start();
                    Log4cplus.INFO_LogMessage(string.Format("Info: The Watch Dog Thread successfully started"));
                    
                }
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
            }
            Log4cplus.DEBUG_LogMessage("Leave");
        }

        /// <summary>
        /// Clears the flag, sets the stop event, then joins the watch thread in 15-second slices
        /// with no upper bound, logging the total wait each time. It returns only after Run
        /// finishes, which can include the worker-stop wait of up to 210 s.
        /// </summary>
        public void Stop()
        {
            Log4cplus.DEBUG_LogMessage("Enter");

            TimeSpan otWaitTime = TimeSpan.FromSeconds(15);
            TimeSpan otTotalWaitTime = TimeSpan.FromSeconds(0);
            DateTime otStartTime = DateTime.MinValue;
            DateTime otEndTime = DateTime.MinValue;
            Boolean bResult = false;

            try
            {
                if (!m_bIsRunning)
                {
                    Log4cplus.INFO_LogMessage(string.Format("Info: The Watch Dog already stopped"));
                }
                else
                {
                    // Set the flag 
                    Log4cplus.INFO_LogMessage(string.Format("Info: Sending stop event to sysaidworker"));
                    // Cleared before the event is set, so whichever of Run's waits wakes already
                    // sees false.
                    m_bIsRunning = false;

                    // Send signal 
                    this.m_StopEvent.Set();

                    do
                    {
                        // Wait until the worker if terminated
                        otStartTime = DateTime.Now;
                        // Join returns false after 15 s if the thread is still running, and the
                        // loop waits again.
                        bResult = m_oWorkingThread.Join(otWaitTime);
                        otEndTime = DateTime.Now;
                        // The total builds up across slices; three timeouts add roughly 45 s.
                        otTotalWaitTime += (otEndTime - otStartTime);

                        if (true == bResult)
                        {
                            // Printed as hours:minutes:seconds:milliseconds, for example
                            // 00:00:16:250.
                            Log4cplus.INFO_LogMessage(string.Format("Info: The FenbeRexWorker has stopped after {0:00}:{1:00}:{2:00}:{3:000}",
                                    otTotalWaitTime.Hours,
                                    otTotalWaitTime.Minutes,
                                    otTotalWaitTime.Seconds,
                                    otTotalWaitTime.Milliseconds));
                        }
                        else
                        {
                            Log4cplus.ERROR_LogMessage(string.Format("Info: The agent waiting for FenbeRexWorker to stop for {0:00}:{1:00}:{2:00}:{3:000}",
                                otTotalWaitTime.Hours,
                                otTotalWaitTime.Minutes,
                                otTotalWaitTime.Seconds,
                                otTotalWaitTime.Milliseconds));
                        }
                    }
                    while (bResult == false);
                }
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
            }

            Log4cplus.DEBUG_LogMessage("Leave");
        }
    }
}
