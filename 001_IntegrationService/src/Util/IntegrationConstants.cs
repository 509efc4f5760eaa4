namespace IntegrationService.Util
{
    /// <summary>
    /// IntegrationService için tutulması gereken bilgiler veya sabitler eklenir.
    /// </summary>
    public class IntegrationConstants
    {
        /// <summary>
        /// DateUtils uses the date format for values sent to SH. FileLogger uses the datetime
        /// format for its timestamps.
        /// </summary>
        public static readonly string SH_DATE_FORMAT            = "dd.MM.yyy";
        public static readonly string SH_DATETIME_FORMAT        = "dd.MM.yyy HH:mm:ss:fff";

        /// <summary>
        /// Servis adı; ProjectInstaller.cs içindeki serviceInstaller1.ServiceName ve
        /// LogoIntegrationService.cs içindeki ServiceName ile aynıdır.
        /// </summary>
        public static readonly string ServiceName               = "LogoIntegrationService";
        /// <summary>
        /// EventLogger registers this source under the log below if it is missing. Renaming either
        /// value creates a new source instead of reusing the old one.
        /// </summary>
        public static readonly string LogoIntegrationServiceSource  = "LogoIntegrationServiceSource"; 
        public static readonly string LogoIntegrationServiceLog     = "LogoIntegrationServiceLog";

    }
}
