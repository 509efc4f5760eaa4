/*
 * Describes one ledger to be produced: its XBRL content, month and year codes, ledger type, period
 * bounds, last entry numbers, debit and credit totals, grouped account totals and signing type.
 * The numeric fields mirror those on NEdefter.
 */
using System;
using System.Collections.Generic;
using EDefterLib.Enums;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DorlevelDefter
    {
        /// <summary>
        /// The XBRL tree whose AccountingEntries hold the actual journal entries of this ledger.
        /// </summary>
        public DorlevelXbrl Xbrl { get; set; }

        /// <summary>
        /// Ay bilgisi
        /// </summary>
        public string MonthCode { get; set; }

        /// <summary>
        /// Yıl bilgisi
        /// </summary>
        public string YearCode { get; set; }

        public DefterTypeEnum DefterType { get; set; }

        public int Part { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public string LastFisNo { get; set; }
        public int LastLineNumber { get; set; }

        public string LedgerCurrencyUnitId { get; set; }

        public string LedgerCurrencyMeasure { get; set; }
        /// <summary>
        /// Totals are decimal here, while EntryHeader keeps its totals as text.
        /// </summary>
        public decimal TotalDebit { get; set; }

        public decimal TotalCredit { get; set; }

        public int LastMaddeNo { get; set; }

        public int UniqueId { get; set; }

        /// <summary>
        /// Per-account totals, each formatted for output through GroupedAccountTotal's string
        /// properties.
        /// </summary>
        public List<GroupedAccountTotal> AccountTotals { get; set; }

        //İmzalanma Tipi
        //0 : Elektronik Yevmiye Defteri
        //1 : Elektronik Büyük Defter
        //2 : Eby
        //3 : Basit Usul Envanter
        //4 : Detaylı Envanter
        public SignLedgerTypeEnum SignLedgerType { get; set; }
        /// <summary>
        /// Inventory ledger kind kept as free text, separate from SignLedgerType.
        /// </summary>
        public string EnvanterDefterTip { get; set; }
    }
}
