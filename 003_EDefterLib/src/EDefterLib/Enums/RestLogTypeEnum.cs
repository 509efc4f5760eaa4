using EDefterLib.utils;
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum RestLogTypeEnum
    {
        /// <summary>
        /// Sequential 0 to 5. The names mix JalriLio and Jalrilio casing and must be used exactly
        /// as written.
        /// </summary>
        [StringValue("Token Alınması")]
        JalriLioAuthentication=0,
        [StringValue("Muvafakatname ve Saklama Hizmeti Sorgulama")]
        JalrilioIfCanKeepConsentEbook=1,
        [StringValue("Idm Token Alınması")]
        JalriLioIdmAuthentication=2,
        [StringValue("DYS Sistemine Gonder")]
        SendEbookDYS=3,
        [StringValue("DYS Defter Durumlarını Sorgulama")]
        QueryDYSEbookStatus=4,
        [StringValue("DYS Gib Onaylı Defterlerin Alınması")]
        DownloadDYSEbook=5
    }
}
