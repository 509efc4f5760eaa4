/*
 * Status codes for a ledger part, each with a StringValue label. Values 0 to 3 match DurumEnum
 * member for member, label for label, and 4 and 5 are extra.
 */
using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public enum PartStatusEnum
    {
        [StringValue("Dosya Oluşturuldu")]
        FileCreated = 0,
        [StringValue("Zip Dosyası İndirildi")]
        ZipFileDownloaded = 1,
        [StringValue("Onaylandı")]
        Approved = 2,
        [StringValue("Berat Dosyası Gönderildi")]
        FileSend = 3,
        [StringValue("İşlem Görmedi")]
        NotProcessed = 4,
        [StringValue("İşlem Gördü")]
        Processed = 5
    }
}
