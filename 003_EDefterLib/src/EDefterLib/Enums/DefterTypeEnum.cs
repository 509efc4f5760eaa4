/*
 * The four ledger kinds that CreateDorlevelDefter takes, numbered 0 to 3. EnvanterDefter is 3 here
 * but 7 in LedgerTypeEnum and ArcLedgerTypeEnum.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum DefterTypeEnum
    {
        [StringValue("Yevmiye Defteri")]
        YevmiyeDefter = 0,
        [StringValue("Büyük Defter")]
        BuyukDefter = 1,
        [StringValue("Berat (Defter Raporu)")]
        DefterRaporBerat = 2,
        [StringValue("Envanter Defteri")]
        EnvanterDefter = 3
    }
}
