/*
 * Runs checks and packages files for ledger (defter) rows fetched through FetchDefterRows and the
 * repository. The account-total check parses the report berat's totals and rebuilds grouped totals
 * by streaming the XBRL GL entryDetail elements of each big-ledger archive. It then requires every
 * non-zero berat total to have a matching group. A family of date gates packs year and month into
 * a yyyyMM number and compares it, and today's date, with fixed cutoffs; SaveRestZipFiles uses one
 * of these gates to decide how each row is written. The remaining methods write stored archive
 * bytes or their extracted XML to disk, build new archives with DotNetZip, and zip a
 * firm/period/month folder tree for upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Exceptions;
using EDefterLib.utils;
using Ionic.Zip;
using log4net;
using EDefterLib.db;
using System.Web;
using EDefterLib.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using EDefterLib.Client;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Static, so all instances of the class log through the same log4net logger.
        /// </summary>
        private static readonly ILog Log = Logger.GetLogger(typeof(DefterService));

        private static Dictionary<string, string> tempZipDic = new Dictionary<string, string>();

        #region ” Kontrol fonksiyonları parçalandı, sadece KBD kanuni/KOD mali gerekli bakiyeyi kontrol edecek. “
        public bool CheckReportLedgerAccountTotals(EDefterLib.DataModel.NEdefter edefter)
        {
            List<NEdefter> kLedgers = FetchDefterRows(edefter);

            // A null or empty fetch leaves nothing to compare, so the check fails instead of
            // passing vacuously.
            if (kLedgers == null || !kLedgers.Any())
            {
                return false;
            }

            IEnumerable<NEdefter> kbdLedgerRows = kLedgers.Where(t => t.Tip == (int)DefterTypeEnum.BuyukDefter);

            // At least one big-ledger row is needed to rebuild the ledger-side totals.
            if (!kbdLedgerRows.Any())
            {
                return false;
            }

            IEnumerable<NEdefter> codLedgerRows = kLedgers.Where(t => t.Tip == (int)DefterTypeEnum.DefterRaporBerat);
            if (!codLedgerRows.Any())
            {
                return false;
            }

            // Only the first report-berat row's BeratXml is parsed, and a missing or empty payload
            // fails the check.
            byte[] beratXml = codLedgerRows.First().BeratXml;
            if (beratXml == null || beratXml.Length == 0)
            {
                return false;
            }

            var beratParserModel = LedgerParser.ParseAccountTotals(beratXml);
            List<GroupedAccountTotal> ledgerAccountTotals = GenerateAccountTotalsFromKLedgers(kbdLedgerRows);

            var uniqueTypesB = beratParserModel.AccountTotals.Select(t => t.AccountMainId).Distinct();
            var uniqueTypesD = ledgerAccountTotals.Select(t => t.AccountMainId).Distinct();
            bool isCountSame = uniqueTypesB.Count() == uniqueTypesD.Count();

            // Each non-zero berat total needs a ledger group with the same main account id, the
            // same debit/credit code and identical AmountAsString text, so amounts are matched on
            // their string form. Zero berat totals are ignored, and extra ledger groups with no
            // berat counterpart do not fail the check. If the berat has no non-zero totals, All
            // returns true.
            return
                beratParserModel.AccountTotals.Where(n => !n.Amount.Equals(0M)).All(groupedAccountTotal =>
                        ledgerAccountTotals.Any(t =>
                            t.AccountMainId.Equals(groupedAccountTotal.AccountMainId) &&
                            t.DebitCreditCode.Equals(groupedAccountTotal.DebitCreditCode) &&
                            t.AmountAsString.Equals(groupedAccountTotal.AmountAsString))
                    );
        }

        /// <summary>
        /// Streams each big-ledger archive and sums amounts into groups keyed by main account and
        /// debit/credit text, for comparison against the berat totals.
        /// </summary>
        private static List<GroupedAccountTotal> GenerateAccountTotalsFromKLedgers(IEnumerable<NEdefter> kLedgers)
        {
            var taxAccs = ConnectionParams.TaxDetailAccounts;
            var logs = new List<GroupedAccountTotal>();

            foreach (var kLedger in kLedgers)
            {
                // DefterXml holds a zip archive, and only its first entry is read as the ledger
                // XML.
                using (MemoryStream kLedgerProto = new MemoryStream(kLedger.DefterXml))
                {
                    using (var zip = ZipFile.Read(kLedgerProto))
                    {
                        var entry = zip.Entries.First();
                        var tempPath = Path.GetTempPath();
                        // The entry is extracted to the temp directory under its own entry name,
                        // overwriting any file with that name, then read back from disk and
                        // deleted after reading.
                        entry.Extract(tempPath, ExtractExistingFileAction.OverwriteSilently);
                        var fullPath = Path.Combine(tempPath, entry.FileName);
                        using (FileStream fs = File.OpenRead(fullPath))
                        {
                            using (XmlTextReader reader = new XmlTextReader(fs))
                            {
                                reader.WhitespaceHandling = WhitespaceHandling.None;
                                // With XmlResolver set to null, external DTDs and entities are not
                                // fetched while reading.
                                reader.XmlResolver = null;

                                while (reader.ReadToFollowing("entryDetail", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                {
                                    string mainId;
                                    // ReadToFollowing scans forward through the rest of the
                                    // document, not only inside the current entryDetail, so the
                                    // values read here are simply the next accountMainID, amount
                                    // and debitCreditCode in document order.
                                    if (reader.ReadToFollowing("accountMainID", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                    {
                                        mainId = reader.ReadElementContentAsString();
                                    }
                                    else
                                    {
                                        // When no such element remains, the reader is at end of
                                        // document, so the next entryDetail search returns false
                                        // and the loop ends.
                                        continue;
                                    }

                                    decimal amount;
                                    if (!reader.ReadToFollowing("amount", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                    {
                                        continue;
                                    }

                                    // The group-separator constant is replaced with the decimal
                                    // separator, and the result is parsed with the current
                                    // culture. If parsing fails, TryParse sets amount to 0 and the
                                    // entry still counts.
                                    decimal.TryParse(reader.ReadElementContentAsString()
                                        .Replace(Constants.numGrpSep,
                                            Constants.numDecSep)
                                        , out amount);

                                    // ReadElementContentAsString leaves the reader on the node
                                    // after amount. If that node is already debitCreditCode,
                                    // ReadToFollowing would move past it, so the search runs only
                                    // when the reader is not already on it.
                                    if ((reader.NodeType != XmlNodeType.Element || reader.LocalName != "debitCreditCode") &&
                                        !reader.ReadToFollowing("debitCreditCode", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                    {
                                        continue;
                                    }

                                    string debitCredit = reader.ReadElementContentAsString();

                                    // An existing group is looked up by AccountMainId and by
                                    // comparing DebitCreditCode with the raw debitCreditCode text.
                                    var existedRows = logs.Where(t =>
                                        t.AccountMainId.Equals(mainId) &&
                                        t.DebitCreditCode.Equals(debitCredit));

                                    bool exists = existedRows.Any();
                                    // A new group stores DebitCredit as "1" for "D" and as "2" for
                                    // any other code, e.g. "C" gives "2". A found group has the
                                    // amount added to its total.
                                    var log = !exists ? new GroupedAccountTotal()
                                    {
                                        AccountMainId = mainId,
                                        Amount = amount,
                                        DebitCredit = debitCredit.Equals("D") ? "1" : "2"
                                    } : existedRows.First();

                                    if (!exists)
                                        logs.Add(log);
                                    else
                                        log.Amount += amount;
                                }
                            }
                        }
                        // Runs after the FileStream is disposed, so the temp file is no longer
                        // open.
                        File.Delete(fullPath);
                    }
                }
            }

            return logs;
        }
        #endregion

        /// <summary>
        /// Gate for the report berat. yilAy is year*100+month, so month 3 packs as the year
        /// followed by 03 and compares correctly against the yyyyMM cutoff. A null year or month
        /// makes yilAy null, the comparison is false, and only the today check applies.
        /// </summary>
        public bool CheckDefterRaporBeratDate(int? month, int? year, out string errMsg)
        {
            errMsg = string.Empty;
            var tarih = new DateTime(2019, 1, 1);
            int? yilAy = year * 100 + month;
            var yilAyTarih = 201901;
            if (yilAy < yilAyTarih && yilAy != null)
            {
                errMsg = Properties.Resources.DefterRaporBeratDateNotValid;
                return false;
            }
            // Today at midnight is compared with the cutoff date, so the check also fails when the
            // machine clock is earlier than the cutoff.
            var sysdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (sysdate < tarih)
            {
                errMsg = Properties.Resources.DefterRaporBeratSysDateNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the call through to the repository. Any failure is logged, and the caller
        /// receives an NException carrying only the method name, without the original exception
        /// attached.
        /// </summary>
        public bool CheckMuhMasResYevNoExists(int month, int year)
        {
            try
            {
                return _repo.CheckMuhMasResYevNoExists(month, year);
            }
            catch (Exception e)
            {
                LogMethodError("CheckMuhMasResYevNoExists", e);
                throw new NException("HataKodu:" + "CheckMuhMasResYevNoExists");
            }
        }

        /// <summary>
        /// Inserts directly with no logging or wrapping, so repository exceptions reach the caller
        /// unchanged.
        /// </summary>
        public void AddReg(EdefterReg reg)
        {
            _repo.InsertReg(reg);
        }
        /// <summary>
        /// Same wrapping as CheckMuhMasResYevNoExists: errors are logged and rethrown as NException
        /// with the method name.
        /// </summary>
        public bool CheckLedgerAllowInfoShow()
        {
            try
            {
                return _repo.CheckLedgerAllowInfoShow();
            }
            catch (Exception e)
            {
                LogMethodError("CheckLedgerAllowInfoShow", e);
                throw new NException("HataKodu:" + "CheckLedgerAllowInfoShow");
            }
        }

        /// <summary>
        /// Same shape as CheckDefterRaporBeratDate, with a later cutoff and its own resource
        /// messages.
        /// </summary>
        public bool CheckConcurrentDefterBeratDate(int? month, int? year, out string errMsg)
        {
            errMsg = string.Empty;
            var tarih = new DateTime(2024, 1, 1);
            int? yilAy = year * 100 + month;
            var yilAyTarih = 202401;
            if (yilAy < yilAyTarih && yilAy != null)
            {
                errMsg = Properties.Resources.DefterBeratConcurrentUploadDateNotValid;
                return false;
            }
            var sysdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (sysdate < tarih)
            {
                errMsg = Properties.Resources.DefterBeratConcurrentUploadSysDateNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same shape again, with a later cutoff. SaveRestZipFiles uses it to decide whether a
        /// big-ledger row is written as its stored archives.
        /// </summary>
        public bool CheckConcurrentOnlyBuyukDefterBeratDate(int? month, int? year, out string errMsg)
        {
            errMsg = string.Empty;
            var tarih = new DateTime(2025, 1, 1);
            int? yilAy = year * 100 + month;
            var yilAyTarih = 202501;
            if (yilAy < yilAyTarih && yilAy != null)
            {
                errMsg = Properties.Resources.DefterBeratConcurrentOnlyBuyukDefterBeratUploadDateNotValid;
                return false;
            }

            var sysdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (sysdate < tarih)
            {
                errMsg = Properties.Resources.DefterBeratConcurrentOnlyBuyukDefterUploadSysDateNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Zips a single file and returns the archive path, or an empty string when nothing was
        /// written.
        /// </summary>
        public string SaveZipFile(string fileName, string pathTarget)
        {
            // Only the empty string returns early here.
            if (fileName == string.Empty)
            {
                return string.Empty;
            }
            string zippedFileName = string.Empty;

            // An empty pathTarget puts the zip beside the source. The name is the source name
            // without extension plus .zip, joined with a backslash, e.g. C:\in\a.xml becomes
            // C:\in\a.zip.
            string filePath = pathTarget != string.Empty ? pathTarget : Path.GetDirectoryName(fileName);
            string nameFileWE = Path.GetFileNameWithoutExtension(fileName);
            string zipFileName = string.Format(@"{0}\{1}.zip", filePath, nameFileWE);
            // GetDirectoryName returns null for a root path; in that case nothing is written and
            // an empty string is returned.
            if (filePath != null && zipFileName != string.Empty)
            {

                // FileMode.Create replaces any existing archive of the same name.
                using (var fs = new FileStream(zipFileName, FileMode.Create))
                {
                    using (var zipFile = new ZipFile())
                    {
                        // The opener and closer delegates make DotNetZip open the source only
                        // while Save writes the entry and dispose it afterwards, so the source
                        // must still exist when Save runs.
                        zipFile.AddEntry(Path.GetFileName(fileName), n => new FileStream(fileName, FileMode.Open), (n, s) => s.Dispose());
                        zipFile.Save(fs);
                    }
                }

                zippedFileName = zipFileName;
            }
            return zippedFileName;
        }

        /// <summary>
        /// Same shape as the other date gates, with its own cutoff and resource messages for the
        /// inventory ledger.
        /// </summary>
        public bool CheckEnvanterDefterDate(int? month, int? year, out string errMsg)
        {
            errMsg = string.Empty;
            var tarih = new DateTime(2026, 1, 1);
            int? yilAy = year * 100 + month;
            var yilAyTarih = 202601;
            if (yilAy < yilAyTarih && yilAy != null)
            {
                errMsg = Properties.Resources.EnvanterDefterDateNotValid;
                return false;
            }
            var sysdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
            if (sysdate < tarih)
            {
                errMsg = Properties.Resources.EnvanterDefterSysDateNotValid;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Muhafaza servisi e-logo tarafından E-Defter Muhafazası servisi gelişen güncellemeler dolayısı ile muhafaza servisini kullanıp kullanamayacağını organizasyon bilgilerini sorgulayarak tespit edilir.
        /// </summary>
        public BaseResponse QueryJalrilioIfCanUseKeepingEbookService(string vno)
        {
            BaseResponse response = new BaseResponse();

            try
            {
                // The TEST flag selects the test or the production endpoint, and the service's
                // reply is returned as it comes.
                var client = new RestOrganizationClient(_signatureSettings.TEST == true ? "https://consentapi-test.example" : "https://consentapi.example", _repo
                    , "<EBOOK_KEEPING_AUTH>", "<GB_AUTHORIZATION_KEEP>");
                response = client.CheckJalrilioIfCanUseKeepingEbookService(_signatureSettings.INTEGRATOR_USER, vno);
            }
            catch (Exception ex)
            {
                // Failures never propagate. The caller gets an Error result code and a message
                // containing the exception text, and the error is logged.
                response.ResultCode = ResultCodes.Error;
                response.ResultMessage = "E-logo muvafakatname ve saklama hizmeti sorgulama kontrolu gerçekleştirilemedi. Detay : " + ex.Message;
                LogError("E-logo denetim servis QueryJalrilioIfCanUseKeepingEbookService esnasinda hata oluştu", ex);
                return response;
            }

            return response;
        }

        /// <summary>
        /// Resolves the target folder from the first row through GetGibSavePath, then delegates.
        /// With no rows or no folder, it returns a two-element array of nulls instead of file
        /// paths.
        /// </summary>
        private string[] SaveRestZipFiles(IEnumerable<NEdefter> defters)
        {
            if (!defters.Any())
            {
                return new string[2] { null, null };
            }

            string gibSavePath = GetGibSavePath(defters.First());

            if (string.IsNullOrEmpty(gibSavePath))
            {
                return new string[2] { null, null };
            }

            return SaveRestZipFiles(defters, gibSavePath);
        }

        /// <summary>
        /// Writes one or more archives per row into path and returns the written paths that are
        /// meant to be reported.
        /// </summary>
        private string[] SaveRestZipFiles(IEnumerable<NEdefter> defters, string path)
        {
            var logs = new List<string>();

            if (!defters.Any())
            {
                return new string[2] { null, null };
            }
            foreach (var defter in defters)
            {
                // Rows with Tip 2 produce no files.
                if (defter.Tip == 2)
                {
                    continue;
                }
                string nameFileWE = Path.GetFileNameWithoutExtension(defter.DefterDosyaAdi);
                string zipFileName = string.Format(@"{0}\{1}.zip", path, nameFileWE);
                string nameFileWE2 = Path.GetFileNameWithoutExtension(defter.BeratDosyaAdi);
                // Approved rows get a GIB- prefix on the berat zip name, e.g. berat abc.xml gives
                // path\GIB-abc.zip when approved and path\abc.zip otherwise.
                string zipFileName2 = string.Format(@"{0}\{1}.zip", path, defter.Durum == (int)DurumEnum.Approved ? $"GIB-{nameFileWE2}" : nameFileWE2);
                // This branch handles rows that are neither report berat nor approved.
                if (defter.Tip != (int)DefterTypeEnum.DefterRaporBerat && defter.Durum != (int)DurumEnum.Approved)
                {
                    // From the big-ledger cutoff period on, a big-ledger row's stored DefterXml
                    // and BeratXml archives are written to disk unchanged. The discard ignores the
                    // gate's message.
                    if (CheckConcurrentOnlyBuyukDefterBeratDate(defter.AyKodu, defter.YilKodu, out _)
                        && defter.Tip == (int)DefterTypeEnum.BuyukDefter)
                    {
                        System.IO.File.WriteAllBytes(zipFileName, defter.DefterXml);
                        System.IO.File.WriteAllBytes(zipFileName2, defter.BeratXml);
                        logs.Add(zipFileName);
                        logs.Add(zipFileName2);
                    }
                    else
                    {
                        // Otherwise the files returned by ExtractBeratFilesXmls are packed into a
                        // new archive under the berat zip name. A row that yields no files is
                        // skipped with nothing recorded.
                        var files = ExtractBeratFilesXmls(defter);
                        if (files == null || files.Length == 0)
                        {
                            continue;
                        }
                        string rootZipFile = string.Format(@"{0}\{1}.zip", path, nameFileWE2);
                        using (var fs = new FileStream(zipFileName2, FileMode.Create))
                        {
                            using (var zipFile = new ZipFile())
                            {
                                foreach (string file in files)
                                    zipFile.AddEntry(Path.GetFileName(file), n => new FileStream(file, FileMode.Open), (n, s) => s.Dispose());
                                zipFile.Save(fs);
                            }
                        }
                        logs.Add(zipFileName2);
                    }
                }
                else
                {
                    // Report-berat rows and approved rows have both stored archives written as
                    // they are.
                    System.IO.File.WriteAllBytes(zipFileName, defter.DefterXml);
                    System.IO.File.WriteAllBytes(zipFileName2, defter.BeratXml);
                    logs.Add(zipFileName);
                    logs.Add(zipFileName2);
                }
                // Approved rows also get a berat zip without the GIB- prefix, built only when
                // ExtractXmls returns exactly three files.
                if (defter.Durum == (int)DurumEnum.Approved)
                {
                    var files = ExtractXmls(defter, path);
                    if (files.Length != 3)
                    {
                        continue;
                    }

                    // Replace removes every GIB- in the path, not just the prefix. For example,
                    // path\GIB-abc.zip gives path\abc.zip, and the archived file is path\abc.xml,
                    // which must exist when Save opens it.
                    var zipFileName3 = zipFileName2.Replace("GIB-", "");
                    var gibXmlName = zipFileName3.Replace(".zip", ".xml");
                    using (var fs = new FileStream(zipFileName3, FileMode.Create))
                    {
                        using (var zipFile = new ZipFile())
                        {
                            var entry = zipFile.AddEntry(Path.GetFileName(gibXmlName), n => new FileStream(gibXmlName, FileMode.Open), (n, s) => s.Dispose());
                            // Entry timestamps are set to the row's KayitTarihi, so the archive
                            // carries the registration time rather than the time of writing.
                            entry.CreationTime = defter.KayitTarihi;
                            entry.LastModified = defter.KayitTarihi;
                            entry.ModifiedTime = defter.KayitTarihi;
                            zipFile.Save(fs);
                            // This extra archive is written every time but is returned only when
                            // ConnectionParams.FromWings is set.
                            if (ConnectionParams.FromWings) logs.Add(zipFileName3);
                        }
                    }
                }
            }

            // Paths follow row order: two per row written as stored archives and one per repacked
            // row.
            return logs.ToArray();
        }

        /// <summary>
        /// Extracts every entry of each row's DefterXml and BeratXml archives into path,
        /// overwriting same-named files, so a name present in both archives keeps the berat
        /// version. Only entries ending in .xml, matched case-sensitively, are returned; other
        /// entries are extracted but not listed.
        /// </summary>
        private string[] SaveRestXmlFiles(IEnumerable<NEdefter> defters, string path)
        {
            var files = new List<String>();
            foreach (var defter in defters)
            {
                using (MemoryStream fileStream = new System.IO.MemoryStream(defter.DefterXml))
                {
                    using (var zip = ZipFile.Read(fileStream))
                    {
                        zip.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
                        foreach (var entry in zip.Entries)
                        {
                            if (entry.FileName.EndsWith(".xml", StringComparison.Ordinal))
                                files.Add(Path.Combine(path, entry.FileName));
                        }
                    }
                }
                using (MemoryStream fileStream = new System.IO.MemoryStream(defter.BeratXml))
                {
                    using (var zip = ZipFile.Read(fileStream))
                    {
                        zip.ExtractAll(path, ExtractExistingFileAction.OverwriteSilently);
                        foreach (var entry in zip.Entries)
                        {
                            if (entry.FileName.EndsWith(".xml", StringComparison.Ordinal))
                                files.Add(Path.Combine(path, entry.FileName));
                        }
                    }
                }
            }
            return files.ToArray();
        }
        /// <summary>
        /// Returns null for a null row and an empty string when the file name is missing.
        /// </summary>
        private string GetVknFromDefter(NEdefter defter)
        {
            if (defter == null) return null;

            string fileName = defter.DefterDosyaAdi;
            if (string.IsNullOrEmpty(fileName)) return string.Empty;

            // Dosya adını '-' göre parçalıyoruz
            string[] parts = fileName.Split(new[] { "-" }, StringSplitOptions.RemoveEmptyEntries);
            // For example, 123-abc.zip gives 123. A name made only of dashes yields no parts.
            if (!parts.Any()) return string.Empty;

            return parts[0]; // VKN genelde dosya adının başına yazılıyor
        }
        /// <summary>
        /// Joins the fiscal-year start and end, each formatted as dd.MM.yyyy, with a dash; the dots
        /// in the format are literal characters.
        /// </summary>
        private string GetPeriodFolderName(DefterData data)
        {
            var baslangic = data.FISCALYEARSTART.ToString("dd.MM.yyyy");
            var bitis = data.FISCALYEAREND.ToString("dd.MM.yyyy");
            return $"{baslangic}-{bitis}";
        }
        /// <summary>
        /// Extracts the selected rows' XML into baseFolder\vkn\period\month, zips the firm folder
        /// and returns the archive path. It throws when no rows are fetched or no XML is produced.
        /// </summary>
        public string PrepareFilesForUpload(NEdefter filter, string baseFolder, DefterData data, bool onlyEnvanter)
        {
            var defters = FetchDefterRows(filter);
            if (defters == null || !defters.Any())
                throw new Exception("Veritabanından defterler alınamadı.");

            // onlyEnvanter keeps just inventory-ledger rows; otherwise every other type is kept.
            var filteredByType = onlyEnvanter ? defters.Where(x => x.Tip == (int)DefterTypeEnum.EnvanterDefter).ToList() :
                defters.Where(x => x.Tip != (int)DefterTypeEnum.EnvanterDefter).ToList();

            // The VKN comes from the first of all fetched rows, not the filtered ones.
            var vkn = GetVknFromDefter(defters.First());
            var periodFolder = GetPeriodFolderName(data);

            // The month folder is the largest AyKodu across all fetched rows, padded to two
            // digits, e.g. 3 becomes 03.
            var maxMonthKodu = defters.Max(d => d.AyKodu);
            var monthFolder = maxMonthKodu.ToString().PadLeft(2, '0');

            var firmFolder = Path.Combine(baseFolder, vkn);
            var yearFolder = Path.Combine(firmFolder, periodFolder);
            var folderPath = Path.Combine(yearFolder, monthFolder);

            if (!Directory.Exists(folderPath))
                Directory.CreateDirectory(folderPath);

            var xmlFiles = SaveRestXmlFiles(filteredByType, folderPath);
            // An empty result, including when the filter left no rows, is reported as a failure to
            // build the folder structure.
            if (!xmlFiles.Any())
                throw new Exception("Klasör yapısı oluşturulamadı.");

            var zipFilePath = Path.Combine(baseFolder, vkn + ".zip");

            using (var zip = new ZipFile())
            {
                // The whole firm folder, including anything already under it from earlier runs or
                // other periods, is added under a root entry named after the VKN, and the archive
                // is saved as baseFolder\vkn.zip.
                zip.AddDirectory(firmFolder, Path.GetFileName(firmFolder));
                zip.Save(zipFilePath);
            }

            return zipFilePath;
        }
        private static readonly Dictionary<int, List<GroupedData>> GroupedDataDictionary
                    = new Dictionary<int, List<GroupedData>>();
    }
}
