// Stands in for Subtext.Scripting's SqlScriptRunner (not served here): splits a T-SQL script on
// its GO lines and runs each batch in the given transaction.
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;

namespace Subtext.Scripting
{
    public class SqlScriptRunner
    {
        private readonly string[] _batches;

        public SqlScriptRunner(string script)
        {
            _batches = Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase)
                .Where(batch => batch.Trim().Length > 0)
                .ToArray();
        }

        /// <summary>
        /// Returns the number of batches run; the first failing batch throws.
        /// </summary>
        public int Execute(SqlTransaction transaction)
        {
            foreach (string batch in _batches)
            {
                using (SqlCommand command = new SqlCommand(batch, transaction.Connection, transaction))
                {
                    command.ExecuteNonQuery();
                }
            }
            return _batches.Length;
        }
    }
}
