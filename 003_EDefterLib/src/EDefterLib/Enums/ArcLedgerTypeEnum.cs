/*
 * Kinds of archived ledger file, each with a StringValue label. Members come in triples of ledger,
 * berat and approved berat: Yevmiye 0–2, Buyuk 3–5 and Envanter 7–9, with DefterRaporBerat alone
 * at 6.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;


namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum ArcLedgerTypeEnum
    {
        [StringValue("Yevmiye Defteri")]
        YevmiyeDefter = 0,
        [StringValue("Yevmiye Defteri Beratı")]
        YevmiyeDefterBerat = 1,
        [StringValue("Yevmiye Defteri Onaylı Beratı")]
        YevmiyeDefterOnayBerat = 2,
        /// <summary>
        /// BuyukDefter is 3 here but 1 in DefterTypeEnum and LedgerTypeEnum, so convert between
        /// these enums by name.
        /// </summary>
        [StringValue("Büyük Defter")]
        BuyukDefter = 3,
        [StringValue("Büyük Defter Beratı")]
        BuyukDefterBerat = 4,
        [StringValue("Büyük Defter Onaylı Beratı")]
        BuyukDefterOnayBerat = 5,
        [StringValue("Berat (Defter Raporu)")]
        DefterRaporBerat = 6,
        [StringValue("Envanter Defteri")]
        EnvanterDefter = 7,
        [StringValue("Envanter Defteri Beratı")]
        EnvanterDefterBerat = 8,
        [StringValue("Envanter Defteri Onaylı Beratı")]
        EnvanterDefterOnayBerat = 9,
    }
}
