/*
 * Pairs a main account id with its description.
 */
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class GroupedAccountInfo
    {
        public string AccountMainId { get; set; }

        public string AccountMainDesc { get; set; }
    }
}
