/*
 * Ledger file kinds, each with a StringValue label. The numbering differs from ArcLedgerTypeEnum
 * although the names overlap: YevmiyeDefterBerat is 2 here and 1 there, and BuyukDefter is 1 here
 * and 3 there, so map between them by name, never by cast.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum LedgerTypeEnum
    {
        [StringValue("Yevmiye Defteri")]
        YevmiyeDefter = 0,
        [StringValue("Büyük Defter")]
        BuyukDefter = 1,
        [StringValue("Yevmiye Defteri Beratı")]
        YevmiyeDefterBerat = 2,
        [StringValue("Büyük Defter Beratı")]
        BuyukDefterBerat = 3,
        [StringValue("Yevmiye Defteri Beratı(GIB onay)")]
        YevmiyeDefterBeratGib = 4,
        [StringValue("Büyük Defter Beratı(GIB onay)")]
        BuyukDefterBeratGib = 5,
        [StringValue("Berat (Defter Raporu)")]
        DefterRaporBerat = 6,
        [StringValue("Envanter Defteri")]
        EnvanterDefter = 7,
        [StringValue("Envanter Defteri Beratı")]
        EnvanterDefterBerat = 8,
        [StringValue("Envanter Defteri Beratı(GIB onay)")]
        EnvanterDefterBeratGib = 9
    }
}
