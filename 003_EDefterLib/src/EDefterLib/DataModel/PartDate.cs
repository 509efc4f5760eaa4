using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    /// <summary>
    /// Defterin Hangi Alt Aralıklarda Parçalanacağı Kullanılan Model
    /// </summary>
    [ComVisible(false)]
    public class PartDate
    {
        /// <summary>
        /// Defter Alt Aralık Başlangıç Tarihi
        /// </summary>
        public DateTime StartDate { get; set; }

        /// <summary>
        /// Defter Alt Aralık Bitiş Tarihi
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Defter Aralık Up Duurumu
        /// </summary>
        public PartStatusEnum PartStatus { get; set; }

        /// <summary>
        /// Aralık Başlangıcı Yevmiye Numarası
        /// </summary>
        public int StartYevNo { get; set; }

        /// <summary>
        /// Aralık Bitişi Yevmiye Numarası
        /// </summary>
        public int EndYevNo { get; set; }
    }
}
