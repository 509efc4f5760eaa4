/*
 * Carries the connection, company and licence settings a COM client hands to the ledger window.
 * The class exposes no members of its own through the class interface and is marshalled by
 * reference, so calls reach the instance in the process that created it. The settings are read
 * once by EDefter.OpenEDefterWindow.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterCom
{
    [Guid("80463F85-44D2-466D-BD82-A26ACA17846B")]
    [ClassInterface(ClassInterfaceType.None)]
    public class ConnectionParameters : MarshalByRefObject, IConnectionParameters
    {
        public ConnectionParameters() { }
        public string HostName { get; set; }
        public string DatabaseName { get; set;}
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Only the exact, case-sensitive text "MSSQL" selects SQL Server in OpenEDefterWindow; any
        /// other value, null included, is treated as Oracle.
        /// </summary>
        public string DatabaseType { get; set; }
        public string ApplicationName { get; set; }
        public string ApplicationUser { get; set; }
        public int IsletmeKodu { get; set; }
        public int SubeKodu { get; set; }
        public string CertificateSerial { get; set; }
        public bool ContractDateExpired { get; set; }
        public int SubelerDahilMi { get; set; }
     }
}
