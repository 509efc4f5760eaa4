/*
 * Reads and writes electronic ledger records, their journal source lines, monthly grouping
 * summaries, signing settings, user rights and log entries on either SQL Server or Oracle. Query
 * text comes from SqlStrings and is chosen by ConnectionParams.DbType, and most branch, company
 * and user values also come from ConnectionParams rather than from the arguments. Each public
 * operation opens its own connection from the injected provider and binds named parameters; most
 * then pass the command through FixCommandIfOracle, which sets a 600-second timeout and, for
 * non-SqlCommand providers, rewrites placeholders and calls SetOracleClientIdentifier on a further
 * connection. Failures are written through LogMethodError and, in most methods, rethrown. Only the
 * parameterless constructor creates missing columns and tables and sets the two flags that let the
 * log writers insert anything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.utils;

namespace EDefterLib.db
{
    /// <summary>
    /// Repository behind IEDefterRepository; the attribute keeps it out of COM. It keeps no
    /// connection between calls: every method builds, runs and disposes its own, so two calls never
    /// share a session. The only instance state that changes after construction is the one-time
    /// read-only flag used by TableRowChanged; the two log flags are fixed once the constructor
    /// returns.
    /// </summary>
    [ComVisible(false)]
    public class EDefterRepository : IEDefterRepository
    {
        /// <summary>
        /// Connection source for every method here. Each CreateConnection call yields a new
        /// connection that the calling method opens and disposes itself, usually through a using
        /// block or CommandBehavior.CloseConnection.
        /// </summary>
        private readonly IDbProvider _providerFactory;
        /// <summary>
        /// Set by the first TableRowChanged call, so the column read-only reset runs once per
        /// repository instance rather than once per table or per row.
        /// </summary>
        private bool _readOnlySetted;
        /// <summary>
        /// True once the parameterless constructor found or created the log table. InsertLog and
        /// InsertCustomLog return without writing while it is false, which is the case for the
        /// whole life of an instance built with an injected provider.
        /// </summary>
        private readonly bool _logExists;
        /// <summary>
        /// Same role as _logExists for the REST call log table, gating InsertRestLog. It is
        /// assigned only by the parameterless constructor, so it stays false for instances built
        /// from an injected provider.
        /// </summary>
        private readonly bool _logRestExists;

        /// <summary>
        /// Stores the provider and runs none of the schema checks. Because the log flags keep their
        /// default false, this instance writes no log rows, and LogMethodError calls have no
        /// visible effect.
        /// </summary>
        public EDefterRepository(IDbProvider provider)
        {
            _providerFactory = provider;
        }

        /// <summary>
        /// Builds a default DbProvider through the other constructor, then brings the schema up to
        /// date before the instance is handed out. Each check opens its own connections, so
        /// construction costs several round trips.
        /// </summary>
        public EDefterRepository()
            : this(new DbProvider())
        {
            // Runs before _logExists is assigned, so any error it reports through LogMethodError
            // reaches InsertLog while logging is still switched off and is discarded.
            CheckEdefterColumns();
            // From this point the later checks can write their errors to the log table, provided
            // CheckLogTable found or created it.
            _logExists = CheckLogTable();
            // The column checks below ignore failures of their alter statements, so construction
            // goes on even when the schema cannot be changed; only the two table checks report an
            // outcome, through the flags.
            CheckEdefterSubeDahilColumn();
            CheckEdefterSignColumns();
            CheckEdefterEnvanterTipColumn();
            // The REST log flag is set last; InsertRestLog stays inactive unless this returns
            // true.
            _logRestExists = CheckRestLogTable();
        }

        /// <summary>
        /// Returns the stored ledgers matching the filter's company, entity, branch, month, year
        /// and type as a DataTable, which is empty when nothing matches. Parameter names carry no
        /// prefix character, so they are left unchanged when FixCommandIfOracle rewrites '@' for
        /// Oracle.
        /// </summary>
        public DataTable GetCreatedDefters(NEdefter filter)
        {
            try
            {
                var result = new DataTable();
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetCreatedDefters;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = filter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.IsletmeKodu;
                    cmd.Parameters.Add(param);


                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    param.Value = filter.Tip;
                    cmd.Parameters.Add(param);

                    #endregion
                    // Must run after every parameter is added: on non-SqlCommand providers it
                    // renames parameters and rewrites the text, and on all providers it sets the
                    // 600-second timeout.
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    // CloseConnection closes the connection as soon as the reader is disposed; the
                    // using around the connection then disposes one that is already closed.
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        result.Load(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetCreatedDefters), ex);
                throw;
            }
        }

        /// <summary>
        /// Same as GetCreatedDefters but bounded by a year-month range instead of one month. Each
        /// bound is packed into one integer so that a single numeric comparison orders periods:
        /// year 2023 with month 7 gives 202307 and year 2024 with month 6 gives 202406, and every
        /// month between them packs to a value in that range.
        /// </summary>
        public DataTable GetCreatedDeftersInFiscal(NEdefter filter, int startYear, int endYear, int startMonth, int endMonth)
        {
            try
            {
                var result = new DataTable();
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetCreatedDeftersInFiscal;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = filter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "STARTS";
                    param.DbType = DbType.Int32;
                    // The packing holds because a month needs at most two digits; multiplying the
                    // year by 100 leaves the last two digits free for it, so years compare before
                    // months.
                    param.Value = (startYear*100)+startMonth;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDS";
                    param.DbType = DbType.Int32;
                    param.Value = (endYear * 100) + endMonth;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    param.Value = filter.Tip;
                    cmd.Parameters.Add(param);
                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        result.Load(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetCreatedDefters), ex);
                throw;
            }
        }

        /// <summary>
        /// Loads every journal line between the two dates and the two journal numbers for the
        /// configured branch settings as DefterData objects, one per reader row and in the order
        /// the query returns them. An empty list means no line matched.
        /// </summary>
        public List<DefterData> GetDefterData(DateTime startDate, DateTime endDate,int startYevNo,int endYevNo)
        {
            var resultList = new List<DefterData>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    // Four possible texts: SQL Server or Oracle, each with or without the
                    // opening/closing-voucher sort chosen by
                    // ConnectionParams.SortByOpenCloseVoucher.
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? ConnectionParams.SortByOpenCloseVoucher ? SqlStrings.GetDefterDataForXmlSortSql : SqlStrings.GetDefterDataForXmlSql
                        : ConnectionParams.SortByOpenCloseVoucher ? SqlStrings.GetDefterDataForXmlSortOra : SqlStrings.GetDefterDataForXmlOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = startDate;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = endDate;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    // SubelerDahilMi is sent as Int16 together with the branch code; both come
                    // from ConnectionParams, not the arguments, so a caller cannot change them per
                    // call.
                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "STARTYEVNO";
                    param.Value = startYevNo;
                    param.DbType = DbType.Int32;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDYEVNO";
                    param.Value = endYevNo;
                    param.DbType = DbType.Int32;
                    cmd.Parameters.Add(param);

                    // Called before CommandType is set; the order is harmless because
                    // FixCommandIfOracle only touches the timeout, binding mode, text and
                    // parameter names.
                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;
                    
                    #endregion
                    conn.Open();


                    // On SQL Server, ARITHABORT is switched on with a separate command on the same
                    // open connection before the main query runs, so the query executes in a
                    // session with that setting. Oracle skips this step.
                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    // The reader is not disposed explicitly; CloseConnection and the using around
                    // the connection release it when the method leaves the block.
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Text columns go through DbStringToString, dates through
                        // DbDateTimeToDateTime, amounts through DbDecimalToDecimal and counters
                        // through ToInt, so NULL handling is whatever those helpers do. AY_KODU
                        // alone uses Convert.ToByte, which throws on DBNull and on values above
                        // 255.
                        var entry = new DefterData
                        {
                            ACIKLAMA = reader["ACIKLAMA"].DbStringToString(),
                            AHS_ADI = reader["AHS_ADI"].DbStringToString(),
                            AHS_YD_ADI = reader["AHS_YD_ADI"].DbStringToString(),
                            ANA_HES_KOD = reader["ANA_HES_KOD"].DbStringToString(),
                            AOLCU_BIRIM = reader["AOLCU_BIRIM"].DbStringToString(),
                            AY_KODU = Convert.ToByte(reader["AY_KODU"]),
                            BA = reader["BA"].DbStringToString(),
                            DHS_ADI = reader["DHS_ADI"].DbStringToString(),
                            DHS_OLCU_BIRIM = reader["DHS_OLCU_BIRIM"].DbStringToString(),
                            DHS_YD_ADI = reader["DHS_YD_ADI"].DbStringToString(),
                            DOCDATE = reader["DOCDATE"].DbDateTimeToDateTime(),
                            DOCNO = reader["DOCNO"].DbStringToString(),
                            DOCTYPE = reader["DOCTYPE"].DbStringToString(),
                            EDEFTER_SIRA = reader["EDEFTER_SIRA"].ToInt(),
                            FISNO = reader["FISNO"].DbStringToString(),
                            HES_KOD = reader["HES_KOD"].DbStringToString(),
                            MASACIK1 = reader["MASACIK1"].DbStringToString(),
                            MIKTAR = reader["MIKTAR"].DbDecimalToDecimal(),
                            PROJE_KODU = reader["PROJE_KODU"].DbStringToString(),
                            KAYITYAPANKUL = reader["KAYITYAPANKUL"].DbStringToString(),
                            REF_KOD = reader["REF_KOD"].DbStringToString(),
                            RES_YEVM_NO = reader["RES_YEVM_NO"].ToInt(),
                            SIRA = reader["SIRA"].ToInt(),
                            TARIH = reader["TARIH"].DbDateTimeToDateTime(),
                            TUTAR = reader["TUTAR"].DbDecimalToDecimal(),
                            S_YEDEK1 = reader["S_YEDEK1"].DbStringToString(),
                            CURRENCYCODE = reader["CURRENCYCODE"].DbStringToString(),
                            DOVIZTIP = reader["DOVIZTIP"].ToInt(),
                            DOVIZTUT = reader["DOVIZTUT"].DbDecimalToDecimal(),
                            KAYNAKDOVKUR = reader["KAYNAKDOVKUR"].DbStringToString(),
                            YIL_KODU = reader["YIL_KODU"].ToInt(),
                            RES_YEVM_NO_ENV = reader["RES_YEVM_NO_ENV"].ToInt()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                // Errors here are logged under the fixed label GetDefterDataForXml, not under this
                // method's name, so searches in the log table have to use that label.
                LogMethodError("GetDefterDataForXml", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns per-group counts, dates and journal numbers for one month. The range normally
        /// starts on day 1, but starts on fiscalYearStart when that falls in the same month and
        /// year. With month 3, year 2024 and a fiscal start of March 15 the range runs from day 15
        /// to day 31; with a fiscal start in January it runs from day 1 to day 31.
        /// </summary>
        public List<GroupedData> GetGroupedData(int month, int year, DateTime fiscalYearStart)
        {
            var firstDateOfTheMonth = new DateTime(year, month, 1);
            // Only year and month are compared; when they match, fiscalYearStart's day and time
            // are carried into STARTDATE as they are.
            if (fiscalYearStart.Year == year && fiscalYearStart.Month == month)
                firstDateOfTheMonth = fiscalYearStart;
            // The end is rebuilt from day 1 of that month, plus one month, minus one day, so it
            // lands on the last day at 00:00: February of 2024 gives day 29. A time of day on
            // fiscalYearStart does not reach the end date.
            var lastDateOfTheMonth = new DateTime(firstDateOfTheMonth.Year, firstDateOfTheMonth.Month, 1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddMonths(1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddDays(-1);

            var resultList = new List<GroupedData>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.GetGroupedDataSql : SqlStrings.GetGroupedDataOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = firstDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = lastDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();

                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // YevNo is read from RES_YEVM_NO here; the inventory variant reads
                        // RES_YEVM_NO_ENV instead, so the two lists number their groups from
                        // different columns.
                        var entry = new GroupedData
                        {
                            GroupCount = reader["GROUPCOUNT"].ToInt(),
                            GroupDate = reader["GROUPDATE"].DbDateTimeToDateTime(),
                            YevNo = reader["RES_YEVM_NO"].ToInt()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                LogMethodError("GetDefterDataForXml", ex);
                throw;
            }
        }

        /// <summary>
        /// Inventory counterpart of GetDefterData: the same DefterData mapping, but filtered by the
        /// date range, the branch settings and the voucher type text fisTip instead of
        /// journal-number bounds, and with one query per database and no sort variant.
        /// </summary>
        public List<DefterData> GetDefterEnvanterData(DateTime startDate, DateTime endDate, string fisTip)
        {
            var resultList = new List<DefterData>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
             #region Command
                    var cmd = conn.CreateCommand();
                    // Only two texts here, SQL Server or Oracle; SortByOpenCloseVoucher plays no
                    // part in the inventory query.
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.GetDefterEnvanterDataForXmlSql : SqlStrings.GetDefterEnvanterDataForXmlOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = startDate;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = endDate;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "FISTIP";
                    param.Value = fisTip;
                    param.DbType = DbType.String;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;
              #endregion

                    conn.Open();

                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Every column named in this mapping must be present in the inventory
                        // query's result, because the reader's name indexer throws for a column it
                        // does not have.
                        var entry = new DefterData
                        {
                            ACIKLAMA = reader["ACIKLAMA"].DbStringToString(),
                            AHS_ADI = reader["AHS_ADI"].DbStringToString(),
                            AHS_YD_ADI = reader["AHS_YD_ADI"].DbStringToString(),
                            ANA_HES_KOD = reader["ANA_HES_KOD"].DbStringToString(),
                            AOLCU_BIRIM = reader["AOLCU_BIRIM"].DbStringToString(),
                            AY_KODU = Convert.ToByte(reader["AY_KODU"]),
                            BA = reader["BA"].DbStringToString(),
                            DHS_ADI = reader["DHS_ADI"].DbStringToString(),
                            DHS_OLCU_BIRIM = reader["DHS_OLCU_BIRIM"].DbStringToString(),
                            DHS_YD_ADI = reader["DHS_YD_ADI"].DbStringToString(),
                            DOCDATE = reader["DOCDATE"].DbDateTimeToDateTime(),
                            DOCNO = reader["DOCNO"].DbStringToString(),
                            DOCTYPE = reader["DOCTYPE"].DbStringToString(),
                            EDEFTER_SIRA = reader["EDEFTER_SIRA"].ToInt(),
                            FISNO = reader["FISNO"].DbStringToString(),
                            HES_KOD = reader["HES_KOD"].DbStringToString(),
                            MASACIK1 = reader["MASACIK1"].DbStringToString(),
                            MIKTAR = reader["MIKTAR"].DbDecimalToDecimal(),
                            PROJE_KODU = reader["PROJE_KODU"].DbStringToString(),
                            KAYITYAPANKUL = reader["KAYITYAPANKUL"].DbStringToString(),
                            REF_KOD = reader["REF_KOD"].DbStringToString(),
                            RES_YEVM_NO = reader["RES_YEVM_NO"].ToInt(),
                            SIRA = reader["SIRA"].ToInt(),
                            TARIH = reader["TARIH"].DbDateTimeToDateTime(),
                            TUTAR = reader["TUTAR"].DbDecimalToDecimal(),
                            S_YEDEK1 = reader["S_YEDEK1"].DbStringToString(),
                            CURRENCYCODE = reader["CURRENCYCODE"].DbStringToString(),
                            DOVIZTIP = reader["DOVIZTIP"].ToInt(),
                            DOVIZTUT = reader["DOVIZTUT"].DbDecimalToDecimal(),
                            KAYNAKDOVKUR = reader["KAYNAKDOVKUR"].DbStringToString(),
                            YIL_KODU = reader["YIL_KODU"].ToInt(),
                            RES_YEVM_NO_ENV = reader["RES_YEVM_NO_ENV"].ToInt()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                LogMethodError("GetDefterEnvanterDataForXml", ex);
                throw;
            }
        }

        /// <summary>
        /// Same month-range rule as GetGroupedData with the added fisTip filter; with month 2, year
        /// 2023 and a fiscal start in another month the range is day 1 to day 28.
        /// </summary>
        public List<GroupedData> GetGroupedDataEnvanter(int month, int year, DateTime fiscalYearStart, string fisTip)
        {
            var firstDateOfTheMonth = new DateTime(year, month, 1);
            if (fiscalYearStart.Year == year && fiscalYearStart.Month == month)
                firstDateOfTheMonth = fiscalYearStart;
            var lastDateOfTheMonth = new DateTime(firstDateOfTheMonth.Year, firstDateOfTheMonth.Month, 1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddMonths(1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddDays(-1);

            var resultList = new List<GroupedData>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.GetGroupedDataEnvanterSql : SqlStrings.GetGroupedDataEnvanterOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = firstDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = lastDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "FISTIP";
                    param.Value = fisTip;
                    param.DbType = DbType.String;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);
                    cmd.CommandType = CommandType.Text;
                    
                    #endregion
                    conn.Open();

                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // The group number is taken from RES_YEVM_NO_ENV, matching the inventory
                        // numbering used by GetDefterEnvanterData.
                        var entry = new GroupedData
                        {
                            GroupCount = reader["GROUPCOUNT"].ToInt(),
                            GroupDate = reader["GROUPDATE"].DbDateTimeToDateTime(),
                            YevNo = reader["RES_YEVM_NO_ENV"].ToInt()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                LogMethodError("GetDefterDataForXml", ex);
                throw;
            }
        }

        /// <summary>
        /// Row-change handler for DataTable events. The first call makes every column of the table
        /// writable and records that in _readOnlySetted. Afterwards only rows whose current and
        /// original versions were both replaced are processed: each string-valued cell is rewritten
        /// through a fixed table of single-character replacements, some of which map a character to
        /// itself.
        /// </summary>
        private void TableRowChanged(object sender, DataRowChangeEventArgs e)
        {
            // The flag belongs to the instance, so the read-only reset runs for the table of the
            // first event this handler receives and is not repeated for later tables.
            if (!_readOnlySetted)
            {
                foreach (DataColumn col in e.Row.Table.Columns)
                    col.ReadOnly = false;
                _readOnlySetted = true;
            }
            // Every other action (add, change, delete, commit and so on) returns right after the
            // read-only reset.
            if (e.Action != DataRowAction.ChangeCurrentAndOriginal)
            {
                return;
            }

            // Collects the positions of cells holding a string; DBNull and non-text cells are left
            // out. The query is lazy and enumerates the ItemArray copy taken here when the loop
            // below starts.
            var indexes = e.Row.ItemArray
                .Select((s, i) => new { s, i })
                .Where(p => p.s is String)
                .Select(p => p.i);

            foreach (var index in indexes)
            {
                // Writes each string back by position. SetField raises a change event of its own
                // with a plain Change action, which the action test above turns away, so the
                // rewrite does not repeat itself.
                e.Row.SetField(index, e.Row.ItemArray[index].ToString().
                    Replace('Ð', 'Ğ').
                    Replace('Ü', 'Ü').
                    Replace('Þ', 'Ş').
                    Replace('Ý', 'İ').
                    Replace('Ö', 'Ö').
                    Replace('Ç', 'Ç').
                    Replace('I', 'I').
                    Replace('ð', 'ğ').
                    Replace('ü', 'ü').
                    Replace('þ', 'ş').
                    Replace('i', 'i').
                    Replace('ö', 'ö').
                    Replace('ç', 'ç').
                    Replace('ý', 'ı'));
            }
        }

        /// <summary>
        /// Looks up a session id for this machine and application and, when one is found, calls the
        /// SetSessionIdentifierOra stored procedure with it as client_id on the same connection.
        /// FixCommandIfOracle calls this for each command it prepares, so it runs once per Oracle
        /// command, each time on its own connection.
        /// </summary>
        public void SetOracleClientIdentifier()
        {
            try
            {
                string clientPid = string.Empty;
                using (var conn = _providerFactory.CreateConnection())
                {
                    var cmd1 = conn.CreateCommand();
                    cmd1.CommandText = SqlStrings.GetProcessIdOra;
                    var param = cmd1.CreateParameter();
                    param.ParameterName = "PID";
                    // The pattern drops the last character of the machine name and puts wildcards
                    // before it and before the application name: machine PC01 with application APP
                    // gives %PC0%APP.
                    param.Value = $"%{Environment.MachineName.Substring(0, Environment.MachineName.Length - 1)}%{ConnectionParams.ApplicationName}";
                    param.DbType = DbType.String;
                    cmd1.Parameters.Add(param);

                    conn.Open();

                    // When several rows match, the loop keeps the first column of the last row
                    // read.
                    var reader = cmd1.ExecuteReader();
                    while (reader.Read())
                    {
                        clientPid = reader.GetString(0);
                    }

                    // No matching row leaves clientPid empty, and the method returns without
                    // calling the procedure.
                    if (string.IsNullOrEmpty(clientPid))
                        return;
                    var cmd = conn.CreateCommand();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.CommandText = SqlStrings.SetSessionIdentifierOra;
                    param = cmd.CreateParameter();
                    param.ParameterName = "client_id";
                    param.Value = clientPid;
                    param.DbType = DbType.String;
                    cmd.Parameters.Add(param);
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(SetOracleClientIdentifier), ex);
                throw;
            }
        }

        /// <summary>
        /// SQL Server counterpart. It finds an existing NETSESSION entry for this machine and
        /// application and, when the current host has none yet, copies that entry's settings under
        /// a new process id built from HOST_NAME(), HOST_ID() and the application name. Each early
        /// return leaves the table as it was.
        /// </summary>
        public void SetSqlClientIdentifier()
        {
            try
            {
                string clientPid = string.Empty;
                using (var conn = _providerFactory.CreateConnection())
                {
                    var cmd1 = conn.CreateCommand();
                    cmd1.CommandText = SqlStrings.GetSqlSession;
                    var param = cmd1.CreateParameter();
                    param.ParameterName = "PROCESSID";
                    param.Value = $"%{Environment.MachineName}%{ConnectionParams.ApplicationName}";
                    param.DbType = DbType.String;
                    cmd1.Parameters.Add(param);

                    conn.Open();

                    // Opened without CloseConnection so the same connection stays open for the
                    // follow-up commands; the last row read supplies clientPid.
                    var reader = cmd1.ExecuteReader();
                    while (reader.Read())
                    {
                        clientPid = reader.GetString(0);
                    }
                    // The reader has to be closed before the next command runs on this connection,
                    // because SQL Server allows one active result set per connection unless
                    // multiple active result sets are enabled.
                    reader.Close();

                    if (string.IsNullOrEmpty(clientPid))
                        return;
                    // Looks for '<machine>_' in the found id and needs a space after some text
                    // following it. With machine PC01, the id 'PC01_5678 APP' gives afterPart
                    // '5678 APP' and endIndex 4, so the copy goes ahead; 'PC01_APP' has no space
                    // and 'PC01_ APP' has it at 0, so both return; an id without 'PC01_' skips the
                    // whole block.
                    var startIndex = clientPid.IndexOf($"{Environment.MachineName}_", StringComparison.InvariantCulture);
                    if (startIndex > -1)
                    {
                        var afterPart = clientPid.Substring(startIndex + $"{Environment.MachineName}_".Length);
                        var endIndex = afterPart.IndexOf(" ", StringComparison.InvariantCulture);
                        if (!(endIndex > 0))
                            return;
                        var cmd = conn.CreateCommand();
                        cmd.CommandType = CommandType.Text;
                        // Counts entries already registered under this connection's host-based id,
                        // so a second call from the same host and application does not insert
                        // another row.
                        cmd.CommandText = "SELECT COUNT(*) FROM DORLEVEL..NETSESSION WHERE V$PROCESSID=HOST_NAME() + '_' + HOST_ID() + '_' + @APPNAME";
                        param = cmd.CreateParameter();
                        param.ParameterName = "@APPNAME";
                        param.DbType = DbType.String;
                        // A null application name is sent as an empty string, because in SQL
                        // Server string concatenation with NULL yields NULL under the default
                        // settings and the id would be lost.
                        param.Value = ConnectionParams.ApplicationName ?? string.Empty;
                        cmd.Parameters.Add(param);
                        var count = cmd.ExecuteScalar().ToInt();
                        if (count > 0)
                            return;
                        // The same command object is reused: @APPNAME stays bound from the count
                        // query and @PID is added, so the insert sees both. It selects the row
                        // whose V$PROCESSID is the found id and inserts its values with the new
                        // host-based id in front.
                        cmd.CommandText = @"INSERT INTO DORLEVEL..NETSESSION 
                                                SELECT HOST_NAME() + '_' + HOST_ID() + '_' + @APPNAME,V$ISLETME_KODU,V$SUBE_KODU,V$NETUSERID,V$NETUSERNAME,V$MERKEZMI,V$LOGTUTULACAK,
                                                V$ILERIGUVENLIKSISTEMI,V$NETUSERGRPID,V$WORKPLACEVARMI,V$CARIKULTIPI,V$MUHKULTIPI,V$ESNEKYAPVARMI,
                                                V$NETKEY FROM DORLEVEL..NETSESSION WHERE V$PROCESSID=@PID";
                        param = cmd.CreateParameter();
                        param.ParameterName = "@PID";
                        param.DbType = DbType.String;
                        param.Value = clientPid;
                        cmd.Parameters.Add(param);
                        
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(SetOracleClientIdentifier), ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the current year of the company named by the database name (SQL Server) or the
        /// user name (Oracle). A NULL first column gives the current calendar year, no row gives 0,
        /// and with several rows the last one read wins.
        /// </summary>
        public int GetCurrentCompanyYear()
        {
            try
            {
                var returnVal = 0; 
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetCurrentCompanyYear;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    // The company identity rule used across this repository: SQL Server keys
                    // companies by database name, Oracle by the connecting user name.
                    param.Value = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // The NULL test looks at column 0 while the value is read from SIRKETYILI
                        // by name; the two refer to the same value when SIRKETYILI is the first
                        // column the query selects.
                        returnVal = reader[0] == DBNull.Value ? DateTime.Now.Year : Convert.ToInt32(reader["SIRKETYILI"]);
                    }
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetCurrentCompanyYear), ex);
                throw;
            }
        }

        /// <summary>
        /// Inserts all given ledgers in one ReadCommitted transaction on a single reused command:
        /// every row is committed, or the first failure rolls the whole batch back, logs the error
        /// and rethrows. After the commit LogCreateLedger writes one creation entry per ledger. An
        /// empty list commits an empty transaction and writes no entries.
        /// </summary>
        public void InsertEdefterData(List<NEdefter> defterList)
        {
            using (var conn = _providerFactory.CreateConnection())
            {
                conn.Open();
                using (var trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    // Created once and enlisted in the transaction; each loop pass resets its text
                    // and parameters so values from the previous ledger cannot carry over.
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = trans;
                    try
                    {
                        foreach (var defter in defterList)
                        {
                            #region Command
                            // Assigned on every pass because FixCommandIfOracle rewrites the text
                            // in place at the end of the previous pass; each pass starts again
                            // from the SQL as written in SqlStrings.
                            cmd.CommandText = SqlStrings.InsertEdefterData;
                            
                            // Clearing is required, since Add would otherwise append another
                            // parameter with the same name on every pass and the name lookups
                            // below would no longer find a single match.
                            cmd.Parameters.Clear();
                            var param = cmd.CreateParameter();
                            param.ParameterName = "SIRKET";
                            param.DbType = DbType.String;
                            param.Value = defter.Sirket;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "ISLETME_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.IsletmeKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "SUBE_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.SubeKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "AY_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.AyKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "YIL_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.YilKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "TIP";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Tip;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DEFTERXML";
                            param.DbType = DbType.Binary;
                            param.Value = defter.DefterXml;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DEFTER_DOSYAADI";
                            param.DbType = DbType.String;
                            param.Value = defter.DefterDosyaAdi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "BERATXML";
                            param.DbType = DbType.Binary;
                            param.Value = defter.BeratXml;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "BERAT_DOSYAADI";
                            param.DbType = DbType.String;
                            param.Value = defter.BeratDosyaAdi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DURUM";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Durum;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "PRGVERSION";
                            param.DbType = DbType.String;
                            param.Value = defter.PrgVersion;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_LOGINNAME";
                            param.DbType = DbType.String;
                            param.Value = defter.KayitLoginName;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_PCNAME";
                            param.DbType = DbType.String;
                            param.Value = defter.KayitPcName;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_TARIHI";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.KayitTarihi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "D_YEDEK1";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.PeriodStart;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "D_YEDEK2";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.PeriodEnd;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "S_YEDEK1";
                            param.DbType = DbType.String;
                            param.Value = defter.LastFisNo;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "I_YEDEK1";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Part;
                            cmd.Parameters.Add(param);

                            // Zero is stored as NULL in the optional numeric columns: a
                            // LastLineNumber of 0 becomes NULL, while 125 is stored as 125.
                            // TotalDebit, TotalCredit, LastMaddeNo and UniqueId below follow the
                            // same rule, so a stored NULL also stands for a real zero.
                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK1";
                            param.DbType = DbType.Decimal;
                            if (defter.LastLineNumber == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.LastLineNumber;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK2";
                            param.DbType = DbType.Decimal;
                            if (defter.TotalDebit!=0)
                                param.Value = defter.TotalDebit;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK3";
                            param.DbType = DbType.Decimal;
                            if (defter.TotalCredit != 0)
                                param.Value = defter.TotalCredit;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);

                            // After this Add, param still refers to the S_YEDEK3 parameter, which
                            // is why the type blocks below clear that column through param.Value
                            // rather than by name.
                            param = cmd.CreateParameter();
                            param.ParameterName = "S_YEDEK3";
                            param.DbType = DbType.String;
                            if (defter.LastMaddeNo == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.LastMaddeNo;
                            cmd.Parameters.Add(param);

                            // Blanking by type, after all shared values are bound: type 1 clears
                            // S_YEDEK3, S_YEDEK1 and F_YEDEK1; type 0 clears F_YEDEK2 and
                            // F_YEDEK3; type 2 clears the same three as type 1; type 3 clears all
                            // five. The name lookups work because these names contain no '@' and
                            // FixCommandIfOracle has not yet run on this pass.
                            if (defter.Tip == 1)//Yevmiye
                            {
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }

                            // For type 0 the debit and credit totals are dropped while the last
                            // voucher number, last line number and last madde number are kept.
                            if (defter.Tip == 0) //Buyuk defter
                            {
                                ((DbParameter)(cmd.Parameters["F_YEDEK3"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK2"])).Value = DBNull.Value;
                            }

                            if (defter.Tip == 2) //formlar
                            {
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }
                            // Type 3 combines both clearings, so only the keys, files, status,
                            // audit fields, period dates, part number and the parameters added
                            // below stay set.
                            if (defter.Tip == 3)//envanter
                            {
                                ((DbParameter)(cmd.Parameters["F_YEDEK3"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK2"])).Value = DBNull.Value;
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }
                            // Added after the blanking blocks, so from here on param no longer
                            // refers to S_YEDEK3.
                            param = cmd.CreateParameter();
                            param.ParameterName = "I_YEDEK3";
                            param.DbType = DbType.Int16;
                            if (defter.UniqueId == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.UniqueId;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "SUBELERDAHIL";
                            param.DbType = DbType.Int16;
                            // Taken from ConnectionParams, not from the ledger, so every row of
                            // the batch gets the same value.
                            param.Value = ConnectionParams.SubelerDahilMi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "MUHURLEMETIP";
                            param.DbType = DbType.Int16;
                            param.Value = defter.MuhurlemeTip;
                            cmd.Parameters.Add(param);

                            // Only type 3 ledgers store their inventory ledger type; for every
                            // other type the column is NULL even when EnvanterDefterTip holds a
                            // value.
                            param = cmd.CreateParameter();
                            param.ParameterName = "ENVANTERDEFTERTIP";
                            param.DbType = DbType.String;
                            if (defter.Tip == 3) //envanter
                                param.Value = defter.EnvanterDefterTip;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);

                            // Runs on every pass, so on Oracle each ledger also triggers
                            // SetOracleClientIdentifier on a separate connection outside this
                            // transaction.
                            FixCommandIfOracle(cmd);
                            cmd.ExecuteNonQuery();

                            #endregion
                        }
                        // Logging follows the commit, so the creation entries describe only
                        // ledgers that were actually stored.
                        trans.Commit();
                        LogCreateLedger(defterList);
                    }
                    catch (Exception ex)
                    {
                        // Undoes every row inserted so far in this batch before the error is
                        // logged and rethrown.
                        trans.Rollback();
                        LogMethodError(nameof(InsertEdefterData), ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored ledgers for the period keys (company, entity, branch, month, year).
        /// No TIP is bound, so ledgers of every type are candidates, and an empty table means none
        /// were found.
        /// </summary>
        public DataTable CheckForExistingDefters(NEdefter defter)
        {
            try
            {
                var result = new DataTable();
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.CheckForExistingDefters;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);


                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        result.Load(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckForExistingDefters), ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes by company, entity, branch, month and year without a type or part, so within
        /// those keys every ledger of the period is targeted. Unlike DeleteDefterByInckeyno it
        /// writes no log entry.
        /// </summary>
        public void DeleteDefterData(NEdefter defter)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.DeleteDefterData;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);
                    // No type or part parameter is bound before preparation; the statement's reach
                    // is set only by the five period keys.
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(DeleteDefterData), ex);
                throw;
            }
        }

        /// <summary>
        /// Same keys as DeleteDefterData plus the part number bound to I_YEDEK1, the column where
        /// the insert methods store Part, which narrows the delete to one part of a period.
        /// </summary>
        public void DeleteDefterDataWithPart(NEdefter defter)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.DeleteDefterDataWithPart;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    // I_YEDEK1 carries the part number, matching the name the insert methods use
                    // for Part.
                    param = cmd.CreateParameter();
                    param.ParameterName = "I_YEDEK1";
                    param.DbType = DbType.Int16;
                    param.Value = defter.Part;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(DeleteDefterDataWithPart), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the period's rows as a DataTable keyed by the same five values as
        /// CheckForExistingDefters; the columns that come back are set by the FetchDefterRows query
        /// text.
        /// </summary>
        public DataTable FetchDefterRows(NEdefter defter)
        {
            try
            {
                var result = new DataTable();
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.FetchDefterRows;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        result.Load(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(FetchDefterRows), ex);
                throw;
            }
        }

        /// <summary>
        /// Fills defter.BeratXml in place instead of returning a value; the ledger is found by the
        /// period keys plus BERAT_DOSYAADI. With no match BeratXml keeps whatever it held before,
        /// and with several matches the last row wins.
        /// </summary>
        public void FetchDefterRow(NEdefter defter)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.FetchDefterRow;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "BERAT_DOSYAADI";
                    param.DbType = DbType.String;
                    param.Value = defter.BeratDosyaAdi;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // The direct cast needs a non-NULL binary value; a NULL BERATXML
                            // arrives as DBNull, the cast throws InvalidCastException, and the
                            // error is logged and rethrown.
                            defter.BeratXml = (byte[])reader["BERATXML"];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(FetchDefterRow), ex);
                throw;
            }
        }

        /// <summary>
        /// Like FetchDefterRow but loads both DefterXml and BeratXml into the passed ledger; both
        /// columns must be non-NULL for the casts to succeed.
        /// </summary>
        public void FetchDefterBeratRow(NEdefter defter)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.FetchDefterBeratRow;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "BERAT_DOSYAADI";
                    param.DbType = DbType.String;
                    param.Value = defter.BeratDosyaAdi;
                    cmd.Parameters.Add(param);
                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        while (reader.Read())
                        {
                            // Both fields are assigned for each row, so with several matches both
                            // come from the same, last row.
                            defter.DefterXml = (byte[])reader["DEFTERXML"];
                            defter.BeratXml = (byte[])reader["BERATXML"];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(FetchDefterBeratRow), ex);
                throw;
            }
        }

        /// <summary>
        /// Looks up a ledger by INCKEYNO and returns the matching rows as a DataTable, empty when
        /// the key is unknown.
        /// </summary>
        public DataTable FetchDefterInfo(int dosyaId)
        {
            try
            {
                var result = new DataTable();
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.FetchDefterInfo;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    // The int key is widened and bound as Int64.
                    param.Value = dosyaId;
                    cmd.Parameters.Add(param);

                    

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    using (var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection))
                    {
                        result.Load(reader);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(FetchDefterInfo), ex);
                throw;
            }
        }

        /// <summary>
        /// Stores an approval document in BERATXML, sets the status to Approved and records who
        /// approved it, from which machine and at what local time. The ledger is loaded first; when
        /// no ledger has the key the method returns without updating or logging. After the update
        /// the loaded copy supplies file name and keys for the log entry.
        /// </summary>
        public void UploadDefterOnay(byte[] onayBytes, int dosyaId, string durumAck = "")
        {
            // The loaded ledger is used for the early return and the log message; the update
            // itself is keyed on dosyaId alone.
            var deletedLedger = GetLedgerByInckeyNo(dosyaId);
            if (deletedLedger == null) return;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UploadDefterOnay;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = dosyaId;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ONAY_LOGINNAME";
                    param.DbType = DbType.String;
                    // The approver identity comes from the Windows environment, not from
                    // ConnectionParams.DorlevelUser as in the log writers.
                    param.Value = Environment.UserName;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ONAY_PCNAME";
                    param.DbType = DbType.String;
                    param.Value = Environment.MachineName;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ONAY_TARIHI";
                    param.DbType = DbType.DateTime;
                    param.Value = DateTime.Now;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "BERATXML";
                    param.DbType = DbType.Binary;
                    param.Value = onayBytes;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "DURUM";
                    param.DbType = DbType.Int16;
                    // The Approved value goes through ValueToInt, the same conversion
                    // UpdateDefterStatus uses for its status argument.
                    param.Value = DurumEnum.Approved.ValueToInt();
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "S_YEDEK2";
                    param.DbType = DbType.String;
                    // An empty or null acknowledgement text is stored as NULL instead of an empty
                    // string; UpdateDefterServisStatus writes the same S_YEDEK2 column without
                    // this conversion.
                    if (string.IsNullOrEmpty(durumAck))
                        param.Value = DBNull.Value;
                    else
                        param.Value = durumAck;
                    cmd.Parameters.Add(param);

                    

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }

                // Written with the ledger's own company, entity, branch and period through
                // InsertCustomLog, and only after the update ran without an exception.
                LogUploadApproval(deletedLedger);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UploadDefterOnay), ex);
                throw;
            }
        }

        /// <summary>
        /// Sets DURUM for the period's ledgers to the enum's integer value. With useType true the
        /// ledger's own type is bound as TIP; with useType false -1 is bound in its place.
        /// </summary>
        public void UpdateDefterStatus(NEdefter defter, DurumEnum durum, bool useType)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterStatus;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "DURUM";
                    param.DbType = DbType.Int16;
                    param.Value = durum.ValueToInt();
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    // The ternary picks between the ledger's type and -1; both values are sent as
                    // Int16.
                    param.Value = useType ? defter.Tip : -1;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterStatus), ex);
                throw;
            }
        }

        /// <summary>
        /// Renumbers two sets of journal values for one calendar month inside a single Serializable
        /// transaction: with triggers off on MuhMas it sets madde numbers and turns them back on,
        /// then does the same on MuhFis for e-ledger sequence numbers. All six statements commit
        /// together or roll back together.
        /// </summary>
        public void UpdateYevmiyeMaddeAndSiraNo(int month, int year)
        {
            // Here the range is always the whole calendar month, with no fiscal-start adjustment:
            // month 2 of 2023 runs from day 1 to day 28.
            var firstDateOfTheMonth = new DateTime(year, month, 1);
            var lastDateOfTheMonth = firstDateOfTheMonth.AddMonths(1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddDays(-1);
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    conn.Open();
                    // Serializable keeps other transactions from changing the month's rows between
                    // the two renumbering statements.
                    using (var trans = conn.BeginTransaction(IsolationLevel.Serializable))
                    {
                        try
                        {
                            #region Commands

                            var cmd1 = conn.CreateCommand(); //disable triggers
                            cmd1.Transaction = trans;
                            cmd1.CommandType = CommandType.Text;

                            var cmd2 = conn.CreateCommand(); //madde no
                            cmd2.Transaction = trans;
                            cmd2.CommandType = CommandType.Text;

                            var cmd3 = conn.CreateCommand(); //enable triggers
                            cmd3.Transaction = trans;
                            cmd3.CommandType = CommandType.Text;

                            var cmd4 = conn.CreateCommand(); //disable triggers
                            cmd4.Transaction = trans;
                            cmd4.CommandType = CommandType.Text;

                            var cmd5 = conn.CreateCommand(); //edefter sira
                            cmd5.Transaction = trans;
                            cmd5.CommandType = CommandType.Text;

                            var cmd6 = conn.CreateCommand(); //enable triggers
                            cmd6.Transaction = trans;
                            cmd6.CommandType = CommandType.Text;

                            // Only the Sql and Oracle cases assign texts; any other DbType value
                            // leaves all six command texts empty.
                            switch (ConnectionParams.DbType)
                            {
                                case DbTypeEnum.Sql:
                                    cmd1.CommandText = SqlStrings.DisableTriggersOnMuhMasSql;
                                    cmd2.CommandText = SqlStrings.SetMaddeNoSql;
                                    cmd3.CommandText = SqlStrings.EnableTriggersOnMuhMasSql;
                                    cmd4.CommandText = SqlStrings.DisableTriggersOnMuhFisSql;
                                    cmd5.CommandText = SqlStrings.SetEdefterSiraSql;
                                    cmd6.CommandText = SqlStrings.EnableTriggersOnMuhFisSql;
                                    break;
                                case DbTypeEnum.Oracle:
                                    cmd1.CommandText = SqlStrings.DisableTriggersOnMuhMasOra;
                                    cmd2.CommandText = SqlStrings.SetMaddeNoOra;
                                    cmd3.CommandText = SqlStrings.EnableTriggersOnMuhMasOra;
                                    cmd4.CommandText = SqlStrings.DisableTriggersOnMuhFisOra;
                                    cmd5.CommandText = SqlStrings.SetEdefterSiraOra;
                                    cmd6.CommandText = SqlStrings.EnableTriggersOnMuhFisOra;
                                    break;
                            }

                            // Only the two renumbering commands take parameters; both get the same
                            // date range, year and month, so they work on the same period.
                            var param = cmd2.CreateParameter();
                            param.ParameterName = "STARTDATE";
                            param.DbType = DbType.DateTime;
                            param.Value = firstDateOfTheMonth;
                            cmd2.Parameters.Add(param);

                            param = cmd2.CreateParameter();
                            param.ParameterName = "ENDDATE";
                            param.DbType = DbType.DateTime;
                            param.Value = lastDateOfTheMonth;
                            cmd2.Parameters.Add(param);

                            param = cmd2.CreateParameter();
                            param.ParameterName = "YIL_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = year;
                            cmd2.Parameters.Add(param);

                            param = cmd2.CreateParameter();
                            param.ParameterName = "AY_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = month;
                            cmd2.Parameters.Add(param);

                            param = cmd5.CreateParameter();
                            param.ParameterName = "STARTDATE";
                            param.DbType = DbType.DateTime;
                            param.Value = firstDateOfTheMonth;
                            cmd5.Parameters.Add(param);

                            param = cmd5.CreateParameter();
                            param.ParameterName = "ENDDATE";
                            param.DbType = DbType.DateTime;
                            param.Value = lastDateOfTheMonth;
                            cmd5.Parameters.Add(param);

                            param = cmd5.CreateParameter();
                            param.ParameterName = "YIL_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = year;
                            cmd5.Parameters.Add(param);

                            param = cmd5.CreateParameter();
                            param.ParameterName = "AY_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = month;
                            cmd5.Parameters.Add(param);

                            #endregion

                            // Only cmd2 and cmd5 go through FixCommandIfOracle, so only they get
                            // the 600-second timeout and the placeholder rewrite; the trigger
                            // commands keep the provider's default timeout and their text as
                            // written.
                            FixCommandIfOracle(cmd5);
                            FixCommandIfOracle(cmd2);
                            // Each renumbering runs between the disable and enable commands for
                            // its own table, so those triggers are off for exactly that update and
                            // back on before the next table is touched.
                            cmd1.ExecuteNonQuery();
                            cmd2.ExecuteNonQuery();
                            cmd3.ExecuteNonQuery();
                            cmd4.ExecuteNonQuery();
                            cmd5.ExecuteNonQuery();
                            cmd6.ExecuteNonQuery();
                            // Commits all six statements at once; nothing is visible to other
                            // sessions before this point.
                            trans.Commit();
                        }
                        catch (Exception ex)
                        {
                            trans.Rollback();
                            LogMethodError(nameof(UpdateYevmiyeMaddeAndSiraNo), ex);
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer handler also covers failures while opening the connection or beginning
                // the transaction, which happen before the inner handler is entered.
                LogMethodError(nameof(UpdateYevmiyeMaddeAndSiraNo), ex);
                throw;
            }
        }

        /// <summary>
        /// Loads the signing settings row for a computer, entity and company and decrypts the
        /// stored integrator password. Returns null when no row matches; with several rows the last
        /// one read is returned.
        /// </summary>
        public TBLEIMZAREG GetEImzaReg(int entity, string company, string computerName)
        {
            TBLEIMZAREG returnVal = null;
           
            // Typed null locals give each conditional below the same nullable type on both
            // branches.
            int? i32Null = null;
            short? i16Null = null;
            DateTime? dateNull = null;
            decimal? decNull = null;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetTblEImzaReg;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "COMPUTERNAME";
                    param.DbType = DbType.String;
                    // An empty computerName falls back to this machine's name; whichever is used
                    // passes through ConvertToEnglish before binding.
                    param.Value = Dorlevel.Framework.Utils.Extensions.ConvertorExtensions.ConvertToEnglish(string.IsNullOrEmpty(computerName)
                        ? Environment.MachineName
                        : computerName);
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int32;
                    param.Value = entity;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    // An empty company falls back to the database name on SQL Server or the user
                    // name on Oracle, the same company rule used elsewhere in this repository.
                    param.Value = string.IsNullOrEmpty(company)
                        ? ConnectionParams.DbType == DbTypeEnum.Sql
                            ? ConnectionParams.DatabaseName
                            : ConnectionParams.UserName
                        : company;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Nullable columns map DBNull to null, and INTEGRATOR_PASSWORD is
                        // decrypted through NCipherUtility.Decrypt with AesManaged. ISLETME_KODU,
                        // TEST and SEAL_USAGE have no NULL check, so a NULL there makes the
                        // Convert call throw; COMPUTERNAME and SIRKET become empty strings when
                        // NULL.
                        returnVal = new TBLEIMZAREG
                        {
                            COMPUTERNAME = reader["COMPUTERNAME"].ToString(),
                            SIRKET = reader["SIRKET"].ToString(),
                            ISLETME_KODU = Convert.ToInt16(reader["ISLETME_KODU"]),
                            TEST = Convert.ToBoolean(reader["TEST"]),
                            SEAL_USAGE = Convert.ToBoolean(reader["SEAL_USAGE"]),
                            SEAL_LIBRARY = reader["SEAL_LIBRARY"] == DBNull.Value ? null :reader["SEAL_LIBRARY"].ToString(),
                            SEAL_PASSWORD = reader["SEAL_PASSWORD"] == DBNull.Value ? null : reader["SEAL_PASSWORD"].ToString(),
                            SLOTID = reader["SLOTID"] == DBNull.Value ? i32Null : Convert.ToInt32(reader["SLOTID"]),
                            CERTIFICATE_HANDLE = reader["CERTIFICATE_HANDLE"] == DBNull.Value ? i32Null : Convert.ToInt32(reader["CERTIFICATE_HANDLE"]),
                            PUBLICKEY_HANDLE = reader["PUBLICKEY_HANDLE"] == DBNull.Value ? i32Null : Convert.ToInt32(reader["PUBLICKEY_HANDLE"]),
                            PRIVATEKEY_HANDLE = reader["PRIVATEKEY_HANDLE"] == DBNull.Value ? i32Null : Convert.ToInt32(reader["PRIVATEKEY_HANDLE"]),
                            INTEGRATOR_USER = reader["INTEGRATOR_USER"] == DBNull.Value ? null : reader["INTEGRATOR_USER"].ToString(),
                            INTEGRATOR_OLDDATA = reader["INTEGRATOR_OLDDATA"] == DBNull.Value ? null : reader["INTEGRATOR_OLDDATA"].ToString(),
                            INTEGRATOR_PASSWORD = reader["INTEGRATOR_PASSWORD"] == DBNull.Value ? null : EFaturaContracts.NCipherUtility.Decrypt<AesManaged>(reader["INTEGRATOR_PASSWORD"].ToString()),
                            INTEGRATOR_VERSION = reader["INTEGRATOR_VERSION"] == DBNull.Value ? null : reader["INTEGRATOR_VERSION"].ToString(),
                            INTEGRATOR_BRANCH = reader["INTEGRATOR_BRANCH"] == DBNull.Value ? i16Null : Convert.ToInt16(reader["INTEGRATOR_BRANCH"]),
                            C_YEDEK1 = reader["C_YEDEK1"] == DBNull.Value ? null : reader["C_YEDEK1"].ToString(),
                            C_YEDEK2 = reader["C_YEDEK2"] == DBNull.Value ? null : reader["C_YEDEK2"].ToString(),
                            D_YEDEK1 = reader["D_YEDEK1"] == DBNull.Value ? dateNull : (DateTime?)reader["D_YEDEK1"],
                            D_YEDEK2 = reader["D_YEDEK2"] == DBNull.Value ? dateNull : (DateTime?)reader["D_YEDEK2"],
                            F_YEDEK1 = reader["F_YEDEK1"] == DBNull.Value ? decNull : (decimal?)reader["F_YEDEK1"],
                            F_YEDEK2 = reader["F_YEDEK2"] == DBNull.Value ? decNull : (decimal?)reader["F_YEDEK2"],
                            I_YEDEK1 = reader["I_YEDEK1"] == DBNull.Value ? i32Null : (int?)reader["I_YEDEK1"],
                            I_YEDEK2 = reader["I_YEDEK2"] == DBNull.Value ? i32Null : (int?)reader["I_YEDEK2"],
                            S_YEDEK1 = reader["S_YEDEK1"] == DBNull.Value ? null : reader["S_YEDEK1"].ToString(),
                            S_YEDEK2 = reader["S_YEDEK2"] == DBNull.Value ? null : reader["S_YEDEK2"].ToString(),

                        };
                    }
                    // Closing the reader closes the connection as well, because of
                    // CloseConnection; the return then leaves the using block, which disposes it.
                    reader.Close();
                    return returnVal;
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetEImzaReg), ex);
                throw;
            }
        }

        /// <summary>
        /// Runs ALTER SESSION SET CURRENT_SCHEMA with ConnectionParams.DatabaseName on a connection
        /// of its own, which is disposed when the method returns.
        /// </summary>
        public void AlterSessionOracleForTest(string schema)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    var cmd = conn.CreateCommand();
                    // The schema name is concatenated into the statement text rather than bound as
                    // a parameter.
                    cmd.CommandText = "ALTER SESSION SET CURRENT_SCHEMA=" + ConnectionParams.DatabaseName;
                    cmd.CommandType = CommandType.Text;
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception exception)
            {
                LogMethodError(nameof(AlterSessionOracleForTest), exception);
                throw;
            }
           
        }

        /// <summary>
        /// Reads the company master record for the current entity and branch settings into one
        /// DefterData, preferring the O-prefixed and HSVD columns and falling back to others when
        /// those are empty. Returns null when the query yields no row; with several rows the last
        /// one read is kept.
        /// </summary>
        public DefterData GetBFormMas()
        {
            DefterData returnVal = null;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();

                    cmd.CommandText = cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? SqlStrings.GetBFormMas
                        : SqlStrings.GetBFormMasOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "ISLETMEKODU";
                    param.Value = ConnectionParams.IsletmeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Phone and fax share one area-code prefix, taken from OALANKOD or, when
                        // that is empty, HALANKOD. Example: OALANKOD '312', OTELNO empty and
                        // ACONTACTPHONE '1234567' give tel '3121234567'; when both phone columns
                        // are empty the result is the area code alone.
                        var adrs = string.IsNullOrEmpty(reader["OALANKOD"].DbStringToString())
                            ? reader["HALANKOD"].DbStringToString()
                            : reader["OALANKOD"].DbStringToString();
                        var tel = string.IsNullOrEmpty(reader["OTELNO"].DbStringToString()) ? reader["ACONTACTPHONE"].DbStringToString() : reader["OTELNO"].DbStringToString();
                        tel = $"{adrs}{tel}";
                        // Fax follows the same rule: OFAXNO when present, otherwise AFAXNUMBER,
                        // with the area code in front.
                        var fax = string.IsNullOrEmpty(reader["OFAXNO"].DbStringToString()) ? reader["AFAXNUMBER"].DbStringToString() : reader["OFAXNO"].DbStringToString();
                        fax = $"{adrs}{fax}";
                        // HSVSTARIHI takes HSVDTARIHI unless its text is empty or exactly
                        // '0001-01-01', then HSVSTARIHI; the other HSVS fields prefer their HSVD
                        // column when non-empty. EDEFTERSUBE_KODU is -999 when SubelerDahilMi is
                        // non-zero and the contract has not expired, or when the column is NULL;
                        // otherwise the stored number. EDEFTERSUBEUNVAN is emptied under that same
                        // branches-included condition.
                        returnVal = new DefterData
                        {
                            ABUILDINGNUMBER = reader["ABUILDINGNUMBER"].DbStringToString(),
                            ACCOUNTANTNAME = reader["ACCOUNTANTNAME"].DbStringToString(),
                            ACITY = reader["ACITY"].DbStringToString(),
                            ACONTACTPHONE = tel,
                            AFAXNUMBER =fax,
                            ACOUNTRY = reader["ACOUNTRY"].DbStringToString(),
                            AEMAIL = (string.IsNullOrEmpty(reader["OEPOSTA"].DbStringToString()) ? reader["AEMAIL"].DbStringToString() : reader["OEPOSTA"].DbStringToString()),
                            APOSTAL = reader["APOSTAL"].DbStringToString(),
                            ASTREET = reader["ASTREET"].DbStringToString(),
                            ASTREET2 = reader["ASTREET2"].DbStringToString(),
                            AWEB = reader["AWEB"].DbStringToString(),
                            BUSINESSDESC = reader["BUSINESSDESC"].DbStringToString(),
                            ENTITYEMAIL = reader["ENTITYEMAIL"].DbStringToString(),
                            ENTITYPHONENUMBER = reader["ENTITYPHONENUMBER"].DbStringToString(),
                            ENTITYFAXNUMBER = reader["ENTITYFAXNUMBER"].DbStringToString(),
                            ENTITYWEBSITE = reader["ENTITYWEBSITE"].DbStringToString(),
                            FISCALYEAREND = reader["FISCALYEAREND"].DbDateTimeToDateTime(),
                            FISCALYEARSTART = reader["FISCALYEARSTART"].DbDateTimeToDateTime(),
                            HSVSACIKLAMA = (string.IsNullOrEmpty(reader["HSVDACIKLAMA"].DbStringToString()) ? reader["HSVSACIKLAMA"].DbStringToString() : reader["HSVDACIKLAMA"].DbStringToString()),
                            HSVSCESIDI = (string.IsNullOrEmpty(reader["HSVDCESIDI"].DbStringToString()) ? reader["HSVSCESIDI"].DbStringToString() : reader["HSVDCESIDI"].DbStringToString()),
                            HSVSNUMARASI = (string.IsNullOrEmpty(reader["HSVDNUMARASI"].DbStringToString()) ? reader["HSVSNUMARASI"].DbStringToString() : reader["HSVDNUMARASI"].DbStringToString()),
                            HSVSTARIHI = ((string.IsNullOrEmpty(reader["HSVDTARIHI"].DbStringToString()) || (reader["HSVDTARIHI"].DbStringToString().Equals("0001-01-01")))) ? reader["HSVSTARIHI"].DbDateTimeToDateTime() : reader["HSVDTARIHI"].DbDateTimeToDateTime(),
                            IDENTIFIER = reader["IDENTIFIER"].DbStringToString(),
                            TCKIMLIK = reader["TCKIMLIK"].DbStringToString(),
                            OADDRESSCITY = reader["OADDRESSCITY"].DbStringToString(),
                            OADDRESSCOUNTRY = reader["OADDRESSCOUNTRY"].DbStringToString(),
                            OADDRESSPOSTAL = reader["OADDRESSPOSTAL"].DbStringToString(),
                            OADDRESSSTREET = reader["OADDRESSSTREET"].DbStringToString(),
                                OADDRESSSTREET2 = reader["OADDRESSSTREET2"].DbStringToString(),
                                OBUILDINGNUMBER = reader["OBUILDINGNUMBER"].DbStringToString(),
                                OIDENTIFIER = reader["OIDENTIFIER"].DbStringToString(),
                                EDEFTERSUBE_KODU =
                                    (reader["EDEFTERSUBE_KODU"] != DBNull.Value) && !((ConnectionParams.SubelerDahilMi != 0) && !ConnectionParams.ContractDateExpired) ? Convert.ToInt32(reader["EDEFTERSUBE_KODU"]) : -999,
                                EDEFTERSUBEUNVAN = !((ConnectionParams.SubelerDahilMi != 0) && !ConnectionParams.ContractDateExpired) ? reader["EDEFTERSUBEUNVAN"].DbStringToString() : string.Empty,
                                CURRENCYCODE = reader["CURRENCYCODE"].DbStringToString(),
                                ALISFATDOVKUR = reader["ALISFATDOVKUR"].DbStringToString(),
                                SATISFATDOVKUR = reader["SATISFATDOVKUR"].DbStringToString(),
                                DIGERDOVKUR = reader["DIGERDOVKUR"].DbStringToString(),
                                ONAYLAYANTIPI = reader["ONAYLAYANTIPI"].DbStringToString(),
                                EDEFTERDONEMAYBASI = reader["EDEFTERDONEMAYBASI"].DbStringToString(),
                                EDEFTERBELGEKONTROL = reader["EDEFTERBELGEKONTROL"].DbStringToString(),
                                EDEFTERMUHURLEMETIP = reader["EDEFTERMUHURLEMETIP"].ToInt(),
                                EDEFTERENVANTER = reader["EDEFTERENVANTER"].DbStringToString()
                        };
                    }
                }
                if (returnVal != null )
                {
                    // A stored branch code of 0 is turned into -999 as well, so callers see -999
                    // for NULL, for 0 and for the branches-included case alike. Example:
                    // SubelerDahilMi 0 with a stored 0 gives -999, with a stored 5 gives 5.
                    if (returnVal.EDEFTERSUBE_KODU == 0)
                    {
                        returnVal.EDEFTERSUBE_KODU = -999;
                    }
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetBFormMas), ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the ledgers returned by the GetToBeQueriedFiles query for the current branch and
        /// company, each as an NEdefter carrying keys, file names, status, part, seal type, seal
        /// document id and inventory ledger type. An empty list means no row matched.
        /// </summary>
        public List<NEdefter> GetToBeQueriedFiles()
        {
            var returnList = new List<NEdefter>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();

                    cmd.CommandText = SqlStrings.GetToBeQueriedFiles;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // String fields use ToString, so a NULL text column becomes an empty
                        // string rather than null; Part is read back from I_YEDEK1, where the
                        // insert methods store it.
                        var Nedefter = new NEdefter
                        {
                            IncKeyNo = reader["INCKEYNO"].ToInt(),
                            DefterDosyaAdi = reader["DEFTER_DOSYAADI"].ToString(),
                            BeratDosyaAdi = reader["BERAT_DOSYAADI"].ToString(),
                            Durum = reader["DURUM"].ToInt(),
                            AyKodu = reader["AY_KODU"].ToInt(),
                            YilKodu = reader["YIL_KODU"].ToInt(),
                            Sirket = reader["SIRKET"].ToString(),
                            IsletmeKodu = reader["ISLETME_KODU"].ToInt(),
                            SubeKodu = reader["SUBE_KODU"].ToInt(),
                            Tip = reader["TIP"].ToInt(),
                            Part = reader["I_YEDEK1"].ToInt(),
                            MuhurlemeTip = reader["MUHURLEMETIP"].ToInt(),
                            MuhurDocumentId = reader["MUHURDOCUMENTID"].ToString(),
                            EnvanterDefterTip = reader["ENVANTERDEFTERTIP"].ToString()
                        };
                        returnList.Add(Nedefter);

                    }
                }
                return returnList;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetToBeQueriedFiles), ex);
                throw;
            }
        }

        /// <summary>
        /// Records the service status code in I_YEDEK2 and its text in S_YEDEK2 for the ledger with
        /// the given IncKeyNo. The text is bound as given, without the empty-to-NULL conversion
        /// UploadDefterOnay applies to the same column.
        /// </summary>
        public void UpdateDefterServisStatus(NEdefter defter)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterServiceStatus;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "I_YEDEK2";
                    param.DbType = DbType.Int16;
                    param.Value = defter.ServisDurumKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "S_YEDEK2";
                    param.DbType = DbType.String;
                    param.Value = defter.ServisDurumAck;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = defter.IncKeyNo;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);

                    #endregion

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterServisStatus), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns the branch codes selected by the query, in query order, with NULL turned into a
        /// null entry instead of a number.
        /// </summary>
        public List<int?> GetDistinctBFormBranch()
        {
            List<int?> returnList = new List<int?>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetDistinctBFormBranch;
                    cmd.CommandType = CommandType.Text;
                    FixCommandIfOracle(cmd);
                    

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // The NULL check comes first because ToInt is only reached for a non-NULL
                        // value.
                        returnList.Add(reader["EDEFTERSUBE_KODU"] == DBNull.Value ? (int?)null : reader["EDEFTERSUBE_KODU"].ToInt());
                    }
                }
                return returnList;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetDistinctBFormBranch), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns name and id details of the users in userList under the current branch settings,
        /// as LedgerUser objects.
        /// </summary>
        public List<LedgerUser> GetUserInfo(string userList)
        {
            var resultList = new List<LedgerUser>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = SqlStrings.GetUsers;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    // userList is placed into the query's format slot after FixCommandIfOracle has
                    // run, so its text is not part of the '@' to ':' rewrite.
                    cmd.CommandText = string.Format(cmd.CommandText, userList);

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // ID goes through Convert.ToInt32 without a NULL check, so a row without
                        // an ID throws; the name fields accept NULL through DbStringToString.
                        resultList.Add(new LedgerUser
                        {
                            EncryptedUsername = reader["KULLANICI_ISIM"].DbStringToString(),
                            SsoNameSurname = reader["NAMESURNAME"].DbStringToString(),
                            NameSurname=reader["ISIM_SOYAD"].DbStringToString(),
                            SsoUserId=Convert.ToInt32(reader["ID"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetUserInfo), ex);
                throw;
            }
            // The return follows the try, so the list is returned only when nothing was thrown; an
            // empty list means no user matched.
            return resultList;
        }

        /// <summary>
        /// Variant of InsertEdefterData for manually loaded ledgers: the same single transaction
        /// and command reuse, plus the approver login, machine and date, without the SUBELERDAHIL
        /// parameter. Type 6 is blanked like type 2, and the log entries come from
        /// LogCreateLedgerManuel.
        /// </summary>
        public void InsertEdefterDataManuel(List<NEdefter> defterList)
        {
            using (var conn = _providerFactory.CreateConnection())
            {
                conn.Open();
                using (var trans = conn.BeginTransaction(IsolationLevel.ReadCommitted))
                {
                    var cmd = conn.CreateCommand();
                    cmd.Transaction = trans;
                    try
                    {
                        foreach (var defter in defterList)
                        {
                            #region Command
                            cmd.CommandText = SqlStrings.InsertEdefterDataManuel;
                            cmd.Parameters.Clear();

                            var param = cmd.CreateParameter();
                            param.ParameterName = "SIRKET";
                            param.DbType = DbType.String;
                            param.Value = defter.Sirket;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "ISLETME_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.IsletmeKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "SUBE_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.SubeKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "AY_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.AyKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "YIL_KODU";
                            param.DbType = DbType.Int16;
                            param.Value = defter.YilKodu;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "TIP";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Tip;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DEFTERXML";
                            param.DbType = DbType.Binary;
                            param.Value = defter.DefterXml;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DEFTER_DOSYAADI";
                            param.DbType = DbType.String;
                            param.Value = defter.DefterDosyaAdi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "BERATXML";
                            param.DbType = DbType.Binary;
                            param.Value = defter.BeratXml;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "BERAT_DOSYAADI";
                            param.DbType = DbType.String;
                            param.Value = defter.BeratDosyaAdi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "DURUM";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Durum;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "PRGVERSION";
                            param.DbType = DbType.String;
                            param.Value = defter.PrgVersion;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_LOGINNAME";
                            param.DbType = DbType.String;
                            param.Value = defter.KayitLoginName;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_PCNAME";
                            param.DbType = DbType.String;
                            param.Value = defter.KayitPcName;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "KAYIT_TARIHI";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.KayitTarihi;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "D_YEDEK1";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.PeriodStart;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "D_YEDEK2";
                            param.DbType = DbType.DateTime;
                            param.Value = defter.PeriodEnd;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "S_YEDEK1";
                            param.DbType = DbType.String;
                            param.Value = defter.LastFisNo;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "I_YEDEK1";
                            param.DbType = DbType.Int16;
                            param.Value = defter.Part;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK1";
                            param.DbType = DbType.Decimal;
                            if (defter.LastLineNumber == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.LastLineNumber;
                            cmd.Parameters.Add(param);

                            // Approval fields are optional here: an empty login or machine name is
                            // stored as NULL.
                            param = cmd.CreateParameter();
                            param.ParameterName = "ONAY_LOGINNAME";
                            param.DbType = DbType.String;
                            if (!string.IsNullOrEmpty(defter.OnayLoginName))
                            {
                                param.Value = defter.OnayLoginName;
                            }
                            else
                            {
                                param.Value = DBNull.Value;
                            }
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "ONAY_PCNAME";
                            param.DbType = DbType.String;
                            if (!string.IsNullOrEmpty(defter.OnayPcName))
                            {
                                param.Value = defter.OnayPcName;
                            }
                            else
                            {
                                param.Value = DBNull.Value;
                            }
                            cmd.Parameters.Add(param);

                            // DateTime.MinValue, the default of an unset DateTime, stands for 'no
                            // approval date' and is stored as NULL.
                            param = cmd.CreateParameter();
                            param.ParameterName = "ONAY_TARIHI";
                            param.DbType = DbType.DateTime;
                            if (defter.OnayTarihi != DateTime.MinValue)
                            {
                                param.Value = defter.OnayTarihi;
                            }
                            else
                            {
                                param.Value = DBNull.Value;
                            }
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK2";
                            param.DbType = DbType.Decimal;
                            if (defter.TotalDebit != 0)
                                param.Value = defter.TotalDebit;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "F_YEDEK3";
                            param.DbType = DbType.Decimal;
                            if (defter.TotalCredit != 0)
                                param.Value = defter.TotalCredit;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "S_YEDEK3";
                            param.DbType = DbType.String;
                            if (defter.LastMaddeNo == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.LastMaddeNo;
                            cmd.Parameters.Add(param);

                            if (defter.Tip == 1)//Yevmiye
                            {
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }

                            if (defter.Tip == 0) //Buyuk defter
                            {
                                ((DbParameter)(cmd.Parameters["F_YEDEK3"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK2"])).Value = DBNull.Value;
                            }

                            // Types 2 and 6 share the clearing of S_YEDEK3 (still held in param),
                            // S_YEDEK1 and F_YEDEK1.
                            if (defter.Tip == 2 || defter.Tip == 6) //formlar
                            {
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }
                            if (defter.Tip == 3)//envanter
                            {
                                ((DbParameter)(cmd.Parameters["F_YEDEK3"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK2"])).Value = DBNull.Value;
                                param.Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["S_YEDEK1"])).Value = DBNull.Value;
                                ((DbParameter)(cmd.Parameters["F_YEDEK1"])).Value = DBNull.Value;
                            }
                            param = cmd.CreateParameter();
                            param.ParameterName = "I_YEDEK3";
                            param.DbType = DbType.Int16;
                            if (defter.UniqueId == 0)
                                param.Value = DBNull.Value;
                            else
                                param.Value = defter.UniqueId;
                            cmd.Parameters.Add(param);

                            // Seal type is bound as given for every type; only the inventory type
                            // below depends on Tip.
                            param = cmd.CreateParameter();
                            param.ParameterName = "MUHURLEMETIP";
                            param.DbType = DbType.Int16;
                            param.Value = defter.MuhurlemeTip;
                            cmd.Parameters.Add(param);

                            param = cmd.CreateParameter();
                            param.ParameterName = "ENVANTERDEFTERTIP";
                            param.DbType = DbType.String;
                            if (defter.Tip == 3) //envanter
                                param.Value = defter.EnvanterDefterTip;
                            else
                                param.Value = DBNull.Value;
                            cmd.Parameters.Add(param);
                            FixCommandIfOracle(cmd);
                            cmd.ExecuteNonQuery();

                            #endregion
                        }
                        trans.Commit();
                        // Runs after the commit, so the entries name only ledgers that were
                        // stored; their company and period come from the current connection
                        // settings.
                        LogCreateLedgerManuel(defterList);
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        LogMethodError("InsertEdefterManuel", ex);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces DEFTERXML for the ledger with the given key and logs a signature-upload entry
        /// for it. Like UploadDefterOnay it loads the ledger first and does nothing when the key is
        /// unknown.
        /// </summary>
        public void UpdateDefterData(byte[] defterBytes, int dosyaId, string durumAck = "")
        {
            // The loaded ledger supplies the early return and the log entry's keys and file name.
            var deletedLedger = GetLedgerByInckeyNo(dosyaId);
            if (deletedLedger == null) return;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterData;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = dosyaId;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "DEFTERXML";
                    param.DbType = DbType.Binary;
                    param.Value = defterBytes;
                    cmd.Parameters.Add(param);

           

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                LogUpdateDefterData(deletedLedger);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterData), ex);
                throw;
            }
        }

        /// <summary>
        /// True when the count query returns a non-zero value for the year, month and branch
        /// settings.
        /// </summary>
        public bool CheckMuhMasHasRecords(int month, int year)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {

                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.CheckMuhMasRecordCount;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = year;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = month;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    cmd.CommandType = CommandType.Text;
                    #endregion
                    conn.Open();
                    // Convert.ToInt64 turns a null scalar (no row) into 0, which gives false.
                    var rowCount = Convert.ToInt64(cmd.ExecuteScalar());
                    return rowCount != 0;
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckMuhMasHasRecords), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes the same report bytes into both DEFTERXML and BERATXML for the keyed ledger, then
        /// logs through LogUpdateDefterData; an unknown key returns before any update.
        /// </summary>
        public void UpdateDefterRaporData(byte[] raporBytes, int dosyaId, string durumAck = "")
        {
            var deletedLedger = GetLedgerByInckeyNo(dosyaId);
            if (deletedLedger == null) return;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterRaporData;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = dosyaId;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "DEFTERXML";
                    param.DbType = DbType.Binary;
                    param.Value = raporBytes;
                    cmd.Parameters.Add(param);

                    // BERATXML receives the very array bound to DEFTERXML above, so both columns
                    // end up with identical content.
                    param = cmd.CreateParameter();
                    param.ParameterName = "BERATXML";
                    param.DbType = DbType.Binary;
                    param.Value = raporBytes;
                    cmd.Parameters.Add(param);

                  

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                LogUpdateDefterData(deletedLedger);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterRaporData), ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes one ledger by key and logs the deletion with the file names and period read
        /// beforehand, because after the delete the row can no longer be read. An unknown key
        /// returns without deleting or logging.
        /// </summary>
        public void DeleteDefterByInckeyno(int inckeyno)
        {
            // Read before the delete so the log entry can still name the files and period of the
            // removed ledger.
            var deletedLedger = GetLedgerByInckeyNo(inckeyno);
            if (deletedLedger == null) return;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.DeleteDefterDataByInckeyNo;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.String;
                    param.Value = inckeyno;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                // Logged only when the delete ran without an exception, using the ledger's own
                // keys rather than the connection's.
                LogDeleteLedger(deletedLedger);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(DeleteDefterByInckeyno), ex);
                throw;
            }
        }

        /// <summary>
        /// Writes one log row stamped with the current connection's company, entity, branch, month
        /// and year, plus the given type and text, the user, the machine and the local time. It
        /// returns at once when the log table is missing and has no handler of its own, so a
        /// failure while writing propagates to the caller, including the catch blocks that call
        /// LogMethodError.
        /// </summary>
        public void InsertLog(EdefterLog log)
        {
            if (!_logExists) return;
            using (var conn = _providerFactory.CreateConnection())
            {
                #region Command

                var cmd = conn.CreateCommand();
                cmd.CommandText = SqlStrings.InsertLog;
                cmd.CommandType = CommandType.Text;

                var param = cmd.CreateParameter();
                param.ParameterName = "TIME_STAMP";
                param.DbType = DbType.Int64;
                // A high-resolution UTC tick count is stored as TIME_STAMP; GetLogs reads it back
                // as a long.
                param.Value = HiResDateTime.UtcNowTicks;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SIRKET";
                param.DbType = DbType.String;
                param.Value = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ISLETME_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.IsletmeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SUBE_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.SubeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "AY_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.Month;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "YIL_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.Year;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "TIP";
                param.DbType = DbType.Int16;
                param.Value = (int)log.LogType;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "VKNTCKN";
                param.DbType = DbType.String;
                // An empty tax id is stored as '-' instead of NULL.
                param.Value = (string.IsNullOrEmpty(ConnectionParams.VknTckn) ? "-" : ConnectionParams.VknTckn);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ACIKLAMA";
                param.DbType = DbType.String;
                // The description passes through ConvertFromTurkish before binding, so the stored
                // text can differ from the text the caller passed.
                param.Value = log.Aciklama.ConvertFromTurkish();
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_LOGINNAME";
                param.DbType = DbType.String;
                // The application user name wins; the Windows account name is used only when it is
                // empty.
                param.Value = (string.IsNullOrEmpty(ConnectionParams.DorlevelUser) ? Environment.UserName : ConnectionParams.DorlevelUser);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_PCNAME";
                param.DbType = DbType.String;
                param.Value = $"{Environment.MachineName}\\{Environment.UserName}";
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_TARIHI";
                param.DbType = DbType.DateTime;
                param.Value = DateTime.Now;
                cmd.Parameters.Add(param);
                // Every log insert goes through FixCommandIfOracle, so on Oracle each log row also
                // triggers SetOracleClientIdentifier.
                FixCommandIfOracle(cmd);
                #endregion
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns log rows for the current company, entity and branch, widened to whole days: a
        /// start at 14:30 on day 10 and an end at 09:00 on day 12 become 00:00:00 on day 10 and
        /// 23:59:59 on day 12. TIPINCLUDE is 0 for Verbose and 1 otherwise, and TIP carries the
        /// requested type's integer.
        /// </summary>
        public List<EdefterLog> GetLogs(DateTime startDateTime, DateTime endDateTime, LogTypeEnum logType)
        {

            var returnValue = new List<EdefterLog>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();

                    cmd.CommandText = SqlStrings.GetLogs;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    // Only year, month and day are kept from each argument, so the caller's times
                    // of day have no effect.
                    param.Value = new DateTime(startDateTime.Year, startDateTime.Month, startDateTime.Day, 0, 0, 0);
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = new DateTime(endDateTime.Year, endDateTime.Month, endDateTime.Day, 23, 59, 59);
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    // Verbose is the one type that sends 0; every other requested type sends 1
                    // together with its own TIP value.
                    param.ParameterName = "TIPINCLUDE";
                    param.DbType = DbType.Int16;
                    param.Value = logType == LogTypeEnum.Verbose ? 0 : 1;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    param.Value = logType.ValueToInt();
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion Command
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // TIP is parsed from its text with Enum.Parse, which accepts a numeric
                        // string; a number with no matching member still parses into an undefined
                        // enum value instead of failing.
                        var entry = new EdefterLog
                        {
                            TimeStamp = Dorlevel.Framework.Utils.Extensions.CommonExtension.ToLong(reader["TIME_STAMP"]),
                            KayitTarihi = reader["KAYIT_TARIHI"].DbDateTimeToDateTime(),
                            LogType = (LogTypeEnum) Enum.Parse(typeof (LogTypeEnum), reader["TIP"].ToString()),
                            Aciklama = reader["ACIKLAMA"].DbStringToString(),
                            LoginName = reader["KAYIT_LOGINNAME"].ToString(),
                            PcName = reader["KAYIT_PCNAME"].ToString()
                        };
                        returnValue.Add(entry);
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetLogs), ex);
                throw;
            }
        }

        /// <summary>
        /// True only when the check query's count equals 9; any other count, or any error, gives
        /// false, and the error is logged rather than rethrown. FixCommandIfOracle is not called
        /// here, so the command keeps the provider's default timeout.
        /// </summary>
        public bool CheckArchiveColumns()
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? SqlStrings.CheckArhiveColumnsSql
                        : SqlStrings.CheckArchiveColumnsOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    // A null scalar converts to 0 and so gives false like any other count than 9.
                    var  returnValue = Convert.ToInt32(result) == 9;
                    return returnValue;
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckArchiveColumns), ex);
                return false;
            }
        }

        /// <summary>
        /// Reads CTYPE from the check query and, unless it is the string 1000, runs the alter
        /// statement on a second connection, ignoring any failure of the alter itself.
        /// </summary>
        private void CheckEdefterColumns()
        {
            var ctype = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckEdefterColumnsSql : SqlStrings.CheckEdefterColumnsOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        ctype = reader["CTYPE"].ToString();
                    }
                    // Closing the reader also closes conn because of CloseConnection, which is why
                    // the alter runs on the separate conn1.
                    reader.Close();
                    // The compare is an exact string match: '1000' means nothing to do, and any
                    // other value, or no row at all, leads to the alter.
                    if (ctype.Equals("1000")) return;
                    using (var conn1 = _providerFactory.CreateConnection())
                    {
                        conn1.Open();
                        // A failed alter is ignored, so the check runs again on the next
                        // construction.
                        try
                        {
                            var cmd1 = conn1.CreateCommand();
                            cmd1.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                                ? SqlStrings.AlterEdefterSYedek2Sql
                                : SqlStrings.AlterEdefterSYedek2Ora;
                            cmd1.CommandType = CommandType.Text;
                            cmd1.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn1.State == ConnectionState.Open)
                            {
                                conn1.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckEdefterColumns), ex);
            }
        }

        /// <summary>
        /// Adds the seal type and seal document id columns when the check count is not 2. Both
        /// alters share one try block, so if the first fails the second is skipped, and that
        /// failure is ignored.
        /// </summary>
        public void CheckEdefterSignColumns()
        {
            IDbConnection conn = null;
            try
            {

                using (conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckEdefterSignColumnsSql : SqlStrings.CheckEdefterSignColumnsOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    // ExecuteScalar leaves the connection open, so the alters below can reuse the
                    // same command and connection.
                    var result = cmd.ExecuteScalar();
                    // A count of 2 means both columns are present and nothing more is done.
                    var returnValue = Convert.ToInt32(result) == 2;
                    if (returnValue) return;
                    if (conn.State == ConnectionState.Closed)
                        conn.Open();
                    // The two alters run in order; the MUHURDOCUMENTID alter is reached only if
                    // the MUHURLEMETIP alter succeeds.
                    try
                    {
                        cmd.CommandText =
                            ConnectionParams.DbType == DbTypeEnum.Sql
                                ? SqlStrings.AlterCreateEdefterMUHURLEMETIPSql
                                : SqlStrings.AlterCreateEdefterMUHURLEMETIPOra;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                        cmd.CommandText =
                            ConnectionParams.DbType == DbTypeEnum.Sql
                                ? SqlStrings.AlterCreateEdefterMUHURDOCUMENTIDSql
                                : SqlStrings.AlterCreateEdefterMUHURDOCUMENTIDOra;
                        cmd.CommandType = CommandType.Text;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only while the connection is still open; a failure before or
                // during Open is not logged.
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    LogMethodError(nameof(CheckEdefterSignColumns), ex);
                }
            }
            finally
            {
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns whether the log table exists after the call: true when the check count is
        /// non-zero or the create statement succeeds, false when creation or the check fails. The
        /// constructor stores the result in _logExists, so errors logged from here are dropped
        /// while that flag is still false.
        /// </summary>
        private bool CheckLogTable()
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckLogTableSql : SqlStrings.CheckLogTableOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    // Any non-zero count counts as present; only 0 leads to the create statement.
                    if (Convert.ToInt32(result) != 0)
                    {
                        return true;
                    }
                    // The create statement runs on a separate connection while conn stays open but
                    // idle until both using blocks end.
                    using (var conn1 = _providerFactory.CreateConnection())
                    {
                        #region Command

                        conn1.Open();
                        try
                        {
                            cmd = conn1.CreateCommand();
                            cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CreateLogTableSql : SqlStrings.CreateLogTableOra;
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        finally
                        {
                            if (conn1.State == ConnectionState.Open)
                            {
                                conn1.Close();
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckLogTable), ex);
                return false;
            }
        }

        /// <summary>
        /// Adds the branches-included column when the check count is zero; a failed alter is
        /// ignored and the column is checked again on the next construction.
        /// </summary>
        private void CheckEdefterSubeDahilColumn()
        {
            var ctype = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();

                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckEdefterSubeDahilColumnSql : SqlStrings.CheckEdefterSubeDahilColumnOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    // Any non-zero count means the column exists, and the method returns.
                    if (Convert.ToInt32(result) != 0)
                    {
                        return;
                    }
                    using (var conn1 = _providerFactory.CreateConnection())
                    {
                        #region Command

                        conn1.Open();
                        try
                        {
                            cmd = conn1.CreateCommand();
                            cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.AlterCreateEdefterSubeDahilSql : SqlStrings.AlterCreateEdefterSubeDahilOra;
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn1.State == ConnectionState.Open)
                            {
                                conn1.Close();
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckEdefterSubeDahilColumn), ex);
            }
        }

        /// <summary>
        /// Loads the keys, file names, status and type of one ledger, or null when the key matches
        /// nothing. The deletion, approval and update methods call it first, treat null as nothing
        /// to do, and build their log entries from its result.
        /// </summary>
        private NEdefter GetLedgerByInckeyNo(int inckeyno)
        {
            NEdefter returnValue = null;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetDefterByInckeyNo;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = inckeyno;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // With several rows the last one read is returned.
                    while (reader.Read())
                    {
                        returnValue = new NEdefter
                        {
                            IncKeyNo = reader["INCKEYNO"].ToInt(),
                            BeratDosyaAdi = reader["BERAT_DOSYAADI"].ToString(),
                            DefterDosyaAdi = reader["DEFTER_DOSYAADI"].ToString(),
                            Durum = reader["DURUM"].ToInt(),
                            AyKodu = reader["AY_KODU"].ToInt(),
                            YilKodu = reader["YIL_KODU"].ToInt(),
                            Sirket = reader["SIRKET"].ToString(),
                            IsletmeKodu = reader["ISLETME_KODU"].ToInt(),
                            SubeKodu = reader["SUBE_KODU"].ToInt(),
                            Tip = reader["TIP"].ToInt()
                        };
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetLedgerByInckeyNo), ex);
                throw;
            }
        }

        /// <summary>
        /// Adds the inventory ledger type column when the check count is zero; the same pattern and
        /// the same ignoring of alter failures as CheckEdefterSubeDahilColumn.
        /// </summary>
        private void CheckEdefterEnvanterTipColumn()
        {
            var result2 = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckEnvanterDefterTipColumnSql : SqlStrings.CheckEnvanterDefterTipColumnOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    if (Convert.ToInt32(result) != 0)
                    {
                        return;
                    }

                    using (var conn1 = _providerFactory.CreateConnection())
                    {
                        #region Command

                        conn1.Open();
                        try
                        {
                            cmd = conn1.CreateCommand();
                            cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.AlterCreateEnvanterDefterTipSql : SqlStrings.AlterCreateEnvanterDefterTipOra;
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn1.State == ConnectionState.Open)
                            {
                                conn1.Close();
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckEdefterEnvanterTipColumn), ex);
            }
        }

        /// <summary>
        /// Last preparation step for commands, called after their parameters are in place. Every
        /// command gets a 600-second timeout. A SqlCommand stops there; any other command is
        /// switched to name binding when its type has a BindByName property, gets 'DORLEVEL..'
        /// turned into 'DORLEVEL.' and every '@' turned into ':' in text and parameter names, and
        /// then triggers SetOracleClientIdentifier.
        /// </summary>
        private void FixCommandIfOracle(IDbCommand command)
        {
            // 600 seconds applies to both databases and replaces whatever timeout the command had.
            command.CommandTimeout = 600;
            // The test is on the command's runtime type, not ConnectionParams.DbType, so any
            // provider whose commands are not SqlCommand takes the rewrite path.
            if (command is SqlCommand) return;
            // Reflection sets BindByName without a compile-time reference to the provider's
            // command type. Oracle commands bind by position unless BindByName is true, and the
            // methods here add parameters in an order that need not match their position in the
            // SQL text.
            PropertyInfo prop = command.GetType().GetProperty("BindByName");
            if (prop != null)
            {
                prop.SetValue(command, true, null);
            }
            // Every '@' in the text is replaced, including any inside string literals. Example:
            // 'SELECT * FROM DORLEVEL..T WHERE A=@X' becomes 'SELECT * FROM DORLEVEL.T WHERE
            // A=:X'.
            command.CommandText = command.CommandText.Replace("DORLEVEL..", "DORLEVEL.").Replace("@", ":");
            // Most names here carry no '@' and pass unchanged; a name such as '@APPNAME' would
            // become ':APPNAME'.
            foreach (IDbDataParameter parameter in command.Parameters)
            {
                parameter.ParameterName = parameter.ParameterName.Replace("@", ":");
            }
            // Runs on every call, so each prepared Oracle command costs an extra connection and
            // query to set the client identifier.
            SetOracleClientIdentifier();
        }

        /// <summary>
        /// Builds '&lt;class&gt;-&lt;method&gt; çalıştırımında hata oluştu', adds 'Detail:' and the
        /// full exception text on the following lines when an exception is given, cuts the result
        /// to 4000 characters with SafeSubstring and writes it as an Error log through InsertLog. A
        /// 5200-character message keeps its first 4000 characters. Nothing is written while
        /// _logExists is false.
        /// </summary>
        private void LogMethodError(string methodName, Exception exception = null)
        {
            var sb = new StringBuilder();
            sb.Append(GetType().Name);
            sb.Append("-");
            sb.Append(methodName);
            sb.Append(" çalıştırımında hata oluştu");
            if (exception != null)
            {
                sb.Append(Environment.NewLine);
                sb.Append("Detail:");
                sb.Append(Environment.NewLine);
                sb.Append(exception);
            }
            // The 4000-character cut keeps the description within a fixed size; a shorter text is
            // passed on whole.
            InsertLog(new EdefterLog
            {
                Aciklama = sb.Length <= 4000
                    ? sb.ToString()
                    : sb.ToString().SafeSubstring(0, 4000),
                LogType = LogTypeEnum.Error
            });
        }

        /// <summary>
        /// Writes one CreateLedger entry per ledger through InsertLog, so each entry carries the
        /// current connection's company and period rather than the ledger's own. Type 2 ledgers get
        /// a message naming only the ledger file; every other type names both the ledger and the
        /// berat file.
        /// </summary>
        private void LogCreateLedger(List<NEdefter> createdLedgers)
        {
            foreach (var createdLedger in createdLedgers)
            {
                // Type 2 is singled out because no berat file name appears in its message.
                if (createdLedger.Tip == 2)
                {
                    InsertLog(new EdefterLog
                    {
                        Aciklama = $"{createdLedger.DefterDosyaAdi} dosya adlı defter raporu berat dosyası oluşturuldu",
                        LogType = LogTypeEnum.CreateLedger
                    });
                }
                else
                {
                    InsertLog(new EdefterLog
                    {
                        Aciklama =
                            $"{createdLedger.DefterDosyaAdi} dosya adlı defter {createdLedger.BeratDosyaAdi} dosya adlı berat dosyası oluşturuldu",
                        LogType = LogTypeEnum.CreateLedger
                    });
                }
              
            }
        }

        /// <summary>
        /// Same as LogCreateLedger except that the message for types other than 2 states the files
        /// were loaded manually.
        /// </summary>
        private void LogCreateLedgerManuel(List<NEdefter> createdLedgers)
        {
            foreach (var createdLedger in createdLedgers)
            {
                if (createdLedger.Tip == 2)
                {
                    InsertLog(new EdefterLog
                    {
                        Aciklama = $"{createdLedger.DefterDosyaAdi} dosya adlı defter raporu berat dosyası oluşturuldu",
                        LogType = LogTypeEnum.CreateLedger
                    });
                }
                else
                {
                    InsertLog(new EdefterLog
                    {
                        Aciklama =
                            $"{createdLedger.DefterDosyaAdi} dosya adlı defter {createdLedger.BeratDosyaAdi} dosya adlı berat dosyası manuel olarak yüklendi",
                        LogType = LogTypeEnum.CreateLedger
                    });
                }
                
            }
        }

        /// <summary>
        /// Uses InsertCustomLog so the entry carries the deleted ledger's own company, entity,
        /// branch, month and year instead of the current connection's.
        /// </summary>
        private void LogDeleteLedger(NEdefter deletedLedger)
        {
            InsertCustomLog(new EdefterLog
            {
                Aciklama =
                    $"{deletedLedger.DefterDosyaAdi} dosya adlı defter {deletedLedger.BeratDosyaAdi} dosya adlı berat dosyaları silinmiştir",
                LogType = LogTypeEnum.DeleteLedger,
                Sirket = deletedLedger.Sirket,
                IsletmeKodu = deletedLedger.IsletmeKodu,
                AyKodu = deletedLedger.AyKodu,
                YilKodu = deletedLedger.YilKodu,
                SubeKodu = deletedLedger.SubeKodu
            });
        }

        /// <summary>
        /// Info entry recording that an approval was loaded for the ledger, keyed by the ledger's
        /// own company and period.
        /// </summary>
        private void LogUploadApproval(NEdefter deletedLedger)
        {
            InsertCustomLog(new EdefterLog
            {
                Aciklama = $"{deletedLedger.DefterDosyaAdi} defter dosyası için berat onayı yüklenmiştir",
                LogType = LogTypeEnum.Info,
                Sirket = deletedLedger.Sirket,
                IsletmeKodu = deletedLedger.IsletmeKodu,
                AyKodu = deletedLedger.AyKodu,
                YilKodu = deletedLedger.YilKodu,
                SubeKodu = deletedLedger.SubeKodu
            });
        }

        /// <summary>
        /// Uses the archive filter's keys, so the entry names the queued period rather than the
        /// current connection's month and year.
        /// </summary>
        private void LogArchiveLedger(NEdefter ledgerFilter)
        {
            InsertCustomLog(new EdefterLog
            {
                Aciklama = "Defter dosyaları yedeklenmek üzere kuyruğa alınmıştır.",
                LogType = LogTypeEnum.Archive,
                Sirket = ledgerFilter.Sirket,
                IsletmeKodu = ledgerFilter.IsletmeKodu,
                AyKodu = ledgerFilter.AyKodu,
                YilKodu = ledgerFilter.YilKodu,
                SubeKodu = ledgerFilter.SubeKodu
            });

        }

        /// <summary>
        /// Same columns and defaults as InsertLog, but company, entity, branch, month and year come
        /// from the log object; tax id, user, machine and time still come from ConnectionParams and
        /// the environment. It too returns at once without the log table and has no handler of its
        /// own.
        /// </summary>
        public void InsertCustomLog(EdefterLog log)
        {
            if (!_logExists) return;
            using (var conn = _providerFactory.CreateConnection())
            {
                #region Command

                var cmd = conn.CreateCommand();
                cmd.CommandText = SqlStrings.InsertLog;
                cmd.CommandType = CommandType.Text;

                var param = cmd.CreateParameter();
                param.ParameterName = "TIME_STAMP";
                param.DbType = DbType.Int64;
                param.Value = HiResDateTime.UtcNowTicks;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SIRKET";
                param.DbType = DbType.String;
                // The company comes from the log object as given, without the database-name or
                // user-name fallback InsertLog uses.
                param.Value = log.Sirket;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ISLETME_KODU";
                param.DbType = DbType.Int16;
                param.Value = log.IsletmeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SUBE_KODU";
                param.DbType = DbType.Int16;
                param.Value = log.SubeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "AY_KODU";
                param.DbType = DbType.Int16;
                param.Value = log.AyKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "YIL_KODU";
                param.DbType = DbType.Int16;
                param.Value = log.YilKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "TIP";
                param.DbType = DbType.Int16;
                param.Value = (int)log.LogType;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "VKNTCKN";
                param.DbType = DbType.String;
                param.Value = (string.IsNullOrEmpty(ConnectionParams.VknTckn) ? "-" : ConnectionParams.VknTckn);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ACIKLAMA";
                param.DbType = DbType.String;
                param.Value = log.Aciklama.ConvertFromTurkish();
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_LOGINNAME";
                param.DbType = DbType.String;
                param.Value = (string.IsNullOrEmpty(ConnectionParams.DorlevelUser) ? Environment.UserName : ConnectionParams.DorlevelUser);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_PCNAME";
                param.DbType = DbType.String;
                param.Value = $"{Environment.MachineName}\\{Environment.UserName}";
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_TARIHI";
                param.DbType = DbType.DateTime;
                param.Value = DateTime.Now;
                cmd.Parameters.Add(param);
                FixCommandIfOracle(cmd);
                #endregion
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Info entry reporting a signature upload; shared by UpdateDefterData,
        /// UpdateDefterRaporData and UpdateDefterBeratData, so the message is the same whichever
        /// column was written.
        /// </summary>
        private void LogUpdateDefterData(NEdefter updatedLedger)
        {
            InsertCustomLog(new EdefterLog
            {
                Aciklama = $"{updatedLedger.DefterDosyaAdi} defter dosyası için imza yüklenmiştir",
                LogType = LogTypeEnum.Info,
                Sirket = updatedLedger.Sirket,
                IsletmeKodu = updatedLedger.IsletmeKodu,
                AyKodu = updatedLedger.AyKodu,
                YilKodu = updatedLedger.YilKodu,
                SubeKodu = updatedLedger.SubeKodu
            });
        }

        /// <summary>
        /// True when the user row for the current branch and CertificateSerial has ADMINMI or SILME
        /// equal to 'E', compared ignoring case, so 'e' also counts. No row leaves both empty and
        /// returns false; with several rows the last one decides.
        /// </summary>
        public bool CheckDeleteLedgerRight()
        {
            string adminmi = string.Empty;
            string silme = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.CheckDeleteLedgerRight;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "KULLANICI_NO";
                    param.DbType = DbType.Int32;
                    param.Value = ConnectionParams.CertificateSerial;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        adminmi = reader["ADMINMI"].DbStringToString();
                        silme = reader["SILME"].DbStringToString();
                    }
                }
                // Either flag alone grants the right; an admin needs no separate delete flag.
                return (!string.IsNullOrEmpty(adminmi) && adminmi.Equals("E", StringComparison.InvariantCultureIgnoreCase)) ||
                       (!string.IsNullOrEmpty(silme) && silme.Equals("E", StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckDeleteLedgerRight), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns RES_YEVM_NO of the last row for the given voucher number, month and year under
        /// the current branch settings, or 0 when no row matches.
        /// </summary>
        public int GetLastMaddeNo(string fisNo, int ayKodu, int year)
        {
            var maddeNo = 0;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetLastMaddeNo;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "MAS_FISNO";
                    param.DbType = DbType.String;
                    param.Value = fisNo;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = year;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ayKodu;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        maddeNo = reader["RES_YEVM_NO"].ToInt();
                    }
                }
                return maddeNo;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetLastMaddeNo), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns KULLANICI_ISIM for the current branch and CertificateSerial, or an empty string
        /// both when no row matches and when the query fails.
        /// </summary>
        public string GetDorlevelUser()
        {
            var otoGonder = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetDorlevelUser;
                    cmd.CommandType = CommandType.Text;
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "KULLANICI_NO";
                    param.DbType = DbType.Int32;
                    param.Value = ConnectionParams.CertificateSerial;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        otoGonder = reader["KULLANICI_ISIM"].DbStringToString();
                    }
                }
                return otoGonder;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetDorlevelUser), ex);
                // Unlike most reads here, a failure is logged and turned into an empty string
                // instead of being rethrown.
                return string.Empty;
            }
        }

        /// <summary>
        /// Same lookup key as CheckDeleteLedgerRight but considers only ADMINMI; errors are logged
        /// and rethrown.
        /// </summary>
        public bool IsDorlevelAdmin()
        {
            var adminMi = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.IsAdminSql;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "KULLANICI_NO";
                    param.DbType = DbType.Int32;
                    param.Value = ConnectionParams.CertificateSerial;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        adminMi = reader["ADMINMI"].DbStringToString();
                    }
                }
                return !string.IsNullOrEmpty(adminMi) && adminMi.Equals("E", StringComparison.InvariantCultureIgnoreCase);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(IsDorlevelAdmin), ex);
                throw;
            }
        }

        /// <summary>
        /// Lists the period's ledgers of the filter's type with the archive status, service status
        /// and status text for the ledger, berat and approved berat files.
        /// </summary>
        public List<ArchivedLedger> GetArchivedLedgers(NEdefter filter)
        {
            try
            {
                var ledgerList = new List<ArchivedLedger>();
                int? i32Null = null;
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetArchivedLedgers;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = filter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.IsletmeKodu;
                    cmd.Parameters.Add(param);


                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    param.Value = filter.Tip;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // NULL status columns become null rather than 0, so a missing status stays
                        // distinct from a stored 0; the status texts go through DbStringToString.
                        var nedefter = new ArchivedLedger
                        {
                            IncKeyNo = reader["INCKEYNO"].ToInt(),
                            BeratDosyaAdi = reader["BERAT_DOSYAADI"].ToString(),
                            DefterDosyaAdi = reader["DEFTER_DOSYAADI"].ToString(),
                            AyKodu = reader["AY_KODU"].ToInt(),
                            YilKodu = reader["YIL_KODU"].ToInt(),
                            Sirket = reader["SIRKET"].ToString(),
                            IsletmeKodu = reader["ISLETME_KODU"].ToInt(),
                            SubeKodu = reader["SUBE_KODU"].ToInt(),
                            Tip = reader["TIP"].ToInt(),
                            DefterArsvDrm = (reader["ARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["ARSVDRM"]),
                            DefterArsvSrvDrm = (reader["ARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["ARSVSRVDRM"]),
                            DefterArsvSrvDrmAck = reader["ARSVSRVDRMACK"].DbStringToString(),
                            BeratArsvDrm = (reader["BERATARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["BERATARSVDRM"]),
                            BeratArsvSrvDrm = (reader["BERATARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["BERATARSVSRVDRM"]),
                            BeratArsvSrvDrmAck = reader["BERATARSVSRVDRMACK"].DbStringToString(),
                            BeratOnayArsvDrm = (reader["OBERATARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["OBERATARSVDRM"]),
                            BeratOnayArsvSrvDrm = (reader["OBERATARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["OBERATARSVSRVDRM"]),
                            BeratOnayArsvSrvDrmAck = reader["OBERATARSVSRVDRMACK"].DbStringToString(),
                            Durum = reader["DURUM"].ToInt()
                        };
                        ledgerList.Add(nedefter);
                    }
                }
                return ledgerList;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetArchivedLedgers), ex);
                throw;
            }
        }

        /// <summary>
        /// Same mapping as GetArchivedLedgers, but no TIP is bound, so the GetToBeArchivedLedgers
        /// query receives only the five period keys. Errors are logged under the GetArchivedLedgers
        /// label.
        /// </summary>
        public List<ArchivedLedger> GetToBeArchivedLedgers(NEdefter filter)
        {
            try
            {
                var ledgerList = new List<ArchivedLedger>();
                int? i32Null = null;
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.GetToBeArchivedLedgers;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = filter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.IsletmeKodu;
                    cmd.Parameters.Add(param);


                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.YilKodu;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        var nedefter = new ArchivedLedger
                        {
                            IncKeyNo = reader["INCKEYNO"].ToInt(),
                            BeratDosyaAdi = reader["BERAT_DOSYAADI"].ToString(),
                            DefterDosyaAdi = reader["DEFTER_DOSYAADI"].ToString(),
                            AyKodu = reader["AY_KODU"].ToInt(),
                            YilKodu = reader["YIL_KODU"].ToInt(),
                            Sirket = reader["SIRKET"].ToString(),
                            IsletmeKodu = reader["ISLETME_KODU"].ToInt(),
                            SubeKodu = reader["SUBE_KODU"].ToInt(),
                            Tip = reader["TIP"].ToInt(),
                            DefterArsvDrm = (reader["ARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["ARSVDRM"]),
                            DefterArsvSrvDrm = (reader["ARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["ARSVSRVDRM"]),
                            DefterArsvSrvDrmAck = reader["ARSVSRVDRMACK"].DbStringToString(),
                            BeratArsvDrm = (reader["BERATARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["BERATARSVDRM"]),
                            BeratArsvSrvDrm = (reader["BERATARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["BERATARSVSRVDRM"]),
                            BeratArsvSrvDrmAck = reader["BERATARSVSRVDRMACK"].DbStringToString(),
                            BeratOnayArsvDrm = (reader["OBERATARSVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["OBERATARSVDRM"]),
                            BeratOnayArsvSrvDrm = (reader["OBERATARSVSRVDRM"] == DBNull.Value) ? i32Null : Convert.ToInt32(reader["OBERATARSVSRVDRM"]),
                            BeratOnayArsvSrvDrmAck = reader["OBERATARSVSRVDRMACK"].DbStringToString(),
                            Durum = reader["DURUM"].ToInt()
                        };
                        ledgerList.Add(nedefter);
                    }
                }
                return ledgerList;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetArchivedLedgers), ex);
                throw;
            }
        }

        /// <summary>
        /// Runs the queueing statement for the filter's period, with no type, and writes an Archive
        /// log entry with the filter's keys only after the statement succeeds.
        /// </summary>
        public void AddToArchiveQueue(NEdefter filter)
        {
            try
            {

                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.AddArchiveQueue;
                    cmd.CommandType = CommandType.Text;

                    //Ortak tüm şartlar
                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = filter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.IsletmeKodu;
                    cmd.Parameters.Add(param);


                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = filter.YilKodu;
                    cmd.Parameters.Add(param);

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                // Outside the using block, so the entry is written after the connection has been
                // disposed.
                LogArchiveLedger(filter);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(AddToArchiveQueue), ex);
                throw;
            }
        }

        /// <summary>
        /// Returns one DefterData per row of the additional approver query, with phone and fax
        /// prefixed by TTSALANKOD.
        /// </summary>
        public List<DefterData> GetBFormMasEk()
        {
            var returnVal = new List<DefterData>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? SqlStrings.GetBFormMasEk
                        : SqlStrings.GetBFormMasEkOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "ISLETMEKODU";
                    param.Value = ConnectionParams.IsletmeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        // Example: TTSALANKOD '312', ACONTACTPHONE empty and TTSIRTTEL '1234567'
                        // give '3121234567'; an empty area code leaves the numbers without a
                        // prefix.
                        var adrs = string.IsNullOrEmpty(reader["TTSALANKOD"].DbStringToString())
                            ? string.Empty
                            : reader["TTSALANKOD"].DbStringToString();
                        var tel = string.IsNullOrEmpty(reader["ACONTACTPHONE"].DbStringToString())
                            ? reader["TTSIRTTEL"].DbStringToString()
                            : reader["ACONTACTPHONE"].DbStringToString();
                        tel = $"{adrs}{tel}";
                        // An empty AFAXNUMBER leaves fax as the area code alone, for example just
                        // '312'.
                        var fax = string.IsNullOrEmpty(reader["AFAXNUMBER"].DbStringToString())
                            ? string.Empty
                            : reader["AFAXNUMBER"].DbStringToString();
                        fax = $"{adrs}{fax}";
                        // AEMAIL is preferred here and TTSIRTEPOSTA is the fallback, the opposite
                        // order to GetBFormMas, where OEPOSTA is tried before AEMAIL.
                        var email = string.IsNullOrEmpty(reader["AEMAIL"].DbStringToString())
                            ? reader["TTSIRTEPOSTA"].DbStringToString() : reader["AEMAIL"].DbStringToString();
                        var defter = new DefterData
                        {
                            ABUILDINGNUMBER = reader["ABUILDINGNUMBER"].DbStringToString(),
                            ACCOUNTANTNAME = reader["ACCOUNTANTNAME"].DbStringToString(),
                            ACITY = reader["ACITY"].DbStringToString(),
                            ACONTACTPHONE = tel,
                            AFAXNUMBER = fax,
                            ACOUNTRY = reader["ACOUNTRY"].DbStringToString(),
                            AEMAIL = email,
                            APOSTAL = reader["APOSTAL"].DbStringToString(),
                            ASTREET = reader["ASTREET"].DbStringToString(),
                            ASTREET2 = reader["ASTREET2"].DbStringToString(),
                            AWEB = reader["AWEB"].DbStringToString(),
                            HSVSACIKLAMA = reader["TTSACIKLAMA"].DbStringToString(),
                            HSVSCESIDI = reader["TTSCESIDI"].DbStringToString(),
                            HSVSNUMARASI = reader["TTSNUMARASI"].DbStringToString(),
                            HSVSTARIHI = reader["TTSTARIHI"].DbDateTimeToDateTime(),
                            IDENTIFIER = reader["IDENTIFIER"].DbStringToString(),
                            TCKIMLIK = reader["TCKIMLIK"].DbStringToString(),
                            ONAYLAYANTIPI = reader["TTSTIPI"].DbStringToString()
                        };
                        returnVal.Add(defter);
                    }
                }
                return returnVal;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetBFormMasEk), ex);
                // Unlike GetBFormMas, a failure is logged and returns null instead of throwing, so
                // callers get null on error and an empty list when no row matched.
                return null;
            }
        }

        /// <summary>
        /// Returns, per main account and debit/credit side, the total amount and the number of
        /// entries for one month, using the same start-date rule as GetGroupedData.
        /// </summary>
        public List<GroupedAccountTotal> GetGroupedAccountTotals(int month, int year, DateTime fiscalYearStart)
        {
            var firstDateOfTheMonth = new DateTime(year, month, 1);
            if (fiscalYearStart.Year == year && fiscalYearStart.Month == month)
                firstDateOfTheMonth = fiscalYearStart;
            var lastDateOfTheMonth = new DateTime(firstDateOfTheMonth.Year, firstDateOfTheMonth.Month, 1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddMonths(1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddDays(-1);
            
            var resultList = new List<GroupedAccountTotal>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.GetGroupedAccountTotalSql : SqlStrings.GetGroupedAccountTotalOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = firstDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = lastDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);
                    
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();

                    // As in the other summary reads, the SQL Server session gets ARITHABORT
                    // switched on before the main query runs.
                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        var entry = new GroupedAccountTotal
                        {
                            AccountMainId = reader["ANA_HES_KOD"].DbStringToString(),
                            DebitCredit = reader["BA"].DbStringToString(),
                            Amount = reader["TUTAR"].DbDecimalToDecimal(),
                            DebitCreditCount = reader["BA_ISLEM_SAY"].ToInt()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                LogMethodError("GetDefterDataForXml", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns main account codes with their names, in query order; no parameters are bound.
        /// </summary>
        public List<GroupedAccountInfo> GetGroupedAccountInfo()
        {
            var resultList = new List<GroupedAccountInfo>();
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.GetGroupedAccInfoSql : SqlStrings.GetGroupedAccInfoOra;
                    // Runs before CommandType is set, which it does not read, so the order has no
                    // effect.
                    FixCommandIfOracle(cmd);
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();

                    if (ConnectionParams.DbType == DbTypeEnum.Sql)
                    {
                        var arithInstruct = conn.CreateCommand();
                        arithInstruct.CommandType = CommandType.Text;
                        arithInstruct.CommandText = "SET ARITHABORT ON";
                        arithInstruct.ExecuteNonQuery();
                    }

                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        var entry = new GroupedAccountInfo
                        {
                            AccountMainId = reader["ANA_HES_KOD"].DbStringToString(),
                            AccountMainDesc = reader["ANA_HES_AD"].DbStringToString()
                        };
                        resultList.Add(entry);
                    }
                }
                return resultList;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(GetGroupedAccountInfo), ex);
                throw;
            }
        }

        /// <summary>
        /// True when the count query finds a non-zero result for the calendar month, year and
        /// branch settings. The range is always day 1 to the last day with no fiscal-start
        /// adjustment: month 4 gives day 1 to day 30.
        /// </summary>
        public bool CheckMuhMasResYevNoExists(int month, int year)
        {
            var firstDateOfTheMonth = new DateTime(year, month, 1);
            var lastDateOfTheMonth = firstDateOfTheMonth.AddMonths(1);
            lastDateOfTheMonth = lastDateOfTheMonth.AddDays(-1);

            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? SqlStrings.CheckMuhMasResYevNoSql
                        : SqlStrings.CheckMuhMasResYevNoOra;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = year;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = month;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "STARTDATE";
                    param.Value = firstDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ENDDATE";
                    param.Value = lastDateOfTheMonth;
                    param.DbType = DbType.DateTime;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBEKODU";
                    param.Value = ConnectionParams.SubeKodu;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBELERDAHILMI";
                    param.Value = ConnectionParams.SubelerDahilMi;
                    param.DbType = DbType.Int16;
                    cmd.Parameters.Add(param);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;
                    #endregion
                    conn.Open();
                    // Convert.ToInt64 turns a null scalar into 0, which gives false.
                    var result = Convert.ToInt64(cmd.ExecuteScalar());
                    return result != 0;
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckMuhMasResYevNoExists), ex);
                throw;
            }
        }

        /// <summary>
        /// True when the query returns at least one row for the registry key and name constants;
        /// the row contents are not read.
        /// </summary>
        public bool CheckLedgerAllowInfoShow()
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.CheckLedgerAllowInfoShow;

                    var param1 = cmd.CreateParameter();
                    param1.ParameterName = "REGKEY";
                    param1.DbType = DbType.String;
                    param1.Value = Constants.EDefterAllowShareInfoRegistryKey;
                    cmd.Parameters.Add(param1);

                    var param2 = cmd.CreateParameter();
                    param2.ParameterName = "REGNAME";
                    param2.DbType = DbType.String;
                    param2.Value = Constants.EDefterAllowShareInfoRegistryName;
                    cmd.Parameters.Add(param2);

                    FixCommandIfOracle(cmd);

                    cmd.CommandType = CommandType.Text;
                    #endregion
                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    // HasRows is checked without reading; leaving the using block disposes the
                    // connection and with it the open reader.
                    return reader.HasRows;
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckLedgerAllowInfoShow), ex);
                throw;
            }
          
        }

        /// <summary>
        /// Inserts one registry row; a null blob is stored as NULL, while key, name and number are
        /// bound as given. There is no handler, so failures propagate without a log entry.
        /// </summary>
        public void InsertReg(EdefterReg reg)
        {
            using (var conn = _providerFactory.CreateConnection())
            {
                #region Command

                var cmd = conn.CreateCommand();
                cmd.CommandText = SqlStrings.InsertReg;
                cmd.CommandType = CommandType.Text;

                var param = cmd.CreateParameter();
                param.ParameterName = "REGKEY";
                param.DbType = DbType.String;
                param.Value = reg.RegKey;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REGNAME";
                param.DbType = DbType.String;
                param.Value = reg.RegName;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REGNUMBERVAL";
                param.DbType = DbType.Double;
                param.Value = reg.RegNumberVal;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REGBLOBVAL";
                param.DbType = DbType.Binary;
                // The null check matters because the blob column is bound as Binary and needs
                // DBNull for an absent value.
                if (reg.RegBlobVal != null)
                    param.Value = reg.RegBlobVal;
                else
                    param.Value = DBNull.Value;
                cmd.Parameters.Add(param);
                FixCommandIfOracle(cmd);
                #endregion
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Like CheckDeleteLedgerRight but tests ADMINMI or KAYIT for 'E', ignoring case; no row
        /// gives false.
        /// </summary>
        public bool CheckCreateLedgerByOrderNoRight()
        {
            string adminmi = string.Empty;
            string kayit = string.Empty;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.CheckCreateLedgerByOrderNoRight;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = ConnectionParams.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "KULLANICI_NO";
                    param.DbType = DbType.Int32;
                    param.Value = ConnectionParams.CertificateSerial;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion

                    conn.Open();
                    var reader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                    while (reader.Read())
                    {
                        adminmi = reader["ADMINMI"].DbStringToString();
                        kayit = reader["KAYIT"].DbStringToString();
                    }
                }
                // Either flag alone grants the right.
                return (!string.IsNullOrEmpty(adminmi) && adminmi.Equals("E", StringComparison.InvariantCultureIgnoreCase)) ||
                       (!string.IsNullOrEmpty(kayit) && kayit.Equals("E", StringComparison.InvariantCultureIgnoreCase));
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckCreateLedgerByOrderNoRight), ex);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as CheckLogTable for the REST log table; its result becomes _logRestExists
        /// and so gates InsertRestLog.
        /// </summary>
        private bool CheckRestLogTable()
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CheckRestLogTableSql : SqlStrings.CheckRestLogTableOra;
                    cmd.CommandType = CommandType.Text;

                    #endregion

                    conn.Open();
                    var result = cmd.ExecuteScalar();
                    if (Convert.ToInt32(result) != 0)
                    {
                        return true;
                    }
                    using (var conn1 = _providerFactory.CreateConnection())
                    {
                        #region Command

                        conn1.Open();
                        try
                        {
                            cmd = conn1.CreateCommand();
                            cmd.CommandText = ConnectionParams.DbType == DbTypeEnum.Sql ? SqlStrings.CreateRestLogTableSql : SqlStrings.CreateRestLogTableOra;
                            cmd.CommandType = CommandType.Text;
                            cmd.ExecuteNonQuery();
                            return true;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        finally
                        {
                            if (conn1.State == ConnectionState.Open)
                            {
                                conn1.Close();
                            }
                        }

                        #endregion
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CheckRestLogTable), ex);
                return false;
            }
        }

        /// <summary>
        /// Writes one REST call record: request URL, curl text, request and response JSON, success
        /// value and error text, plus the current connection's company, entity and branch and the
        /// month and year carried by the log object. Does nothing when the REST log table is
        /// missing; failures propagate to the caller.
        /// </summary>
        public void InsertRestLog(Client.RestCallLog log)
        {
            if (!_logRestExists) return;
            using (var conn = _providerFactory.CreateConnection())
            {
                #region Command

                var cmd = conn.CreateCommand();
                cmd.CommandText = SqlStrings.InsertRestLog;
                cmd.CommandType = CommandType.Text;

                var param = cmd.CreateParameter();
                param.ParameterName = "TIME_STAMP";
                param.DbType = DbType.Int64;
                param.Value = HiResDateTime.UtcNowTicks;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SIRKET";
                param.DbType = DbType.String;
                param.Value = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ISLETME_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.IsletmeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SUBE_KODU";
                param.DbType = DbType.Int16;
                param.Value = ConnectionParams.SubeKodu;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "AY_KODU";
                param.DbType = DbType.Int16;
                // Month and year come from the log object, unlike InsertLog, which takes them from
                // ConnectionParams.
                param.Value = log.MonthCode;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "YIL_KODU";
                param.DbType = DbType.Int16;
                param.Value = log.YearCode;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "TIP";
                param.DbType = DbType.Int16;
                param.Value = (int)log.LogType;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "VKNTCKN";
                param.DbType = DbType.String;
                param.Value = (string.IsNullOrEmpty(ConnectionParams.VknTckn) ? "-" : ConnectionParams.VknTckn);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "CALLDATE";
                param.DbType = DbType.DateTime;
                param.Value = log.CallDate;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REQUESTURL";
                param.DbType = DbType.String;
                param.Value = log.RequestUrl;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REQUESTCURL";
                param.DbType = DbType.String;
                param.Value = log.RequestCurl;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "REQUESTJSON";
                param.DbType = DbType.String;
                param.Value = log.RequestJson;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "RESPONSEJSON";
                param.DbType = DbType.String;
                param.Value = log.ResponseJson;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "SUCCESS";
                param.DbType = DbType.String;
                param.Value = log.Success;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "ERRORSTR";
                param.DbType = DbType.String;
                // An empty error text is stored as NULL, while the JSON fields are bound exactly
                // as given.
                if (string.IsNullOrEmpty(log.ErrorStr))
                    param.Value = DBNull.Value;
                else
                    param.Value = log.ErrorStr;
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_LOGINNAME";
                param.DbType = DbType.String;
                param.Value = (string.IsNullOrEmpty(ConnectionParams.DorlevelUser) ? Environment.UserName : ConnectionParams.DorlevelUser);
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_PCNAME";
                param.DbType = DbType.String;
                param.Value = $"{Environment.MachineName}\\{Environment.UserName}";
                cmd.Parameters.Add(param);

                param = cmd.CreateParameter();
                param.ParameterName = "KAYIT_TARIHI";
                param.DbType = DbType.DateTime;
                param.Value = DateTime.Now;
                cmd.Parameters.Add(param);
                FixCommandIfOracle(cmd);
                #endregion
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces only BERATXML for the keyed ledger; an unknown key returns before the update,
        /// and success is logged through LogUpdateDefterData.
        /// </summary>
        public void UpdateDefterBeratData(byte[] defterBeratBytes, int dosyaId, string durumAck = "")
        {
            var deletedLedger = GetLedgerByInckeyNo(dosyaId);
            if (deletedLedger == null) return;
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command

                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterBeratData;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "INCKEYNO";
                    param.DbType = DbType.Int64;
                    param.Value = dosyaId;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "BERATXML";
                    param.DbType = DbType.Binary;
                    param.Value = defterBeratBytes;
                    cmd.Parameters.Add(param);

                    

                    #endregion
                    FixCommandIfOracle(cmd);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
                LogUpdateDefterData(deletedLedger);
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterBeratData), ex);
                throw;
            }
        }

        /// <summary>
        /// Stores the seal document id cId for the ledgers matching company, entity, branch, month
        /// and year; no type is bound, so within those keys the whole period is updated.
        /// </summary>
        public void UpdateDefterDocumentId(NEdefter defter, string cId, bool useType)
        {            
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterDocumentId;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "MUHURDOCUMENTID";
                    param.DbType = DbType.String;
                    param.Value = cId;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterDocumentId), ex);
                throw;
            }
        }

        /// <summary>
        /// Same as UpdateDefterDocumentId with TIP bound to the given type's integer, narrowing the
        /// update to that type.
        /// </summary>
        public void UpdateDefterDocumentIdByUsingType(NEdefter defter, string cId, DefterTypeEnum usingType)
        {            
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterDocumentIdByUsingType;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    // ValueToInt converts the enum to the integer stored in the TIP column.
                    param.Value = usingType.ValueToInt();
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "MUHURDOCUMENTID";
                    param.DbType = DbType.String;
                    param.Value = cId;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterDocumentIdByUsingType), ex);
                throw;
            }
        }

        /// <summary>
        /// Binds the type to leave out as TIP, as an integer through ValueToInt; the statement text
        /// decides how that value limits the update within the period.
        /// </summary>
        public void UpdateDefterDocumentIdExceptType(NEdefter defter, string cId, DefterTypeEnum excludedType)
        {
            try
            {
                using (var conn = _providerFactory.CreateConnection())
                {
                    #region Command
                    var cmd = conn.CreateCommand();
                    cmd.CommandText = SqlStrings.UpdateDefterDocumentIdExceptType;
                    cmd.CommandType = CommandType.Text;

                    var param = cmd.CreateParameter();
                    param.ParameterName = "SIRKET";
                    param.DbType = DbType.String;
                    param.Value = defter.Sirket;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "ISLETME_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.IsletmeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "SUBE_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.SubeKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "AY_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.AyKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "YIL_KODU";
                    param.DbType = DbType.Int16;
                    param.Value = defter.YilKodu;
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "TIP";
                    param.DbType = DbType.Int16;
                    param.Value = excludedType.ValueToInt();
                    cmd.Parameters.Add(param);

                    param = cmd.CreateParameter();
                    param.ParameterName = "MUHURDOCUMENTID";
                    param.DbType = DbType.String;
                    param.Value = cId;
                    cmd.Parameters.Add(param);
                    FixCommandIfOracle(cmd);
                    #endregion
                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UpdateDefterDocumentIdExceptType), ex);
                throw;
            }
        }
    }
}
