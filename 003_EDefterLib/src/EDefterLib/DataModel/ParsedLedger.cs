using EDefterLib.Enums;
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    /// <summary>
    /// Seçilmiş defter dosyasından parse edilmiş Header datasını tutar
    /// </summary>
    [ComVisible(false)]
    public class ParsedLedger
    {
        /// <summary>
        /// Ledger unique id, kept as text here while NEdefter and DorlevelDefter hold it as an int.
        /// </summary>
        public string UniqueId { get; set; }

        /// <summary>
        /// Şirket VKN ve TCKN bilgisi
        /// </summary>
        public string Identifier { get; set; }

        /// <summary>
        /// Defterin ait olduğu şirket adı
        /// </summary>
        public string OrganizationIdentifier { get; set; }

        /// <summary>
        /// Defterin Oluşturulduğu Tarih
        /// </summary>
        public string CreationDate { get; set; }

        /// <summary>
        /// Defterin Süresi Başlangıç Tarihi
        /// </summary>
        public string FiscalYearStart { get; set; }

        /// <summary>
        /// Defterin Süresi Bitiş Tarihi
        /// </summary>
        public string FiscalYearEnd { get; set; }

        /// <summary>
        /// Defterin Hangi Dönemi Kapsadığına Dair Başlangıç Tarihi
        /// </summary>
        public string PeriodCoverStart { get; set; }

        /// <summary>
        /// Defterin Dönemi Kapsadığına Dair Bitiş Tarihi
        /// </summary>
        public string PeriodCoverEnd { get; set; }

        /// <summary>
        /// Defterin ait olduğu ay kodu
        /// </summary>
        public string MonthCode { get; set; }

        /// <summary>
        /// Defterin ait olduğu yıl kodu
        /// </summary>
        public string YearCode { get; set; }

        /// <summary>
        /// Defter Türü (Yevmiye,Envanter,Ticari)
        /// </summary>
        public LedgerTypeEnum DefterType { get; set; }

        /// <summary>
        /// Defterin o ay için birden fazla parçasalanmış olabileceğine dair bilgi
        /// </summary>
        public int Part { get; set; }

        /// <summary>
        /// Defterin Dönemi Kapsadığına Dair Başlangıç Tarihi
        /// </summary>
        public DateTime PeriodStart { get; set; }

        /// <summary>
        /// Defterin Dönemi Kapsadığına Dair Bitiş Tarihi
        /// </summary>
        public DateTime PeriodEnd { get; set; }

        /// <summary>
        /// Defterde Yer alan Son Fiş Numarası
        /// </summary>
        public string LastFisNo { get; set; }

        /// <summary>
        /// Defterde Yer alan En Son Madde Numarası
        /// </summary>
        public int LastLineNumber { get; set; }

        /// <summary>
        /// Defter XML Versiyon Bilgisi
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Defterin Digest Değeri
        /// </summary>
        public string SignatureValue { get; set; }

        /// <summary>
        /// Bulunduğu Branch Numarası
        /// </summary>
        public string BranchNo { get; set; }

        /// <summary>
        /// Bulunduğu Branch Açıklaması
        /// </summary>
        public string BranchDescription { get; set; }




        /// <summary>
        /// Xml Dosya Adı
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Defterin Toplam Borç Tutarı
        /// </summary>
        public decimal TotalDebit { get; set; }

        /// <summary>
        /// Defterin Toplam Alacak Tutarı
        /// </summary>
        public decimal TotalCredit { get; set; }

        /// <summary>
        /// Defterin Toplam Kayıt Satırı
        /// </summary>
        public int LastMaddeNo { get; set; }
    }
}
