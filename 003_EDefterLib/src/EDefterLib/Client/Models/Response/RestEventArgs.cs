using System;

namespace EDefterLib.Client.Models.Response
{
    /// <summary>The event data of RestHandler: the outcome of one REST call.</summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestEventArgs : EventArgs
    {
        public RestServiceCallResult Result { get; set; }
    }
}
