/*
 * Service entry point: builds the service, runs its Init, which loads config, starts logging and
 * initializes the watchdog, and then hands the service to ServiceBase.Run. Run is called even when
 * Init fails. The logger is closed once Run returns or throws.
 */
using System;
using System.ServiceProcess;
using FenbeRex.SAInfrastructure.AgentConfiguration;
using FenbeRex.SAInfrastructure.UnmanagedInterface;
using System.Runtime.InteropServices;

namespace RensaRel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main()
        {
            FenbeRexSWService FenbeRex_Service = null;
            
            try
            {
                // Start service 
                FenbeRex_Service = new FenbeRexSWService();

                // Init the watchdog
                if (!FenbeRex_Service.Init())
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to init fenberex service"));
                }
                //start the service
                ServiceBase.Run(FenbeRex_Service);
            }
            catch (Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", Marshal.GetLastWin32Error(), ex.Message));
            }
            finally
            {
                // Runs on both normal return and exception, so the logger is always closed.
                Log4cplus.Close();
            }
        }
    }
}
