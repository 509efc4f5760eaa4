// Stand-in for the maker's Dorlevel.Framework.Utils (NToolkit, Extensions): only the members EDefterLib calls.
// DorlevelEncrypt/DorlevelDecrypt: the ERP stores user names with its own scheme; no working coder for it is written
// here. Both hand the value through unchanged, so a stored value reads back as it is.
using System;
using System.Globalization;

namespace Dorlevel.Framework.Utils.NToolkit
{
    public static class Security
    {
        public static string DorlevelDecrypt(string value) => value;

        public static string DorlevelEncrypt(this string value) => value;
    }
}

namespace Dorlevel.Framework.Utils.Extensions
{
    public static class ConvertorExtensions
    {
        /// <summary>Replaces the Turkish letters with their English look-alikes.</summary>
        public static string ConvertToEnglish(string value)
        {
            if (value == null)
                return null;
            const string tr = "çÇğĞıİöÖşŞüÜ";
            const string en = "cCgGiIoOsSuU";
            var chars = value.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                var at = tr.IndexOf(chars[i]);
                if (at >= 0)
                    chars[i] = en[at];
            }
            return new string(chars);
        }
    }

    public static class CommonExtension
    {
        public static long ToLong(object value)
        {
            if (value == null || value == DBNull.Value)
                return 0;
            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        public static bool Assigned(this TimeSpan? value) => value.HasValue;
    }
}
