using System;
using System.Collections.Generic;
using System.Data;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;

namespace EDefterLib.db
{
    /// <summary>
    /// The ledger store DefterService and the REST clients work through; EDefterRepository is its implementation.
    /// </summary>
    public interface IEDefterRepository
    {
        DataTable GetCreatedDefters(NEdefter filter);
        DataTable GetCreatedDeftersInFiscal(NEdefter filter, int startYear, int endYear, int startMonth, int endMonth);
        List<DefterData> GetDefterData(DateTime startDate, DateTime endDate,int startYevNo,int endYevNo);
        List<GroupedData> GetGroupedData(int month, int year, DateTime fiscalYearStart);
        List<DefterData> GetDefterEnvanterData(DateTime startDate, DateTime endDate, string fisTip);
        List<GroupedData> GetGroupedDataEnvanter(int month, int year, DateTime fiscalYearStart, string fisTip);
        void SetOracleClientIdentifier();
        void SetSqlClientIdentifier();
        int GetCurrentCompanyYear();
        void InsertEdefterData(List<NEdefter> defterList);
        DataTable CheckForExistingDefters(NEdefter defter);
        void DeleteDefterData(NEdefter defter);
        void DeleteDefterDataWithPart(NEdefter defter);
        DataTable FetchDefterRows(NEdefter defter);
        void FetchDefterRow(NEdefter defter);
        void FetchDefterBeratRow(NEdefter defter);
        DataTable FetchDefterInfo(int dosyaId);
        void UploadDefterOnay(byte[] onayBytes, int dosyaId, string durumAck = "");
        void UpdateDefterStatus(NEdefter defter, DurumEnum durum, bool useType);
        void UpdateYevmiyeMaddeAndSiraNo(int month, int year);
        TBLEIMZAREG GetEImzaReg(int entity, string company, string computerName);
        void AlterSessionOracleForTest(string schema);
        DefterData GetBFormMas();
        List<NEdefter> GetToBeQueriedFiles();
        void UpdateDefterServisStatus(NEdefter defter);
        List<int?> GetDistinctBFormBranch();
        List<LedgerUser> GetUserInfo(string userList);
        void InsertEdefterDataManuel(List<NEdefter> defterList);
        void UpdateDefterData(byte[] defterBytes, int dosyaId, string durumAck = "");
        bool CheckMuhMasHasRecords(int month, int year);
        void UpdateDefterRaporData(byte[] raporBytes, int dosyaId, string durumAck = "");
        void DeleteDefterByInckeyno(int inckeyno);
        void InsertLog(EdefterLog log);
        List<EdefterLog> GetLogs(DateTime startDateTime, DateTime endDateTime, LogTypeEnum logType);
        bool CheckArchiveColumns();
        void InsertCustomLog(EdefterLog log);
        bool CheckDeleteLedgerRight();
        int GetLastMaddeNo(string fisNo, int ayKodu, int year);
        string GetDorlevelUser();
        bool IsDorlevelAdmin();
        List<ArchivedLedger> GetArchivedLedgers(NEdefter filter);
        List<ArchivedLedger> GetToBeArchivedLedgers(NEdefter filter);
        void AddToArchiveQueue(NEdefter filter);
        List<DefterData> GetBFormMasEk();
        List<GroupedAccountTotal> GetGroupedAccountTotals(int month, int year, DateTime fiscalYearStart);
        List<GroupedAccountInfo> GetGroupedAccountInfo();
        bool CheckMuhMasResYevNoExists(int month, int year);
        bool CheckLedgerAllowInfoShow();
        void InsertReg(EdefterReg reg);
        bool CheckCreateLedgerByOrderNoRight();
        void InsertRestLog(Client.RestCallLog log);
        void UpdateDefterBeratData(byte[] defterBeratBytes, int dosyaId, string durumAck = "");
        void UpdateDefterDocumentIdByUsingType(NEdefter defter, string cId, DefterTypeEnum usingType);
        void UpdateDefterDocumentIdExceptType(NEdefter defter, string cId, DefterTypeEnum excludedType);
    }
}
