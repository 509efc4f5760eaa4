/*
 * One journal line: account ids and descriptions, amount, debit/credit code, posting date,
 * document data and original-currency details. Computed properties map the free-form Turkish
 * DocumentType label into a small set of document codes, a description and a payment method. The
 * mapping is driven only by DocumentType, except that a non-empty InlinePaymentMethod takes
 * priority for the payment method.
 */
using System;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [Serializable()]
    [ComVisible(false)]
    public class EntryDetail
    {
        public int LineNumber { get; set; }

        public int LineNumberCounter { get; set; }

        public string AccountMainId { get; set; }

        public string AccountMainDescription { get; set; }

        public string AccountSubDescription { get; set; }

        public string AccountSubId { get; set; }

        /// <summary>
        /// The amount is kept twice, as text and as a double. Nothing here keeps the two in step.
        /// </summary>
        public string AmountAsString { get; set; }

        public double Amount { get; set; }

        public string DebitCreditCode { get; set; }

        public string PostingDateAsString { get; set; }

        public DateTime PostingDate { get; set; }

        public string DocumentType { get; set; }

        public int MyLineNumber { get; set; }
        public string AmountCurrency { get; set; }
        public string AmountOriginalExchangeRateDate { get; set; }
        public string AmountOriginalCurrency { get; set; }
        public string AmountOriginalCurrencyCode { get; set; }
        public string AmountOriginalAmount { get; set; }
        public string AmountOriginalExchangeRate { get; set; }
        public string AmountOriginalExchangeRateSource { get; set; }
        public string AmountOriginalExchangeRateComment { get; set; }

        /// <summary>
        /// Maps the DocumentType label to one of "invoice", "receipt", "voucher", "check" or
        /// "other". For example, "Kasa" gives "receipt" and "M.Çek" gives "check".
        /// </summary>
        public string DocumentTypeAsString
        {
            get
            {
                switch (DocumentType)
                {
                    case "Fatura":
                        return "invoice";
                    case "Kasa":
                    case "Müstahsil":
                        return "receipt";
                    case "BSEN":
                    case "B.Senet":
                    case "MSEN":
                    case "S.Ciro":
                    case "M.Senet":
                        return "voucher";
                    case "BCEK":
                    case "B.Çek":
                    case "MCEK":
                    case "M.Çek":                    
                    case "Ç.Ciro":
                        return "check";
                    case "Banka":
                    case "Personel":
                    case "Eft":
                    case "Transfer":
                    case "Virman":
                    case "Vadeli H.":
                    case "Kredi":
                    case "Faiz":
                    case "Tediye":
                    case "Cari":
                    case "Dekont":
                    case "İcmal Listesi":
                    case "Çek Bordrosu":
                        return "other";
                    default:
                        // Any unlisted non-empty label, such as "XYZ", becomes "other". A null or
                        // empty DocumentType gives an empty string, because a null switch value
                        // also lands here.
                        return string.IsNullOrEmpty(DocumentType) ? string.Empty : "other";
                }
            }
        }

        /// <summary>
        /// Only "other" lines carry a description, and it is the raw label. For example, "Dekont"
        /// gives "Dekont", while "Fatura" gives an empty string because it maps to "invoice".
        /// </summary>
        public string DocumentTypeDescription
        {
            get
            {
                return DocumentTypeAsString.Equals("other") ? DocumentType : string.Empty;
            }
        }

        public string DocumentNumber { get; set; }

        public string DocumentDate { get; set; }

        public string DocumentReference { get; set; }

        public string DetailComment { get; set; }

        /// <summary>
        /// Gives a payment method for the line, preferring the explicit InlinePaymentMethod over
        /// one inferred from DocumentType.
        /// </summary>
        public string PaymentMethod
        {
            get
            {
                // A non-empty inline value wins outright. For example, InlinePaymentMethod
                // "Havale" is returned even when DocumentType is "Kasa".
                if (!string.IsNullOrEmpty(InlinePaymentMethod))
                    return InlinePaymentMethod;

                // The cases match the raw DocumentType label. Several labels that
                // DocumentTypeAsString maps, such as "S.Ciro", "Ç.Ciro" and "Müstahsil", fall to
                // the default here and give an empty string.
                switch (DocumentType)
                {
                    case "Fatura":
                    case "other":
                    case "Cari":
                    case "Dekont":
                        return string.Empty;

                    case "Kasa":
                        return "Nakit";

                    case "BSEN":
                    case "B.Senet":
                    case "MSEN":                    
                    case "M.Senet":
                        return "Senet";

                    case "BCEK":
                    case "B.Çek":
                    case "MCEK":
                    case "M.Çek":                   
                        return "Çek";

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// When set, this overrides the payment method derived from DocumentType.
        /// </summary>
        public string InlinePaymentMethod { get; set; }
    }
}
