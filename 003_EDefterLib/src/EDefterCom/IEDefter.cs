/*
 * A one-method interface with a fixed COM Guid, through which a caller opens the EDefter window.
 */
using EDefterLib.Service;
using System;
using System.Runtime.InteropServices;

namespace EDefterCom
{
    [System.Runtime.InteropServices.Guid("4D0F3109-A636-431C-B049-B18381482E84")]
    public interface IEDefter
    {
        /// <summary>
        /// Takes the concrete ConnectionParameters type, not the IConnectionParameters interface.
        /// </summary>
        void OpenEDefterWindow(ConnectionParameters connectionParams);
    }
}
