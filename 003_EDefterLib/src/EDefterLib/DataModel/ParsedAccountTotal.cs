using EDefterLib.Enums;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    /// <summary>
    /// Defter XML datasından parse edilmiş mizan kalemlerini tutmak amacıyla kullanılan model class'ı
    /// </summary>
    [ComVisible(false)]
    public class ParsedAccountTotal
    {
        /// <summary>
        /// Defter(Yevmiye,Envanter,Ticari Defter) için Mizan Kalemleri
        /// </summary>
        public List<GroupedAccountTotal> AccountTotals { get; set; }

        /// <summary>
        /// Mizan kalemlerinde kullanılan toplam Fiş sayısı
        /// </summary>
        public int NumberofEntries { get; set; }

        /// <summary>
        /// Hesap Tanımlamalarında kullanılacak değer
        /// Klasik Hesap Tanıması : Muavin
        /// Analitik Hesap Tanıması : Alt Detay
        /// </summary>
        public AccountDetailType AccountDetailType { get; set; }
    }
}
