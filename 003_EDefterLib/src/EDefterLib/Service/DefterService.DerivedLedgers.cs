/*
 * Builds the derived ledgers from a source journal ledger (DorlevelDefter). The inventory
 * (envanter), general ledger (kebir) and report/berat variants are made by editing a target
 * DorlevelDefter in place and returning it. CreateEnvanterDefter and CreateEnvanterDefterBerat
 * form a pair: the berat step finds the exact period sentence that CreateEnvanterDefter wrote, so
 * it has to run afterwards with the same year and month. CreateEnvanterDefterXmlAndSign then
 * serializes an envanter ledger to a temp file. It signs and validates that file when
 * SignLedgerType is MukellefMusavir, and records the saved path under "E" in tempZipDic.
 */
using EDefterLib.DataModel;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.Properties;
using EDefterLib.utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Returns the signature from SignEdefterXml, or an empty string when SignLedgerType is not
        /// MukellefMusavir. Signing runs before the size check and validation, so a file that is
        /// later rejected has already been signed.
        /// </summary>
        public string CreateEnvanterDefterXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial)
        {
            try
            {
                // The XDocument is converted to an XmlDocument and each copy is released with
                // GC.Collect as soon as it is no longer needed. This keeps only one in-memory form
                // of a large ledger alive at a time.
                EnvanterDefterXmlService envanterDefterXmlService = new EnvanterDefterXmlService(dorlevelDefter);
                XDocument envanterDocument = envanterDefterXmlService.CreateEnvanterXml();
                var xmlDocument = envanterDocument.ToXmlDocument();
                envanterDocument = null;
                GC.Collect();
                var tmpFile = GetTempFileName();

                // Formatting.None writes no indentation, so whitespace adds nothing to the
                // measured file size below.
                using (XmlTextWriter xtw = new XmlTextWriter(tmpFile, Encoding.UTF8))
                {
                    xtw.Formatting = System.Xml.Formatting.None;
                    xmlDocument.Save(xtw);
                }

                xmlDocument = null; 
                GC.Collect();

                string eImza = string.Empty;
                if (dorlevelDefter.SignLedgerType == EDefterLib.Enums.SignLedgerTypeEnum.MukellefMusavir)
                {
                    eImza = SignEdefterXml(tmpFile, GetIdByLedgerType(dorlevelDefter.DefterType, false));
                }

                // Reads the first entry header, so an envanter ledger with no entry headers throws
                // here. A non-empty BatchId becomes a "-BatchId" file name suffix; an empty one
                // adds nothing.
                string suffix = string.IsNullOrEmpty(dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : $"-{dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId}";

                // Part is zero-padded to six digits, so part 3 gives "000003". "E" marks the
                // ledger kind in the name and matches the tempZipDic key below.
                var fileName = string.Format(Constants.FileNameFormat, dorlevelDefter.Xbrl.Context.Identifier, dorlevelDefter.YearCode, dorlevelDefter.MonthCode, "E", dorlevelDefter.Part.ToString().PadLeft(6, '0'), suffix);

                FileInfo fileInfo = new FileInfo(tmpFile);
                long fileSize = fileInfo.Length;
                // z is the size in whole MiB (bytes shifted right by 20), while b keeps the
                // fractional MiB for MeasurableQuantity.
                long z = (fileSize >> 20);
                var b = fileSize / 1024F / 1024F;

                // Files of 200 MiB or more are rejected. The message suggests a part count: z /
                // 200 is integer division before the decimal conversion, so 450 MiB gives 2, plus
                // 1, which is 3 parts.
                if (z >= 200)
                {
                    var count = Convert.ToDecimal(z / 200);
                    GC.Collect();
                    throw new MaxFileSizeExceededException(string.Format(Resources.MaxFileLengthExceededMsg, z, 200, Convert.ToInt32(Math.Truncate(count)) + 1));
                }

                // The size is stored on the model rounded to two decimals, for example 12.3456
                // becomes 12.35. The temp file written above is not rewritten here.
                dorlevelDefter.Xbrl.AccountingEntries.DocumentInfo.MeasurableQuantity = Math.Round(Convert.ToDouble(b), 2);

                if (dorlevelDefter.SignLedgerType == EDefterLib.Enums.SignLedgerTypeEnum.MukellefMusavir)
                {
                    // Schema and schematron validation read the same bytes, and both only run for
                    // MukellefMusavir ledgers.
                    var dosyaByte = File.ReadAllBytes(tmpFile);

                    SchemaValidator SV1 = new SchemaValidator();
                    SV1.ValidateEnvanter(dosyaByte);

                    SchematronValidator SC1 = new SchematronValidator();
                    var SCresult = SC1.ValidateEnvanter(dosyaByte, fileName);

                    // Errors from both validators are merged into one ValidationException. That
                    // exception carries the temp path and the intended file name, so the caller
                    // can locate the failing file.
                    if (SV1.Results.Any() || SCresult.Any())
                    {
                        List<LedgerValidationResult> Result = new List<LedgerValidationResult>();
                        Result.AddRange(SV1.Results);
                        Result.AddRange(SCresult);
                        throw new ValidationException() { ValidationResults = new SchValidationResults() { LedgerFilePath = tmpFile, LedgerValidationResults = Result, LedgerFileName = fileName } };
                    }
                }

                var savePath = SaveToTemp(tmpFile, fileName);

                tempZipDic.Add("E", savePath);
                return eImza;
            }

            catch (SignatureResultException)
            {
                throw;
            }
            catch (NException)
            {
                throw;
            }
            catch (Exception ex)
            {
                LogMethodError("CreateEnvanterDefterXmlAndSign", ex);
                throw;
            }
        }

        /// <summary>
        /// Relabels envanterDefter as an inventory ledger. It sets the type, context, entry type
        /// and UniqueId, plus one cover date and the comment text. With year "2023", month "12" and
        /// uniqueId 5, UniqueId becomes "ENV202312000005".
        /// </summary>
        public DorlevelDefter CreateEnvanterDefter(DorlevelDefter defter, DorlevelDefter envanterDefter, int uniqueId)
        {
            try
            {
                envanterDefter.DefterType = DefterTypeEnum.EnvanterDefter;
                envanterDefter.Xbrl.Context.Id = "assets_context";
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntryType = "assets";
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.UniqueId = $"ENV{defter.YearCode}{defter.MonthCode}{uniqueId.ToString().PadLeft(6, '0')}";
                // Rebuilds the period sentence as it is expected to appear in the source comment.
                // Replace at the end matches it exactly, so a comment that was worded differently
                // keeps its old period text.
                var period1 = $"{defter.PeriodStart.Day} {GetMonthStr(defter.PeriodStart.Month)} {defter.PeriodStart.Year}";
                var period2 = $"{defter.PeriodEnd.Day} {GetMonthStr(defter.PeriodEnd.Month)} {defter.PeriodEnd.Year}";
                var text = $"{period1} - {period2} arası";
                // Despite the names, these are the first and last day of the source month, for
                // example 2024-02-01 and 2024-02-29.
                DateTime beginOfDecember = new DateTime(defter.YearCode.ToInt(), defter.MonthCode.ToInt(), 1);
                DateTime endOfDecember = beginOfDecember.AddMonths(1).AddDays(-1);
                // The accounting year runs from the first of the source month to one day before
                // the same date next year: month 12 of 2023 gives 2023-12-01 to 2024-11-30. The
                // dates are written without zero padding, as "2023-12-1".
                DateTime envanterDateStart = new DateTime(defter.YearCode.ToInt(), defter.MonthCode.ToInt(), 1);
                DateTime envanterDateEnd = envanterDateStart.AddYears(1).AddDays(-1);
                var envestart = $"{envanterDateStart.Year}-{envanterDateStart.Month}-{envanterDateStart.Day}";
                var eveEnd = $"{envanterDateEnd.Year}-{envanterDateEnd.Month}-{envanterDateEnd.Day}";
                var newText = $"{envestart} / {eveEnd} hesap dönemi {envestart} tarihi itibariyle";

                // Start and end are set to the same single date: the first day of the month for
                // type "A", otherwise the last day.
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.PeriodCoverStart = envanterDefter.EnvanterDefterTip == "A" ? beginOfDecember.ToString("yyyy-MM-dd") : endOfDecember.ToString("yyyy-MM-dd");
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.PeriodCoverEnd = envanterDefter.EnvanterDefterTip == "A" ? beginOfDecember.ToString("yyyy-MM-dd") : endOfDecember.ToString("yyyy-MM-dd");
                // The ledger name is swapped first, then the period sentence; both Replace calls
                // are case-sensitive exact matches.
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = defter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace("yevmiye defteri", DefterTypeEnum.EnvanterDefter.ValueToString());
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace(text, newText);
                return envanterDefter;
            }
            catch (Exception ex)
            {
                LogMethodError("CreateEnvanterDefter", ex);
                throw;
            }
        }

        /// <summary>
        /// Regroups every entry detail of the source journal by AccountMainId, building one header
        /// per account with its net balance. Within each account, the details are ordered by
        /// PostingDate and then AccountSubId.
        /// </summary>
        public DorlevelDefter CreateKebirDefter(DorlevelDefter defter, DorlevelDefter kebirDefter, int uniqueId)
        {
            try
            {
                var defterXbrl = defter.Xbrl;
                var defterXbrlAccountingEntries = defterXbrl.AccountingEntries;
                var defterXbrlAccountingEntriesEntryHeaders = defterXbrlAccountingEntries.EntryHeaders;
                // These queries are deferred and only read defter's headers when the foreach runs,
                // which is after kebirDefter's headers are cleared. The two ledgers must therefore
                // not share one header list, or the grouping would see nothing.
                var defterXbrlAccountingEntriesEntryHeadersAll = defterXbrlAccountingEntriesEntryHeaders.SelectMany(n => n.EntryDetails, (n, d) => new { n, d });
                var defterXbrlAccountingEntriesEntryHeadersAllOrderBy = defterXbrlAccountingEntriesEntryHeadersAll.OrderBy(e => e.d.AccountMainId).ThenBy(e => e.d.PostingDate).ThenBy(e => e.d.AccountSubId).Select(e => e.d);
                // GroupBy keeps the posting-date order from the sort above inside each group, and
                // the groups themselves come out in ascending account order.
                var defterXbrlAccountingEntriesEntryHeadersAllOrderByGround = defterXbrlAccountingEntriesEntryHeadersAllOrderBy.GroupBy(g => g.AccountMainId).OrderBy(g => g.Key);

                kebirDefter.DefterType = DefterTypeEnum.BuyukDefter;
                kebirDefter.Xbrl.AccountingEntries.EntryHeaders.Clear();
                kebirDefter.Xbrl.Context.Id = "ledger_context";
                kebirDefter.Xbrl.AccountingEntries.DocumentInfo.EntryType = "ledger";
                kebirDefter.Xbrl.AccountingEntries.DocumentInfo.UniqueId = $"KEB{defter.YearCode}{defter.MonthCode}{uniqueId.ToString().PadLeft(6, '0')}";
                // Replaces every occurrence of "yevmiye" in the comment, not only the phrase
                // "yevmiye defteri".
                kebirDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = defter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace("yevmiye", "büyük");

                foreach (var t in defterXbrlAccountingEntriesEntryHeadersAllOrderByGround)
                {
                    var entryHeader = new EntryHeader();

                    // Only "D" and "C" codes are summed; details with any other code are still
                    // listed but not counted.
                    var sumOfDebit = t.Where(x => x.DebitCreditCode == "D").Sum(x => x.Amount);
                    var sumOfCredit = t.Where(x => x.DebitCreditCode == "C").Sum(x => x.Amount);
                    // Only the net side is filled: debits 150 and credits 100 give TotalDebit
                    // "50.00" and TotalCredit "0", and equal sums give "0" for both. The comma
                    // replace turns a comma decimal separator from the current culture into a dot.
                    entryHeader.TotalDebit = sumOfDebit > sumOfCredit ? string.Format("{0:0.00}", (sumOfDebit - sumOfCredit)).Replace(",", ".") : "0";
                    entryHeader.TotalCredit = sumOfCredit > sumOfDebit ? string.Format("{0:0.00}", (sumOfCredit - sumOfDebit)).Replace(",", ".") : "0";
                    // Every generated header repeats the batch id and description of the source's
                    // first header.
                    entryHeader.BatchId = defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId;
                    entryHeader.BatchDescription = defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchDescription;
                    entryHeader.EntryDetails = new List<EntryDetail>();


                    // The source detail objects are added as they are, so each account header
                    // lists the account's details in sorted order.
                    foreach (var entryHeaderEntryDetail in t)
                        {
                            entryHeader.EntryDetails.Add(entryHeaderEntryDetail);
                        }

                    kebirDefter.Xbrl.AccountingEntries.EntryHeaders.Add(entryHeader);
                    // Set inside the loop, so when the source has no entry details SignLedgerType
                    // keeps the target's previous value.
                    kebirDefter.SignLedgerType = defter.SignLedgerType;
                }

                return kebirDefter;
            }
            catch (Exception ex)
            {
                LogMethodError("CreateKebirDefter", ex);

                throw;
            }
        }

        /// <summary>
        /// Builds the trial-balance report ledger with the same per-account grouping and netting as
        /// CreateKebirDefter. It covers exactly the source month, has Part forced to 0, and does
        /// not copy SignLedgerType.
        /// </summary>
        public DorlevelDefter CreateDefterRaporBerat(DorlevelDefter defter, DorlevelDefter defterRaporBerat, int uniqueId)
        {
            try
            {
                var defterXbrl = defter.Xbrl;
                var defterXbrlAccountingEntries = defterXbrl.AccountingEntries;
                var defterXbrlAccountingEntriesEntryHeaders = defterXbrlAccountingEntries.EntryHeaders;
                var defterXbrlAccountingEntriesEntryHeadersAll = defterXbrlAccountingEntriesEntryHeaders.SelectMany(n => n.EntryDetails, (n, d) => new { n, d });
                var defterXbrlAccountingEntriesEntryHeadersAllOrderBy = defterXbrlAccountingEntriesEntryHeadersAll.OrderBy(e => e.d.AccountMainId).ThenBy(e => e.d.PostingDate).ThenBy(e => e.d.AccountSubId).Select(e => e.d);
                var defterXbrlAccountingEntriesEntryHeadersAllOrderByGround = defterXbrlAccountingEntriesEntryHeadersAllOrderBy.GroupBy(g => g.AccountMainId).OrderBy(g => g.Key);
                defterRaporBerat.DefterType = DefterTypeEnum.DefterRaporBerat;
                defterRaporBerat.Xbrl.AccountingEntries.EntryHeaders.Clear();
                defterRaporBerat.Xbrl.Context.Id = "now";
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.EntryType = "trialbalance";
                // The "EDR" prefix follows the same year, month and six-digit pattern as "ENV" and
                // "KEB", for example "EDR202402000007".
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.UniqueId = $"EDR{defter.YearCode}{defter.MonthCode}{uniqueId.ToString().PadLeft(6, '0')}";
                defterRaporBerat.Part = 0;
                var period1 = $"{defter.PeriodStart.Day} {GetMonthStr(defter.PeriodStart.Month)} {defter.PeriodStart.Year}";
                var period2 = $"{defter.PeriodEnd.Day} {GetMonthStr(defter.PeriodEnd.Month)} {defter.PeriodEnd.Year}";
                var text = $"{period1} - {period2} arası";
                // The source period sentence is replaced with one spanning the whole calendar
                // month. For February 2024 this is the 1st through the 29th, whatever PeriodStart
                // and PeriodEnd were.
                DateTime beginningOfMonth = new DateTime(defter.YearCode.ToInt(), defter.MonthCode.ToInt(), 1);
                DateTime endOfMonth = beginningOfMonth.AddMonths(1).AddDays(-1);
                var per1 = $"{beginningOfMonth.Day} {GetMonthStr(beginningOfMonth.Month)} {beginningOfMonth.Year}";
                var per2 = $"{endOfMonth.Day} {GetMonthStr(endOfMonth.Month)} {endOfMonth.Year}";
                var newText = $"{per1} - {per2} arası";
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.PeriodCoverStart = beginningOfMonth.ToString("yyyy-MM-dd");
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.PeriodCoverEnd = endOfMonth.ToString("yyyy-MM-dd");
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = defter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace("yevmiye defteri", DefterTypeEnum.DefterRaporBerat.ValueToString());
                defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = defterRaporBerat.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace(text, newText);
                // Each header carries one account's net debit or credit, the same way as in the
                // general ledger above.
                foreach (var t in defterXbrlAccountingEntriesEntryHeadersAllOrderByGround)
                {
                    var entryHeader = new EntryHeader();
                    var sumOfDebit = t.Where(x => x.DebitCreditCode == "D").Sum(x => x.Amount);
                    var sumOfCredit = t.Where(x => x.DebitCreditCode == "C").Sum(x => x.Amount);
                    
                    entryHeader.TotalDebit = sumOfDebit > sumOfCredit ? string.Format("{0:0.00}", (sumOfDebit - sumOfCredit)).Replace(",", ".") : "0";
                    entryHeader.TotalCredit = sumOfCredit > sumOfDebit ? string.Format("{0:0.00}", (sumOfCredit - sumOfDebit)).Replace(",", ".") : "0";
                    entryHeader.BatchId = defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId;
                    entryHeader.BatchDescription = defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchDescription;
                    entryHeader.EntryDetails = new List<EntryDetail>();

                    foreach (var entryHeaderEntryDetail in t)
                    {
                        entryHeader.EntryDetails.Add(entryHeaderEntryDetail);
                    }

                    defterRaporBerat.Xbrl.AccountingEntries.EntryHeaders.Add(entryHeader);
                }

                return defterRaporBerat;
            }
            catch (Exception ex)
            {
                LogMethodError("CreateDefterRaporBerat", ex);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the period sentence left by CreateEnvanterDefter into the berat wording. Only
        /// the comment and EntryType change; identifiers and cover dates stay as they were.
        /// </summary>
        public DorlevelDefter CreateEnvanterDefterBerat(DorlevelDefter defter, DorlevelDefter envanterDefter, int uniqueId)
        {
            try
            {
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntryType = "assets";
                DateTime envanterDateStart = new DateTime(defter.YearCode.ToInt(), defter.MonthCode.ToInt(), 1);
                DateTime envanterDateEnd = envanterDateStart.AddYears(1).AddDays(-1);
                var envestart = $"{envanterDateStart.Year}-{envanterDateStart.Month}-{envanterDateStart.Day}";
                var eveEnd = $"{envanterDateEnd.Year}-{envanterDateEnd.Month}-{envanterDateEnd.Day}";
                // This must match, character for character, the newText produced by
                // CreateEnvanterDefter for the same year and month; otherwise the Replace below
                // leaves the comment unchanged.
                var eve = $"{envestart} / {eveEnd} hesap dönemi {envestart} tarihi itibariyle";
                DateTime defterHazirlamaBaslangicTarihi = new DateTime(defter.YearCode.ToInt(), defter.MonthCode.ToInt(), 1);
                // i is the length of the accounting year in years, so the end date is one day
                // before the start date a year later.
                var i = 1;
                DateTime defterHazirlamaBitisTarihi = defterHazirlamaBaslangicTarihi.AddYears(i).AddDays(-1);
                var hazirlamanIlkTarihi = $"{defterHazirlamaBaslangicTarihi.Day} {GetMonthStr(defterHazirlamaBaslangicTarihi.Month)} {defterHazirlamaBaslangicTarihi.Year}";
                var hazirlamanSonTarihi = $"{defterHazirlamaBitisTarihi.Day} {GetMonthStr(defterHazirlamaBitisTarihi.Month)} {defterHazirlamaBitisTarihi.Year}";
                // Unlike the unpadded dates above, the as-of date is zero-padded day-month-year: 1
                // December 2023 becomes "01-12-2023".
                var donemTamamlanmaTarihi = defterHazirlamaBaslangicTarihi.ToString("dd-MM-yyyy");
                // Uses an en dash between the two dates, where the sentence being replaced used a
                // slash.
                var eve2 = $"{hazirlamanIlkTarihi} – {hazirlamanSonTarihi} hesap dönemi {donemTamamlanmaTarihi} tarihi itibariyle";
                envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment = envanterDefter.Xbrl.AccountingEntries.DocumentInfo.EntriesComment.Replace(eve, eve2);
                return envanterDefter;
            }
            catch (Exception ex)
            {
                LogMethodError("CreateEnvanterDefterBerat", ex);
                throw;
            }
        }
    }
}
