/*
 * Builds, signs and saves the ledger files for the selected month on a background worker, then
 * resets the form when the worker ends. The work method reads the master header record and splits
 * the month into groups by date and YevNo range. For each group it processes, it loads the
 * records, stamps the header fields onto the first one, renumbers EDEFTER_SIRA, validates the
 * YevmiyeDefter model, and signs its XML and berat, then builds and signs the kebir XML and berat.
 * The group that closes the month can also produce the DefterRaporBerat XML and the inventory
 * ledgers before saving. PartialPartCount, PartialDefterGroups, PartDates and the last-line
 * counters are shared: the work method reads them to resume from a given part, and the completion
 * handler clears them after every run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using EDefterForms.Properties;
using EDefterLib.db;
using EDefterLib.Exceptions;
using EDefterLib.Service;
using EDefterLib.utils;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Runs on the worker thread. An exception thrown anywhere here stops all remaining parts
        /// and reaches BackgroundWorkerRunWorkerCompleted as e.Error. Parts are handled strictly in
        /// group order, because each part's line numbers depend on the counts of the groups before
        /// it.
        /// </summary>
        void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            // Forces a full garbage collection. The same call is repeated between the heavy steps
            // below, usually after record lists or ledger models have been set to null.
            System.GC.Collect();
            List<EDefterLib.Entity.DefterData> defterDatas = null;
            List<EDefterLib.Entity.DefterData> defterDatasEnvanter = null;

            bool includeCurrency = chkCurrency.Checked;
            int signType = 0;
            string envanterDefterTipi = string.Empty;

            // The combo box is read through Invoke, which runs the lambda on the UI thread and
            // waits for it, so signType is set before any part is built.
            Invoke((MethodInvoker)(() => {
                signType = SignTypeCmb.SelectedValue.ToInt();
            }));

            try{
                // A PartialPartCount of zero marks a fresh run rather than a resumed one, so the
                // stored ledger data for this year, month, company and branch is deleted first.
                // The company key is the database name for Sql connections and the user name for
                // any other DbType.
                if (PartialPartCount == 0)
                {
                    Service.DeleteDefterData(new EDefterLib.DataModel.NEdefter
                    {
                        YilKodu = SelectedYear,
                        AyKodu = SelectedMonth,
                        Sirket = ConnectionParams.DbType == EDefterLib.Enums.DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                        IsletmeKodu = ConnectionParams.IsletmeKodu,
                        SubeKodu = ConnectionParams.SubeKodu
                    });
                }

                // The master record supplies the header fields copied onto each part's first
                // record, and the fiscal year dates used for grouping below.
                EDefterLib.Entity.DefterData bFormMas = Service.GetBFormMas();
                CalculateLastLineNumber(bFormMas);
                // VknTckn takes TCKIMLIK when it has a value and falls back to IDENTIFIER
                // otherwise.
                ConnectionParams.VknTckn = string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK;

                ConnectionParams.Year = SelectedYear;
                ConnectionParams.Month = SelectedMonth;

                string file = Path.Combine(Path.GetTempPath(), "EDefterConsole.exe");
                // Writes the embedded EDefterConsole resource to the temp folder, replacing any
                // file already there.
                File.WriteAllBytes(file, Resources.EDefterConsole);

                backgroundWorker.ReportProgress(0, Resources.CollectingData);

                List<EDefterLib.DataModel.GroupedData> groupedDatas = null;

                // With no stored groups the part list is rebuilt: every part status goes back to
                // NotProcessed and the month's grouped data is read again.
                if (PartialDefterGroups.Count == 0)
                {
                    foreach (var item in PartDates)
                    {
                        item.PartStatus = EDefterLib.DataModel.PartStatusEnum.NotProcessed;
                    }

                    groupedDatas = Service.GetGroupedData(SelectedMonth, SelectedYear, bFormMas.FISCALYEARSTART);

                    // An empty or null result is replaced by one placeholder group dated the first
                    // of the month with YevNo 0, so the First() and Last() calls below always find
                    // an element.
                    if (groupedDatas == null || groupedDatas.Count == 0)
                    {
                        groupedDatas = groupedDatas ?? new List<EDefterLib.DataModel.GroupedData>();
                        groupedDatas.Add(new EDefterLib.DataModel.GroupedData
                        {
                            GroupCount = 1,
                            GroupDate = new DateTime(SelectedYear, SelectedMonth, 1),
                            YevNo = 0
                        });
                    }

                    // When no parts were chosen, one part covers the whole month. It starts on the
                    // fiscal year start day only when the fiscal year starts in this month and
                    // EDefterDonemAyBasi is false, and on day 1 otherwise. For example, a fiscal
                    // start of 15 March with March selected gives 15 March to 31 March. Its YevNo
                    // range spans the first and last grouped rows.
                    if (!PartDates.Any())
                    {
                        PartDates.Add(new EDefterLib.DataModel.PartDate
                        {
                            StartDate = new DateTime(SelectedYear, SelectedMonth, bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth && !bFormMas.EDefterDonemAyBasi ? bFormMas.FISCALYEARSTART.Day : 1),
                            EndDate = new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(1).AddDays(-1),
                            PartStatus = EDefterLib.DataModel.PartStatusEnum.NotProcessed,
                            StartYevNo = groupedDatas.First().YevNo,
                            EndYevNo = groupedDatas.Last().YevNo
                        });
                    }
                }

                // A fresh run groups the data by the part dates; a resumed run reuses
                // PartialDefterGroups as they were kept from the earlier run.
                var defterGroups = PartialPartCount == 0 ? Service.GroupDefterData(groupedDatas, PartDates) : PartialDefterGroups;

                // TotalPartCount is the number of groups and is passed to
                // HasUniqueIdErrorForCreation. A failure throws UniqueIdException before any part
                // is built, and the completion handler shows its message.
                TotalPartCount = defterGroups.Count;

                string uniqueIdErrorMessage;

                if (HasUniqueIdErrorForCreation(TotalPartCount, out uniqueIdErrorMessage))
                {
                    throw new EDefterLib.Exceptions.UniqueIdException(uniqueIdErrorMessage);
                }

                // Last day of the selected month; for example, February 2024 gives 29 February. A
                // group must end on this date to count as the closing part.
                var lastDateOfMonth = new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(1).AddDays(-1);
                // allGroupedAccountTotals is attached to the yevmiye, kebir and inventory models,
                // while globalGroupedAccountTotals feeds only the DefterRaporBerat totals.
                var allGroupedAccountTotals = Service.GetGroupedAccountTotals(SelectedMonth, SelectedYear, bFormMas.FISCALYEARSTART, false);
                List<EDefterLib.DataModel.GroupedAccountTotal> globalGroupedAccountTotals;
                // With WithDetail the global list is a separate copy of the totals, taken before
                // the tax detail totals are added below. Otherwise it is read again with the final
                // argument set to true.
                if (ConnectionParams.AccountDetailType == EDefterLib.Enums.AccountDetailType.WithDetail)
                {
                    globalGroupedAccountTotals = allGroupedAccountTotals.ToList();
                }
                else
                {
                    globalGroupedAccountTotals = Service.GetGroupedAccountTotals(SelectedMonth, SelectedYear, bFormMas.FISCALYEARSTART, true);
                }

                List<EDefterLib.DataModel.GroupedAccountInfo> groupedAccountInfos = new List<EDefterLib.DataModel.GroupedAccountInfo>();

                allGroupedAccountTotals = Service.AddTaxDetailGroupedAccountTotals(allGroupedAccountTotals);

                // groupedDatas is still null when stored groups were reused, so it is read here to
                // find the month's last YevNo.
                if (groupedDatas == null)
                {
                    groupedDatas = Service.GetGroupedData(SelectedMonth, SelectedYear, bFormMas.FISCALYEARSTART);
                }

                // lastYevNo identifies the closing part. A group that ends on it, or a group whose
                // YevNos are both zero, and that also ends on the last day of the month, is
                // treated as closing the month.
                int lastYevNo = groupedDatas.Last().YevNo;

                string defterRaporBeratDateErrorMessage;

                // Account info for the DefterRaporBerat XML is loaded only when the report date
                // check passes and some group is the closing part. Otherwise the list stays empty.
                if (Service.CheckDefterRaporBeratDate(SelectedMonth, SelectedYear, out defterRaporBeratDateErrorMessage))
                {
                    for (int i = 0; i < defterGroups.Count; i++)
                    {
                        EDefterLib.utils.DefterGroup defterGroup = defterGroups.ElementAt(i);

                        if (((defterGroup.EndYevNo != 0 && defterGroup.EndYevNo == lastYevNo) || (defterGroup.StartYevNo == 0 && defterGroup.EndYevNo == 0)) &&
                            defterGroup.EndDate == lastDateOfMonth)
                        {
                            groupedAccountInfos = Service.GetGroupedAccountInfo();
                        }
                    }
                }

                // These flags are set only while inventory ledgers are prepared, to choose the
                // inventory type.
                bool donemBasi = false;
                bool donemSonu = false;

                for (int i = 0; i < defterGroups.Count; i++)
                {
                    EDefterLib.utils.DefterGroup defterGroup = defterGroups.ElementAt(i);
                    // Part number 0 means the month goes out as a single part: one group, with the
                    // first part date ending on the last day of the month. Otherwise parts are
                    // numbered from 1 by position; for example, three groups give parts 1, 2 and
                    // 3.
                    int partNo = (defterGroups.Count == 1 && PartDates.First().EndDate == lastDateOfMonth) ? 0 : i + 1;

                    // A fiscal year that starts mid-month in the selected month, with
                    // EDefterDonemAyBasi false, forces part 1 even for a single whole-month group.
                    // An example is a fiscal start on 15 March.
                    if (partNo == 0 && bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth && bFormMas.FISCALYEARSTART.Day != 1 && !bFormMas.EDefterDonemAyBasi)
                    {
                        partNo = 1;
                    }

                    // On a resumed run, parts numbered below PartialPartCount are skipped; for
                    // example, PartialPartCount 3 skips parts 1 and 2. The counts of skipped
                    // groups still enter the line numbering below, because that sum is taken by
                    // position.
                    if (PartialPartCount != 0 && PartialPartCount > partNo)
                    {
                        continue;
                    }

                    CurrentPartCount = partNo;

                    // The previous part's records are dropped before the next part is loaded.
                    defterDatas = null;
                    GC.Collect();

                    backgroundWorker.ReportProgress(0, Resources.CollectingData);

                    // A group missing its start or end YevNo stops the run with
                    // NValidationException. The empty-month case is let through: both YevNos are
                    // 0, the highest EndYevNo among PartDates equals lastYevNo, and the group ends
                    // on the last day of the month, as with the placeholder group and part built
                    // above.
                    if ((defterGroup.StartYevNo == 0 || defterGroup.EndYevNo == 0) &&
                        !(defterGroup.StartYevNo == 0 && defterGroup.EndYevNo == 0 && PartDates.Max(t => t.EndYevNo) == lastYevNo && defterGroup.EndDate == lastDateOfMonth))
                    {
                        defterDatas = null;
                        throw new EDefterLib.Exceptions.NValidationException(Resources.FoundRecordsDontHaveItemNumbers);
                    }

                    GC.Collect();

                    defterDatas = Service.GetDefterData(defterGroup.StartDate, defterGroup.EndDate, defterGroup.StartYevNo, defterGroup.EndYevNo);

                    // With no records, a single record holding only the header fields is created,
                    // so a ledger for the part is still built and signed.
                    if (defterDatas == null || !defterDatas.Any())
                    {
                        defterDatas = defterDatas ?? new List<EDefterLib.Entity.DefterData>();
                        defterDatas.Add(new EDefterLib.Entity.DefterData
                        {
                            ABUILDINGNUMBER = bFormMas.ABUILDINGNUMBER,
                            ACCOUNTANTNAME = string.Format("{0} {1}", bFormMas.OnyTipiAck, bFormMas.ACCOUNTANTNAME).Trim(),
                            ACITY = bFormMas.ACITY,
                            ACONTACTPHONE = bFormMas.ACONTACTPHONE,
                            ACOUNTRY = bFormMas.ACOUNTRY,
                            AEMAIL = bFormMas.AEMAIL,
                            AFAXNUMBER = bFormMas.AFAXNUMBER,
                            APOSTAL = bFormMas.APOSTAL,
                            ASTREET = bFormMas.ASTREET,
                            ASTREET2 = bFormMas.ASTREET2,
                            AWEB = bFormMas.AWEB,
                            BUSINESSDESC = bFormMas.BUSINESSDESC,
                            ENTITYEMAIL = bFormMas.ENTITYEMAIL,
                            ENTITYPHONENUMBER = bFormMas.ENTITYPHONENUMBER,
                            ENTITYFAXNUMBER = bFormMas.ENTITYFAXNUMBER,
                            ENTITYWEBSITE = bFormMas.ENTITYWEBSITE,
                            FISCALYEAREND = bFormMas.FISCALYEAREND,
                            FISCALYEARSTART = bFormMas.FISCALYEARSTART,
                            HSVSACIKLAMA = bFormMas.HSVSACIKLAMA,
                            HSVSCESIDI = bFormMas.HSVSCESIDI,
                            HSVSNUMARASI = bFormMas.HSVSNUMARASI,
                            HSVSTARIHI = bFormMas.HSVSTARIHI,
                            IDENTIFIER = bFormMas.IDENTIFIER,
                            TCKIMLIK = bFormMas.TCKIMLIK,
                            OADDRESSCITY = bFormMas.OADDRESSCITY,
                            OADDRESSCOUNTRY = bFormMas.OADDRESSCOUNTRY,
                            OADDRESSPOSTAL = bFormMas.OADDRESSPOSTAL,
                            OADDRESSSTREET = bFormMas.OADDRESSSTREET,
                            OADDRESSSTREET2 = bFormMas.OADDRESSSTREET2,
                            OBUILDINGNUMBER = bFormMas.OBUILDINGNUMBER,
                            OIDENTIFIER = bFormMas.OIDENTIFIER,
                            EDEFTERSUBE_KODU = bFormMas.EDEFTERSUBE_KODU,
                            EDEFTERSUBEUNVAN = bFormMas.EDEFTERSUBEUNVAN,
                            MASCURRENCYCODE = bFormMas.CURRENCYCODE,
                            ALISFATDOVKUR = bFormMas.ALISFATDOVKUR,
                            SATISFATDOVKUR = bFormMas.SATISFATDOVKUR,
                            DIGERDOVKUR = bFormMas.DIGERDOVKUR,
                            IncludeCurrency = includeCurrency,
                            EDEFTERMUHURLEMETIP = signType

                        });

                    }

                    // The list is never empty at this point, so the header fields are always
                    // copied onto the first record. GetUniqueId is later given defterDatas[0].
                    if (defterDatas != null && defterDatas.Any())
                    {
                        defterDatas[0].ABUILDINGNUMBER = bFormMas.ABUILDINGNUMBER;
                        defterDatas[0].ACCOUNTANTNAME = string.Format("{0} {1}", bFormMas.OnyTipiAck, bFormMas.ACCOUNTANTNAME).Trim();
                        defterDatas[0].ACITY = bFormMas.ACITY;
                        defterDatas[0].ACONTACTPHONE = bFormMas.ACONTACTPHONE;
                        defterDatas[0].ACOUNTRY = bFormMas.ACOUNTRY;
                        defterDatas[0].AEMAIL = bFormMas.AEMAIL;
                        defterDatas[0].AFAXNUMBER = bFormMas.AFAXNUMBER;
                        defterDatas[0].APOSTAL = bFormMas.APOSTAL;
                        defterDatas[0].ASTREET = bFormMas.ASTREET;
                        defterDatas[0].ASTREET2 = bFormMas.ASTREET2;
                        defterDatas[0].AWEB = bFormMas.AWEB;
                        defterDatas[0].BUSINESSDESC = bFormMas.BUSINESSDESC;
                        defterDatas[0].ENTITYEMAIL = bFormMas.ENTITYEMAIL;
                        defterDatas[0].ENTITYPHONENUMBER = bFormMas.ENTITYPHONENUMBER;
                        defterDatas[0].ENTITYFAXNUMBER = bFormMas.ENTITYFAXNUMBER;
                        defterDatas[0].ENTITYWEBSITE = bFormMas.ENTITYWEBSITE;
                        defterDatas[0].FISCALYEAREND = bFormMas.FISCALYEAREND;
                        defterDatas[0].FISCALYEARSTART = bFormMas.FISCALYEARSTART;
                        defterDatas[0].HSVSACIKLAMA = bFormMas.HSVSACIKLAMA;
                        defterDatas[0].HSVSCESIDI = bFormMas.HSVSCESIDI;
                        defterDatas[0].HSVSNUMARASI = bFormMas.HSVSNUMARASI;
                        defterDatas[0].HSVSTARIHI = bFormMas.HSVSTARIHI;
                        defterDatas[0].IDENTIFIER = bFormMas.IDENTIFIER;
                        defterDatas[0].TCKIMLIK = bFormMas.TCKIMLIK;
                        defterDatas[0].OADDRESSCITY = bFormMas.OADDRESSCITY;
                        defterDatas[0].OADDRESSCOUNTRY = bFormMas.OADDRESSCOUNTRY;
                        defterDatas[0].OADDRESSPOSTAL = bFormMas.OADDRESSPOSTAL;
                        defterDatas[0].OADDRESSSTREET = bFormMas.OADDRESSSTREET;
                        defterDatas[0].OADDRESSSTREET2 = bFormMas.OADDRESSSTREET2;
                        defterDatas[0].OBUILDINGNUMBER = bFormMas.OBUILDINGNUMBER;
                        defterDatas[0].OIDENTIFIER = bFormMas.OIDENTIFIER;
                        defterDatas[0].EDEFTERSUBE_KODU = bFormMas.EDEFTERSUBE_KODU;
                        defterDatas[0].EDEFTERSUBEUNVAN = bFormMas.EDEFTERSUBEUNVAN;
                        defterDatas[0].MASCURRENCYCODE = bFormMas.CURRENCYCODE;
                        defterDatas[0].ALISFATDOVKUR = bFormMas.ALISFATDOVKUR;
                        defterDatas[0].SATISFATDOVKUR = bFormMas.SATISFATDOVKUR;
                        defterDatas[0].DIGERDOVKUR = bFormMas.DIGERDOVKUR;
                        defterDatas[0].IncludeCurrency = includeCurrency;
                        defterDatas[0].EDEFTERMUHURLEMETIP = signType;
                    }

                    // append previous counts
                    int count = 0;
                    // Sums Count over every group before this one by position. For example,
                    // earlier groups of 100 and 80 give 180 for the third group.
                    if (i != 0)
                    {
                        for (int index = i - 1; index >= 0; index--)
                        {
                            count += defterGroups.ElementAt(index).Count;
                        }
                    }

                    foreach (var item in defterDatas)
                    {
                        // Line numbers continue from the last stored line and the earlier groups.
                        // For example, LastLineNumber 500, count 180 and a record numbered 1 give
                        // 681. A record with no IDENTIFIER takes its TCKIMLIK.
                        item.EDEFTER_SIRA = LastLineNumber + item.EDEFTER_SIRA + count;
                        if (string.IsNullOrEmpty(item.IDENTIFIER))
                        {
                            item.IDENTIFIER = item.TCKIMLIK;
                        }
                    }

                    // This id, obtained with the false argument, is shared by the yevmiye,
                    // BuyukDefter and kebir models of this part.
                    int uniqueId = GetUniqueId(defterDatas[0], false, EDefterLib.Enums.DefterTypeEnum.YevmiyeDefter);

                    DateTime startDate = defterGroup.StartDate;
                    DateTime endDate = defterGroup.EndDate;

                    backgroundWorker.ReportProgress(0, Resources.BuildingWageInfo);

                    EDefterLib.DataModel.DorlevelDefter dorlevelDefter = Service.CreateDorlevelDefter(defterDatas, startDate, endDate, partNo, uniqueId, EDefterLib.Enums.DefterTypeEnum.YevmiyeDefter);

                    backgroundWorker.ReportProgress(0, Resources.ValidatingData);

                    // A non-empty validation result stops the whole run, and its message is shown
                    // in NValidationDialog by the completion handler. Parts saved earlier in the
                    // run are not undone here.
                    string validationResult = Service.ValidateData(dorlevelDefter);
                    

                    if (validationResult.Length > 0)
                    {
                        dorlevelDefter = null;
                        defterDatas = null;
                        throw new EDefterLib.Exceptions.NValidationException(validationResult);
                    }

                    // The totals are attached only after validation succeeds, and before the XML
                    // and berat are produced.
                    dorlevelDefter.AccountTotals = allGroupedAccountTotals;

                    GC.Collect();
                    backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningWageXml);
                    // The hash returned for the signed yevmiye XML is passed into its berat, so
                    // the XML must be created before the berat.
                    string hashValue = Service.CreateYeymiyeXmlAndSign(dorlevelDefter, ConnectionParams.CertificateSerial);

                    GC.Collect();
                    backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningWageApprovalXml);
                    Service.CreateBeratXmlAndSign(dorlevelDefter, hashValue, ConnectionParams.CertificateSerial);
                    hashValue = null;

                    GC.Collect();
                    backgroundWorker.ReportProgress(0, Resources.BuildingKebirInfo);
                    // A second model of type BuyukDefter is built from the same records and
                    // combined with the yevmiye model into the kebir model.
                    EDefterLib.DataModel.DorlevelDefter buyukDefter = Service.CreateDorlevelDefter(defterDatas, startDate, endDate, partNo, uniqueId, EDefterLib.Enums.DefterTypeEnum.BuyukDefter);

                    GC.Collect();
                    EDefterLib.DataModel.DorlevelDefter kebirDefter = Service.CreateKebirDefter(dorlevelDefter, buyukDefter, uniqueId);

                    GC.Collect();
                    backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningKebirXml);
                    // The kebir hash links the kebir berat to the signed kebir XML. AccountTotals
                    // is set on the kebir model after that XML is signed and before its berat is
                    // made.
                    string kebirHashValue = Service.CreateKebirXmlAndSign(kebirDefter, ConnectionParams.CertificateSerial);

                    GC.Collect();
                    backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningKebirApproval);
                    kebirDefter.AccountTotals = allGroupedAccountTotals;
                    Service.CreateBeratXmlAndSign(kebirDefter, kebirHashValue, ConnectionParams.CertificateSerial);

                    GC.Collect();

                    // The closing part, found by the same test as above, gets the DefterRaporBerat
                    // and, when due, the inventory ledgers. Every other part is saved directly.
                    if (Service.CheckDefterRaporBeratDate(SelectedMonth, SelectedYear, out defterRaporBeratDateErrorMessage))
                    {
                        if (((defterGroup.EndYevNo != 0 && defterGroup.EndYevNo == lastYevNo) || (defterGroup.StartYevNo == 0 && defterGroup.EndYevNo == 0)) &&
                            defterGroup.EndDate == lastDateOfMonth)
                        {
                            backgroundWorker.ReportProgress(0, Resources.BuildingDefterRaporBeratInfo);
                            // DefterRaporBerat gets its own id from GetUniqueId with the true
                            // argument, while this model is built with the part's yevmiye id.
                            EDefterLib.DataModel.DorlevelDefter buyukDefter2 = Service.CreateDorlevelDefter(defterDatas, startDate, endDate, partNo, uniqueId, EDefterLib.Enums.DefterTypeEnum.DefterRaporBerat);
                            GC.Collect();

                            int uniqueId2 = GetUniqueId(defterDatas[0], true, EDefterLib.Enums.DefterTypeEnum.DefterRaporBerat);
                            EDefterLib.DataModel.DorlevelDefter defterRaporBerat = Service.CreateDefterRaporBerat(dorlevelDefter, buyukDefter2, uniqueId2);
                            GC.Collect();

                            backgroundWorker.ReportProgress(0, Resources.CreatingDefterRaporBeratXml);

                            // Its totals are derived from globalGroupedAccountTotals through
                            // CheckNeededAccountTotals, not from the list the other ledgers use.
                            defterRaporBerat.AccountTotals = Service.CheckNeededAccountTotals(globalGroupedAccountTotals);

                            Service.CreateDefterRaporBeratXml(defterRaporBerat, groupedAccountInfos, ConnectionParams.CertificateSerial);

                            GC.Collect();

                            backgroundWorker.ReportProgress(0, Resources.SavingData);
                            // This is saved here before the inventory step, which later sets
                            // dorlevelDefter to null.
                            Service.ZipAndSaveEdefter(dorlevelDefter);
                            GC.Collect();

                            string envanterDateErrorMessage;

                            // Inventory ledgers are considered only when the inventory date check
                            // passes. In each branch below where none are built, dorlevelDefter is
                            // released.
                            if (Service.CheckEnvanterDefterDate(SelectedMonth, SelectedYear, out envanterDateErrorMessage))
                            {
                                List<EDefterLib.DataModel.GroupedData> groupedDatasA = null;
                                List<EDefterLib.utils.DefterGroup> envanterDefterGroups = null;

                                var newpartDates = new List<EDefterLib.DataModel.PartDate>();

                                // Inventory is built only when the master record asks for it and
                                // the selected month is the fiscal year's start or end month.
                                if (bFormMas.EDefterEnvanterOlusturulsun && ((bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth) || (bFormMas.FISCALYEAREND.Year == SelectedYear && bFormMas.FISCALYEAREND.Month == SelectedMonth)))
                                {
                                    donemBasi = bFormMas.FISCALYEARSTART.Year == SelectedYear && SelectedMonth == bFormMas.FISCALYEARSTART.Month;
                                    donemSonu = bFormMas.FISCALYEAREND.Year == SelectedYear && SelectedMonth == bFormMas.FISCALYEAREND.Month;

                                    // Type A is used for the start month and K for the end month.
                                    // When both fall in the selected month, A wins.
                                    if (donemBasi)
                                        envanterDefterTipi = "A";
                                    else if (donemSonu)
                                        envanterDefterTipi = "K";

                                    groupedDatasA = Service.GetGroupedDataEnvanter(SelectedMonth, SelectedYear, bFormMas.FISCALYEARSTART, envanterDefterTipi);


                                    // An empty or null result becomes one placeholder group dated
                                    // the first of the month with YevNo 0.
                                    if (groupedDatasA == null || groupedDatasA.Count == 0)
                                    {
                                        groupedDatasA = 
                                            new List<EDefterLib.DataModel.GroupedData> 
                                                { 
                                                    new EDefterLib.DataModel.GroupedData
                                                        {
                                                              GroupCount = 1, GroupDate = new DateTime(SelectedYear, SelectedMonth, 1), YevNo = 0
                                                        }
                                                };
                                    }

                                    // One part spans from the first to the last grouped row, by
                                    // both date and YevNo.
                                    newpartDates.Add(new EDefterLib.DataModel.PartDate
                                    {
                                     StartDate = groupedDatasA.First().GroupDate, EndDate = groupedDatasA.Last().GroupDate,
                                     PartStatus = EDefterLib.DataModel.PartStatusEnum.NotProcessed,
                                     StartYevNo = groupedDatasA.First().YevNo, EndYevNo = groupedDatasA.Last().YevNo 
                                    });
                                    // On a resumed run this reuses the stored
                                    // PartialEnvanterGroups.
                                    envanterDefterGroups = PartialEnvanterPartCount == 0 ? Service.GroupEnvanterData(groupedDatasA, newpartDates) : PartialEnvanterGroups;

                                    if (envanterDefterGroups != null)
                                    {
                                        backgroundWorker.ReportProgress(0, Resources.BuildingEnvanterInfo);

                                        int envanterPartNo = 0;
                                        int envanterIndex = -1;
                                        // envanterPartNo is 0 when there is only one group, and
                                        // otherwise 1, 2 and so on by position. It advances before
                                        // the empty check, so a skipped group still uses up its
                                        // number.
                                        foreach (EDefterLib.utils.DefterGroup defterGroup2 in envanterDefterGroups)
                                        {
                                            envanterIndex++;
                                            envanterPartNo = envanterDefterGroups.Count == 1 ? 0 : envanterPartNo + 1;

                                            DateTime startDateEnv = defterGroup2.StartDate;
                                            DateTime endDateEnv = defterGroup2.EndDate;

                                            defterDatasEnvanter = PrepareEnvanterDefterData(startDateEnv, endDateEnv, envanterDefterTipi, bFormMas, signType, includeCurrency);


                                            if (defterDatasEnvanter == null || !defterDatasEnvanter.Any()) // skip if no records exist.
                                                continue;

                                            // append previous counts
                                            count = 0;
                                            // This uses the position in envanterDefterGroups.
                                            if (envanterIndex != 0)
                                            {
                                                for (int index = envanterIndex - 1; index >= 0; index--)
                                                {
                                                    count += envanterDefterGroups.ElementAt(index).Count;
                                                }
                                            }
                                            

                                            foreach (var item in defterDatasEnvanter)
                                            {
                                                // Same renumbering as for the yevmiye records, but
                                                // continuing from LastLineNumberEnvanter.
                                                item.EDEFTER_SIRA = LastLineNumberEnvanter + item.EDEFTER_SIRA + count;
                                                if (string.IsNullOrEmpty(item.IDENTIFIER))
                                                {
                                                    item.IDENTIFIER = item.TCKIMLIK;
                                                }
                                            }
                                            // Each inventory group takes its id from its own first
                                            // record, using the true argument.
                                            int uniqueIdEnv = GetUniqueId(defterDatasEnvanter[0], true, EDefterLib.Enums.DefterTypeEnum.EnvanterDefter);

                                            EDefterLib.DataModel.DorlevelDefter dorlevelDefterEnvanter = Service.CreateDorlevelDefter(defterDatasEnvanter, startDateEnv, endDateEnv, envanterPartNo, uniqueIdEnv, EDefterLib.Enums.DefterTypeEnum.EnvanterDefter);
                                            // The tip is A when the fiscal year starts in the
                                            // selected month and K otherwise. Given the month
                                            // check above, this matches envanterDefterTipi.
                                            dorlevelDefterEnvanter.EnvanterDefterTip = (bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth) ? "A" : "K";

                                            GC.Collect();
                                            // The inventory ledger is built from this part's
                                            // yevmiye model, which is why dorlevelDefter is still
                                            // needed after it was saved.
                                            EDefterLib.DataModel.DorlevelDefter envanterDefter = Service.CreateEnvanterDefter(dorlevelDefter, dorlevelDefterEnvanter, uniqueIdEnv);
                                            envanterDefter.EnvanterDefterTip = (bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth) ? "A" : "K";

                                            GC.Collect();
                                            backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningEnvanterXml);
                                            // The returned hash ties the inventory berat below to
                                            // this signed XML.
                                            string envanterHashValue = Service.CreateEnvanterDefterXmlAndSign(envanterDefter, ConnectionParams.CertificateSerial);

                                            GC.Collect();

                                            backgroundWorker.ReportProgress(0, Resources.CreatingAndSigningEnvanterApproval);

                                             // envanterDefter is reassigned to the returned berat
                                             // model. The totals are set on that model, and the
                                             // tip is set on it again before saving.
                                             envanterDefter = Service.CreateEnvanterDefterBerat(dorlevelDefter, envanterDefter, uniqueIdEnv);
                                            envanterDefter.AccountTotals = allGroupedAccountTotals;

                                            Service.CreateBeratXmlAndSign(envanterDefter, envanterHashValue, ConnectionParams.CertificateSerial);

                                            GC.Collect();

                                            backgroundWorker.ReportProgress(0, Resources.SavingData);
                                            envanterDefter.EnvanterDefterTip = (bFormMas.FISCALYEARSTART.Year == SelectedYear && bFormMas.FISCALYEARSTART.Month == SelectedMonth) ? "A" : "K";
                                            Service.ZipAndSaveEdefter(envanterDefter);
                                            GC.Collect();
                                        }
                                        // dorlevelDefter is released only after every inventory
                                        // group has used it.
                                        dorlevelDefter = null;
                                    }
                                }
                                else
                                {
                                    dorlevelDefter = null;
                                }

                            }
                            else // envanter date check ends
                            {
                                dorlevelDefter = null;
                            }
                        }
                        else
                        {
                            // Parts that do not close the month are saved right away and their
                            // models released.
                            backgroundWorker.ReportProgress(0, Resources.SavingData);
                            Service.ZipAndSaveEdefter(dorlevelDefter);
                            GC.Collect();

                            dorlevelDefter = null;
                            kebirDefter = null;
                            kebirHashValue = null;
                        }
                    }
                    else // defter rapor berat date check ends
                    {
                        // When the report date check fails, every part is saved this way, without
                        // report or inventory ledgers.
                        backgroundWorker.ReportProgress(0, Resources.SavingData);
                        Service.ZipAndSaveEdefter(dorlevelDefter);
                        GC.Collect();

                        dorlevelDefter = null;
                        kebirDefter = null;
                        kebirHashValue = null;
                    }


                } // for ends
            }
            catch (MaxFileSizeExceededException)
            {
                // Records are released and the same exception is rethrown, so the completion
                // handler shows its message. Other exceptions leave the method without this step.
                defterDatas = null;
                GC.Collect();
                throw;
            }
        }

        /// <summary>
        /// Runs on the UI thread when the worker ends. All resume state is cleared whether the run
        /// succeeded or failed, so the next run is a fresh one and deletes the stored data for the
        /// month again.
        /// </summary>
        void BackgroundWorkerRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            opTimer.Stop();
            lblTimer.Text = string.Empty;
            lblPart.Text = string.Empty;
            lblPart.Visible = false;
            lblTimer.Visible = false;
            progressLbl.Text = string.Empty;
            progressInfoBox.Visible = false;
            // The create and interval buttons are enabled again for every outcome.
            edefterOlusturBtn.Enabled = true;
            btnInterval.Enabled = true;
            
            PartialPartCount = 0;
            PartialDefterGroups = new List<EDefterLib.utils.DefterGroup>();
            PartDates = new List<EDefterLib.DataModel.PartDate>();
            ConnectionParams.VknTckn = string.Empty;
            ConnectionParams.Month = 0;
            ConnectionParams.Year = 0;
            TotalPartCount = 0;
            LastLineNumber = 0;
            PartialEnvanterGroups = new List<EDefterLib.utils.DefterGroup>();
            PartialEnvanterPartCount = 0;
            LastLineNumberEnvanter = 0;

            // Only a run without an error binds the created ledgers and switches tabs. Each error
            // type is shown in its own way and leaves the tab unchanged.
            if (e.Error != null)
            {
                if (e.Error is EDefterLib.Exceptions.MaxFileSizeExceededException)
                {
                    MessageBox.Show(e.Error.Message, EDefterForms.Properties.Resources.ResourceManager.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e.Error is EDefterLib.Exceptions.UniqueIdException)
                {
                    MessageBox.Show(e.Error.Message, EDefterForms.Properties.Resources.ResourceManager.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (e.Error is EDefterLib.Exceptions.NValidationException)
                {
                    using (var nValidationDialog = new NValidationDialog(e.Error.Message)
                    {
                        StartPosition = FormStartPosition.CenterParent
                    })
                    {
                        if (nValidationDialog.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                }
                else if (e.Error is EDefterLib.Exceptions.ValidationException)
                {
                    // The cast follows the type test, and the dialog shows ValidationResults
                    // rather than the message text.
                    EDefterLib.Exceptions.ValidationException validationException = (EDefterLib.Exceptions.ValidationException)e.Error;

                    using (var validationDialog = new ValidationDialog(validationException.ValidationResults)
                    {
                        StartPosition = FormStartPosition.CenterParent
                    })
                    {
                        if (validationDialog.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                }
                else if (e.Error is EDefterLib.Exceptions.SignatureResultException)
                {
                    MessageBox.Show(e.Error.Message, EDefterForms.Properties.Resources.ResourceManager.GetString("Warning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    ShowThreadExceptionDialog(e.Error);
                }
            }
            else
            {
                // TotalPartCount was already reset above. On success the created ledgers are bound
                // and the tab at index 1 is selected.
                TotalPartCount = 0;
                BindCreatedDefters();
                eDefterTabControl.SelectedIndex = 1;
            }
        }

    }

}
