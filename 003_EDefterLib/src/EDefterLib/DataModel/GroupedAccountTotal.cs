/*
 * Total of one main account for one side, debit or credit, together with a count of lines. It
 * derives the account description from resources, a dot-decimal amount string and a D or C code.
 */
using EDefterLib.Properties;
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    [ComVisible(false)]
    public class GroupedAccountTotal
    {
        public string AccountMainId { get; set; }

        /// <summary>
        /// Looks up the resource key "Account" plus the id, so "100" reads "Account100".
        /// ResourceManager.GetString returns null when that key is absent, and an empty id gives an
        /// empty string.
        /// </summary>
        public string AccountMainDescription { get => string.IsNullOrEmpty(AccountMainId) ? string.Empty : Resources.ResourceManager.GetString(string.Format("Account{0}", AccountMainId)); }

        public string DebitCredit { get; set; }
        /// <summary>
        /// Two decimals with the comma swapped for a dot. For example, 1234.5m gives "1234.50"
        /// under any culture whose "0.00" output uses a comma or a dot.
        /// </summary>
        public string AmountAsString { get => string.Format("{0:0.00}", Convert.ToDouble(Amount)).Replace(",", "."); }

        public decimal Amount { get; set; }

        public int DebitCreditCount { get; set; }

        public string DebitCreditCode
        {
            get
            {
                if (string.IsNullOrEmpty(DebitCredit))
                    return string.Empty;

                // Only "1" maps to "D". Any other non-empty value, such as "0" or "2", maps to
                // "C".
                return (DebitCredit.Equals("1")) ? "D" : "C";

            }
        }
    }
}
