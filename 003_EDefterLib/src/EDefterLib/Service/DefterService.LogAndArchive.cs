/*
 * Handles error logging, grouping of ledger entries into parts, archive status listing, backup of
 * ledgers about to be deleted, and a delete-status query to the e-ledger web service. Most public
 * members delegate to the repository in _repo or read and write the shared ConnectionParams
 * settings. ProcessGroup works on three lists supplied by the caller: it reads data, splits and
 * updates the PartDate entries in partDates, and appends finished ranges to list. Archive rows are
 * turned into one DTO per stored file. BackupToBeDeletedZipFiles prepares a folder and passes all
 * fetched rows to SaveZipFiles, which writes the zips and returns their paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.utils;
using EDefterLib.EDefterWs;
using EDefterLib.Properties;
using Ionic.Zip;
using Dorlevel.Framework.Utils.NToolkit;
using Exception = System.Exception;
using Timer = System.Timers.Timer;

namespace EDefterLib.Service
{
    public partial class DefterService:IDefterService
    {
        #region Log
        /// <summary>
        /// Writes the header, followed by the exception text when one is given, as an Error log
        /// through the repository.
        /// </summary>
        public void LogError(string header, Exception exception = null)
        {
            StringBuilder logMessage = new StringBuilder();
            logMessage.Append(header);
            if (exception != null)
            {
                logMessage.Append(Environment.NewLine);
                logMessage.Append("Detail:");
                logMessage.Append(Environment.NewLine);
                logMessage.Append(exception);
            }
            // The text is cut to its first 4000 characters before insertion, so long stack traces
            // lose their tail.
            _repo.InsertLog(new EdefterLog { Aciklama = logMessage.Length <= 4000 ? logMessage.ToString() : logMessage.ToString().SafeSubstring(0,4000), LogType = LogTypeEnum.Error });
        }

        /// <summary>
        /// Turns each NotProcessed part into a DefterGroup and marks it Processed, unless its
        /// GroupCount total exceeds 100000. In that case the part is split: a new NotProcessed part
        /// is added for the leading entries, the original part is narrowed to the rest, and the
        /// loop stops.
        /// </summary>
        private void ProcessGroup(List<GroupedData> data, List<PartDate> partDates, List<DefterGroup> list)
        {
            // ToList takes a snapshot, so parts added to partDates during this call are not
            // visited until a later call.
            var sorted =
                partDates.Where(t => t.PartStatus == PartStatusEnum.NotProcessed).OrderBy(t => t.StartDate).ThenBy(t => t.StartYevNo).ToList();

            foreach (var ordered in sorted)
            {
                // A part with both YevNo bounds at 0 is recorded as an empty group without looking
                // at data.
                if (ordered.EndYevNo == 0 && ordered.StartYevNo == 0)
                {
                    ordered.PartStatus = PartStatusEnum.Processed;
                    list.Add(new DefterGroup
                    {
                        StartDate = ordered.StartDate,
                        EndDate = ordered.EndDate,
                        Count = 0, StartYevNo = 0, EndYevNo = 0
                    });
                    continue;
                }
                // The previous group is used to close date gaps, so no day is left out between
                // consecutive groups.
                var lastProcessed = list.Any()
                    ? list.Last()
                    : null;
                var tobeGrouped = data.Where(t =>
                    t.GroupDate >= ordered.StartDate &&
                    t.GroupDate <= ordered.EndDate &&
                    t.YevNo >= ordered.StartYevNo &&
                    t.YevNo <= ordered.EndYevNo);
                var sum = tobeGrouped.Sum(t => t.GroupCount);
                // A range made of a single YevNo cannot be split further, so it is accepted even
                // when its total is above the limit.
                if (sum <= 100000 || ordered.StartYevNo == ordered.EndYevNo)
                {
                    ordered.PartStatus = PartStatusEnum.Processed;
                    list.Add(new DefterGroup
                    {
                        StartDate = lastProcessed == null
                            ? ordered.StartDate
                            : ordered.StartDate.Subtract(lastProcessed.EndDate).Days > 1
                                ? lastProcessed.EndDate.AddDays(1)
                                : ordered.StartDate,
                        EndDate = ordered.EndDate,
                        Count = sum,
                        StartYevNo = ordered.StartYevNo,
                        EndYevNo = ordered.EndYevNo
                    });
                }
                else
                {
                    // Walks the matching entries in data order and keeps them while the running
                    // total stays at or below 100000.
                    var subsum = 0;
                    var checkYevNo = 0;
                    var shorterList = data.Where(x => x.GroupDate >= ordered.StartDate && x.GroupDate <= ordered.EndDate &&
                                                      x.YevNo >= ordered.StartYevNo && x.YevNo <= ordered.EndYevNo)
                        .TakeWhile(x =>
                        {
                            // checkYevNo is set before the test, so when TakeWhile stops it holds
                            // the YevNo of the entry that crossed the limit.
                            subsum += x.GroupCount;
                            checkYevNo = x.YevNo;
                            return subsum <= 100000;
                        }).ToList();

                    // If nothing is taken, the first entry alone is over the limit and the new
                    // part ends at that entry instead.
                    if (shorterList.Any() || checkYevNo != 0)
                    {
                        // Example: counts of 30000 for YevNo 1 to 10 give totals of 30000, 60000
                        // and 90000, then 120000 at YevNo 4. checkYevNo becomes 4-1=3, so the new
                        // part covers 1..3.
                        if (shorterList.Any())
                            checkYevNo -= 1;
                        // First throws InvalidOperationException if no entry in data has this
                        // YevNo.
                        var checkDate = data.First(t => t.YevNo == checkYevNo).GroupDate;

                        partDates.Add(new PartDate
                        {
                            StartDate = lastProcessed == null
                                ? ordered.StartDate
                                : ordered.StartDate.Subtract(lastProcessed.EndDate).Days > 1
                                    ? lastProcessed.EndDate.AddDays(1)
                                    : ordered.StartDate,
                            EndDate = checkDate,
                            PartStatus = PartStatusEnum.NotProcessed,
                            StartYevNo = ordered.StartYevNo,
                            EndYevNo = checkYevNo
                        });

                        // The part being split is still in partDates and matches its own end, so
                        // this normally finds it. It comes before the newly appended part in list
                        // order.
                        var exists = partDates.Where(t => t.EndDate == ordered.EndDate && t.EndYevNo == ordered.EndYevNo);
                        if (exists.Any())
                        {
                            checkDate = data.First(t => t.YevNo == checkYevNo + 1).GroupDate;
                            // The split part is narrowed to start after the new part (4..10 in the
                            // example above) and stays NotProcessed. The break leaves it and any
                            // later parts for another call.
                            exists.First().StartYevNo = checkYevNo + 1;
                            exists.First().StartDate = checkDate;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks the zip bytes into the folder of GetXmlPath() and returns the full path of the
        /// first entry. An archive with no entries makes First throw.
        /// </summary>
        private string ExtractZip(byte[] bytes)
        {
            var xmlFile = string.Empty;
            using (var compressed = new MemoryStream(bytes))
            {
                using (var zip = ZipFile.Read(compressed))
                {
                    xmlFile = zip.Entries.First().FileName;
                    var folder = Path.GetDirectoryName(GetXmlPath());
                    // Any existing file with the first entry's name is removed before extraction,
                    // and then any remaining clashes are overwritten silently.
                    DeleteLeftOvers($"{folder}\\{zip.Entries.First().FileName}");
                    zip.ExtractAll(folder, ExtractExistingFileAction.OverwriteSilently);
                    xmlFile = Path.Combine(folder, xmlFile);
                }
            }

            return xmlFile;
        }

        /// <summary>
        /// Like LogError, but the header is built from the runtime type name and the method name,
        /// and it is cut to 4000 characters in the same way.
        /// </summary>
        private void LogMethodError(string methodName, Exception exception = null)
        {
            StringBuilder logMessage = new StringBuilder();
            // GetType() returns the runtime type, so a derived service logs under its own name.
            logMessage.Append(GetType().Name);
            logMessage.Append("-");
            logMessage.Append(methodName);
            logMessage.Append(" çalıştırımında hata oluştu");
            if (exception != null)
            {
                logMessage.Append(Environment.NewLine);
                logMessage.Append("Detail:");
                logMessage.Append(Environment.NewLine);
                logMessage.Append(exception);
            }
            _repo.InsertLog(new EdefterLog { Aciklama = logMessage.Length <= 4000 ? logMessage.ToString() : logMessage.ToString().SafeSubstring(0,4000), LogType = LogTypeEnum.Error });
        }

        #endregion

        #region General
        
        public List<EdefterLog> GetLogs(DateTime startDateTime, DateTime endDateTime, LogTypeEnum logType)
        {
            return _repo.GetLogs(startDateTime, endDateTime, logType);
        }

        public void AddLog(EdefterLog log)
        {
            _repo.InsertCustomLog(log);
        }

        /// <summary>
        /// This asks the repository directly and does not take admin status into account. SetRights
        /// does grant the right to admins.
        /// </summary>
        public bool HasDeleteLedgerRight()
        {
            return _repo.CheckDeleteLedgerRight();
        }

        public int GetLastMaddeNo(string fisNo, int ayKodu, int year)
        {
            return _repo.GetLastMaddeNo(fisNo, ayKodu, year);
        }


        /// <summary>
        /// Returns true, with a formatted message, once today has reached TimeStampRequiredDays
        /// before the deadline for the given month. A setting of 0 or less turns the check off.
        /// </summary>
        public bool TimeStampRequired(int month, int year, out string errMsg)
        {
            errMsg = string.Empty;
            if (ConnectionParams.TimeStampRequiredDays <= 0) return false;

            // The deadline is the last day of the month plus three months. Example: month 1 gives
            // day 31, and AddMonths(3) clamps that to day 30 of month 4. With 10 days configured,
            // the check turns true from day 20 of month 4.
            var beratDate = new DateTime(year, month, 1);
            beratDate = beratDate.AddMonths(1);
            beratDate = beratDate.AddDays(-1);
            beratDate = beratDate.AddMonths(3);

            var lastDate = beratDate.AddDays(-1 * ConnectionParams.TimeStampRequiredDays);

            var today = DateTime.Now;
            // Today is truncated to midnight, so the comparison is made by calendar day only.
            var now = new DateTime(today.Year, today.Month, today.Day, 0, 0, 0);

            if (now >= lastDate)
            {
                errMsg = string.Format(Resources.TimeStampRequired, ConnectionParams.TimeStampRequiredDays);
                return true;
            }

            return false; 
        }

        public string GetDorlevelUser()
        {
            try
            {
                // Without a certificate serial, no stored user is read.
                if (string.IsNullOrEmpty(ConnectionParams.CertificateSerial)) return string.Empty;
                var encrypted = _repo.GetDorlevelUser();
                if (string.IsNullOrEmpty(encrypted)) return string.Empty;
                // The stored value is encrypted and is decrypted with the toolkit's routine before
                // it is returned.
                return Dorlevel.Framework.Utils.NToolkit.Security.DorlevelDecrypt(encrypted);
            }
            catch (Exception ex)
            {
                // Any failure is logged, and the caller gets an empty string instead of an
                // exception.
                LogMethodError("GetDorlevelUser", ex);
            }

            return string.Empty;
        }

        public void SetRights()
        {
            ConnectionParams.IsAdmin = _repo.IsDorlevelAdmin();
            // The || operator short-circuits, so for an admin the right queries are not run and
            // both rights are true.
            ConnectionParams.HasDeleteLedgerRight = ConnectionParams.IsAdmin || _repo.CheckDeleteLedgerRight();
            ConnectionParams.HasCreateLedgerByOrderNoRight = ConnectionParams.IsAdmin || _repo.CheckCreateLedgerByOrderNoRight();
        }

        #endregion

        #region Ledger

        public void FetchBerat(NEdefter defter)
        {
            // The repository fills the given NEdefter in place, including BeratXml, which
            // GetUniqueId checks next.
            _repo.FetchDefterRow(defter);
        }

        /// <summary>
        /// Returns the entry number part of the approved ledger's UniqueId, or 0 with errStr set
        /// when no approval berat can be found.
        /// </summary>
        public int GetUniqueId(NEdefter defter, out string errStr)
        {
            errStr = string.Empty;
            FetchBerat(defter);
            if (defter.BeratXml == null)
            {
                // The month is padded to two digits for the message, so 3 is shown as "03".
                errStr = string.Format(Resources.LedgerApprovalNotFound, defter.YilKodu, defter.AyKodu.ToString().PadLeft(2, '0'));
                return 0;
            }
            var approvalLedgerZipPath = ExtractBerat(defter);
            if (string.IsNullOrEmpty(approvalLedgerZipPath))
            {
                errStr = string.Format(Resources.LedgerApprovalNotFound, defter.YilKodu, defter.AyKodu.ToString().PadLeft(2, '0'));
                return 0;
            }
            var ledger = LedgerParser.Parse(File.ReadAllBytes(approvalLedgerZipPath), approvalLedgerZipPath);
            // After "YEV" is removed, characters 0-3 are the year, 4-5 the month and the rest the
            // entry number. An id shorter than 6 characters makes Substring throw.
            var id = ledger.UniqueId.Replace("YEV", "");
            var year = id.Substring(0, 4);
            var month = id.Substring(4, 2);
            var maddeNoStr = id.Substring(6);
            int maddeNo;
            // If TryParse fails, maddeNo stays 0, which is the same value returned for a missing
            // berat.
            int.TryParse(maddeNoStr, out maddeNo);
            int yearInt;
            int.TryParse(year, out yearInt);
            int monthInt;
            int.TryParse(month, out monthInt);
            return maddeNo;
        }
        #endregion

        #region Archive

        public bool CheckArchiveColumns()
        {
            return _repo.CheckArchiveColumns();
        }

        public IList<ArchivedLedgerDto> GetArchivedLedgers(NEdefter filter)
        {
            // Each archived row becomes several DTOs, one per stored file. FillArchiveDtoList
            // decides which ones.
            var archivedLedgers = _repo.GetArchivedLedgers(filter);
            var result = new List<ArchivedLedgerDto>();

            foreach (var archivedLedger in archivedLedgers)
            {
                FillArchiveDtoList(archivedLedger, result);
            }

            return result;
        }

        public IList<ArchivedLedgerDto> GetToBeArchivedLedgers(NEdefter filter)
        {
            // Uses the same expansion as GetArchivedLedgers, applied to rows still waiting to be
            // archived.
            var toBeArchivedLedgers = _repo.GetToBeArchivedLedgers(filter);
            var result = new List<ArchivedLedgerDto>();
            foreach (var archivedLedger in toBeArchivedLedgers)
            {
                FillArchiveDtoList(archivedLedger, result);
            }
            return result;
        }

        /// <summary>
        /// Tip 0 and Tip 1 each give their three ledger, berat and approval DTOs plus a
        /// report-berat DTO, 4 in all. Tip 3 gives three envanter DTOs. Any other Tip gives only
        /// the report-berat DTO.
        /// </summary>
        private void FillArchiveDtoList(ArchivedLedger archivedLedger, List<ArchivedLedgerDto> dtoList)
        {
            if (archivedLedger.Tip == 0)
            {
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.YevmiyeDefter));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.YevmiyeDefterBerat));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.YevmiyeDefterOnayBerat));
            }
            else if (archivedLedger.Tip == 1)
            {
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.BuyukDefter));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.BuyukDefterBerat));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.BuyukDefterOnayBerat));
            }

            // This is a separate if, not else-if, so its else branch also runs for Tip 0 and Tip
            // 1.
            if (archivedLedger.Tip == 3)
            {
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.EnvanterDefter));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.EnvanterDefterBerat));
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.EnvanterDefterOnayBerat));
            }
            else
            {
                dtoList.Add(MapArchiveLedger(archivedLedger, ArcLedgerTypeEnum.DefterRaporBerat));
            }
        }

        /// <summary>
        /// Copies the row's shared fields, then takes the status, server status, server message and
        /// file name from the column set that belongs to the requested file kind.
        /// </summary>
        private ArchivedLedgerDto MapArchiveLedger(ArchivedLedger archivedLedger, ArcLedgerTypeEnum arcLedgerType)
        {
            var result = new ArchivedLedgerDto
            {
                IsletmeKodu = archivedLedger.IsletmeKodu,
                AyKodu = archivedLedger.AyKodu,
                DosyaAdi = archivedLedger.DefterDosyaAdi,
                IncKeyNo = archivedLedger.IncKeyNo,
                Sirket = archivedLedger.Sirket,
                SubeKodu = archivedLedger.SubeKodu,
                YilKodu = archivedLedger.YilKodu,
                Tip = Convert.ToInt32(arcLedgerType)
            };
            switch (arcLedgerType)
            {
                case ArcLedgerTypeEnum.YevmiyeDefter:
                case ArcLedgerTypeEnum.BuyukDefter:
                case ArcLedgerTypeEnum.EnvanterDefter:
                    if (archivedLedger.DefterArsvDrm.HasValue)
                        result.ArsvDrm = archivedLedger.DefterArsvDrm.Value;

                    if (archivedLedger.DefterArsvSrvDrm.HasValue)
                        result.ArsvSrvDrm = archivedLedger.DefterArsvSrvDrm.Value;

                    result.ArsvSrvDrmAck = archivedLedger.DefterArsvSrvDrmAck;


                    // Only the bare file name is kept. Path.GetFileNameWithoutExtension drops both
                    // the directory and the extension.
                    result.DosyaAdi = Path.GetFileNameWithoutExtension(archivedLedger.DefterDosyaAdi);
                    break;
                case ArcLedgerTypeEnum.YevmiyeDefterBerat:
                case ArcLedgerTypeEnum.BuyukDefterBerat:
                case ArcLedgerTypeEnum.EnvanterDefterBerat:
                    if (archivedLedger.BeratArsvDrm.HasValue)
                        result.ArsvDrm = archivedLedger.BeratArsvDrm.Value;

                    if (archivedLedger.BeratArsvSrvDrm.HasValue)
                        result.ArsvSrvDrm = archivedLedger.BeratArsvSrvDrm.Value;

                    result.ArsvSrvDrmAck = archivedLedger.BeratArsvSrvDrmAck;

                    result.DosyaAdi = Path.GetFileNameWithoutExtension(archivedLedger.BeratDosyaAdi);
                    break;
                case ArcLedgerTypeEnum.YevmiyeDefterOnayBerat:
                case ArcLedgerTypeEnum.BuyukDefterOnayBerat:
                case ArcLedgerTypeEnum.EnvanterDefterOnayBerat:
                    if (archivedLedger.BeratOnayArsvDrm.HasValue)
                        result.ArsvDrm = archivedLedger.BeratOnayArsvDrm.Value;

                    if (archivedLedger.BeratOnayArsvSrvDrm.HasValue)
                        result.ArsvSrvDrm = archivedLedger.BeratOnayArsvSrvDrm.Value;

                    result.ArsvSrvDrmAck = archivedLedger.BeratOnayArsvSrvDrmAck;

                    result.DosyaAdi = Path.GetFileNameWithoutExtension(archivedLedger.BeratOnayDosyaAdi);
                    break;
                // The report berat reads the same berat columns and file name as the three berat
                // cases.
                case ArcLedgerTypeEnum.DefterRaporBerat:
                    if (archivedLedger.BeratArsvDrm.HasValue)
                        result.ArsvDrm = archivedLedger.BeratArsvDrm.Value;

                    if (archivedLedger.BeratArsvSrvDrm.HasValue)
                        result.ArsvSrvDrm = archivedLedger.BeratArsvSrvDrm.Value;

                    result.ArsvSrvDrmAck = archivedLedger.BeratArsvSrvDrmAck;

                    result.DosyaAdi = Path.GetFileNameWithoutExtension(archivedLedger.BeratDosyaAdi);
                    break;
                default:
                    // Any enum value not listed above is rejected.
                    throw new ArgumentOutOfRangeException("arcLedgerType", arcLedgerType, null);
            }

            // A status of 0 replaces whatever server message was copied with a fixed queued text.
            if (result.ArsvDrm == 0)
            {
                result.ArsvSrvDrmAck = "Yedeklenmek üzere kuyruğa alındı";
            }

            return result;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true when a marker file sits next to the executing assembly.
        /// </summary>
        public bool IsNoSign()
        {
            // CodeBase is a file URI, so it is converted to a local path before the directory is
            // taken.
            var folder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            return File.Exists(Path.Combine(folder, "edeftertestsign.dat"));
        }

        /// <summary>
        /// Returns null when there are no rows or the first row has no usable file name. Otherwise
        /// it writes zips for all rows into a subfolder of the first row's save path and returns
        /// their paths.
        /// </summary>
        public string[] BackupToBeDeletedZipFiles(NEdefter toBeDeleted)
        {
            var file = FetchDefterRows(toBeDeleted);
            if (file == null || !file.Any()) return null;
            var mainPath = GetGibSavePath(file.First());
            var arr = file.First().DefterDosyaAdi;
            if (string.IsNullOrEmpty(arr)) return null;
            // Splitting on '-' with RemoveEmptyEntries means a name made only of dashes counts as
            // empty.
            var allInputFiles = arr.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (!allInputFiles.Any()) return null;
            var individualPath = $@"{mainPath}\iptal edilenler-silinenler";
            // The folder is created when missing, so SaveZipFiles can write into it directly.
            if (!Directory.Exists(individualPath)) Directory.CreateDirectory(individualPath);
            return SaveZipFiles(file, individualPath);
        }

        /// <summary>
        /// Writes one or more zip files per ledger into path and returns their paths. What is
        /// written depends on Tip and Durum.
        /// </summary>
        private string[] SaveZipFiles(IEnumerable<NEdefter> defters, string path)
        {
            var zipFiles = new List<string>();
            if (!defters.Any()) return new string[2];


            foreach (var defter in defters)
            {
                var defterFile = Path.GetFileNameWithoutExtension(defter.DefterDosyaAdi);
                var oldLedgerZipName = $"{path}\\{defterFile}.zip";
                var beratFile = Path.GetFileNameWithoutExtension(defter.BeratDosyaAdi);
                // With Durum 2, a berat named B1 is written as GIB-B1.zip. The rebuilt approval
                // zip later takes the plain name B1.zip.
                var oldBeratZipName = $"{path}\\{(defter.Durum != 2 ? beratFile : $"GIB-{beratFile}")}.zip";
                // The true cases cover every Tip other than 2 with a Durum other than 2.
                // Everything else falls to default.
                switch (defter.Tip != 2 && defter.Durum != 2)
                {
                    // The guarded case must come before the plain true case, or it would never be
                    // chosen. Its check runs before Tip == 1 is tested.
                    case true when CheckConcurrentOnlyBuyukDefterBeratDate(defter.AyKodu, defter.YilKodu, out _) && defter.Tip == 1:
                        File.WriteAllBytes(oldLedgerZipName, defter.DefterXml);
                        File.WriteAllBytes(oldBeratZipName, defter.BeratXml);
                        zipFiles.Add(oldLedgerZipName);
                        zipFiles.Add(oldBeratZipName);
                        break;
                    case true:
                        // Otherwise the berat's XML files are extracted and repacked into a new
                        // berat zip. No ledger zip is written in this case.
                        var defterFiles = ExtractBeratFilesXmls(defter);
                        if (defterFiles != null && defterFiles.Length > 0)
                        {
                            var zipPath = $"{path}\\{beratFile}.zip";
                            using (var fileStream = new FileStream(oldBeratZipName, FileMode.Create))
                            {
                                using (var zip = new ZipFile())
                                {
                                    foreach (var xmlDosyasi in defterFiles)
                                    {
                                        // Each entry is read from its extracted XML file during
                                        // Save.
                                        zip.AddEntry(Path.GetFileName(xmlDosyasi), n => new FileStream(xmlDosyasi, FileMode.Open), (n, s) => s.Dispose());
                                    }
                                    // Saving opens each source file through the lambda and
                                    // disposes it after it has been written into the archive.
                                    zip.Save(fileStream);
                                }
                            }
                            zipFiles.Add(oldBeratZipName);
                        }

                        break;
                    // For Tip 2 or Durum 2, the stored ledger and berat bytes are written to disk
                    // unchanged.
                    default:
                        File.WriteAllBytes(oldLedgerZipName, defter.DefterXml);
                        File.WriteAllBytes(oldBeratZipName, defter.BeratXml);
                        zipFiles.Add(oldLedgerZipName);
                        zipFiles.Add(oldBeratZipName);
                        break;
                }

                // Approved ledgers get an extra zip of the XML with the berat's name, rebuilt from
                // the extracted files.
                if (defter.Durum == 2)
                {
                    var onayliDefter = ExtractXmls(defter, path);
                    // If extraction does not yield exactly three files, this ledger is skipped
                    // without an approval zip.
                    if (onayliDefter.Length != 3) continue;
                    var zipPath = oldBeratZipName.Replace("GIB-", "");
                    // The XML is expected at the zip path with .zip replaced by .xml. For example,
                    // B1.zip reads B1.xml from path.
                    var xmlFile = zipPath.Replace(".zip", ".xml");
                    using (var fileStream = new FileStream(zipPath, FileMode.Create))
                    {
                        using (var zip = new ZipFile())
                        {
                            var e = zip.AddEntry(Path.GetFileName(xmlFile), n => new FileStream(xmlFile, FileMode.Open), (n, s) => s.Dispose());
                            // The entry's timestamps are set to the ledger's record time instead
                            // of the time of extraction.
                            e.CreationTime = defter.KayitTarihi;
                            e.LastModified = defter.KayitTarihi;
                            e.ModifiedTime = defter.KayitTarihi;
                            zip.Save(fileStream);
                            // The approval zip is written in every case, but it is returned to the
                            // caller only when FromWings is set.
                            if (ConnectionParams.FromWings) zipFiles.Add(zipPath);
                        }
                    }
                }
            }
            return zipFiles.ToArray();
        }

        /// <summary>
        /// Asks the web service for the batch status of the berat and stores the code and
        /// description on sendFile. A SOAP fault is stored the same way instead of being thrown.
        /// </summary>
        public void QueryGibIfCanDelete(NEdefter sendFile)
        {
            try
            {
                
                var customBinding = new CustomBinding();
                var messageEncodingBindingElement = new MixedContentTypeMessageEncodingBindingElement
                {
                    MessageVersion = MessageVersion.Soap12,
                    WriteEncoding = Encoding.UTF8
                };
                customBinding.Elements.Add(messageEncodingBindingElement);
                // The largest int value allows responses of any size up to 2 GB.
                customBinding.Elements.Add(new HttpsTransportBindingElement { MaxReceivedMessageSize = 2147483647 });
                // This setting is process-wide and affects every later HTTPS connection made
                // through ServicePointManager.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var messages = new InspectedSoapMessages();
                // The TEST setting chooses between the test endpoint and the production endpoint.
                var client = new EDefterWSClient(customBinding, new System.ServiceModel.EndpointAddress(new Uri(_signatureSettings.TEST ? "https://edeftertest.gib.gov.tr/edefter/services/EDefterWsPort" : "https://edefter.gib.gov.tr/edefter/services/EDefterWsPort")));

                client.Endpoint.Behaviors.Add(new CapturingEndpointBehavior(messages));
                // The batch is identified by the berat file name without its extension.
                var status = client.getBatchStatus(Path.GetFileNameWithoutExtension(sendFile.BeratDosyaAdi));

                sendFile.ServisDurumKodu = status.durumKodu;
                sendFile.ServisDurumAck = status.durumAciklama;
            }
            catch (FaultException exf)
            {
                // A fault from the service is recorded with the default code and the fault text,
                // so the caller can inspect it without handling an exception.
                sendFile.ServisDurumKodu = Constants.DefaultServisDurumKodu;
                sendFile.ServisDurumAck = exf.Message;
            }
            catch (Exception ex)
            {
                // Other failures, such as transport errors, are logged and then rethrown to the
                // caller.
                LogMethodError("QueryGibIfCanDelete", ex);
                throw;
            }

        }
        #endregion
    }
}
