/*
 * Stored record of a ledger for a company, branch, month and year. It holds the ledger and berat
 * XML as bytes with their file names, status, user and machine audit fields, period, last entry
 * numbers, totals and signing type. Getters turn its numeric codes into enum display text and
 * build short last-number and total summaries whose content depends on Tip.
 */
using System;
using EDefterLib.Enums;
using EDefterLib.utils;

namespace EDefterLib.DataModel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class NEdefter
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
        public string TipAsString
        {
            get
            {
                return ((DefterTypeEnum)Enum.Parse(typeof(DefterTypeEnum), Tip.ToString())).ValueToString();
            }
        }

        /// <summary>
        /// Raw XML content. The file name is kept separately in DefterDosyaAdi, and the same split
        /// applies to the berat.
        /// </summary>
        public byte[] DefterXml { get; set; }

        public string DefterDosyaAdi { get; set; }

        public byte[] BeratXml { get; set; }

        public string BeratDosyaAdi { get; set; }

        public int Durum { get; set; }
        /// <summary>
        /// Reads Durum through DurumEnum by its numeric text, so an undefined number still parses
        /// and is passed to ValueToString.
        /// </summary>
        public string DurumAsString
        {
            get
            {
                return ((DurumEnum)Enum.Parse(typeof(DurumEnum), Durum.ToString())).ValueToString();
            }
        }

        public string PrgVersion { get; set; }

        public string KayitLoginName { get; set; }

        public string KayitPcName { get; set; }

        public DateTime KayitTarihi { get; set; }

        public string OnayLoginName { get; set; }

        public string OnayPcName { get; set; }

        public DateTime OnayTarihi { get; set; }

        public DateTime PeriodStart { get; set; }

        public DateTime PeriodEnd { get; set; }

        public string LastFisNo { get; set; }

        public int Part { get; set; }

        public int ServisDurumKodu { get; set; }

        public string ServisDurumAck { get; set; }

        public int LastLineNumber { get; set; }
        public decimal TotalDebit { get; set; }

        public decimal TotalCredit { get; set; }

        public int LastMaddeNo { get; set; }

        public int UniqueId { get; set; }

        public int SubelerDahil { get; set; }

        //İmzalanma Tipi
        //0 : Elektronik Yevmiye Defteri
        //1 : Elektronik Büyük Defter
        //2 : Eby
        //3 : Basit Usul Envanter
        //4 : Detaylı Envanter
        public int MuhurlemeTip { get; set; }
        /// <summary>
        /// Reads MuhurlemeTip through SignLedgerTypeEnum, using the same numeric-text parse as the
        /// other AsString getters.
        /// </summary>
        public string MuhurlemeTipAsString
        {
            get
            {
                return ((SignLedgerTypeEnum)Enum.Parse(typeof(SignLedgerTypeEnum), MuhurlemeTip.ToString())).ValueToString();
            }
        }

        //Mühürlemek için Kullanılanacak Documentid
        public string MuhurDocumentId { get; set; }

        public string EnvanterDefterTip { get; set; }

        public int LastLineNumberEnvanter { get; set; }

        /// <summary>
        /// Empty when Tip is 1. Otherwise it gives "madde / line / fiş " with a trailing space and
        /// drops the line number when it is 0. For example, 12, 0 and "F5" give "12 /  / F5 ".
        /// </summary>
        public string LastInfo { get => Tip == 1 ? string.Empty : string.Format("{0} / {1} / {2} ", LastMaddeNo, (LastLineNumber == 0 ? string.Empty : LastLineNumber.ToString()), LastFisNo); }

        /// <summary>
        /// Empty when Tip is 0. Otherwise it gives debit and credit with two decimals and dots. For
        /// example, 1500m and 1499.5m give "1500.00 / 1499.50".
        /// </summary>
        public string TotalInfo { get => Tip == 0 ? string.Empty : string.Format("{0} / {1}", string.Format("{0:0.00}", TotalDebit).Replace(",", "."), string.Format("{0:0.00}", TotalCredit).Replace(",", ".")); }

        /// <summary>
        /// Turns a null ServisDurumAck into an empty string so the display never shows null.
        /// </summary>
        public string ServisDurumBilgi { get => string.IsNullOrEmpty(ServisDurumAck) ? string.Empty : ServisDurumAck; }

    }
}
