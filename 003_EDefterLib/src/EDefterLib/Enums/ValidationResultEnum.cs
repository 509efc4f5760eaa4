/*
 * Validation outcomes with StringValue labels. Success is 0, so a default-initialized value reads
 * as success.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum ValidationResultEnum
    {
        [StringValue("Başarılı")]
        Success = 0,
        [StringValue("Hata")]
        Error = 1,
        [StringValue("Uyarı")]
        Warning = 2,
        [StringValue("Bilgi")]
        Info = 3
    }
}
