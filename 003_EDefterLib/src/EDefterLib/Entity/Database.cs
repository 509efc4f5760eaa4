/*
 * Three classes of settable auto-properties, with no behaviour except one derived label. Nullable
 * types such as DateTime?, decimal? and int? mark members that may hold no value. Non-nullable
 * ones such as ISLETME_KODU and KAYIT_TARIHI always carry at least their type's default. The
 * classes share no state and need no call order; whatever code fills them decides their contents.
 * The only computed member, TtsTipiAck, reads TTSTIPI and maps a one-letter code to a display
 * text.
 */
using System;

namespace EDefterLib.Entity
{
    /// <summary>
    /// ComVisible(false) keeps the type hidden from COM clients even if the assembly itself is
    /// exposed; each class in this file carries the same attribute.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TBLBFORMMASEK
    {
        public short ISLETME_KODU { get; set; }
        public short SUBE_KODU { get; set; }
        public string TTSTIPI { get; set; }
        public string TTSTICSICILNO { get; set; }
        public string TTSVERGINUMARASI { get; set; }
        public string TTSEPOSTA { get; set; }
        public string TTSSOYADI { get; set; }
        public string TTSALANKOD { get; set; }
        public string TTSADI { get; set; }
        public string TTSTELNO { get; set; }
        public string TTSTCKIMLIKNO { get; set; }
        public string TTSFAXNO { get; set; }
        public string TTSMAHALLE { get; set; }
        public string TTSSOKAK { get; set; }
        public string TTSBINA_NUM { get; set; }
        public string TTSSEHIR { get; set; }
        public string TTSPOSTAKODU { get; set; }
        public string TTSULKE { get; set; }
        public string TTSWEB { get; set; }
        public string TTSACIKLAMA { get; set; }
        public string TTSCESIDI { get; set; }
        public string TTSNUMARASI { get; set; }
        public string TTSIRTTEL { get; set; }
        public string TTSIRTEPOSTA { get; set; }
        public DateTime? TTSTARIHI { get; set; }
        public string S_YEDEK1 { get; set; }
        public string S_YEDEK2 { get; set; }
        public decimal? F_YEDEK1 { get; set; }
        public decimal? F_YEDEK2 { get; set; }
        public string C_YEDEK1 { get; set; }
        public string C_YEDEK2 { get; set; }
        public byte? B_YEDEK1 { get; set; }
        public short? I_YEDEK1 { get; set; }
        public int? L_YEDEK1 { get; set; }

        /// <summary>
        /// Read-only label derived from TTSTIPI with no state of its own, so it follows any later
        /// change to TTSTIPI. Example: TTSTIPI "M" gives "SMMM", and "K" gives "Mükellef".
        /// </summary>
        public string TtsTipiAck
        {
            get
            {
                // Null and empty both map to an empty string, so callers always get a non-null
                // result.
                if (String.IsNullOrEmpty(TTSTIPI))
                    return string.Empty;

                // The match is exact and case-sensitive: "s" or "S " with a trailing space falls
                // to the default.
                switch (TTSTIPI)
                {
                    case "S": return "SM";
                    case "M": return "SMMM";
                    case "K": return "Mükellef";
                    case "Y": return "YMM";
                    case "T": return "Kanuni Temsilci";
                    // An unknown code also yields an empty string, so callers cannot tell an
                    // unrecognised code from a missing one.
                    default: return string.Empty;
                }
            }
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class TBLEDEFTER
    {
        public int INCKEYNO { get; set; }
        public string SIRKET { get; set; }
        public short ISLETME_KODU { get; set; }
        public short SUBE_KODU { get; set; }
        public short AY_KODU { get; set; }
        public short YIL_KODU { get; set; }
        public byte TIP { get; set; }
        /// <summary>
        /// Held as raw bytes rather than a string, so any text encoding is decided by the code that
        /// fills and reads it; the same holds for BERATXML.
        /// </summary>
        public byte[] DEFTERXML { get; set; }
        public string DEFTER_DOSYAADI { get; set; }
        public byte[] BERATXML { get; set; }
        public string BERAT_DOSYAADI { get; set; }
        public byte DURUM { get; set; }
        public string PRGVERSION { get; set; }
        public string KAYIT_LOGINNAME { get; set; }
        public string KAYIT_PCNAME { get; set; }
        /// <summary>
        /// KAYIT_TARIHI is non-nullable and reads DateTime.MinValue if never set, while ONAY_TARIHI
        /// below is nullable and stays null until assigned.
        /// </summary>
        public DateTime KAYIT_TARIHI { get; set; }
        public DateTime? ONAY_TARIHI { get; set; }
        public string ONAY_LOGINNAME { get; set; }
        public string ONAY_PCNAME { get; set; }
        public string S_YEDEK1 { get; set; }
        public string S_YEDEK2 { get; set; }
        public string S_YEDEK3 { get; set; }
        /// <summary>
        /// These F_YEDEK members are float?, while the same-named members of the other two classes
        /// are decimal?, so a value converted between them is not exact for most fractions.
        /// </summary>
        public float? F_YEDEK1 { get; set; }
        public float? F_YEDEK2 { get; set; }
        public float? F_YEDEK3 { get; set; }
        public string C_YEDEK1 { get; set; }
        public string C_YEDEK2 { get; set; }
        public string C_YEDEK3 { get; set; }
        public short? I_YEDEK1 { get; set; }
        public short? I_YEDEK2 { get; set; }
        public short? I_YEDEK3 { get; set; }
        public DateTime? D_YEDEK1 { get; set; }
        public DateTime? D_YEDEK2 { get; set; }
        public DateTime? D_YEDEK3 { get; set; }
        /// <summary>
        /// Nullable byte, so a row may carry no value at all; readers must decide what null means.
        /// </summary>
        public byte? SUBELERDAHIL { get; set; }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class TBLEIMZAREG
    {
        public string COMPUTERNAME { get; set; }
        public string SIRKET { get; set; }
        public short ISLETME_KODU { get; set; }
        /// <summary>
        /// TEST and SEAL_USAGE are plain bool and read false when never set.
        /// </summary>
        public bool TEST { get; set; }
        public bool SEAL_USAGE { get; set; }
        public string SEAL_LIBRARY { get; set; }
        public string SEAL_PASSWORD { get; set; }
        /// <summary>
        /// SLOTID and the three *_HANDLE members are int? and stay null until assigned, which lets
        /// a reader tell an unset value from a handle of 0.
        /// </summary>
        public int? SLOTID { get; set; }
        public int? CERTIFICATE_HANDLE { get; set; }
        public int? PUBLICKEY_HANDLE { get; set; }
        public int? PRIVATEKEY_HANDLE { get; set; }
        public string INTEGRATOR_USER { get; set; }
        public string INTEGRATOR_PASSWORD { get; set; }
        public string INTEGRATOR_VERSION { get; set; }
        public short? INTEGRATOR_BRANCH { get; set; }
        public string INTEGRATOR_OLDDATA { get; set; }
        public string C_YEDEK1 { get; set; }
        public string C_YEDEK2 { get; set; }
        public DateTime? D_YEDEK1 { get; set; }
        public DateTime? D_YEDEK2 { get; set; }
        public decimal? F_YEDEK1 { get; set; }
        public decimal? F_YEDEK2 { get; set; }
        public int? I_YEDEK1 { get; set; }
        public int? I_YEDEK2 { get; set; }
        public string S_YEDEK1 { get; set; }
        public string S_YEDEK2 { get; set; }
    }
}
