/*
 * Entry point that COM callers use to open the ledger window. OpenEDefterWindow copies every field
 * of the caller's ConnectionParameters into the static ConnectionParams, which the dialogs then
 * read (ArchiveDialog builds its company filter from it). It then fixes two values that do not
 * come from the caller: voucher sorting is turned off, and a host flag is set from the name of the
 * current process. Only after that is the main form created and shown modally. The settings are
 * process-wide, so a second call overwrites them for every window already open.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using EDefterForms;
using EDefterLib.utils;
using EDefterLib.db;
using EDefterLib.Enums;

namespace EDefterCom
{
    [Guid("C709DEB5-E4A3-4217-83AE-E348B4B675E6")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EDefter : MarshalByRefObject, IEDefter
    {
        public EDefter() { }

        /// <summary>
        /// Blocks the caller until the ledger form is closed, because ShowDialog returns only then.
        /// </summary>
        public void OpenEDefterWindow(ConnectionParameters connectionParams)
        {
            ConnectionParams.ApplicationName = connectionParams.ApplicationName;
            ConnectionParams.DatabaseName = connectionParams.DatabaseName;
            // The text-to-enum mapping happens here. For example, "MSSQL" gives DbTypeEnum.Sql,
            // while "mssql" or "ORACLE" gives DbTypeEnum.Oracle.
            ConnectionParams.DbType = connectionParams.DatabaseType == "MSSQL" ? DbTypeEnum.Sql : DbTypeEnum.Oracle;
            ConnectionParams.HostName = connectionParams.HostName;
            ConnectionParams.Password = connectionParams.Password;
            ConnectionParams.UserName = connectionParams.UserName;
            ConnectionParams.ApplicationUser = connectionParams.ApplicationUser;
            ConnectionParams.IsletmeKodu = connectionParams.IsletmeKodu;
            ConnectionParams.SubeKodu = connectionParams.SubeKodu;
            ConnectionParams.CertificateSerial = connectionParams.CertificateSerial;
            ConnectionParams.ContractDateExpired = connectionParams.ContractDateExpired;
            ConnectionParams.SubelerDahilMi = connectionParams.SubelerDahilMi;
            ConnectionParams.SortByOpenCloseVoucher = false;

            Process currentProcess = Process.GetCurrentProcess();
            string processName = currentProcess.ProcessName;
            // The flag is true only when the running process's name matches this one literal,
            // ignoring case. It is false for any other host, including when the name is empty.
            ConnectionParams.FromWings = (!string.IsNullOrEmpty(processName) && processName.Equals("EphesusWeb", StringComparison.InvariantCultureIgnoreCase));

            // The form is built after all the static settings above are written, so anything it
            // reads during construction already sees this call's values.
            var frmEDefter = new EDefterForm()
            {
                StartPosition = FormStartPosition.CenterParent
            };

            frmEDefter.ShowDialog();
        }

    }
}
