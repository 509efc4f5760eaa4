/*
 * Creates ADO.NET commands, connections, adapters and command builders from one provider factory
 * chosen by ConnectionParams.DbType: SqlClient for Sql, and OracleClient for any other value. The
 * connection string is rebuilt from ConnectionParams on every CreateConnection call, so later host
 * or credential changes apply to new connections.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;

namespace EDefterLib.db
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class DbProvider : IDbProvider
    {
        private static readonly DbProviderFactory _dbProviderFactory;
        /// <summary>
        /// A static constructor runs once per application domain, on first use of DbProvider, so
        /// changing DbType afterwards does not switch the factory.
        /// </summary>
        static DbProvider()
        {
            _dbProviderFactory = DbProviderFactories.GetFactory(ConnectionParams.DbType == Enums.DbTypeEnum.Sql ?
                "System.Data.SqlClient" : "System.Data.OracleClient");
        }      

        public System.Data.Common.DbCommand CreateCommand()
        {
            return _dbProviderFactory.CreateCommand();
        }

        public System.Data.Common.DbConnection CreateConnection()
        {
            var dbConnection = _dbProviderFactory.CreateConnection();
            // The SQL form also sets Initial Catalog and Application Name, while the other form
            // uses only host, user and password, leaving DatabaseName and ApplicationName unused.
            if (ConnectionParams.DbType == Enums.DbTypeEnum.Sql)
                dbConnection.ConnectionString = String.Format("Data Source={0};Persist Security Info=True;User ID={1};Password={2};Initial Catalog={3};Application Name={4}",
                    ConnectionParams.HostName, ConnectionParams.UserName, ConnectionParams.Password, ConnectionParams.DatabaseName, ConnectionParams.ApplicationName);
            else
                dbConnection.ConnectionString = String.Format("Data Source={0};User ID={1};Password={2};", ConnectionParams.HostName, ConnectionParams.UserName, ConnectionParams.Password);

            // The connection is returned unopened; the caller opens and disposes it.
            return dbConnection;
        }

        public System.Data.Common.DbDataAdapter CreateDataAdapter()
        {
            return _dbProviderFactory.CreateDataAdapter();
        }

        public System.Data.Common.DbCommandBuilder CreateCommandBuilder()
        {
            return _dbProviderFactory.CreateCommandBuilder();
        }        
    }
}
