/*
 * Extension helpers for converting database values, mapping Turkish characters, getting enum
 * display text, and a few XML, decimal and string utilities. DbStringToString converts database
 * text. For databases other than Oracle it maps letters that appear when Turkish code-page bytes
 * are read as Latin-1 back to Turkish letters. ConvertFromTurkish maps the other way and leaves
 * text unchanged for Oracle. Both read ConnectionParams.DbType, so that value must be set before
 * either is used.
 */
using System;
using System.Linq;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Enums;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class Extensions
    {
        /// <summary>
        /// Midnight on 1900-01-01 marks an empty date in the database; DbDateTimeToDateTime turns
        /// it into DateTime.MinValue.
        /// </summary>
        public static DateTime  DbNullDate = new DateTime(1900,1,1,0,0,0,0); 

        /// <summary>
        /// Null and empty strings are returned unchanged. Each Replace maps one Latin-1 character
        /// to its Turkish counterpart, for example 'Ý' to 'İ' and 'ý' to 'ı'.
        /// </summary>
        public static string ConvertToTurkish(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            var builder = new StringBuilder(s);
            return builder.Replace('Ð','Ğ').Replace('Ü', 'Ü').Replace('Þ', 'Ş').Replace('Ý','İ')
                          .Replace('Ö','Ö').Replace('Ç', 'Ç').Replace('I', 'I').Replace('ð', 'ğ')
                          .Replace('ü', 'ü').Replace('þ', 'ş').Replace('i', 'i').Replace('ö', 'ö')
                          .Replace('ç', 'ç').Replace('ý', 'ı').ToString();
        }

        public static string ConvertFromTurkish(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            // Oracle text is stored without the mapping, so it is returned as is.
            if (ConnectionParams.DbType == DbTypeEnum.Oracle) return s;
            var builder = new StringBuilder(s);
            return builder.Replace('Ğ', 'Ð').Replace('Ü', 'Ü').Replace('Ş', 'Þ').Replace('İ', 'Ý')
                          .Replace('Ö', 'Ö').Replace('Ç', 'Ç').Replace('I', 'I').Replace('ğ', 'ð')
                          .Replace('ü', 'ü').Replace('ş', 'þ').Replace('i', 'i').Replace('ö', 'ö')
                          .Replace('ç', 'ç').Replace('ı', 'ý').ToString();
        }
        
        public static string ReplaceOracleHex(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            var builder = new StringBuilder(s);
            return ReplaceHexadecimalSymbols(builder.ToString());
        }

        public static string ReplaceHexadecimalSymbols(string txt)
        {
            string r = "";
            return System.Text.RegularExpressions.Regex.Replace(txt, r, "",System.Text.RegularExpressions.RegexOptions.Compiled);
        }

        /// <summary>
        /// PreserveWhitespace keeps whitespace nodes. The declaration is copied separately from
        /// XDocument.Declaration and placed before the first child, so the version, encoding and
        /// standalone values carry over.
        /// </summary>
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            using (var xmlReader = xDocument.CreateReader())
            {
                var xmlDocument = new XmlDocument() {PreserveWhitespace = true};
                xmlDocument.Load(xmlReader);
                if (xDocument.Declaration != null)
                {
                    var xmlDeclaration = xmlDocument.CreateXmlDeclaration(xDocument.Declaration.Version,
                        xDocument.Declaration.Encoding, xDocument.Declaration.Standalone);
                    xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.FirstChild);
                }
                return xmlDocument;
            }
        }

        /// <summary>
        /// Returns 0 for null and for any text that does not parse as an integer, so "0" and "abc"
        /// give the same result. A decimal 12.0m becomes "12.0", which does not parse, so it also
        /// gives 0.
        /// </summary>
        public static int ToInt(this object value)
        {
            if (value == null)
                return 0;
            int result;
            return int.TryParse(value.ToString(),out result) ? result : 0;
        }

        /// <summary>
        /// Parsing uses the current culture. A failed parse leaves result at MinValue, and any
        /// value in year 1 is also returned as MinValue.
        /// </summary>
        public static DateTime ToDateTime(this object value)
        {
            if (value == null)
                return DateTime.MinValue;
            DateTime result;
            DateTime.TryParse(value.ToString(), out result);
            if (result.Year <= DateTime.MinValue.Year)
                return DateTime.MinValue;
            return result;
        }

        /// <summary>
        /// DBNull gives null. Oracle values only go through ReplaceOracleHex; other databases also
        /// go through ConvertToTurkish. A plain null, as opposed to DBNull, throws at
        /// value.ToString().
        /// </summary>
        public static string DbStringToString(this object value)
        {
            return value==DBNull.Value ? null : ConnectionParams.DbType==DbTypeEnum.Oracle ? ReplaceOracleHex(value.ToString()) : ConvertToTurkish(ReplaceOracleHex(value.ToString()));
        }

        /// <summary>
        /// DBNull, or a value that parses to 1900-01-01 00:00:00, gives MinValue; otherwise the
        /// value is parsed again and returned.
        /// </summary>
        public static DateTime DbDateTimeToDateTime(this object value)
        {
            return value != DBNull.Value && value.ToDateTime() != DbNullDate ? value.ToDateTime() : DateTime.MinValue;
        }
        
        public static decimal DbDecimalToDecimal(this object value)
        {
            // DBNull gives zero; any other value goes through Convert.ToDecimal, which throws if
            // the value cannot be converted.
            return value != DBNull.Value ? Convert.ToDecimal(value) : decimal.Zero;
        }

        /// <summary>
        /// Reads the StringValueAttribute on the enum field and falls back to the integer text when
        /// the field has none. A value with no matching field, such as (MonthEnum)99 whose ToString
        /// is "99", makes GetField return null, and the attribute lookup then throws.
        /// </summary>
        public static string ValueToString(this Enum @enum)
        {
            var type = @enum.GetType();
            var fieldInfo = type.GetField(@enum.ToString());
            var attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];
            return attribs == null || attribs.Length == 0 ? Convert.ToInt32(@enum).ToString() : attribs[0].StringValue;
        }

        /// <summary>
        /// Dividing by one with many trailing zero digits drops trailing zeros from the scale
        /// without changing the numeric value; for example, 1.2300m becomes 1.23.
        /// </summary>
        public static decimal Normalize(this decimal value)
        {
            return value / 1.000000000000000000000000000000000m;
        }

        public static string ValueToIntString(this Enum @enum)
        {
            return Convert.ToInt32(@enum).ToString();
        }

        public static int ValueToInt(this Enum @enum)
        {
            return Convert.ToInt32(@enum);
        }

        /// <summary>
        /// Only four states have a counterpart; every other DurumEnum value becomes NotProcessed.
        /// </summary>
        public static PartStatusEnum ToPartStatus(this DurumEnum @enum)
        {
            switch (@enum)
            {
                case DurumEnum.Approved:
                    return PartStatusEnum.Approved;
                case DurumEnum.FileCreated:
                    return PartStatusEnum.FileCreated;
                case DurumEnum.FileSend:
                    return PartStatusEnum.FileSend;
                case DurumEnum.ZipFileDownloaded:
                    return PartStatusEnum.ZipFileDownloaded;
                default:
                    return PartStatusEnum.NotProcessed;
            }
        }

        /// <summary>
        /// Maps raw integer codes: 0 to FileCreated, 1 to ZipFileDownloaded, 2 to Approved and 3 to
        /// FileSend. Any other number becomes NotProcessed.
        /// </summary>
        public static PartStatusEnum ToPartStatus(this int durumValue)
        {
            switch (durumValue)
            {
                case 2:
                    
                    return PartStatusEnum.Approved;
                case 0:
                    return PartStatusEnum.FileCreated;
                case 3:
                    return PartStatusEnum.FileSend;
                case 1:
                    return PartStatusEnum.ZipFileDownloaded;
                default:
                    return PartStatusEnum.NotProcessed;
            }
        }
        
        /// <summary>
        /// Never throws on null or out-of-range arguments: null counts as empty, and Skip and Take
        /// clip to the string. For example, "abc".SafeSubstring(2, 5) gives "c", and a negative
        /// length gives an empty string.
        /// </summary>
        public static string SafeSubstring(this string value, int startIndex, int length)
        {
            return new string((value ?? string.Empty).Skip(startIndex).Take(length).ToArray());
        }
    }
}
