/*
 * Database kinds. Sql is 0 and Oracle is 1 by implicit numbering, so a member inserted above them
 * shifts both values.
 */
using System.Runtime.InteropServices;

namespace EDefterLib.Enums
{
    [ComVisible(false)]
    public enum DbTypeEnum
    {
        Sql,
        Oracle
    }
}
