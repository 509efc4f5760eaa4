/*
 * Header data for an accounting entries document: type, id, language, creator, covered period and
 * source application, mostly kept as text. It also holds one numeric quantity with a dot-decimal
 * string form.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]    
    [ComVisible(false)]
    public class DocumentInfo
    {
        public string EntryType { get; set; }

        public string UniqueId { get; set; }

        public string Language { get; set; }

        public string CreationDate { get; set; }

        public string Creator { get; set; }

        public string EntriesComment { get; set; }

        public string PeriodCoverStart { get; set; }

        public string PeriodCoverEnd { get; set; }

        public string SourceApplication { get; set; }
        /// <summary>
        /// Formats with two decimals and swaps any comma for a dot, so under a comma-decimal
        /// culture 12.5 gives "12.50" rather than "12,50".
        /// </summary>
        public string MeasurableQuantityAsString { get => string.Format("{0:0.00}", Convert.ToDouble(MeasurableQuantity)).Replace(",", "."); }

        public double MeasurableQuantity { get; set; }
    }
}
