/*
 * Builds SQL script text from resource strings, chosen by the payroll settings in the app
 * configuration, and runs it against the database named by the "Logo" connection string.
 * ExecuteGeneralScripts always puts the SH_Scripts resource first, followed by one views resource.
 * ExecuteInitialLoadScripts runs only while LoadType is INITIAL_LOAD, then rewrites that setting
 * to STANDARD so it runs once. Both pass their text to BatchSqlExecuter, which executes it inside
 * a single transaction. In the BordroPlus and Logo branches every "$V(Firm)" in the text is
 * replaced with the workArea argument; the other branches leave the text unchanged.
 */
using IntegrationService.DataAccess.Resource;
using IntegrationService.Util;
using Subtext.Scripting;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Text;

namespace IntegrationService.DataAccess.Sql
{
    public class IntegrationServiceIntegratorDAO
    {

        /// <summary>
        /// Exactly one views resource is chosen. Example: BordroPlusIntegration "0",
        /// DorlevelPayrollIntegration "1" and PayrollMode "1" give SH_Views_Dorlevel_Payroll, with
        /// no workArea substitution.
        /// </summary>
        public static void ExecuteGeneralScripts(string workArea)
        {
            String generalScriptControl = String.Empty;

            var payrollMode = ConfigurationManager.AppSettings["PayrollMode"]; //1: Logo, 0 :Dorlevel, 2: Integration Without Payroll
            var bordroPlusIntegration = ConfigurationManager.AppSettings["BordroPlusIntegration"];
            var dorlevelPayrollIntegration = ConfigurationManager.AppSettings["DorlevelPayrollIntegration"];

            // Order matters: the BordroPlus flag wins over the Dorlevel payroll flag, and both win
            // over PayrollMode. Flags must equal exactly "1"; any other or missing value counts as
            // off.
            if (bordroPlusIntegration == "1")
            {
                // StringBuilder.Replace covers the whole builder, so placeholders in SH_Scripts
                // are replaced as well as those in the views resource.
                generalScriptControl = new StringBuilder()
                    .AppendLine(IntegrationServiceResources.SH_Scripts)
                    .AppendLine(IntegrationServiceResources.SH_Views_BP_Payroll)
                    .Replace("$V(Firm)", workArea)
                    .ToString();
            }
            else if (dorlevelPayrollIntegration == "1")
            {
                generalScriptControl = new StringBuilder()
                    .AppendLine(IntegrationServiceResources.SH_Scripts)
                    .AppendLine(IntegrationServiceResources.SH_Views_Dorlevel_Payroll)
                    .ToString();
            }
            else if (payrollMode == "1")
            {
                generalScriptControl = new StringBuilder()
                    .AppendLine(IntegrationServiceResources.SH_Scripts)
                    .AppendLine(IntegrationServiceResources.SH_Views_Logo)
                    .Replace("$V(Firm)", workArea)
                    .ToString();
            }
            else if (payrollMode == "0")
            {
                generalScriptControl = new StringBuilder()
                    .AppendLine(IntegrationServiceResources.SH_Scripts)
                    .AppendLine(IntegrationServiceResources.SH_Views_Dorlevel)
                    .ToString();
            }
            else
            {
                // Reached for any PayrollMode other than "0" or "1", including a missing key,
                // which AppSettings returns as null.
                generalScriptControl = new StringBuilder()
                    .AppendLine(IntegrationServiceResources.SH_Scripts)
                    .AppendLine(IntegrationServiceResources.SH_Views_WithoutEntegration)
                    .ToString();
            }

            LogoLogger.Log("General script files are ready to be executed.");
            // There is no try block here, so an exception from BatchSqlExecuter reaches the caller
            // and the completion message is not logged.
            BatchSqlExecuter(generalScriptControl);
            LogoLogger.Log("General script files are executed.");
        }

