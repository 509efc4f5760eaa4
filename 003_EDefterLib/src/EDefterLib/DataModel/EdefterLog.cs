/*
 * One log row keyed by company, branch, month and year. It records the log type, tax identifier,
 * description, login, machine name and record time, and shows the log type as display text.
 */
using EDefterLib.Enums;
using EDefterLib.utils;
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class EdefterLog
    {
        public long TimeStamp { get; set; }

        public string Sirket { get; set; }

        public int IsletmeKodu { get; set; }

        public int SubeKodu { get; set; }

        public int AyKodu { get; set; }

        public int YilKodu { get; set; }

        public LogTypeEnum LogType { get; set; }
        /// <summary>
        /// LogType is already an enum. ToString gives its member name, or its number when the value
        /// is undefined, and Enum.Parse reads that text back into the same value before
        /// ValueToString renders it.
        /// </summary>
        public string LogTypeAsString
        {
            get
            {
                return ((LogTypeEnum)Enum.Parse(typeof(LogTypeEnum), LogType.ToString())).ValueToString();
            }
        }

        public string VknTckn { get; set; }

        public string Aciklama { get; set; }

        public string LoginName { get; set; }

        public string PcName { get; set; }

        public DateTime KayitTarihi { get; set; }
    }
}
