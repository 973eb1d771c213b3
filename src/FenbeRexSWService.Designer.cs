using FenbeRex.SAInfrastructure.UnmanagedInterface;

namespace RensaRel
{
    public class FenbeRexSWService : System.ServiceProcess.ServiceBase
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private FenbeRexDWatchDog m_oFenbeRexDwWatchDog;

        public FenbeRexSWService()
        {
            try
            {
                InitializeComponent();
            }
            catch( System.Exception)
            {
            }
        }

        protected override void OnStart(string[] args)
        {
            Log4cplus.DEBUG_LogMessage("Enter OnStart");

            Log4cplus.Persistent_LogMessage("FenbeRex Agent service started");
            m_oFenbeRexDwWatchDog.Start();

            Log4cplus.DEBUG_LogMessage("Exit OnStart");
        }

        protected override void OnStop()
        {
            Log4cplus.DEBUG_LogMessage("Enter OnStop");

            m_oFenbeRexDwWatchDog.Stop();

            Log4cplus.Persistent_LogMessage("FenbeRex Agent service stopped");

            Log4cplus.DEBUG_LogMessage("Exit OnStop");
        }
        public bool Init()
        {
            bool bRetValue = true;
            try
            {
                FenbeRex.SAInfrastructure.AgentConfiguration.AgentConfig otAgentConfig = FenbeRex.SAAgentCommon.CSingleton<FenbeRex.SAInfrastructure.AgentConfiguration.AgentConfig>.CreateInstance();
                otAgentConfig.LoadConf();

                Log4cplus.InitLogger();

                Log4cplus.SetLogLevel(otAgentConfig.m_AgentCommunication.m_oAgentSettingsConfig.LogLevel);

                Log4cplus.DEBUG_LogMessage("Enter");

                m_oFenbeRexDwWatchDog = new FenbeRexDWatchDog();
                bRetValue = m_oFenbeRexDwWatchDog.Init();
                if (false == bRetValue)
                {
                    Log4cplus.ERROR_LogMessage(string.Format("Error: Failed to init watchdog object"));
                    bRetValue = false;
                }
            }
            catch (System.Exception ex)
            {
                Log4cplus.ERROR_LogMessage(string.Format("Error: Exception occurred, System error code {0}, System Description {1}", System.Runtime.InteropServices.Marshal.GetLastWin32Error(), ex.Message));
                bRetValue = false;
            }

            Log4cplus.DEBUG_LogMessage("Leave");
            return bRetValue;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }

        #endregion
    }
}
