/*
 * Calendar months with StringValue names, numbered 1 to 12, so a month number casts directly:
 * (MonthEnum)3 is Mart. No member has the value 0, so default(MonthEnum) holds an unnamed value
 * with no label.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum MonthEnum
    {
        [StringValue("Ocak")]
        Ocak = 1,
        [StringValue("Şubat")]
        Subat = 2,
        [StringValue("Mart")]
        Mart = 3,
        [StringValue("Nisan")]
        Nisan = 4,
        [StringValue("Mayıs")]
        Mayis = 5,
        [StringValue("Haziran")]
        Haziran = 6,
        [StringValue("Temmuz")]
        Temmuz = 7,
        [StringValue("Ağustos")]
        Agustos = 8,
        [StringValue("Eylül")]
        Eylul = 9,
        [StringValue("Ekim")]
        Ekim = 10,
        [StringValue("Kasım")]
        Kasim = 11,
        [StringValue("Aralık")]
        Aralik = 12
    }
}
