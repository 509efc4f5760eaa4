/*
 * Process-wide static settings read by any code in the application domain: connection details,
 * context values such as year, month and codes, feature switches, and rights flags. Values are
 * assigned from outside and read later. DbProvider depends on DbType, HostName and the credentials
 * being set before it is first used.
 */
using EDefterLib.Enums;
using System;

namespace EDefterLib.db
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class ConnectionParams
    {
        public static string HostName { get; set; }
        public static string DatabaseName { get; set; }
        public static string UserName { get; set; }
        public static string Password { get; set; }
        /// <summary>
        /// Must be set before DbProvider is first touched, because its static constructor picks the
        /// provider factory once from this value.
        /// </summary>
        public static DbTypeEnum DbType { get; set; }
        public static string ApplicationName { get; set; }
        public static int IsletmeKodu { get; set; }
        public static int SubeKodu { get; set; }
        public static string ApplicationUser { get; set; }
        public static string CertificateSerial { get; set; }
        public static string TimeStampServer { get; set; }
        public static int TimeStampServerCustomerNo { get; set; }
        public static string TimeStampServerPassword { get; set; }
        public static bool ContractDateExpired { get; set; }
        public static int SubelerDahilMi { get; set; }

        public static int TemelSetProductVersion { get; set; }
        public static string VknTckn { get; set; }

        public static int Year { get; set; }
        public static int Month { get; set; }
        /// <summary>
        /// A const, so its value is copied into any compiled code that reads it rather than read at
        /// run time.
        /// </summary>
        public const int MaxFileSize = 200;
        public static int TimeStampRequiredDays { get; set; }

        public static string DorlevelUser { get; set; }

        public static bool IsAdmin { get; set; }
        public static bool HasDeleteLedgerRight { get; set; }
        

        public static Version AppVersion { get; set; }

        public static AccountDetailType AccountDetailType { get; set; }

        public static bool FromWings { get; set; }

        public static bool SortByOpenCloseVoucher { get; set; }

        public static bool HasCreateLedgerByOrderNoRight { get; set; }

        public static bool UseLedgerReport { get; set; }

        /// <summary>
        /// The array is shared and mutable: replacing an element or the whole array is seen by
        /// every reader that uses it afterwards.
        /// </summary>
        public static string[] TaxDetailAccounts { get; set; } =
            new string[] { "191", "391", "600", "601", "602" };
    }
}
