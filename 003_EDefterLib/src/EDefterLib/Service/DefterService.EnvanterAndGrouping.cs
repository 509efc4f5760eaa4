/*
 * Builds the inventory ledger entries and reads, writes and caches the stored ledger records for
 * the partial DefterService class. Flat DefterData rows are grouped by FISNO and trimmed
 * ANA_HES_KOD into EntryHeader objects, and each header is filled with EntryDetail lines carrying
 * amounts, documents and optional currency data. NEdefter records are mapped from DataRows either
 * with or without their zipped XML blobs. The ledger and berat blobs are unzipped to disk, and for
 * Durum 2 the berat signature is rewritten without its CounterSignature. Grouped monthly data is
 * cached per service instance by year and month.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using EDefterLib.db;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.utils;
using Ionic.Zip;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Returns one EntryHeader per FISNO and trimmed ANA_HES_KOD pair, each carrying its rows
        /// as EntryDetails. Header fields come from the first row of each group, and the totals
        /// come from a lookup built first.
        /// </summary>
        private static List<EntryHeader> CreateEnvanterEntryHeaders(List<DefterData> defterDataList, LedgerUser[] ledgerUsers, DefterTypeEnum type)
        {
            // Sums TUTAR per FISNO, trimmed ANA_HES_KOD and BA, rounding each row to two decimals
            // before adding. For example, BA 2 rows of 10.126 and 5.004 on FISNO F1 and account
            // 100 give the key "F1|100|2" and the sum 15.13. Convert.ToInt32 makes BA values such
            // as "2" and " 2" share one key.
            var creditDict = defterDataList.AsEnumerable()
                        .GroupBy(r => new
                        {
                            fisNo = r.FISNO,
                            anaHesap = string.IsNullOrWhiteSpace(r.ANA_HES_KOD) ? string.Empty : r.ANA_HES_KOD.Trim(),
                            ba = Convert.ToInt32(r.BA)
                        })
                        .Select(g => new { g.Key.fisNo, g.Key.anaHesap, g.Key.ba, Sum = g.Sum(t => Math.Round(Convert.ToDouble(t.TUTAR), 2)) })
                        .ToDictionary(t => $"{t.fisNo}|{t.anaHesap}|{t.ba}", t => t.Sum);

            // The group key has no BA, so debit and credit rows of one account stay in one header.
            // The sort fixes the order of groups and the order of rows inside them, so the first
            // row is always the lowest BA.
            var detailGroups = defterDataList
                .AsEnumerable()
                .OrderBy(r => r.FISNO)
                .ThenBy(r => r.ANA_HES_KOD)
                .ThenBy(r => r.BA)
                .GroupBy(r => new { fisNo = r.FISNO, anaHesap = string.IsNullOrWhiteSpace(r.ANA_HES_KOD) ? string.Empty : r.ANA_HES_KOD.Trim() })
                .Select(g => g);

            var envanterEntryHeaders = new List<EntryHeader>(detailGroups.Count());

            foreach (var fisnoGroup in detailGroups)
            {
                var firstRow = fisnoGroup.First();

                // BA 2 is the credit side and BA 1 the debit side. These keys match the totals
                // because the grouping above trims ANA_HES_KOD the same way the totals do.
                var creditKey = $"{fisnoGroup.Key.fisNo}|{fisnoGroup.Key.anaHesap}|2"; // Aktif hesabin alacakli toplami
                var debitkey = $"{fisnoGroup.Key.fisNo}|{fisnoGroup.Key.anaHesap}|1"; // Aktif hesabin borclu toplami

                var header = new EntryHeader
                {
                    BatchId = firstRow.EDEFTERSUBE_KODU == -999 ? string.Empty : firstRow.EDEFTERSUBE_KODU.ToString().PadLeft(4, '0'),
                    BatchDescription = firstRow.EDEFTERSUBE_KODU == -999 ? string.Empty : $"{firstRow.EDEFTERSUBEUNVAN} {"Şubesi"}",
                    EnteredBy = GetLedgerUsername(ledgerUsers, firstRow.KAYITYAPANKUL),
                    EnteredDate = firstRow.TARIH.ToString("yyyy-MM-dd"),
                    EntryNumber = fisnoGroup.Key.fisNo,
                    EntryComment = firstRow.MASACIK1,
                    TotalCredit = creditDict.ContainsKey(creditKey) ? $"{creditDict[creditKey]:0.00}".Replace(",", ".") : "0",
                    TotalDebit = creditDict.ContainsKey(debitkey) ? $"{creditDict[debitkey]:0.00}".Replace(",", ".") : "0",
                    EntryNumberCounter = firstRow.RES_YEVM_NO_ENV.ToString(),
                    EntryDetails = new List<EntryDetail>(fisnoGroup.Count()),
                };

                // Each detail gets the header counter parsed back to an int. It also gets the
                // first row of the whole input list, not of this group, and that row decides
                // whether currency fields are added.
                foreach (var entryDetail in fisnoGroup.Select(detail => CreateEnvanterEntryDetail(detail, defterDataList[0], type, header.EntryNumberCounter.ToInt())))
                    header.EntryDetails.Add(entryDetail);

                envanterEntryHeaders.Add(header);
            }

            return envanterEntryHeaders;
        }

        /// <summary>
        /// Maps one DefterData row to an EntryDetail. The currency block is filled only when
        /// firstRow.IncludeCurrency is set and the row has a nonzero DOVIZTIP.
        /// </summary>
        private static EntryDetail CreateEnvanterEntryDetail(DefterData detail, DefterData firstRow, DefterTypeEnum type, int entryHeaderCounter)
        {
            // Account codes are trimmed only when non-empty, so null stays null. DetailComment
            // appends DOCNO in parentheses when it is present, so ACIKLAMA "Sale" with DOCNO "A12"
            // gives "Sale(A12)".
            var result = new EntryDetail
            {
                LineNumber = detail.EDEFTER_SIRA,
                LineNumberCounter = entryHeaderCounter,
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
                DocumentDate = string.IsNullOrEmpty(detail.DOCTYPE) ? string.Empty : (detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("yyyy-MM-dd") : string.Empty),
                InlinePaymentMethod = string.IsNullOrEmpty(detail.S_YEDEK1) ? string.Empty : detail.S_YEDEK1,
                MyLineNumber = detail.SIRA,
            };

            if (!firstRow.IncludeCurrency || detail.DOVIZTIP == 0) return result;

            result.AmountCurrency = $"iso4217:{firstRow.MASCURRENCYCODE}";
            // The rate date falls back to the posting date TARIH when DOCDATE is
            // DateTime.MinValue.
            result.AmountOriginalExchangeRateDate = detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("yyyy-MM-dd") : detail.TARIH.ToString("yyyy-MM-dd");
            result.AmountOriginalCurrency = $"iso4217:{detail.CURRENCYCODE}";
            result.AmountOriginalCurrencyCode = detail.CURRENCYCODE;
            result.AmountOriginalAmount = $"{Convert.ToDouble(detail.DOVIZTUT):0.0000}".Replace(",", ".");
            // The rate is TUTAR divided by DOVIZTUT, written with four decimals. For example, 3500
            // over 100 gives "35.0000". A zero DOVIZTUT gives "0.0000" instead of dividing.
            result.AmountOriginalExchangeRate = Convert.ToDouble(detail.DOVIZTUT) != 0
                ? $"{(Convert.ToDouble(detail.TUTAR) / Convert.ToDouble(detail.DOVIZTUT)):0.0000}".Replace(",", ".")
                : $"{0:0.0000}".Replace(",", ".");
            result.AmountOriginalExchangeRateSource = detail.KAYNAKDOVKUR;
            // In a custom format, "/" is the culture's date separator, so a culture using "."
            // yields "05.03.2024". The Replace turns that back into "05/03/2024".
            result.AmountOriginalExchangeRateComment = $"{(detail.DOCDATE != DateTime.MinValue ? detail.DOCDATE.ToString("dd/MM/yyyy").Replace(".", "/") : detail.TARIH.ToString("dd/MM/yyyy").Replace(".", "/"))} tarihli {result.AmountOriginalExchangeRateSource}";

            return result;
        }

        /// <summary>
        /// Maps a ledger row without the DEFTERXML and BERATXML blobs. It also reads the period,
        /// last line number, part and last FISNO columns, which MapDataToNEdefter does not read.
        /// </summary>
        private static NEdefter CreateNEdefterWithoutBlobs(DataRow r) =>
            new NEdefter
            {
                IncKeyNo = r["INCKEYNO"].ToInt(),
                Sirket = r["SIRKET"].ToString(),
                IsletmeKodu = r["ISLETME_KODU"].ToInt(),
                SubeKodu = r["SUBE_KODU"].ToInt(),
                AyKodu = r["AY_KODU"].ToInt(),
                YilKodu = r["YIL_KODU"].ToInt(),
                Tip = r["TIP"].ToInt(),
                DefterDosyaAdi = r["DEFTER_DOSYAADI"].ToString(),
                BeratDosyaAdi = r["BERAT_DOSYAADI"].ToString(),
                Durum = r["DURUM"].ToInt(),
                KayitTarihi = r["KAYIT_TARIHI"].ToDateTime(),
                OnayLoginName = r["ONAY_LOGINNAME"].ToString(),
                OnayPcName = r["ONAY_PCNAME"].ToString(),
                OnayTarihi = r["ONAY_TARIHI"].ToDateTime(),
                ServisDurumKodu = r["I_YEDEK2"] == DBNull.Value
                    ? Constants.DefaultServisDurumKodu
                    : r["I_YEDEK2"].ToInt(),
                ServisDurumAck = r["S_YEDEK2"].ToString(),
                LastLineNumber = r["F_YEDEK1"].ToInt(),
                Part = r["I_YEDEK1"].ToInt(),
                PeriodStart = r["D_YEDEK1"] == DBNull.Value ? DateTime.MinValue : (DateTime)r["D_YEDEK1"],
                PeriodEnd = r["D_YEDEK2"] == DBNull.Value ? DateTime.MinValue : (DateTime)r["D_YEDEK2"],
                LastFisNo = r["S_YEDEK1"].ToString(),
                TotalDebit = r["F_YEDEK2"].DbDecimalToDecimal(),
                TotalCredit = r["F_YEDEK3"].DbDecimalToDecimal(),
                LastMaddeNo = r["S_YEDEK3"].ToInt(),
                UniqueId = r["I_YEDEK3"].ToInt(),
                MuhurlemeTip = r["MUHURLEMETIP"].ToInt(),
                EnvanterDefterTip = r["ENVANTERDEFTERTIP"].ToString(),
            };

        /// <summary>
        /// Full mapping that includes both zipped blobs. The direct byte[] casts throw
        /// InvalidCastException if either blob column holds DBNull, so the query must return both.
        /// </summary>
        private static NEdefter MapDataToNEdefter(DataRow r) =>
            new NEdefter
            {
                IncKeyNo = r["INCKEYNO"].ToInt(),
                Sirket = r["SIRKET"].ToString(),
                IsletmeKodu = r["ISLETME_KODU"].ToInt(),
                SubeKodu = r["SUBE_KODU"].ToInt(),
                AyKodu = r["AY_KODU"].ToInt(),
                YilKodu = r["YIL_KODU"].ToInt(),
                Tip = r["TIP"].ToInt(),
                DefterDosyaAdi = r["DEFTER_DOSYAADI"].ToString(),
                BeratDosyaAdi = r["BERAT_DOSYAADI"].ToString(),
                Durum = r["DURUM"].ToInt(),
                KayitTarihi = r["KAYIT_TARIHI"].ToDateTime(),
                DefterXml = (byte[])r["DEFTERXML"],
                BeratXml = (byte[])r["BERATXML"],
                KayitPcName = r["KAYIT_PCNAME"].ToString(),
                KayitLoginName = r["KAYIT_LOGINNAME"].ToString(),
                PrgVersion = r["PRGVERSION"].ToString(),
                OnayLoginName = r["ONAY_LOGINNAME"].ToString(),
                OnayPcName = r["ONAY_PCNAME"].ToString(),
                OnayTarihi = r["ONAY_TARIHI"].ToDateTime(),
                ServisDurumKodu = r["I_YEDEK2"] == DBNull.Value
                    ? Constants.DefaultServisDurumKodu
                    : r["I_YEDEK2"].ToInt(),
                ServisDurumAck = r["S_YEDEK2"].ToString(),
                TotalDebit = r["F_YEDEK2"].DbDecimalToDecimal(),
                TotalCredit = r["F_YEDEK3"].DbDecimalToDecimal(),
                LastMaddeNo = r["S_YEDEK3"].ToInt(),
                UniqueId = r["I_YEDEK3"].ToInt(),
                MuhurlemeTip = r["MUHURLEMETIP"].ToInt(),
                EnvanterDefterTip = r["ENVANTERDEFTERTIP"].ToString(),
            };

        /// <summary>
        /// Unzips the stored ledger and berat blobs into the folder from GetGibSavePath. When that
        /// path is empty, it returns a two-element array of nulls. Otherwise it returns the ledger
        /// path and berat path, plus the rewritten berat path when Durum 2 removes a
        /// CounterSignature.
        /// </summary>
        public string[] ExtractXmls(NEdefter defter)
        {
            var savePath = GetGibSavePath(defter);
            if (string.IsNullOrEmpty(savePath)) return new string[2];

            var savedFiles = new List<string>();

            using (var stream = new MemoryStream((byte[])defter.DefterXml))
            using (var zip = ZipFile.Read(stream))
            {
                // Only the first zip entry's name is recorded and passed to DeleteLeftOvers, while
                // ExtractAll writes every entry and overwrites existing files.
                savedFiles.Add($@"{savePath}\{zip.Entries.First().FileName}");
                DeleteLeftOvers($@"{savePath}\{zip.Entries.First().FileName}");
                zip.ExtractAll(savePath, ExtractExistingFileAction.OverwriteSilently);
            }

            using (var stream = new MemoryStream((byte[])defter.BeratXml))
            using (var zip = ZipFile.Read(stream))
            {
                var fileName = $@"{savePath}\{zip.Entries.First().FileName}";
                savedFiles.Add(fileName);
                DeleteLeftOvers($@"{savePath}\{zip.Entries.First().FileName}");
                zip.ExtractAll(savePath, ExtractExistingFileAction.OverwriteSilently);

                // DURUM==2 ise berat dosyasından CounterSignature düğümünü sil.
                if (defter.Durum == 2)
                {
                    // Whitespace is preserved so the rest of the signed XML is saved as it was
                    // loaded.
                    var doc = new XmlDocument { PreserveWhitespace = true };
                    doc.Load(fileName);
                    var nsManager = new XmlNamespaceManager(doc.NameTable);
                    nsManager.AddNamespace("xades", "http://uri.etsi.org/01903/v1.3.2#");

                    var counterNode = doc.SelectSingleNode("//xades:CounterSignature", nsManager);
                    var counterParentNode = counterNode?.ParentNode;
                    if (counterNode != null && counterParentNode != null)
                    {
                        counterParentNode.RemoveChild(counterNode);

                        // Boşalan üst düğümleri de kaldır
                        var unsignedSigProperties = doc.SelectSingleNode("//xades:UnsignedSignatureProperties", nsManager);
                        // Empty parents are removed innermost first. Because whitespace is
                        // preserved, a parent still holding whitespace text has child nodes and is
                        // kept.
                        if (unsignedSigProperties != null && unsignedSigProperties.ParentNode != null && unsignedSigProperties.ChildNodes.Count == 0)
                        {
                            unsignedSigProperties.ParentNode.RemoveChild(unsignedSigProperties);

                            var unsignedProperties = doc.SelectSingleNode("//xades:UnsignedProperties", nsManager);
                            if (unsignedProperties != null && unsignedProperties.ParentNode != null && unsignedProperties.ChildNodes.Count == 0)
                            {
                                unsignedProperties.ParentNode.RemoveChild(unsignedProperties);
                            }
                        }

                        // The rewritten document goes to BeratDosyaAdi, which can differ from the
                        // zip entry name. The result then lists both paths.
                        var filePath = $@"{savePath}\{defter.BeratDosyaAdi}";
                        // Silinen düğümü XML içine ve dosyaya işle
                        doc.Save(filePath);
                        SetFileAccessInfo(filePath, defter.KayitTarihi);
                        savedFiles.Add(filePath);
                    }
                }
            }

            return savedFiles.ToArray();
        }

        /// <summary>
        /// Same extraction and CounterSignature removal as the public overload, but the caller
        /// supplies the target folder.
        /// </summary>
        private string[] ExtractXmls(NEdefter defter, string savePath)
        {
            if (string.IsNullOrEmpty(savePath)) return new string[2];

            var savedFiles = new List<string>();

            using (var stream = new MemoryStream((byte[])defter.DefterXml))
            using (var zip = ZipFile.Read(stream))
            {
                savedFiles.Add($@"{savePath}\{zip.Entries.First().FileName}");
                DeleteLeftOvers($@"{savePath}\{zip.Entries.First().FileName}");
                zip.ExtractAll(savePath, ExtractExistingFileAction.OverwriteSilently);
            }

            using (var stream = new MemoryStream((byte[])defter.BeratXml))
            using (var zip = ZipFile.Read(stream))
            {
                var fileName = $@"{savePath}\{zip.Entries.First().FileName}";
                savedFiles.Add(fileName);
                DeleteLeftOvers($@"{savePath}\{zip.Entries.First().FileName}");
                zip.ExtractAll(savePath, ExtractExistingFileAction.OverwriteSilently);

                if (defter.Durum == 2)
                {
                    var doc = new XmlDocument { PreserveWhitespace = true };
                    doc.Load(fileName);
                    var nsManager = new XmlNamespaceManager(doc.NameTable);
                    nsManager.AddNamespace("xades", "http://uri.etsi.org/01903/v1.3.2#");

                    var counterNode = doc.SelectSingleNode("//xades:CounterSignature", nsManager);
                    var counterParentNode = counterNode?.ParentNode;
                    if (counterNode != null && counterParentNode != null)
                    {
                        counterParentNode.RemoveChild(counterNode);

                        var unsignedSigProperties = doc.SelectSingleNode("//xades:UnsignedSignatureProperties", nsManager);
                        if (unsignedSigProperties != null && unsignedSigProperties.ParentNode != null && unsignedSigProperties.ChildNodes.Count == 0)
                        {
                            unsignedSigProperties.ParentNode.RemoveChild(unsignedSigProperties);

                            var unsignedProperties = doc.SelectSingleNode("//xades:UnsignedProperties", nsManager);
                            if (unsignedProperties != null && unsignedProperties.ParentNode != null && unsignedProperties.ChildNodes.Count == 0)
                            {
                                unsignedProperties.ParentNode.RemoveChild(unsignedProperties);
                            }
                        }

                        var filePath = $@"{savePath}\{defter.BeratDosyaAdi}";
                        doc.Save(filePath);
                        SetFileAccessInfo(filePath, defter.KayitTarihi);
                        savedFiles.Add(filePath);
                    }
                }
            }

            return savedFiles.ToArray();
        }

        /// <summary>
        /// Kayıt dosyaları için dosya oluşturma erişim bilgileri kayıt tarihi ile (YYYY-MM-DD HH:MM:SS daki) elde edilir. 
        /// </summary>
        private static void SetFileAccessInfo(string fileName, DateTime infoDateTime)
        {
            try
            {
                File.SetCreationTime(fileName, infoDateTime);     // Oluşturulma zamanı
                File.SetLastWriteTime(fileName, infoDateTime);    // Son yazma zamanı
                File.SetLastAccessTime(fileName, infoDateTime);   // Son erişim zamanı
            }
            catch
            {
            }
        }

        /// <summary>
        /// Caches repository results per year and month. For example, March 2024 uses key 202403.
        /// fiscalYearStart is not part of the key, so a later call for the same month returns the
        /// first cached list whatever start date it passes. Callers share that list instance.
        /// </summary>
        public List<GroupedData> GetGroupedData(int month, int year, DateTime fiscalYearStart)
        {
            int key = year * 100 + month;

            if (GroupedDataDictionary.ContainsKey(key))
            {
                return GroupedDataDictionary[key];
            }
            else
            {
                List<GroupedData> _tmp = _repo.GetGroupedData(month, year, fiscalYearStart);
                GroupedDataDictionary.Add(key, _tmp);
                return _tmp;
            }
        }

        /// <summary>
        /// Builds keys such as "2024_3_X_NONE", where a null fisTip becomes "NONE".
        /// </summary>
        private string CreateGroupedDataKey(int year, int month, string type, string fisTip = null) =>
            $"{year}_{month}_{type}_{fisTip ?? "NONE"}";

        /// <summary>
        /// Unlike GetGroupedData, this goes to the repository on every call with no caching.
        /// </summary>
        public List<GroupedData> GetGroupedDataEnvanter(int month, int year, DateTime fiscalYearStart, string fistip)
        {

            List<GroupedData> datas = _repo.GetGroupedDataEnvanter(month, year, fiscalYearStart, fistip);
            return datas;

        }

        /// <summary>
        /// Unzips only the berat blob into the temp folder and returns the first entry's path. A
        /// null blob returns an empty string.
        /// </summary>
        public string ExtractBerat(NEdefter defter)
        {
            var savePath = Path.GetTempPath();
            if (defter.BeratXml == null) return string.Empty;

            string fileNameToReturn;

            using (var stream = new MemoryStream((byte[])defter.BeratXml))
            using (var zip = ZipFile.Read(stream))
            {
                fileNameToReturn = $@"{savePath}\{zip.Entries.First().FileName}";
                DeleteLeftOvers($@"{savePath}\{zip.Entries.First().FileName}");
                zip.ExtractAll(savePath, ExtractExistingFileAction.OverwriteSilently);
            }

            return fileNameToReturn;
        }

        /// <summary>
        /// Reads the e-signature settings for the connection's IsletmeKodu, passing null and an
        /// empty string for the other two arguments.
        /// </summary>
        public TBLEIMZAREG GetArchiveSettings() => _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, null, "");

        /// <summary>
        /// All records are saved under the folder resolved from the first record. An empty sequence
        /// or empty path yields a two-element array of nulls.
        /// </summary>
        private string[] SaveZipFiles(IEnumerable<NEdefter> defters)
        {
            if (!defters.Any()) return new string[2];

            var savePath = GetGibSavePath(defters.First());
            if (string.IsNullOrEmpty(savePath)) return new string[2];

            return SaveZipFiles(defters, savePath);
        }

        /// <summary>
        /// Returns false when SEAL_LIBRARY's file name is one of the listed libraries, or when
        /// reading the settings throws. A null library path gives a null file name, which is not in
        /// the list, so the result is true.
        /// </summary>
        private bool CanRunOnLocal()
        {
            try
            {
                var dllList = new[] { "cknfast-64.dll", "cknfast-32.dll", "cryptoki.dll"};

                return !dllList.Contains(Path.GetFileName(_signatureSettings.SEAL_LIBRARY));
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Creates an empty, uniquely named file in the temp folder and returns its path. The
        /// delete guard is needed because FileMode.CreateNew throws if the file already exists. On
        /// any failure it falls back to Path.GetTempFileName, which also creates an empty file.
        /// </summary>
        private string GetTempFileName() 
        {
            try
            {
                string path = Path.Combine(Path.GetTempPath(), $"edefter{Guid.NewGuid()}.tmp");

                if (File.Exists(path))
                    File.Delete(path);

                using (new FileStream(path, FileMode.CreateNew))
                {
                    return path;
                }
            }
            catch (Exception)
            {
                return Path.GetTempFileName();
            }
        }
    }
}
