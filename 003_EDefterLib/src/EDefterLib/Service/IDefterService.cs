/*
 * Declares the ledger workflow service: reading accounting rows for a date and entry-number range,
 * grouping them into parts, building DorlevelDefter objects, writing and signing their XML,
 * zipping, uploading approval files, archiving, logging and rights checks. The types chain:
 * GetDefterData returns the List<DefterData> that CreateDorlevelDefter takes, and the
 * DorlevelDefter it returns is what the Kebir, DefterRaporBerat and Envanter builders and the
 * Create...Xml methods accept.
 */
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.utils;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EDefterLib.Service
{
    [ComVisible(false)]
    public interface IDefterService
    {
        IList<NEdefter> GetCreatedDefters(NEdefter filter);
        /// <summary>
        /// The span is four separate ints, so a range that crosses a year boundary needs startYear
        /// and endYear to differ.
        /// </summary>
        IList<NEdefter> GetCreatedDeftersInFiscal(NEdefter filter, int startYear, int endYear, int startMonth, int endMonth);
        void SetOracleClientIdentifier();
        int GetCurrentCompanyYear();
        /// <summary>
        /// type uses DefterTypeEnum numbering (0 to 3), not LedgerTypeEnum's.
        /// </summary>
        DorlevelDefter CreateDorlevelDefter(List<DefterData> defterData, System.DateTime startDate, System.DateTime endDate, int part, int uniqueId, DefterTypeEnum type);
        string CreateYeymiyeXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial);
        /// <summary>
        /// Takes a signatureValue string next to the ledger. CreateYeymiyeXmlAndSign and
        /// CreateKebirXmlAndSign are the methods here that return a string.
        /// </summary>
        void CreateBeratXmlAndSign(DorlevelDefter dorlevelDefter, string signatureValue, string certificateSerial);
        string CreateKebirXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial);
        /// <summary>
        /// The derived builders each take a source ledger, a target ledger object and a uniqueId,
        /// and return a DorlevelDefter.
        /// </summary>
        DorlevelDefter CreateKebirDefter(DorlevelDefter defter, DorlevelDefter kebirDefter, int uniqueId);
        DorlevelDefter CreateDefterRaporBerat(DorlevelDefter defter, DorlevelDefter defterRaporBerat, int uniqueId);
        /// <summary>
        /// Takes a List&lt;GroupedAccountInfo&gt;, the type GetGroupedAccountInfo returns.
        /// </summary>
        void CreateDefterRaporBeratXml(DorlevelDefter dorlevelDefter, List<GroupedAccountInfo> groupedAccountInfos, string certificateSerial);
        DorlevelDefter CreateEnvanterDefter(DorlevelDefter defter, DorlevelDefter envanterDefter, int uniqueId);
        string CreateEnvanterDefterXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial);
        DorlevelDefter CreateEnvanterDefterBerat(DorlevelDefter defter, DorlevelDefter envanterDefter, int uniqueId);
        void ZipAndSaveEdefter(DorlevelDefter defter);
        List<NEdefter> CheckForExistingDefters(NEdefter defter);
        string GetSavePath();
        void SetSavePath(string path);
        string[] ShowDefterXml(int dosyaId);
        string DownloadZipFiles(NEdefter defter);
        /// <summary>
        /// defterTip is a plain int rather than one of the ledger enums, and their numberings
        /// differ, so the caller must pick the matching value.
        /// </summary>
        List<LedgerValidationResult> UploadDefterOnay(string path, int dosyaId, int defterTip);
        List<NEdefter> FetchDefterRows(NEdefter defter);
        NEdefter FetchDefterInfo(int dosyaId);
        string GetZipPath();
        string GetXmlPath();
        string GetXsltPath();
        bool CheckUploadedOnayFileName(string defterFileName, string uploadedFileName);
        /// <summary>
        /// DurumEnum lacks the NotProcessed and Processed members that PartStatusEnum has.
        /// </summary>
        void UpdateDefterStatus(NEdefter defter, DurumEnum durum, bool useType);
        void UpdateYevmiyeMaddeAndSiraNo(int month, int year);
        void AlterSessionOracleForTest(string username);
        void SetSqlClientIdentifier();
        void DeleteDefterData(NEdefter defter);
        string ValidateData(DorlevelDefter defter);
        DefterData GetBFormMas();
        void QueryWebService();
        string[] ExtractXmls(NEdefter defter);
        List<GroupedData> GetGroupedData(int month, int year, System.DateTime fiscalYearStart);
        List<DefterData> GetDefterData(System.DateTime startDate, System.DateTime endDate, int startYevNo, int endYevNo);
        bool CheckDistinctBFormBranch();
        string ExtractZip(string path);
        ParsedLedger ParseLedger(string fileName);
        List<LedgerValidationResult> ValidateToBeUploadedLedgers(ParsedLedger ledger, ParsedLedger approval, string identifier);
        void InsertEdefterDataManuel(List<NEdefter> defterList);
        bool CheckMuhMasHasRecords(int month, int year);
        /// <summary>
        /// Takes the List&lt;GroupedData&gt; that GetGroupedData returns, together with a PartDate
        /// list.
        /// </summary>
        List<DefterGroup> GroupDefterData(List<GroupedData> data, List<PartDate> partDates);
        void DeleteDefterByInckeyno(int inckeyno);
        /// <summary>
        /// exception defaults to null, so a caller may log a header alone, and an implementation
        /// must accept null.
        /// </summary>
        void LogError(string header, System.Exception exception = null);
        List<EdefterLog> GetLogs(System.DateTime startDateTime, System.DateTime endDateTime, LogTypeEnum logType);
        void AddLog(EdefterLog log);
        bool HasDeleteLedgerRight();
        int GetLastMaddeNo(string fisNo, int ayKodu, int year);
        /// <summary>
        /// An implementation must assign out parameters such as errMsg before it returns, even when
        /// the result is false.
        /// </summary>
        bool TimeStampRequired(int month, int year, out string errMsg);
        void DeleteDefterDataWithPart(NEdefter defter);
        string GetDorlevelUser();
        void SetRights();

        void FetchBerat(NEdefter defter);
        string ExtractBerat(NEdefter defter);
        /// <summary>
        /// Returns an int of the same type as the builders' uniqueId parameter and reports problems
        /// through errStr.
        /// </summary>
        int GetUniqueId(NEdefter defter, out string errStr);

        bool CheckArchiveColumns();
        bool IsNoSign();
        TBLEIMZAREG GetArchiveSettings();

        IList<ArchivedLedgerDto> GetArchivedLedgers(NEdefter filter);
        IList<ArchivedLedgerDto> GetToBeArchivedLedgers(NEdefter filter);
        void AddToArchiveQueue(NEdefter filter);
        string[] BackupToBeDeletedZipFiles(NEdefter toBeDeleted);
        void QueryGibIfCanDelete(NEdefter sendFile);
        void ClearCache();
        /// <summary>
        /// Returns a bool and hands the certificate's expiry date back through the out parameter.
        /// </summary>
        bool CheckCertificateExpireDate(out System.DateTime expireDate);
        /// <summary>
        /// forReportLedgerWithoutDet is false when omitted.
        /// </summary>
        List<GroupedAccountTotal> GetGroupedAccountTotals(int month, int year, System.DateTime fiscalYearStart,bool forReportLedgerWithoutDet=false);

        //edefterkontrol
        bool CheckLedgerAndApprovalTotals(NEdefter edefter);
        /// <summary>
        /// Queues Pending Complete,Pending Archive ledgers to their call point
        /// </summary>
        /// <returns>
        /// List of Edefters that are pending and processed
        /// </returns>
        List<NEdefter> GetToBeSendLedgersToService();

        //Standart defter toplam kaydediyor
        AccountDetailType CheckAccountDetailType(int year, int month,DefterData bFormMas);

        /// <summary>
        /// Detaylı alınmadıysa hesap bazında gerekli toplamlarıda alıyor
        /// </summary>
        /// <param name="dataAccountTotals"></param>
        List<GroupedAccountTotal> CheckNeededAccountTotals(List<GroupedAccountTotal> dataAccountTotals);
        /// <summary>
        /// Takes and returns List&lt;GroupedAccountTotal&gt;, so it can follow
        /// GetGroupedAccountTotals or CheckNeededAccountTotals.
        /// </summary>
        List<GroupedAccountTotal> AddTaxDetailGroupedAccountTotals(List<GroupedAccountTotal> groupedData);
        List<GroupedAccountInfo> GetGroupedAccountInfo();

        bool CheckReportLedgerAccountTotals(NEdefter edefter);
        /// <summary>
        /// month and year are nullable here and in CheckEnvanterDefterDate, unlike the int
        /// parameters of TimeStampRequired, so an implementation must handle null.
        /// </summary>
        bool CheckDefterRaporBeratDate(int? month, int? year, out string errMsg);
        bool CheckMuhMasResYevNoExists(int month, int year);
        void AddReg(EdefterReg reg);

        #region EDefterKontrol Methods
        bool CheckLedgerAllowInfoShow();
        string SaveZipFile(string fileName, string pathTarget);
        /// <summary>
        /// Returns a BaseResponse rather than a bool, so the caller reads the outcome from the
        /// response object.
        /// </summary>
        Dorlevel.Framework.SsoService.SsoContracts.Response.BaseResponse QueryJalrilioIfCanUseKeepingEbookService(string vno);
        bool CheckSignLedgerTypeExists(SignLedgerTypeEnum typeSign);

        #endregion

        #region Envanter
        bool CheckEnvanterDefterDate(int? month, int? year, out string errMsg);
        /// <summary>
        /// The Envanter methods mirror GetDefterData, GetGroupedData and GroupDefterData, adding a
        /// fistip string to the two data queries.
        /// </summary>
        List<DefterData> GetDefterEnvanterData(System.DateTime startDate, System.DateTime endDate,string fistip);
        List<GroupedData> GetGroupedDataEnvanter(int month, int year, System.DateTime fiscalYearStart,string fistip);
        List<DefterGroup> GroupEnvanterData(List<GroupedData> data, List<PartDate> partDates);
        #endregion
    }
}
