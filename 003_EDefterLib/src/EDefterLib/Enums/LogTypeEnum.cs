/*
 * Log categories with StringValue labels; GetLogs takes one as logType. Info, Warning and Error
 * are 0, 1 and 2 here, but ValidationResultEnum numbers them Info 3, Error 1 and Warning 2.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum LogTypeEnum
    {
        [StringValue("Bilgi")]
        Info = 0,
        [StringValue("Uyarı")]
        Warning = 1,
        [StringValue("Hata")]
        Error = 2,
        [StringValue("Defter Oluşturma")]
        CreateLedger = 3,
        [StringValue("Berat Yükleme")]
        UploadApproval = 4,
        [StringValue("Defter Silme")]
        DeleteLedger = 5,
        [StringValue("Tümü")]
        Verbose = 6,
        [StringValue("Yedekleme")]
        Archive = 7
    }
}
