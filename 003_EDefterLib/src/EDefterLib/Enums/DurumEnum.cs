/*
 * The status type UpdateDefterStatus takes. It has the same four values and labels as
 * PartStatusEnum 0 to 3, without NotProcessed or Processed.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum DurumEnum
    {
        [StringValue("Dosya Oluşturuldu")]
        FileCreated = 0,
        [StringValue("Zip Dosyası İndirildi")]
        ZipFileDownloaded = 1,
        [StringValue("Onaylandı")]
        Approved = 2,
        [StringValue("Berat Dosyası Gönderildi")]
        FileSend = 3
    }
}
