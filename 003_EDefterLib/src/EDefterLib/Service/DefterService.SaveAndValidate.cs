/*
 * Turns a converted ledger and its temporary XML files into database records, and checks ledger
 * content against a set of rules. ZipAndSaveEdefter reads files listed in the shared tempZipDic,
 * builds one NEdefter record per file pair, inserts them in one repository call, and always
 * empties tempZipDic afterwards, so the files must be registered before each save. ValidateData
 * runs ValidateEntityInformation and then ValidateEntryHeaders, which calls ValidateEntryDetail
 * for each header; all three append one resource message per failed rule to a shared
 * StringBuilder. An empty result means no rule failed. The remaining methods pass lookups,
 * deletes, the export path and XML export through to the repository, NRegUtil or other
 * DefterService members.
 */
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.Properties;
using EDefterLib.utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.Eventing;
using System.IO;
using System.Linq;
using System.Text;

namespace EDefterLib.Service
{
    /// <summary>
    /// e-defter'in dışarıya açtığı bütün işlemler
    /// İçerik oluşturma, it, doğrulama, arama vs.
    /// </summary>
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Dışarıdan dönüştürülmüş ve doğrulanmış defter entitisi ile methodu çağırdığımızda;
        /// geçici olarak oluşturulmuş defter ve berat xmllerini veritabanına kaydediyor.
        /// </summary>
        /// <param name="defter"></param>
        public void ZipAndSaveEdefter(DorlevelDefter defter)
        {
            // Any failure, such as a missing tempZipDic key or an unreadable file, is logged and
            // rethrown, and the finally block still clears tempZipDic.
            try
            {
                // The batch suffix comes from the first entry header only: an empty BatchId gives
                // no suffix, otherwise "-" plus the id. First() throws if there are no headers.
                var batchId = string.IsNullOrEmpty(defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : string.Format("-{0}", defter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId);
                // Each name differs only in its type code; Part is padded to six digits, so part 7
                // becomes "000007".
                var yFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "Y", defter.Part.ToString().PadLeft(6, '0'), batchId);
                var ybFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "YB", defter.Part.ToString().PadLeft(6, '0'), batchId);
                var kFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "K", defter.Part.ToString().PadLeft(6, '0'), batchId);
                var kbFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "KB", defter.Part.ToString().PadLeft(6, '0'), batchId);
                // The DR name always uses "000000" as its part, whatever the ledger's part is.
                var drFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "DR", "000000", batchId);
                var eFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "E", defter.Part.ToString().PadLeft(6, '0'), batchId);
                var ebFileName = string.Format(Constants.FileNameFormat, defter.Xbrl.Context.Identifier, defter.YearCode, defter.MonthCode, "EB", defter.Part.ToString().PadLeft(6, '0'), batchId);

                // Without an "E" entry the set is Y/YB plus K/KB, and optionally DR. With one,
                // only E/EB is saved, and the Y and K files are not read.
                if (!tempZipDic.ContainsKey("E"))
                {
                    // Tip 0 marks this record. It is the only record that carries LastFisNo.
                    // Sirket takes the database name when DbType converts to 0 and the user name
                    // otherwise. Reading "Y" or "YB" throws if the key was never registered.
                    NEdefter nEdefterY = new NEdefter() { AyKodu = defter.MonthCode.ToInt(), BeratDosyaAdi = ybFileName, BeratXml = File.ReadAllBytes(tempZipDic["YB"]), DefterDosyaAdi = yFileName, DefterXml = File.ReadAllBytes(tempZipDic["Y"]), Durum = 0, IsletmeKodu = ConnectionParams.IsletmeKodu, KayitTarihi = DateTime.Now, KayitLoginName = Environment.UserName, KayitPcName = Environment.MachineName, PrgVersion = "1.9.9.1", Sirket = (int)ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName, SubeKodu = ConnectionParams.SubeKodu, Tip = 0, YilKodu = defter.YearCode.ToInt(), PeriodStart = defter.PeriodStart, PeriodEnd = defter.PeriodEnd, LastFisNo = defter.LastFisNo, Part = defter.Part, LastLineNumber = defter.LastLineNumber, TotalDebit = defter.TotalDebit, TotalCredit = defter.TotalCredit, LastMaddeNo = defter.LastMaddeNo, UniqueId = defter.UniqueId, MuhurlemeTip = (int)defter.SignLedgerType };
                    // Tip 1 record, built from the "K" and "KB" files with the same shared
                    // metadata as the Y record.
                    NEdefter nEdefterK = new NEdefter() { AyKodu = defter.MonthCode.ToInt(), BeratDosyaAdi = kbFileName, BeratXml = File.ReadAllBytes(tempZipDic["KB"]), DefterDosyaAdi = kFileName, DefterXml = File.ReadAllBytes(tempZipDic["K"]), Durum = 0, IsletmeKodu = ConnectionParams.IsletmeKodu, KayitTarihi = DateTime.Now, KayitLoginName = Environment.UserName, KayitPcName = Environment.MachineName, PrgVersion = "1.9.9.1", Sirket = (int)ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName, SubeKodu = ConnectionParams.SubeKodu, Tip = 1, YilKodu = defter.YearCode.ToInt(), PeriodStart = defter.PeriodStart, PeriodEnd = defter.PeriodEnd, Part = defter.Part, LastLineNumber = defter.LastLineNumber, TotalDebit = defter.TotalDebit, TotalCredit = defter.TotalCredit, LastMaddeNo = defter.LastMaddeNo, UniqueId = defter.UniqueId, MuhurlemeTip = (int)defter.SignLedgerType };
                    // DR is optional here. When it is present, its record is inserted in the same
                    // call as Y and K.
                    if (tempZipDic.ContainsKey("DR"))
                    {
                        // Tip 2 record. The same "DR" file fills both the berat and the defter
                        // blob, and the name fields use drFileName.
                        NEdefter nEdefterDR = new NEdefter() { AyKodu = defter.MonthCode.ToInt(), BeratDosyaAdi = drFileName, BeratXml = File.ReadAllBytes(tempZipDic["DR"]), DefterDosyaAdi = drFileName, DefterXml = File.ReadAllBytes(tempZipDic["DR"]), Durum = 0, IsletmeKodu = ConnectionParams.IsletmeKodu, KayitTarihi = DateTime.Now, KayitLoginName = Environment.UserName, KayitPcName = Environment.MachineName, PrgVersion = "1.9.9.1", Sirket = (int)ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName, SubeKodu = ConnectionParams.SubeKodu, Tip = 2, YilKodu = defter.YearCode.ToInt(), PeriodStart = defter.PeriodStart, PeriodEnd = defter.PeriodEnd, Part = defter.Part, LastLineNumber = defter.LastLineNumber, TotalDebit = defter.TotalDebit, TotalCredit = defter.TotalCredit, LastMaddeNo = defter.LastMaddeNo, UniqueId = defter.UniqueId, MuhurlemeTip = (int)defter.SignLedgerType };
                        // All records for one save go to InsertEdefterData together in one list.
                        _repo.InsertEdefterData(new List<NEdefter> { nEdefterY, nEdefterK, nEdefterDR });
                    }
                    else
                    {
                        _repo.InsertEdefterData(new List<NEdefter> { nEdefterY, nEdefterK });
                    }
                }
                else if (tempZipDic.ContainsKey("E"))
                {
                    // Tip 3 record from "E" and "EB". It is the only record that sets
                    // EnvanterDefterTip.
                    NEdefter nEdefterE = new NEdefter() { AyKodu = defter.MonthCode.ToInt(), BeratDosyaAdi = ebFileName, BeratXml = File.ReadAllBytes(tempZipDic["EB"]), DefterDosyaAdi = eFileName, DefterXml = File.ReadAllBytes(tempZipDic["E"]), Durum = 0, IsletmeKodu = ConnectionParams.IsletmeKodu, KayitTarihi = DateTime.Now, KayitLoginName = Environment.UserName, KayitPcName = Environment.MachineName, PrgVersion = "1.9.9.1", Sirket = (int)ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName, SubeKodu = ConnectionParams.SubeKodu, Tip = 3, YilKodu = defter.YearCode.ToInt(), PeriodStart = defter.PeriodStart, PeriodEnd = defter.PeriodEnd, Part = defter.Part, LastLineNumber = defter.LastLineNumber, TotalDebit = defter.TotalDebit, TotalCredit = defter.TotalCredit, LastMaddeNo = defter.LastMaddeNo, UniqueId = defter.UniqueId, MuhurlemeTip = (int)defter.SignLedgerType, EnvanterDefterTip = defter.EnvanterDefterTip };
                    _repo.InsertEdefterData(new List<NEdefter> { nEdefterE });
                }
            }
            catch (Exception ex)
            {
                // Logging happens before the rethrow, so callers still receive the original
                // exception.
                LogMethodError("ZipAndSaveEdefter", ex);
                throw;
            }
            finally
            {
                // Clearing here makes every save use its files once. A later call must register
                // its files again, or the key lookups will throw.
                tempZipDic.Clear();
            }
        }

        /// <summary>
        /// Datanın DropBits ya da Üzerine Kayıt Et olarak kaydedilmesi durumunda mevcut defter ile ilgili tüm defterlerin silinmesi için kullanılıyor.
        /// </summary>
        /// <param name="defter"></param>
        public void DeleteDefterData(NEdefter defter)
        {
            // The delete runs only when the existence query returns at least one row.
            var result = _repo.CheckForExistingDefters(defter);
            if (result.Rows.Count > 0)
                _repo.DeleteDefterData(defter);
        }

        /// <summary>
        /// Consolide olarak kaydetmeden ötürü sadece o partin defterini silmek için kullanılıyor.
        /// </summary>
        /// <param name="defter"></param>
        public void DeleteDefterDataWithPart(NEdefter defter)
        {
            // Unlike DeleteDefterData, this sends the delete straight to the repository with no
            // existence check first.
            _repo.DeleteDefterDataWithPart(defter);
        }

        /// <summary>
        /// Bütün doğrulamaları bu method içeriyor.
        /// </summary>
        /// <param name="defter"></param>
        /// <returns>
        /// Bütün doğrulama yanlışları btuton line halinde gönderiliyor.
        /// </returns>
        public string ValidateData(DorlevelDefter defter)
        {
            try
            {
                // Each failed rule adds its message and a newline, so the result has one line per
                // problem.
                StringBuilder builder = new StringBuilder();
                // Entity information is always checked. Headers are checked only when the first
                // header has an EntryNumber; otherwise the result holds entity messages alone.
                ValidateEntityInformation(defter.Xbrl.AccountingEntries.EntityInformation, builder);
                // Tek fiş gönderilmez ise
                if (string.IsNullOrEmpty(defter.Xbrl.AccountingEntries.EntryHeaders.First().EntryNumber))
                    return builder.ToString();
                else
                    ValidateEntryHeaders(defter.Xbrl.AccountingEntries.EntryHeaders, builder);

                return builder.ToString();
            }
            catch (Exception ex)
            {
                // Exceptions such as date format errors from the nested validators are logged here
                // and rethrown, not turned into messages.
                LogMethodError("ValidateData", ex);
                throw;
            }

        }

        /// <summary>
        /// Firma bilgilerinin doğrulanması için kullanılıyor.
        /// </summary>
        /// <param name="entityInformation"></param>
        /// <param name="builder"></param>
        private void ValidateEntityInformation(EntityInformation entityInformation, StringBuilder builder)
        {
            //Telefon
            if (string.IsNullOrEmpty(entityInformation.PhoneNumber))
                builder.Append(Resources.EntityPhoneNumberRequired).Append(Environment.NewLine);
            //Eposta
            if (string.IsNullOrEmpty(entityInformation.EmailAddress))
                builder.Append(Resources.EntityEmailAddressRequired).Append(Environment.NewLine);
            //Vergi No, Mersis No, Tc Kimlik No, Ticari Sicil No
            if (entityInformation.OrganizationalIdentifierInfos == null || entityInformation.OrganizationalIdentifierInfos.Count == 0)
            {
                // A null or empty identifier list gives this one message, and the identifier and
                // branch checks in the else branch are skipped.
                builder.Append(Resources.OrganizationIdentifiersRequired).Append(Environment.NewLine);
            }
            else
            {
                // Only the first match of each description is inspected by the checks below. Later
                // duplicates are ignored.
                var institutionIdentifiers = entityInformation.OrganizationalIdentifierInfos.Where(t => t.OrganizationDescription == Constants.InstitutionOrganizationDescription);
                var nameSurnameIdentifiers = entityInformation.OrganizationalIdentifierInfos.Where(t => t.OrganizationDescription == Constants.NameSurnameOrganizationDescription);
                // Either an institution or a name-surname identifier satisfies the presence rule.
                // The length rule applies only to the first institution identifier: it must have
                // at least two characters.
                if (!institutionIdentifiers.Any() && !nameSurnameIdentifiers.Any())
                    builder.Append(Resources.InstitutionOrganizationIdentifierRequired).Append(Environment.NewLine);
                //Vergi no, Mersis No, Ticari Sicil No
                else if (institutionIdentifiers.Any() && (string.IsNullOrEmpty(institutionIdentifiers.First().OrganizationIdentifier) || institutionIdentifiers.First().OrganizationIdentifier.Length < 2))
                    builder.Append(Resources.InstutionIdentifierLengthMustBeAtLeastTwo).Append(Environment.NewLine);

                //Şube Kodu, Şube Adı
                var branchCodeIdentfiers = entityInformation.OrganizationalIdentifierInfos.Where(t => t.OrganizationDescription == Constants.BranchCodeDescription);
                // The branch code and branch name must appear together or not at all. Having just
                // one of them adds a message.
                var branchNameIdentifiers = entityInformation.OrganizationalIdentifierInfos.Where(t => t.OrganizationDescription == Constants.BranchNameDescription);
                // The pairing message does not stop the checks below, so a lone branch code can
                // also fail its length rule.
                if ((branchCodeIdentfiers.Any() && !branchNameIdentifiers.Any()) || (branchNameIdentifiers.Any() && !branchCodeIdentfiers.Any()))
                    builder.Append(Resources.BrancCodeAndNameShouldExistsTogether).Append(Environment.NewLine);
                // The first branch code must be exactly four characters long; for example, "12"
                // and "12345" both fail.
                if (branchCodeIdentfiers.Any() && (string.IsNullOrEmpty(branchCodeIdentfiers.First().OrganizationIdentifier) || branchCodeIdentfiers.First().OrganizationIdentifier.Length != 4))
                    builder.Append(Resources.BranchCodeIdentifierMustBeFourDigits).Append(Environment.NewLine);
                // The first branch name must be at least two characters long.
                if (branchNameIdentifiers.Any() && (string.IsNullOrEmpty(branchNameIdentifiers.First().OrganizationIdentifier) || branchNameIdentifiers.First().OrganizationIdentifier.Length < 2))
                    builder.Append(Resources.BranchNameIdentifierMustBeAtLeastTwoCharecters).Append(Environment.NewLine);
            }

            //Bina No
            if (string.IsNullOrEmpty(entityInformation.BuildingNumber))
                builder.Append(Resources.OrganizationBuildingNumberRequired).Append(Environment.NewLine);
            //Cadde
            if (string.IsNullOrEmpty(entityInformation.AddressStreet))
                builder.Append(Resources.OrganizationAddressStreetRequired).Append(Environment.NewLine);
            //Şehir
            if (string.IsNullOrEmpty(entityInformation.AddressCity))
                builder.Append(Resources.OrganizationAddressCityRequired).Append(Environment.NewLine);
            //Posta Kodu
            if (string.IsNullOrEmpty(entityInformation.AddressZipOrPostalCode))
                builder.Append(Resources.OrganizationZipOrPostalCodeRequired).Append(Environment.NewLine);
            //Ulke Kodu
            if (string.IsNullOrEmpty(entityInformation.AddressCountry))
                builder.Append(Resources.OrganizationCountryRequired).Append(Environment.NewLine);
            //İnternet Adresi
            if (string.IsNullOrEmpty(entityInformation.WebSiteUrl))
                builder.Append(Resources.EntityWebSiteRequired).Append(Environment.NewLine);
            //Faaliyet Konusu
            if (string.IsNullOrEmpty(entityInformation.BusinessDescription) || string.IsNullOrEmpty(entityInformation.BusinessDescription.Trim()))
                builder.Append(Resources.BusinessDescriptionRequired).Append(Environment.NewLine);
            //Defter Başlangıç ve Bitiş Tarihi
            if (string.IsNullOrEmpty(entityInformation.FiscalYearStart) || entityInformation.FiscalYearStart.Equals("0001-01-01"))
                builder.Append(Resources.FiscalYearStartRequired).Append(Environment.NewLine);
            // A fiscal date equal to the text of DateTime.MinValue counts as missing, the same as
            // an empty one.
            if (string.IsNullOrEmpty(entityInformation.FiscalYearEnd) || entityInformation.FiscalYearEnd.Equals("0001-01-01"))
                builder.Append(Resources.FiscalYearEndRequired).Append(Environment.NewLine);
            // The order check runs whenever both texts are non-empty, even if they hold the
            // minimum-date text.
            if (!string.IsNullOrEmpty(entityInformation.FiscalYearStart) && !string.IsNullOrEmpty(entityInformation.FiscalYearEnd))
            {
                // ParseExact needs the exact yyyy-MM-dd form. Any other form throws
                // FormatException, which ValidateData logs and rethrows instead of adding a
                // message.
                var start = DateTime.ParseExact(entityInformation.FiscalYearStart, "yyyy-MM-dd", null);
                var end = DateTime.ParseExact(entityInformation.FiscalYearEnd, "yyyy-MM-dd", null);
                // Equal start and end dates pass; only a start after the end is reported.
                if (start > end)
                    builder.Append(Resources.FiscalEndMustBeGreaterThanStart).Append(Environment.NewLine);
            }

            // Each accountant entry is checked on its own, so two incomplete entries add two sets
            // of messages. A name or engagement description made only of whitespace counts as
            // missing.
            foreach (var informations in entityInformation.AccountantInformations)
            {
                //Serbest muhasebeci
                if (informations.AccountantName == null || string.IsNullOrEmpty(informations.AccountantName.Trim()))
                    builder.Append(Resources.AccountantNameRequired).Append(Environment.NewLine);
                //Yetkili kişi ünvanı
                if (informations.EngagementTypeDescription == null || string.IsNullOrEmpty(informations.EngagementTypeDescription.Trim()))
                    builder.Append(Resources.AccountantEngagementTypeDescriptionRequired).Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Defterler XML'nin doğrulanamsı için kullanılıyor.
        /// </summary>
        /// <param name="headers"></param>
        /// <param name="builder"></param>
        private void ValidateEntryHeaders(IEnumerable<EntryHeader> headers, StringBuilder builder)
        {
            // This turns the headers into an array once, so indexing and the successor lookup
            // below do not re-enumerate the source.
            var h = headers as EntryHeader[] ?? headers.ToArray();
            for (int i = 0; i < h.Length; i++)
            {
                // The rest of this loop checks one header at a time, with its position i kept for
                // the successor check.
                var header = h.ElementAt(i);
                // The last header has no successor, so only the first Length - 1 headers take part
                // in the counter-order check.
                if (i != h.Length - 1)
                {
                    // Counters must rise by exactly one. For counters 5, 6, 8 the check fails at
                    // the header with 6, and the message names that header's EntryNumber, not the
                    // next one.
                    if (h.ElementAt(i + 1).EntryNumberCounter.ToInt() != (header.EntryNumberCounter.ToInt()) + 1)
                    {
                        //Defter Sayacı sıralı olmuyor.
                        builder.Append(string.Format(Resources.EntryNumberCounterDisOrdered, header.EntryNumber)).Append(Environment.NewLine);
                    }
                }
                //Defteri Hazırlayan
                if (string.IsNullOrEmpty(header.EnteredBy?.Trim()))
                    builder.Append(string.Format(Resources.EnteredByMustBeAtLeastTwoCharacters, header.EntryNumber)).Append(Environment.NewLine);
                //Defter Tarihi
                var enteredDateTime = DateTime.ParseExact(header.EnteredDate, "yyyy-MM-dd", null);
                // ParseExact throws on null or malformed text, so this check only catches a date
                // written as the minimum date.
                if (enteredDateTime == DateTime.MinValue)
                    builder.Append(string.Format(Resources.EnteredDateRequired, header.EntryNumber)).Append(Environment.NewLine);
                // Each header needs at least two detail lines, or this message is added.
                if (header.EntryDetails.Count < 2)
                    builder.Append(string.Format(Resources.EntryHeaderMustHaveAtLeastTwoDetails, header.EntryNumber)).Append(Environment.NewLine);
                // Totals are compared as text, ignoring case, not as numbers. For example,
                // "100.00" and "100" count as different.
                if (!header.TotalDebit.Equals(header.TotalCredit, StringComparison.InvariantCultureIgnoreCase))
                    builder.Append(string.Format(Resources.TotalDebitShouldBeEqualToTotalCredit, header.EntryNumber)).Append(Environment.NewLine);

                // The detail checks run for every header, including headers that have already
                // failed checks above.
                ValidateEntryDetail(header, builder);
            }

        }

        /// <summary>
        /// Fiş detaylarının doğrulanamsı için kullanılıyor.
        /// </summary>
        /// <param name="header"></param>
        /// <param name="builder"></param>
        private void ValidateEntryDetail(EntryHeader header, StringBuilder builder)
        {
            // Messages give the header's EntryNumber and the detail's MyLineNumber. The ordering
            // checks, however, compare LineNumber.
            for (int i = 0; i < header.EntryDetails.Count; i++)
            {

                // The body checks one detail line at a time, with i kept for the successor check.
                var detail = header.EntryDetails.ElementAt(i);
                // decimal.GetBits returns four ints, and element [3] holds the flags. Its third
                // byte (bits 16-23) is the decimal scale, that is, the number of digits after the
                // point. For example, a scale of 3 from a value like 12.345 is over the limit.
                var dotCountInAmount = BitConverter.GetBytes(decimal.GetBits(((decimal)detail.Amount).Normalize())[3])[2];
                // One or two decimal places pass. Three or more add a message but do not stop the
                // other checks.
                if (dotCountInAmount > 2)
                {
                    //Fiş tutarları 2 basamaktan fazla decimal olamaz
                    builder.Append(string.Format(Resources.MoreThanTwoDecimalPlacesUsage, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                }
                // A LineNumber of 0 counts as missing.
                if (detail.LineNumber == 0)
                    builder.Append(string.Format(Resources.LineNumberRequired, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // The last detail has no successor, so its line number is not compared with
                // anything.
                if (i != header.EntryDetails.Count - 1)
                {
                    // Line numbers must rise by one. For 1, 2, 4 the detail with 2 is reported.
                    if (header.EntryDetails.ElementAt(i + 1).LineNumber != detail.LineNumber + 1)
                    {
                        //Satır numaraları sıralı değil
                        builder.Append(string.Format(Resources.LineNumberDisordered, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                    }
                }
                //Detay Sayacı
                if (!header.EntryNumberCounter.Equals(detail.LineNumberCounter.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    builder.Append(string.Format(Resources.LineNumberCounterShouldBeEqualToEntryNumberCounter, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                //Hesap No
                if (string.IsNullOrEmpty(detail.AccountMainId) || detail.AccountMainId.Length < 3)
                    builder.Append(string.Format(Resources.AccounMainIdRequired, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // An account listed in TaxDetailAccounts is rejected only when AccountDetailType
                // is WithoutDetail; the check is skipped for an empty AccountMainId.
                if (!string.IsNullOrEmpty(detail.AccountMainId) && ConnectionParams.TaxDetailAccounts.Contains(detail.AccountMainId) && ConnectionParams.AccountDetailType == AccountDetailType.WithoutDetail)
                {
                    builder.Append(string.Format(Resources.AccountsNotAllowedForLedgerWithoutDetail, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                }
                //Hesap Adı
                if (string.IsNullOrEmpty(detail.AccountMainDescription))
                    builder.Append(string.Format(Resources.AccountMainDescriptionRequired, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                //Alt Hesap No
                if (string.IsNullOrEmpty(detail.AccountSubId))
                    builder.Append(string.Format(Resources.AccountSubIdRequired, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                //Alt Hesap Adı
                if (string.IsNullOrEmpty(detail.AccountSubDescription))
                    builder.Append(string.Format(Resources.AccountSubDescriptionRequired, detail.AccountSubId)).Append(Environment.NewLine);
                //Alt hesap ana hesap ile başlamıyor ise
                var containsMainId = detail.AccountSubId.IndexOf(detail.AccountMainId, StringComparison.InvariantCultureIgnoreCase);
                // IndexOf must return 0, so the sub-account has to begin with the main account.
                // For example, main "120" with sub "120.01" passes, but sub "320.120" gives 4 and
                // fails. An empty main id gives 0 and passes.
                if (containsMainId != 0)
                    builder.Append(string.Format(Resources.AccountSubIdMustStartWithAccountMainId, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                //Tutar sıfır ise
                if (Math.Abs(detail.Amount) < 0.00000001)
                    builder.Append(string.Format(Resources.AmountMustBeGreaterThanZero, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // A PostingDate equal to DateTime.MinValue counts as missing.
                if (detail.PostingDate == DateTime.MinValue)
                    builder.Append(string.Format(Resources.PostingDateRequired, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                //Detay tarihi ve defter tarihi birbirini tutmuyor ise
                if (!detail.PostingDateAsString.Equals(header.EnteredDate, StringComparison.InvariantCultureIgnoreCase))
                    builder.Append(string.Format(Resources.PostingDateMustBeEqualToEnteredDate, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // For the "other" document type the description is required, and the check at 305
                // also requires a number and a date.
                if (detail.DocumentTypeAsString.Equals(Constants.DocumentTypeOther, StringComparison.InvariantCultureIgnoreCase) && string.IsNullOrEmpty(detail.DocumentTypeDescription))
                    builder.Append(string.Format(Resources.DocumentTypeDescriptionRequiredWhenOther, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // Invoice, other and check types each need both a document number and a document
                // date. Each type has its own message.
                if (detail.DocumentTypeAsString.Equals(Constants.DocumentTypeInvoice, StringComparison.InvariantCultureIgnoreCase) && (string.IsNullOrEmpty(detail.DocumentNumber) || string.IsNullOrEmpty(detail.DocumentDate)))
                    builder.Append(string.Format(Resources.DocumentDateAndDocumentNumberExistsForInvioce, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                if (detail.DocumentTypeAsString.Equals(Constants.DocumentTypeOther, StringComparison.InvariantCultureIgnoreCase) && (string.IsNullOrEmpty(detail.DocumentNumber) || string.IsNullOrEmpty(detail.DocumentDate)))
                    builder.Append(string.Format(Resources.DocumentDateAndDocumentNumberExistsForOther, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                if (detail.DocumentTypeAsString.Equals(Constants.DocumentTypeCheck, StringComparison.InvariantCultureIgnoreCase) && (string.IsNullOrEmpty(detail.DocumentNumber) || string.IsNullOrEmpty(detail.DocumentDate)))
                    builder.Append(string.Format(Resources.DocumentDateAndDocumentNumberExistsForCheck, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // The reverse rule also applies: a document number or a document date present
                // without a document type adds a message, one for each.
                if (!string.IsNullOrEmpty(detail.DocumentNumber) && string.IsNullOrEmpty(detail.DocumentTypeAsString))
                    builder.Append(string.Format(Resources.WhenDocumentNumberExistsDocumentTypeMustExists, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                if (!string.IsNullOrEmpty(detail.DocumentDate) && string.IsNullOrEmpty(detail.DocumentTypeAsString))
                    builder.Append(string.Format(Resources.WhenDocumentDateExistsDocumentTypeMustExists, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);
                // DocumentReference must exactly match the header's EntryNumber. This comparison
                // is ordinal and case-sensitive, unlike the case-insensitive text checks above.
                if (!detail.DocumentReference.Equals(header.EntryNumber))
                    builder.Append(string.Format(Resources.DocumentReferenceMustBeEqualToEntryNumber, header.EntryNumber, detail.MyLineNumber)).Append(Environment.NewLine);

            }
        }

        /// <summary>
        /// Defter kaydı sırasında aynı isimle benzer kayıt bulmak için kullanılıyor.
        /// </summary>
        /// <param name="defter"></param>
        /// <returns></returns>
        public List<NEdefter> CheckForExistingDefters(NEdefter defter)
        {
            // The same repository query that DeleteDefterData uses as its guard.
            var dt = _repo.CheckForExistingDefters(defter);
            // No matches returns null, not an empty list, so callers must check for null.
            if (dt.Rows.Count == 0)
                return null;
            // Each row is turned into an NEdefter by CreateNEdefterWithoutBlobs.
            return dt.AsEnumerable().Select(r => CreateNEdefterWithoutBlobs(r)).ToList();
        }

        /// <summary>
        /// Export edilen dosyaların kayıt edileceği yolu döndürür.
        /// </summary>
        /// <returns></returns>
        public string GetSavePath()
        {
            // Reads the export path stored through NRegUtil; SetSavePath writes the same setting.
            return NRegUtil.GetSavePath();
        }

        /// <summary>
        /// Export edilen dosyaları kaydetmek için hangi path'e kaydedileceğini sakladığımız yer.
        /// </summary>
        public void SetSavePath(string path)
        {
            try
            {
                // Failures are logged under this method's name and rethrown unchanged.
                NRegUtil.SetSavePath(path);
            }
            catch (Exception ex)
            {
                LogMethodError("SetSavePath", ex);
                throw;
            }
        }

        /// <summary>
        /// Defter, Berat, DiğerDefter, Envanter xml'lerini export etmek için kullanılıyor.
        /// </summary>
        /// <param name="dosyaId"></param>
        public string[] ShowDefterXml(int dosyaId)
        {
            try
            {
                // The export needs a path that is not empty. An empty one stops the export before
                // any record is fetched.
                string basePath = GetSavePath();
                if (string.IsNullOrEmpty(basePath))
                    throw new SavePathException("Dosyaların kayıt edileceği yol seçilmelidir");
                // This fetches the record for dosyaId, then passes it to ExtractXmls, whose string
                // array is returned as is.
                var t = FetchDefterInfo(dosyaId);
                return ExtractXmls(t);
            }
            catch (SavePathException)
            {
                // The missing-path exception is rethrown without logging. Because it comes first,
                // the general catch below never sees it.
                throw;
            }
            catch (Exception ex)
            {
                // All other failures from fetching or extraction are logged, then rethrown.
                LogMethodError("ShowDefterXml", ex);
                throw;
            }
        }


    }
}
