namespace RensaRel
{
    using System.Configuration.Install;
    using System.IO;
    using System.Reflection;
    using System.ServiceProcess;

    [System.ComponentModel.RunInstaller(true)]
    public class FenbeRexSWInstaller : System.Configuration.Install.Installer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.ServiceProcess.ServiceProcessInstaller serviceProcessInstaller1;
        private System.ServiceProcess.ServiceInstaller serviceInstaller1;

        public FenbeRexSWInstaller()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Asignacion de usuario y descripcion del servicio
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new System.ServiceProcess.ServiceProcessInstaller();
            this.serviceInstaller1 = new System.ServiceProcess.ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = System.ServiceProcess.ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            string executablePath = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "FenbeRexWorker.exe");

            string ServiceDescription = string.Format("FenbeRex Agent version {0}", Assembly.LoadFile(executablePath).GetName().Version.ToString());

            this.serviceInstaller1.Description = ServiceDescription;
            this.serviceInstaller1.DisplayName = "FenbeRex Agent";
            this.serviceInstaller1.ServiceName = "FenbeRexAgent";
            this.serviceInstaller1.StartType = System.ServiceProcess.ServiceStartMode.Automatic;


            this.Installers.AddRange(new System.Configuration.Install.Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
