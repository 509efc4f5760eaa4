/*
 * An interface with a fixed COM Guid that holds the settings a caller supplies: database host,
 * name, user, password and type, application name and user, IsletmeKodu and SubeKodu, a
 * certificate serial, a contract-expiry flag and SubelerDahilMi.
 */
using EDefterLib.Service;
using System;
using System.Runtime.InteropServices;

namespace EDefterCom
{
    /// <summary>
    /// The Guid fixes the interface identifier COM clients bind to, so changing it breaks callers
    /// that are already registered.
    /// </summary>
    [System.Runtime.InteropServices.Guid("F2FE8B66-DF73-4FBD-BC2A-86B417D41F09")]
    public interface IConnectionParameters
    {
        string HostName { get; set; }
        string DatabaseName { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string DatabaseType { get; set; }
        string ApplicationName { get; set; }
        string ApplicationUser { get; set; }
        int IsletmeKodu { get; set; }
        int SubeKodu { get; set; }
        string CertificateSerial { get; set; }
        bool ContractDateExpired { get; set; }
        int SubelerDahilMi { get; set; }
    }
}
