using System.Runtime.InteropServices;

namespace EDefterLib.DataModel
{
    /// <summary>
    /// User identity as held by SSO, by the ledger and by the ledger definitions, each kept apart.
    /// </summary>
    [ComVisible(false)]
    public class LedgerUser
    {
        public string Username { get; set; }

        /// <summary>
        /// Username in encrypted form.
        /// </summary>
        public string EncryptedUsername { get; set; }

        /// <summary>
        /// Id assigned by SSO.
        /// </summary>
        public int SsoUserId { get; set; }

        /// <summary>
        /// SSO tarafından döndürülen kullanıcı tam adı
        /// </summary>
        public string SsoNameSurname { get; set; }

        /// <summary>
        /// Defter tarafından atanmış kullanıcı tam adı
        /// </summary>
        public string NameSurname { get; set; }

        /// <summary>
        /// Defterde tanımlamalar bölümünden atanan kullanıcı tam adı
        /// </summary>
        public string LedgerNameSurname { get; set; }
    }
}
