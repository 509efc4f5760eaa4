/*
 * Service installer that AssemblyInstaller finds through RunInstaller(true). It registers the
 * service under the LocalSystem account, and its ServiceName must match
 * IntegrationConstants.ServiceName, which LogoServiceInstaller uses to control the service.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace IntegrationService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private IContainer components = null;
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LocalSystem needs no credentials, so Username and Password stay null.
        /// </summary>
        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            // 
            // serviceProcessInstaller1
            // 
            this.serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            this.serviceProcessInstaller1.Password = null;
            this.serviceProcessInstaller1.Username = null;
            // 
            // serviceInstaller1
            // 
            this.serviceInstaller1.Description = "LogoIntegrationService Description";
            this.serviceInstaller1.DisplayName = "LogoIntegrationService";
            this.serviceInstaller1.ServiceName = "LogoIntegrationService";
            // 
            // ProjectInstaller
            // 
            this.Installers.AddRange(new Installer[] {
                this.serviceProcessInstaller1,
                this.serviceInstaller1});
        }
    }
}
