/*
 * Two flat records for archived ledgers. ArchivedLedger tracks the ledger file, the berat file and
 * a derived berat approval file, each with its own archive status, service status and status text.
 * ArchivedLedgerDto carries a single file name with one status set. Both turn their numeric month
 * and type codes into display text by parsing them into enums.
 */
using EDefterLib.Enums;
using EDefterLib.utils;
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class ArchivedLedger
    {
        public int IncKeyNo { get; set; }

        public string Sirket { get; set; }

        public int IsletmeKodu { get; set; }

        public int SubeKodu { get; set; }

        public int AyKodu { get; set; }
        /// <summary>
        /// Turns the numeric month code into MonthEnum through its text form, then into display
        /// text with ValueToString. Enum.Parse accepts numeric text, so a number with no named
        /// member still parses, for example 13 becomes (MonthEnum)13.
        /// </summary>
        public string AyAsString
        {
            get
            {
                return ((MonthEnum)Enum.Parse(typeof(MonthEnum), AyKodu.ToString())).ValueToString();
            }
        }
        public int YilKodu { get; set; }
        public int Tip { get; set; }
        /// <summary>
        /// Reads Tip as a DefterTypeEnum value in the same way as AyAsString. The Dto below reads
        /// its Tip through ArcLedgerTypeEnum instead.
        /// </summary>
        public string TipAsString
        {
            get
            {
                return ((DefterTypeEnum)Enum.Parse(typeof(DefterTypeEnum), Tip.ToString())).ValueToString();
            }
        }
        public int Durum { get; set; }
        public string DefterDosyaAdi { get; set; }

        /// <summary>
        /// Nullable statuses allow a null value distinct from 0, for example before an archive step
        /// has happened. The same holds for the berat and approval statuses below.
        /// </summary>
        public int? DefterArsvDrm { get; set; }

        public int? DefterArsvSrvDrm { get; set; }

        public string DefterArsvSrvDrmAck { get; set; }

        public string BeratDosyaAdi { get; set; }

        public int? BeratArsvDrm { get; set; }

        public int? BeratArsvSrvDrm { get; set; }

        public string BeratArsvSrvDrmAck { get; set; }

        /// <summary>
        /// Derived from BeratDosyaAdi rather than stored. For example, "abc.xml" gives
        /// "GIB-abc.xml", and a null or empty berat name gives an empty string.
        /// </summary>
        public string BeratOnayDosyaAdi { get => string.IsNullOrEmpty(BeratDosyaAdi) ? string.Empty : string.Format("GIB-{0}", BeratDosyaAdi); }

        public int? BeratOnayArsvDrm { get; set; }
        public int? BeratOnayArsvSrvDrm { get; set; }
        public string BeratOnayArsvSrvDrmAck { get; set; }

    }

    /// <summary>
    /// Lighter shape with the same company, branch, month and year keys, but only one DosyaAdi and
    /// one status triple instead of separate ledger, berat and approval columns.
    /// </summary>
    [ComVisible(false)]
    public class ArchivedLedgerDto
    {
        public int IncKeyNo { get; set; }

        public string Sirket { get; set; }

        public int IsletmeKodu { get; set; }

        public int SubeKodu { get; set; }

        public int AyKodu { get; set; }

        public string AyAsString
        {
            get
            {
                return ((MonthEnum)Enum.Parse(typeof(MonthEnum), AyKodu.ToString())).ValueToString();
            }
        }

        public int YilKodu { get; set; }
        public int Tip { get; set; }

        /// <summary>
        /// Unlike ArchivedLedger.TipAsString, this maps Tip through ArcLedgerTypeEnum, so the same
        /// number can show different text in the two classes.
        /// </summary>
        public string TipAsString
        {
            get
            {
                return ((ArcLedgerTypeEnum)Enum.Parse(typeof(ArcLedgerTypeEnum), Tip.ToString())).ValueToString();
            }
        }

        public string DosyaAdi { get; set; }
        public int? ArsvDrm { get; set; }
        public int? ArsvSrvDrm { get; set; }
        public string ArsvSrvDrmAck { get; set; }
    }
}
