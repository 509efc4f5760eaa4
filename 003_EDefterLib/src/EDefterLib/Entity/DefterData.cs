/*
 * A single flat object with many settable fields in several groups: entry fields such as FISNO,
 * TARIH, BA and TUTAR, party and address fields, currency fields, and setting codes. Beyond
 * storage, it rewrites the two currency codes on read, turning TRL into TRY. Read-only properties
 * also turn several one-letter or numeric setting codes into bools or display labels. These
 * derived members read the raw value stored next to them on every access, so they track later
 * changes and need no call order.
 */
using System;

namespace EDefterLib.Entity
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DefterData
    {
        /// <summary>
        /// Backing fields for CURRENCYCODE and MASCURRENCYCODE: the setters store values unchanged,
        /// and only the getters translate.
        /// </summary>
        private string _currencyCode;
        private string _masCurrencyCode;


        public byte AY_KODU { get; set; }
        public string FISNO { get; set; }
        public int SIRA { get; set; }
        public string HES_KOD { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so a row that never sets it reads DateTime.MinValue; the same
        /// holds for DOCDATE, FISCALYEARSTART, FISCALYEAREND and HSVSTARIHI.
        /// </summary>
        public DateTime TARIH { get; set; }
        public string BA { get; set; }
        public string ACIKLAMA { get; set; }
        public decimal TUTAR { get; set; }
        /// <summary>
        /// MIKTAR is decimal?, unlike TUTAR, so a missing quantity stays null instead of reading as
        /// 0.
        /// </summary>
        public decimal? MIKTAR { get; set; }
        public string REF_KOD { get; set; }
        public string PROJE_KODU { get; set; }
        public string KAYITYAPANKUL { get; set; }

        public string AHS_ADI { get; set; }
        public string AHS_YD_ADI { get; set; }
        public string AOLCU_BIRIM { get; set; }
        public string ANA_HES_KOD { get; set; }
        
        public string DHS_ADI { get; set; }
        public string DHS_YD_ADI { get; set; }
        public string DHS_OLCU_BIRIM { get; set; }

        public int RES_YEVM_NO { get; set; }
        public string MASACIK1 { get; set; }

        public int EDEFTER_SIRA { get; set; }


        public string DOCTYPE { get; set; }
        public string DOCNO { get; set; }
        public DateTime DOCDATE { get; set; }


        public string IDENTIFIER { get; set; }
        public string TCKIMLIK { get; set; }
        public string ENTITYPHONENUMBER { get; set; }
        public string ENTITYFAXNUMBER { get; set; }
        public string ENTITYEMAIL { get; set; }
        public string OIDENTIFIER { get; set; }
        public string OBUILDINGNUMBER { get; set; }
        public string OADDRESSSTREET { get; set; }
        public string OADDRESSSTREET2 { get; set; }
        public string OADDRESSCITY { get; set; }
        public string OADDRESSPOSTAL { get; set; }
        public string OADDRESSCOUNTRY { get; set; }
        public string ENTITYWEBSITE { get; set; }
        public string BUSINESSDESC { get; set; }



        public DateTime FISCALYEARSTART { get; set; }
        public DateTime FISCALYEAREND { get; set; }
        public string ACCOUNTANTNAME { get; set; }
        public string AFAXNUMBER { get; set; }
        public string ABUILDINGNUMBER { get; set; }
        public string ASTREET { get; set; }
        public string ASTREET2 { get; set; }
        public string ACITY { get; set; }
        public string APOSTAL { get; set; }
        public string ACOUNTRY { get; set; }
        public string HSVSACIKLAMA { get; set; }
        public string HSVSCESIDI { get; set; }
        public DateTime HSVSTARIHI { get; set; }
        public string HSVSNUMARASI { get; set; }
        public string ACONTACTPHONE { get; set; }
        public string AEMAIL { get; set; }
        public string AWEB { get; set; }


        public string ALISFATDOVKUR { get; set; }
        public string SATISFATDOVKUR { get; set; }
        public string DIGERDOVKUR { get; set; }
        public int DOVIZTIP { get; set; }
        public decimal DOVIZTUT { get; set; }

        public string S_YEDEK1 { get; set; }
        public int EDEFTERSUBE_KODU { get; set; }
        public string EDEFTERSUBEUNVAN { get; set; }

        /// <summary>
        /// Returns the stored code, except that "TRL" in any letter case comes back as "TRY".
        /// Examples: setting "trl" reads "TRY", "USD" reads "USD", and null reads null. The stored
        /// value itself is not changed.
        /// </summary>
        public string CURRENCYCODE
        {
            get
            {
                // The empty check runs first so Equals is never called on null.
                // InvariantCultureIgnoreCase makes the comparison independent of the current
                // culture.
                if (!String.IsNullOrEmpty(_currencyCode) && _currencyCode.Equals("TRL", StringComparison.InvariantCultureIgnoreCase))
                    return "TRY";
                else
                    return _currencyCode;
            }
            set { _currencyCode = value; }
        }
        /// <summary>
        /// Applies the same TRL-to-TRY rule as CURRENCYCODE, but to its own separate backing field.
        /// </summary>
        public string MASCURRENCYCODE
        {
            get
            {
                if (!String.IsNullOrEmpty(_masCurrencyCode) && _masCurrencyCode.Equals("TRL", StringComparison.InvariantCultureIgnoreCase))
                    return "TRY";
                else
                    return _masCurrencyCode;
            }
            set { _masCurrencyCode = value; }
        }

        public string KAYNAKDOVKUR { get; set; }
        public bool IncludeCurrency { get; set; }

        public string ONAYLAYANTIPI { get; set; }

        /// <summary>
        /// Uses the same code-to-label table as TBLBFORMMASEK.TtsTipiAck, applied to ONAYLAYANTIPI.
        /// It is case-sensitive, and null, empty or unknown codes give an empty string. The two
        /// tables are separate copies, so editing one leaves the other unchanged.
        /// </summary>
        public string OnyTipiAck
        {
            get
            {
                if (String.IsNullOrEmpty(ONAYLAYANTIPI))
                    return string.Empty;

                switch (ONAYLAYANTIPI)
                {
                    case "S": return "SM";
                    case "M": return "SMMM";
                    case "K": return "Mükellef";
                    case "Y": return "YMM";
                    case "T": return "Kanuni Temsilci";
                    default: return string.Empty;
                }
            }
        }

        public string EDEFTERDONEMAYBASI { get; set; }
        /// <summary>
        /// True only when the stored string is "E" in any letter case; null, empty, "H" or "EVET"
        /// all give false.
        /// </summary>
        public bool EDefterDonemAyBasi
        {
            get
            {
                return !String.IsNullOrEmpty(EDEFTERDONEMAYBASI) && EDEFTERDONEMAYBASI.Equals("E", StringComparison.InvariantCultureIgnoreCase);
            }
        }
        public string EDEFTERBELGEKONTROL { get; set; }
        /// <summary>
        /// Same "E"-only rule as EDefterDonemAyBasi, applied to EDEFTERBELGEKONTROL.
        /// </summary>
        public bool EDefterBelgeKontrol
        {
            get
            {
                return !String.IsNullOrEmpty(EDEFTERBELGEKONTROL) && EDEFTERBELGEKONTROL.Equals("E", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public int EDEFTERMUHURLEMETIP { get; set; }

        /// <summary>
        /// Maps 0, 1 and 2 to fixed labels; any other number, including negatives, gives an empty
        /// string. An unset int is 0, so a fresh object reads the label for 0.
        /// </summary>
        public string EDEFTERMUHURLEMETIPAck
        {
            get
            {
                switch (EDEFTERMUHURLEMETIP)
                {
                    case 0:
                        return "E-Defter Oluştururken Sorulsun";
                    case 1:
                        return "Mükellef/Müşavir";
                    case 2:
                        return "E-Logo Entegratör";
                    default:
                        return string.Empty;
                }
            }
        }

        public string EDEFTERENVANTER { get; set; }
        /// <summary>
        /// Same "E"-only rule as the other flag properties, applied to EDEFTERENVANTER.
        /// </summary>
        public bool EDefterEnvanterOlusturulsun
        {
            get
            {
                return !String.IsNullOrEmpty(EDEFTERENVANTER) && EDEFTERENVANTER.Equals("E", StringComparison.InvariantCultureIgnoreCase);
            }
        }
        public int RES_YEVM_NO_ENV { get; set; }
        public int YIL_KODU { get; set; }
    }
}
