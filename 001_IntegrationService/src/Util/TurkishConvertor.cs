/*
 * Swaps Turkish letters for the Latin characters Ð, Þ, Ý, ð, þ and ý, and back, so that text can
 * be stored under ISO-8859-9. Each Replace swaps one character for one, so string length never
 * changes, and null or empty input comes back as it is. Each direction has a single-character
 * overload that goes through the string version.
 */
namespace IntegrationService.Util
{
    /// <summary>
    ///     Türkçe karakter içeren metinlerin VYS veritabanına yazılabilmesi için ISO-8859-9 karakter kümesiyle uyumlu hale getirilmesini sağlar.
    ///     ISO-8859-9 karakter kümesine ait özellikleri destekleye herhangi bir uygulamada da kullanılılabilir.
    /// </summary>
    public sealed class TurkishConvertor
    {
        public static string ConvertFromTurkish(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // Example: "Şişli" becomes "Þiþli". İ and ı map to Ý and ý.
            return s.Replace('Ğ', 'Ð')
                    .Replace('Ü', 'Ü')
                    .Replace('Ş', 'Þ')
                    .Replace('İ', 'Ý')
                    .Replace('Ö', 'Ö')
                    .Replace('Ç', 'Ç')
                    .Replace('I', 'I')
                    .Replace('ğ', 'ð')
                    .Replace('ü', 'ü')
                    .Replace('ş', 'þ')
                    .Replace('i', 'i')
                    .Replace('ö', 'ö')
                    .Replace('ç', 'ç')
                    .Replace('ı', 'ý');
        }

        /// <summary>
        /// The string passed on has one character, and replacement keeps its length, so index 0
        /// always exists.
        /// </summary>
        public static char ConvertFromTurkish(char c)
        {
            return ConvertFromTurkish(c.ToString())[0];
        }

        public static string ConvertToTurkish(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            // Reverses the mapping above, so "Þiþli" becomes "Şişli". Ð, Þ, Ý, ð, þ or ý already
            // present in the text before the forward conversion are also turned into Turkish
            // letters.
            return s.Replace('Ð', 'Ğ')
                    .Replace('Ü', 'Ü')
                    .Replace('Þ', 'Ş')
                    .Replace('Ý', 'İ')
                    .Replace('Ö', 'Ö')
                    .Replace('Ç', 'Ç')
                    .Replace('I', 'I')
                    .Replace('ð', 'ğ')
                    .Replace('ü', 'ü')
                    .Replace('þ', 'ş')
                    .Replace('i', 'i')
                    .Replace('ö', 'ö')
                    .Replace('ç', 'ç')
                    .Replace('ý', 'ı');
        }

        /// <summary>
        /// Same one-character wrapping as the forward char overload, so index 0 always exists.
        /// </summary>
        public static char ConvertToTurkish(char c)
        {
            return ConvertToTurkish(c.ToString())[0];
        }
    }
}
