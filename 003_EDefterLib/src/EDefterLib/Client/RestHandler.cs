/*
 * Event delegate carrying RestEventArgs; ComVisible(false) keeps it out of COM.
 */
using EDefterLib.Client.Models.Response;
using System.Runtime.InteropServices;

namespace EDefterLib.Client
{
    [ComVisible(false)]
    public delegate void RestHandler(object sender, RestEventArgs e);
}
