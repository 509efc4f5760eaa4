using Newtonsoft.Json;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel.Cloud
{
    /// <summary>
    /// Cloud üzerinden istenen key ile karşı firma defterlerini indirmeden
    /// Yeni tabloya kaydedilen defter için geri dönen mesaj
    /// Hata : 0 ekranda gösterilecek bir mesaj yok
    /// Hata : 1/-1 ekranda mesajı gösterilecek
    /// </summary>
    [ComVisible(false)]
    public class EbookDysDownloadLedgerResponse
    {
        /// <summary>
        /// JSON field names are lowercase ("cid", "year", "message").
        /// </summary>
        [JsonProperty("cid")]
        public string Cid { get; set; }
        
        [JsonProperty("year")]
        public string Year { get; set; }
        
        /// <summary>
        /// Text to show to the user, according to the error rule in the summary above.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }


    }

}