        /// <summary>
        /// If LoadType is missing, AppSettings returns null and Equals throws before the try block
        /// is entered. The comparison is ordinal and case-sensitive.
        /// </summary>
        public static void ExecuteInitialLoadScripts(string workArea)
        {
            if (ConfigurationManager.AppSettings["LoadType"].Equals("INITIAL_LOAD"))
            {
                try
                {
                    String initialLoadScriptControl = String.Empty;

                    var payrollMode = ConfigurationManager.AppSettings["PayrollMode"]; //1: Logo, 0 :Dorlevel, 2: Integration Without Payroll
                    var bordroPlusIntegration = ConfigurationManager.AppSettings["BordroPlusIntegration"];
                    var bordroPlusTransferPassiveEmployee = ConfigurationManager.AppSettings["BordroPlusTransferPassiveEmployee"];
                    var dorlevelPayrollIntegration = ConfigurationManager.AppSettings["DorlevelPayrollIntegration"];
                    var dorlevelPayrollTransferPassiveEmployee = ConfigurationManager.AppSettings["DorlevelPayrollTransferPassiveEmployee"];

                    // Same precedence as the general scripts; each Passive flag is read only in
                    // its own branch and only appends a second script.
                    if (bordroPlusIntegration == "1")
                    {
                        System.Text.StringBuilder sb = new StringBuilder()
                            .AppendLine(IntegrationServiceResources.InitialLoadScript_BP_Payroll);
                        if (bordroPlusTransferPassiveEmployee == "1")
                        {
                            sb.AppendLine(IntegrationServiceResources.InitialLoadScript_BP_Payroll_Passive);
                        }
                        // Replace runs after both scripts are appended, so the passive script's
                        // placeholders are substituted too.
                        initialLoadScriptControl = sb.Replace("$V(Firm)", workArea)
                            .ToString();
                    }
                    else if (dorlevelPayrollIntegration == "1")
                    {
                        System.Text.StringBuilder sb = new StringBuilder()
                            .AppendLine(IntegrationServiceResources.InitialLoadScript_Dorlevel_Payroll);
                        if (dorlevelPayrollTransferPassiveEmployee == "1")
                        {
                            sb.AppendLine(IntegrationServiceResources.InitialLoadScript_Dorlevel_Payroll_Passive);
                        }
                        // The Dorlevel payroll text gets no workArea substitution.
                        initialLoadScriptControl = sb.ToString();
                    }
                    else if (payrollMode == "1")
                    {
                        initialLoadScriptControl = new StringBuilder()
                                .AppendLine(IntegrationServiceResources.InitialLoadScript_LogoWithEntegration)
                                .Replace("$V(Firm)", workArea)
                                .ToString();
                    }
                    else if (payrollMode == "0")
                    {
                        initialLoadScriptControl = new StringBuilder()
                            .AppendLine(IntegrationServiceResources.InitialLoadScript_DorlevelWithEntegration)
                                .ToString();
                    }
                    else
                    {
                        initialLoadScriptControl = new StringBuilder()
                            .AppendLine(IntegrationServiceResources.InitialLoadScript_WithoutEntegration)
                            .ToString();
                    }

                    LogoLogger.Log("Initial Load script files are ready to be executed.");
                    BatchSqlExecuter(initialLoadScriptControl);
                    LogoLogger.Log("Initial Load script files are executed.");
                    // Runs only after the scripts succeed. If BatchSqlExecuter throws, control
                    // jumps to the catch, LoadType stays INITIAL_LOAD, and the next call tries the
                    // initial load again.
                    IntegrationUtils.UpdateExeConfig("LoadType", "STANDARD");
                    LogoLogger.Log("Load type is changed from Initial_Load to Standard.");
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the caller cannot tell a failed
                    // initial load from a finished one.
                    LogoLogger.Log("ExecuteInitialLoadScripts()" + "\n" + ex.Message + "\n" + ex.StackTrace);
                }
            }
        }

        /// <summary>
        /// Opens a new connection per call and runs the whole script through SqlScriptRunner inside
        /// one transaction. Commit is reached only if Execute returns, and disposing an uncommitted
        /// SqlTransaction rolls it back, so a failure keeps none of this call's transactional
        /// changes.
        /// </summary>
        private static void BatchSqlExecuter(string script)
        {
            // A missing "Logo" entry makes the indexer return null, and reading ConnectionString
            // then throws.
            string connectionString = ConfigurationManager.ConnectionStrings["Logo"].ConnectionString;

            SqlScriptRunner runner = new SqlScriptRunner(script);

            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                conn.Open();

                using (SqlTransaction trans = conn.BeginTransaction())
                {

                    runner.Execute(trans);

                    trans.Commit();
                }

            }
        }
    }
}
