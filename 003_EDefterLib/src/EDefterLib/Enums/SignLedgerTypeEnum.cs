/*
 * Signing modes with StringValue labels. CheckSignLedgerTypeExists takes one of these two values,
 * 0 or 1.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum SignLedgerTypeEnum
    {
        [StringValue("Mükellef/Müşavir")]
        MukellefMusavir=0,
        [StringValue("E-Logo Entegratör")]
        JalriLioIntegrator=1
    }
}
