/*
 * Covers four jobs for ledger records: recording upload results, storing the contents of
 * downloaded result packages, mapping remote status replies to local states, and building entry
 * header and detail models from flat ledger rows. After an upload, the returned document id and
 * message are written onto each ledger record through `_repo`. A later status query is turned into
 * a `DurumEnum` plus a flag, and the flag chooses the package type to download. The downloaded zip
 * is then split so that each XML entry is matched to its ledger record by file base name,
 * classified by `GetLedgerType`, re-zipped alone and stored by a repository call picked from that
 * classification.
 */
using Ionic.Zip;
using EDefterLib.DataModel;
using EDefterLib.DataModel.Cloud;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using EDefterLib.Properties;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// A null response leaves every record untouched. Otherwise each record gets the response
        /// Cid, the message, and FileSend status, persisted by two repository calls. Then the Cid
        /// is spread through the first record, to Envanter-type ledgers only or to every type
        /// except Envanter, depending on `isEnvanterDefter`.
        /// </summary>
        private void HandleUploadResponse(EbookDysSendLedgerResponse response, List<NEdefter> list, bool isEnvanterDefter)
        {
            if (response == null) return;
            foreach (var g in list)
            {
                g.MuhurDocumentId = response.Cid;
                // A null or empty message is stored as an empty string, never null.
                g.ServisDurumAck = string.IsNullOrEmpty(response.Message) ? string.Empty : response.Message;
                g.Durum = (int)DurumEnum.FileSend;
                _repo.UpdateDefterServisStatus(g);
                _repo.UpdateDefterStatus(g, DurumEnum.FileSend, true);
            }
            // The list must hold at least one record here, since `First` throws
            // `InvalidOperationException` on an empty list.
            NEdefter firstDefter = list.First();
            if (isEnvanterDefter)
            {
                _repo.UpdateDefterDocumentIdByUsingType(firstDefter, response.Cid, DefterTypeEnum.EnvanterDefter);
            }
            else
            {
                _repo.UpdateDefterDocumentIdExceptType(firstDefter, response.Cid, DefterTypeEnum.EnvanterDefter);
            }
        }

        /// <summary>
        /// The zip bytes are first written to a uniquely named file under `GetSavePath()` so they
        /// can be read with `ZipFile.Read`. The finally block removes that file on both success and
        /// failure. Exceptions from reading the zip itself still propagate after the delete.
        /// </summary>
        private void SaveDownloadedZip(List<NEdefter> groupDefter, byte[] zipBytes, DurumEnum durum)
        {
            var tempFile = Path.Combine(GetSavePath(), $"{Guid.NewGuid()}_dwnld.zip");
            File.WriteAllBytes(tempFile, zipBytes);

            try
            {
                using (Ionic.Zip.ZipFile zip = Ionic.Zip.ZipFile.Read(tempFile))
                {
                    // Maps each record's `IncKeyNo` to the entry base names it accepts. For
                    // example, DefterDosyaAdi "A.xml" and BeratDosyaAdi "B.zip" give keys "A", "B"
                    // and "GIB-B", so the approval file for berat "B" finds the same record. A
                    // repeated `IncKeyNo` overwrites the earlier key list.
                    var keysByIncKeyNo = new Dictionary<int, List<string>>(groupDefter.Count);
                    foreach (var g in groupDefter)
                    {
                        var keys = new List<string>();
                        var defterFile = g.DefterDosyaAdi;
                        if (!string.IsNullOrEmpty(defterFile))
                        {
                            var idDefter = Path.GetFileNameWithoutExtension(defterFile)?.Trim();
                            if (!string.IsNullOrEmpty(idDefter)) { keys.Add(idDefter); }
                        }
                        var beratFile = g.BeratDosyaAdi;
                        if (!string.IsNullOrEmpty(beratFile))
                        {
                            var idBerat = Path.GetFileNameWithoutExtension(beratFile)?.Trim();
                            if (!string.IsNullOrEmpty(idBerat))
                            {
                                keys.Add(idBerat);
                                keys.Add($"GIB-{idBerat}");
                            }
                        }
                        // Records with neither file name usable get no entry, so no zip entry can
                        // ever be matched to them.
                        if (keys.Count > 0) keysByIncKeyNo[g.IncKeyNo] = keys;
                    }

                    foreach (var ze in zip)
                    {
                        if (ze.IsDirectory)
                        {
                            continue;
                        }
                        // Folder parts inside the zip are dropped, so "x/A.xml" is matched and
                        // stored as "A.xml".
                        var baseFileName = Path.GetFileName(ze.FileName);
                        if (string.IsNullOrEmpty(baseFileName)) { continue; }
                        if (!baseFileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) { continue; }

                        var l = GetLedgerType(baseFileName);
                        if (!l.HasValue) { continue; }
                        // For an approved package, the plain berat files are skipped and only
                        // their GIB-prefixed approval versions are stored, along with ledger and
                        // report files.
                        if (durum == DurumEnum.Approved
                            && (l == LedgerTypeEnum.YevmiyeDefterBerat
                                || l == LedgerTypeEnum.BuyukDefterBerat
                                || l == LedgerTypeEnum.EnvanterDefterBerat))
                        {
                            continue;
                        }

                        var baseName = Path.GetFileNameWithoutExtension(baseFileName);

                        // Linear search over the map, comparing exact case-sensitive names; the
                        // first record found wins. `-1` marks an entry that belongs to no record,
                        // and such entries are skipped.
                        int incKeyNo = -1;
                        foreach (var kv in keysByIncKeyNo)
                        {
                            var keys = kv.Value;
                            if (keys.Contains(baseName, StringComparer.Ordinal))
                            {
                                incKeyNo = kv.Key;
                                break;
                            }
                        }
                        if (incKeyNo == -1) { continue; }

                        byte[] entryBytes;
                        using (var ms = new MemoryStream())
                        {
                            ze.Extract(ms);
                            entryBytes = ms.ToArray();
                        }
                        // An entry that extracts to zero bytes is skipped, so an empty file never
                        // overwrites stored data.
                        if (entryBytes == null || entryBytes.Length == 0) { continue; }

                        // Each entry is stored as a one-file zip under its base name; the
                        // repository calls below receive zip bytes, not raw XML.
                        byte[] zippedBytes;
                        using (var ms = new MemoryStream())
                        {
                            using (var zipOut = new Ionic.Zip.ZipFile())
                            {
                                zipOut.AddEntry(baseFileName, entryBytes);
                                zipOut.Save(ms);
                                zippedBytes = ms.ToArray();
                            }
                        }

                        // A failure while storing one entry is only logged, so the remaining
                        // entries are still processed.
                        try
                        {
                            switch (l)
                            {
                                case LedgerTypeEnum.YevmiyeDefterBeratGib:
                                case LedgerTypeEnum.BuyukDefterBeratGib:
                                case LedgerTypeEnum.EnvanterDefterBeratGib:
                                    _repo.UploadDefterOnay(zippedBytes, incKeyNo, Resources.BeratApprovalUploadedSuccessfullyFromService);
                                    break;
                                case LedgerTypeEnum.YevmiyeDefter:
                                case LedgerTypeEnum.BuyukDefter:
                                case LedgerTypeEnum.EnvanterDefter:
                                    _repo.UpdateDefterData(zippedBytes, incKeyNo, "");
                                    break;
                                case LedgerTypeEnum.YevmiyeDefterBerat:
                                case LedgerTypeEnum.BuyukDefterBerat:
                                case LedgerTypeEnum.EnvanterDefterBerat:
                                    _repo.UpdateDefterBeratData(zippedBytes, incKeyNo, "");
                                    break;
                                case LedgerTypeEnum.DefterRaporBerat:
                                    _repo.UpdateDefterRaporData(zippedBytes, incKeyNo, "");
                                    break;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogMethodError("SaveDownloadedZip", ex);
                        }
                    }
                }
            }
            finally
            {
                // A failed cleanup is ignored so that it cannot hide the method's own result or
                // exception.
                try { File.Delete(tempFile); } catch { }
            }
        }

        /// <summary>
        /// Classifies an entry by name markers. A case-sensitive "GIB-" prefix selects the approval
        /// variants, and only berat markers are checked in that branch. For example,
        /// "GIB-A-YB-1.xml" gives YevmiyeDefterBeratGib, "A-E-1.xml" gives EnvanterDefter, and
        /// "GIB-A-Y-1.xml" gives null. When several markers appear, the first check in the listed
        /// order decides.
        /// </summary>
        private LedgerTypeEnum? GetLedgerType(string entryfileName)
        {
            if (!entryfileName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)) return null;
            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(entryfileName);
            if (fileNameWithoutExtension.StartsWith("GIB-", StringComparison.Ordinal))
            {
                if (fileNameWithoutExtension.Contains("-YB-")) return LedgerTypeEnum.YevmiyeDefterBeratGib;
                if (fileNameWithoutExtension.Contains("-KB-")) return LedgerTypeEnum.BuyukDefterBeratGib;
                if (fileNameWithoutExtension.Contains("-EB-")) return LedgerTypeEnum.EnvanterDefterBeratGib;
            }
            else
            {
                if (fileNameWithoutExtension.Contains("-YB-")) return LedgerTypeEnum.YevmiyeDefterBerat;
                if (fileNameWithoutExtension.Contains("-KB-")) return LedgerTypeEnum.BuyukDefterBerat;
                if (fileNameWithoutExtension.Contains("-EB-")) return LedgerTypeEnum.EnvanterDefterBerat;
                if (fileNameWithoutExtension.Contains("-Y-")) return LedgerTypeEnum.YevmiyeDefter;
                if (fileNameWithoutExtension.Contains("-K-")) return LedgerTypeEnum.BuyukDefter;
                if (fileNameWithoutExtension.Contains("-E-")) return LedgerTypeEnum.EnvanterDefter;
                if (fileNameWithoutExtension.Contains("-DR-")) return LedgerTypeEnum.DefterRaporBerat;
            }
            return null;
        }

        /// <summary>
        /// True selects the signed package and false selects the approval package; the value comes
        /// from the flag set by `MapStatusToDurum`.
        /// </summary>
        private string GetDownloadPackageType(bool isSignedFileDownloadable)
        {
            if (isSignedFileDownloadable) { return "SIGNED"; }
            return "GIBAPPROVAL";
        }

        /// <summary>
        /// The numeric `PackageStatusCode` takes priority over `StatusCode`. The string fields are
        /// used only when both codes are null, and on that path the flag stays false.
        /// </summary>
        private DurumEnum MapStatusToDurum(EbookDysQueryStatusResponse resp, out bool isSignedFileDownloadable)
        {
            isSignedFileDownloadable = false;
            var statusCode = resp.PackageStatusCode.HasValue ? resp.PackageStatusCode : resp.StatusCode;
            if (statusCode.HasValue)
            {
                switch (statusCode.Value)
                {
                    // Constant cases come before the range guard, so 2000 and 1010, though at
                    // least 810, still map to Approved with the flag false.
                    case 2000:
                    case 950:
                    case 1010:
                        isSignedFileDownloadable = false;
                        return DurumEnum.Approved;
                    // Any other code from 810 upward except 899 means the signed file can be
                    // fetched; for example, 1500 gives FileSend with the flag true, while 899
                    // falls to the default, FileSend with the flag false.
                    case var code when code >= 810 && code != 899:
                        isSignedFileDownloadable = true;
                        return DurumEnum.FileSend;
                    case 499:
                    case 599:
                    case 699:
                        // These failure codes put the record back to FileCreated.
                        return DurumEnum.FileCreated;
                    default:
                        return DurumEnum.FileSend;
                }
            }
            else
            {
                // Fallback to string-based parsing
                var status = resp?.PackageStatus ?? resp?.Status ?? string.Empty;
                // Exact, case-sensitive matches only; any other or empty status keeps the record
                // at FileSend.
                switch (status)
                {
                    case "PACKET_COMPLETED":
                    case "PACKET_GIB_RECEIVED":
                    case "PACKET_GIB_APPROVED_UPLOADED":
                        return DurumEnum.Approved;
                    case "PACKET_PROCESS_FAILED":
                    case "PACKET_DOWNLOAD_FAILED":
                    case "PACKET_SIGN_FAILED":
                        return DurumEnum.FileCreated;
                    default:
                        return DurumEnum.FileSend; // Default for unknown statuses
                }
            }
        }

        /// <summary>
        /// Returns false only when the branch values mix null and non-null. For example, {null, 5}
        /// gives false, while {3, 5}, {null} or an empty set give true. Errors are logged and
        /// rethrown, not turned into a result.
        /// </summary>
        public bool CheckDistinctBFormBranch()
        {
            try
            {
                var distinctValues = _repo.GetDistinctBFormBranch();
                if (distinctValues.Count <= 1) return true;
                bool hasNull = distinctValues.Any(t => !t.HasValue);
                bool hasValue = distinctValues.Any(t => t.HasValue);
                bool isMatch = !(hasNull && hasValue);
                return isMatch;
            }
            catch (Exception ex)
            {
                LogMethodError("CheckDistinctBFormBranch", ex);
                throw; // Yeniden fırlat - caller'a doğrudan haber ver
            }
        }

        /// <summary>
        /// Zip Paketi Dönüştürür.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public string ExtractZip(string filePath)
        {
            // Returns the full path of the first entry after extracting every entry beside the
            // zip, overwriting existing files. An empty zip throws at `First`.
            string zipFileName = string.Empty;
            
            // Preload stream'i memory'ye al - file handle hemen kapat
            using (var preloadStream = new MemoryStream(File.ReadAllBytes(filePath)))
            using (var zip = ZipFile.Read(preloadStream))
            {
                zipFileName = zip.Entries.First().FileName;
                var path = Path.GetDirectoryName(filePath);
                // Leftovers at the first entry's target path are removed before anything is
                // extracted.
                DeleteLeftOvers(path + "\\" + zip.Entries.First().FileName);
                // An empty directory part falls back to the current directory for the bounds
                // check.
                var baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(path) ? "." : path);
                // Every entry is checked before any is extracted, so an entry like "../x.xml"
                // throws `IOException` with nothing written.
                foreach (var entry in zip.Entries)
                {
                    var targetFullPath = Path.GetFullPath(Path.Combine(baseFullPath, entry.FileName));
                    if (!IsWithinDirectory(baseFullPath, targetFullPath))
                    {
                        throw new IOException($"Zip entry '{entry.FileName}' is outside the target directory.");
                    }
                }
                foreach (var entry in zip.Entries)
                {
                    entry.Extract(path, ExtractExistingFileAction.OverwriteSilently);
                }
                zipFileName = Path.Combine(path, zipFileName);
            }

            return zipFileName;
        }

        /// <summary>
        /// Compares paths case-insensitively. A target equal to the base counts as inside.
        /// Otherwise the target must start with the base plus a separator, so "C:\data2\f" is not
        /// treated as inside "C:\data".
        /// </summary>
        private static bool IsWithinDirectory(string baseFullPath, string targetFullPath)
        {
            var trimmedBase = baseFullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var trimmedTarget = targetFullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (string.Equals(trimmedBase, trimmedTarget, StringComparison.OrdinalIgnoreCase)) return true;
            return targetFullPath.StartsWith(trimmedBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        public void AddToArchiveQueue(NEdefter filter)
        {
            _repo.AddToArchiveQueue(filter);
        }

        /// <summary>
        /// Serialises the XML into memory and returns the bytes of a zip holding it under
        /// `fileName`. The first stream must be rewound, because the zip reads it from its current
        /// position when `Save` runs.
        /// </summary>
        private static byte[] GetZippedFileByteArray(XmlDocument document, string fileName)
        {
            MemoryStream ms1 = new MemoryStream();
            MemoryStream ms2 = new MemoryStream();
            document.Save(ms1);
            ms1.Seek(0, SeekOrigin.Begin);
            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry(fileName, ms1);
                zip.Save(ms2);
            }
            ms2.Seek(0, SeekOrigin.Begin);
            var array = ms2.ToArray();
            return array;
        }

        /// <summary>
        /// Writes the XML to one temporary file and a zip of it, with entry name `fileName`, to
        /// another. Only the zip's path is returned. The source stream is rewound and kept open
        /// until the zip is saved, because its content is read at that point.
        /// </summary>
        private static string SaveToTemp(XmlDocument document, string fileName)
        {
            var verilerFilename = Path.GetTempFileName();
            using (var source = new FileStream(Path.GetTempFileName(), FileMode.Create))
            using (var temp = new FileStream(verilerFilename, FileMode.Create))
            {
                document.Save(source);
                source.Seek(0, SeekOrigin.Begin);
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddEntry(fileName, source);
                    zip.Save(temp);
                }
            }

            return verilerFilename;
        }

        /// <summary>
        /// Zips an existing XML file into a new temporary file under entry name `fileName` and
        /// returns that temp path; the XML file must already exist, as it is opened with
        /// `FileMode.Open`.
        /// </summary>
        private static string SaveToTemp(string xmlFileName, string fileName)
        {
            var verilerFilename = Path.GetTempFileName();
            using (var temp = new FileStream(verilerFilename, FileMode.Create))
            using (var source = new FileStream(xmlFileName, FileMode.Open))
            {
                using (ZipFile zip = new ZipFile())
                {
                    zip.AddEntry(fileName, source);
                    zip.Save(temp);
                }
            }

            return verilerFilename;
        }

        /// <summary>
        /// Builds one header per distinct FISNO. Header fields come from the group's first row, and
        /// each row becomes a detail line.
        /// </summary>
        private static List<EntryHeader> CreateEntryHeaders(List<DefterData> defterDataList, LedgerUser[] ledgerUsers, DefterTypeEnum type)
        {
            // Totals are keyed "fisNo|ba", and each amount is rounded to two decimals before
            // summing. For example, FISNO 10 rows with BA "1" and amounts 100.004 and 50 give
            // "10|1" → 150.00.
            var totalDebitCredit = defterDataList.AsEnumerable()
                .GroupBy(r => new { fisNo = r.FISNO, ba = Convert.ToInt32(r.BA) })
                .Select(g => new { g.Key.fisNo, g.Key.ba, Sum = g.Sum(t => Math.Round(Convert.ToDouble(t.TUTAR), 2)) })
                .ToDictionary(t => $"{t.fisNo}|{t.ba}", t => t.Sum);

            var details = defterDataList.AsEnumerable()
                .GroupBy(r => new { fisNo = r.FISNO })
                .Select(g => g);


            var headers = new List<EntryHeader>(details.Count());
            foreach (var group in details)
            {
                var firstDetail = group.First();
                // The BA 2 total is written to TotalCredit and the BA 1 total to TotalDebit. A
                // missing key yields "0", and any comma from the current culture is replaced with
                // a dot.
                var tDdebitKey = $"{group.Key.fisNo}|{(int)2}";
                var tCreditKey = $"{group.Key.fisNo}|{(int)1}";
                // A branch code of -999 leaves the batch fields empty; any other code is
                // zero-padded to four digits, e.g. 7 → "0007". Envanter ledgers take their counter
                // from RES_YEVM_NO_ENV.
                var header = new EntryHeader
                {
                    BatchId = firstDetail.EDEFTERSUBE_KODU == -999 ? string.Empty : firstDetail.EDEFTERSUBE_KODU.ToString().PadLeft(4, '0'),
                    BatchDescription = firstDetail.EDEFTERSUBE_KODU == -999 ? string.Empty : $"{firstDetail.EDEFTERSUBEUNVAN} {"Şubesi"}",
                    EnteredBy = GetLedgerUsername(ledgerUsers, firstDetail.KAYITYAPANKUL),
                    EnteredDate = firstDetail.TARIH.ToString("yyyy-MM-dd"),
                    EntryNumber = group.Key.fisNo,
                    EntryComment = firstDetail.MASACIK1,
                    TotalCredit = totalDebitCredit.ContainsKey(tDdebitKey) ? $"{totalDebitCredit[tDdebitKey]:0.00}".Replace(",", ".") : "0",
                    TotalDebit = totalDebitCredit.ContainsKey(tCreditKey) ? $"{totalDebitCredit[tCreditKey]:0.00}".Replace(",", ".") : "0",
                    EntryNumberCounter = (type != DefterTypeEnum.EnvanterDefter) ? firstDetail.RES_YEVM_NO.ToString() : firstDetail.RES_YEVM_NO_ENV.ToString(),
                    EntryDetails = new List<EntryDetail>(group.Count())
                };

                // Each detail receives the first row of the whole list, not of its group, as the
                // source of the currency settings. An empty list yields no groups, so index 0 is
                // never read.
                foreach (var entryDetail in group.Select(detail => CreateEntryDetail(detail, defterDataList[0], type)))
                {
                    header.EntryDetails.Add(entryDetail);
                }

                headers.Add(header);
            }

            return headers;
        }

        /// <summary>
        /// BA "1" becomes "D" and any other value "C". Account codes are trimmed only when
        /// non-empty. Document number and date are filled only when DOCTYPE is set, and a DOCDATE
        /// of `DateTime.MinValue` counts as no date.
        /// </summary>
        private static EntryDetail CreateEntryDetail(DefterData detail, DefterData firstRow, DefterTypeEnum type)
        {
            var ed = new EntryDetail
            {
                LineNumber = detail.EDEFTER_SIRA,
                LineNumberCounter = (type != DefterTypeEnum.EnvanterDefter) ? detail.RES_YEVM_NO : detail.RES_YEVM_NO_ENV,
                AccountMainId = string.IsNullOrEmpty(detail.ANA_HES_KOD) ? detail.ANA_HES_KOD : detail.ANA_HES_KOD.Trim(),
                AccountMainDescription = detail.AHS_ADI,
                AccountSubDescription = detail.DHS_ADI,
                AccountSubId = string.IsNullOrEmpty(detail.HES_KOD) ? detail.HES_KOD : detail.HES_KOD.Trim(),
                Amount = Convert.ToDouble(detail.TUTAR),
                AmountAsString = $"{Convert.ToDouble(detail.TUTAR):0.00}".Replace(",", "."),
                DebitCreditCode = detail.BA == "1" ? "D" : "C",
                PostingDateAsString = detail.TARIH.ToString("yyyy-MM-dd"),
                PostingDate = detail.TARIH,
                DocumentReference = detail.FISNO,
                DetailComment = $"{detail.ACIKLAMA}{(string.IsNullOrEmpty(detail.DOCNO) ? string.Empty : $"({detail.DOCNO})")}",
                DocumentType = detail.DOCTYPE,
                DocumentNumber = string.IsNullOrEmpty(detail.DOCTYPE) ? string.Empty : detail.DOCNO,
                DocumentDate = string.IsNullOrEmpty(detail.DOCTYPE) ? string.Empty : detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("yyyy-MM-dd") : string.Empty,
                InlinePaymentMethod = string.IsNullOrEmpty(detail.S_YEDEK1) ? string.Empty : detail.S_YEDEK1,
                MyLineNumber = detail.SIRA// Just for internal use.
            };

            // Currency fields are added only when the first row's IncludeCurrency is not false and
            // this row has a nonzero DOVIZTIP.
            if (firstRow.IncludeCurrency == false || detail.DOVIZTIP == 0)
            {
                return ed;
            }

            ed.AmountCurrency = $"iso4217:{firstRow.MASCURRENCYCODE}";
            // The rate date is the document date when present, otherwise the posting date.
            ed.AmountOriginalExchangeRateDate = detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("yyyy-MM-dd") : detail.TARIH.ToString("yyyy-MM-dd");
            ed.AmountOriginalCurrency = $"iso4217:{detail.CURRENCYCODE}";
            ed.AmountOriginalCurrencyCode = detail.CURRENCYCODE;
            ed.AmountOriginalAmount = $"{Convert.ToDouble(detail.DOVIZTUT):0.0000}".Replace(",", ".");
            // The rate is the local amount over the foreign amount, at four decimals; for example,
            // TUTAR 3200 with DOVIZTUT 100 gives "32.0000". A zero foreign amount gives "0.0000"
            // instead of an infinite or NaN rate.
            if (Convert.ToDouble(detail.DOVIZTUT) != 0)
                ed.AmountOriginalExchangeRate = $"{Convert.ToDouble(detail.TUTAR) / Convert.ToDouble(detail.DOVIZTUT):0.0000}".Replace(",", ".");
            else
                ed.AmountOriginalExchangeRate = $"{0:0.0000}".Replace(",", ".");
            ed.AmountOriginalExchangeRateSource = detail.KAYNAKDOVKUR;
            // In .NET format strings "/" is the culture's date separator, so dots a culture puts
            // there are swapped back to slashes, giving text like "05/01/2024 tarihli" followed by
            // the rate source.
            ed.AmountOriginalExchangeRateComment =
                $"{(detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("dd/MM/yyyy").Replace(".", "/") : detail.TARIH.ToString("dd/MM/yyyy").Replace(".", "/"))} tarihli {ed.AmountOriginalExchangeRateSource}";

            return ed;
        }
    }
}
