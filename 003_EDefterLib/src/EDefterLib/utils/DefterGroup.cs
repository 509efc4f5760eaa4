/*
 * Plain data holders: a date and entry-number range with a count, and the description/value pair
 * used by the selection lists.
 */
using System;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DefterGroup
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public int Count;
        public int StartYevNo;
        public int EndYevNo;
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class ComboItem
    {
        public string Description { get; set; }

        public string Value { get; set; }
    }

    
}
