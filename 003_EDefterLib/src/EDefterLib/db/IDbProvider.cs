/*
 * Factory for ADO.NET provider objects; callers receive connections, commands, adapters and
 * command builders only as their System.Data.Common base types.
 */
using System.Data.Common;
using System.Runtime.InteropServices;

namespace EDefterLib.db
{
    [ComVisible(false)]
    public interface IDbProvider
    {
        DbCommand CreateCommand();

        DbConnection CreateConnection();

        DbDataAdapter CreateDataAdapter();

        DbCommandBuilder CreateCommandBuilder();

    }
}
