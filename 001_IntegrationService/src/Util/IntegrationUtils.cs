/*
 * Helpers for SH calls and settings: one builds the AuthenticationData for the SH service, the
 * other rewrites an appSettings value in the executable's config file.
 */
using SafetyHealthIntegration;
using System.Configuration;

namespace IntegrationService.Util
{
    public class IntegrationUtils
    {
        public static AuthenticationData GetAuthenticationData()
        {
            return new AuthenticationData
            {
                UserName = "SH_USERNAME",
                Password = "SH_PASSWORD"
            };
        }

        public static void UpdateExeConfig(string key, string value)
        {
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Settings[key] is null for a key that is not already in the file, so this line then
            // throws. New keys are never added.
            config.AppSettings.Settings[key].Value = value;
            config.Save(ConfigurationSaveMode.Modified);
            // Saving alone does not change the cached values; the refresh makes later AppSettings
            // reads in this process see the new value.
            ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
        }
    }
}
