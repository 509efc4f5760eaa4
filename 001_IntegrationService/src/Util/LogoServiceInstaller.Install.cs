using System.Collections;
using System.Configuration.Install;

namespace IntegrationService.Util
{
    public partial class LogoServiceInstaller
    {
        /// <summary>
        /// Registers the service through ProjectInstaller and starts it. Does nothing when the
        /// service is already installed; a failed install is rolled back and rethrown.
        /// </summary>
        public void InstallService()
        {
            if (IsInstalled()) return;
            using (AssemblyInstaller installer = GetInstaller())
            {
                IDictionary state = new Hashtable();
                try
                {
                    installer.Install(state);
                    installer.Commit(state);
                }
                catch
                {
                    installer.Rollback(state);
                    throw;
                }
            }
            StartService();
        }
    }
}
