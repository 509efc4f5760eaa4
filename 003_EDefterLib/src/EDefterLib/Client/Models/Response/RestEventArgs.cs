using System;

namespace EDefterLib.Client.Models.Response
{
    /// <summary>The event data of RestHandler, which nothing raises yet.</summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestEventArgs : EventArgs
    {
    }
}
