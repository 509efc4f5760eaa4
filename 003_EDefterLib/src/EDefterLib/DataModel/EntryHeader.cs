/*
 * Header of one journal entry: batch data, who entered it and when, entry number, comment, debit
 * and credit totals as text, and its detail lines.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class EntryHeader
    {
        public string BatchId { get; set; }

        public string BatchDescription { get; set; }

        public string EnteredBy { get; set; }

        public string EnteredDate { get; set; }

        public string EntryNumber { get; set; }

        public string EntryComment { get; set; }

        /// <summary>
        /// Totals here are strings, not numbers, so any arithmetic must parse them first.
        /// </summary>
        public string TotalDebit { get; set; }

        public string TotalCredit { get; set; }

        public string RelativeDebit { get; set; }

        public string RelativeCredit { get; set; }

        public string EntryNumberCounter { get; set; }

        public List<EntryDetail> EntryDetails { get; set; }
    }
}
