using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum AccountDetailType
    {
        /// <summary>
        /// 0 is the default for an unset field.
        /// </summary>
        NotSet = 0,
        WithDetail = 1, //hesapların kendi özellikleri göz önüne alınarak gösterilsin,
        WithoutDetail = 2 //bütün hesaplar için ayrıntı türü b olsun
    }
}
