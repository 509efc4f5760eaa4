/*
 * Holds a group count together with a date and a journal number.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class GroupedData
    {
        public int GroupCount { get; set; }

        public DateTime GroupDate { get; set; }

        public int YevNo { get; set; }
    }
}
