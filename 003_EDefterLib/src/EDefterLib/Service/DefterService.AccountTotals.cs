/*
 * Builds the accountant, certificate and account-total data used to prepare and check electronic
 * ledger (defter) files for this partial DefterService, drawing on the repository `_repo` and the
 * shared `ConnectionParams` settings. Account totals are paired by account id and debit/credit
 * side ("1" debit, "2" credit), and the sides an account lacks are padded with zero rows; the
 * accounts padded come from the input totals or from `ConnectionParams.TaxDetailAccounts`. Totals
 * recorded in an approval (berat) XML are checked against totals rebuilt by streaming the zipped
 * ledger XML. Certificate expiry is read by running a separate console executable and
 * deserializing its single line of output.
 */
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EFaturaContracts;
using EFaturaContracts.Result;
using Ionic.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Xml;
using EDefterLib.utils;

namespace EDefterLib.Service
{
    public partial class DefterService:IDefterService
    {
        /// <summary>
        /// Returns the main accountant from `defterData` as the first entry, followed by one entry
        /// per row from `_repo.GetBFormMasEk()`. If the repository returns null or nothing, only
        /// the main entry is returned, so the list always holds at least one item.
        /// </summary>
        private List<AccountantInformation> CreateAccountantInformations(DefterData defterData)
        {
            var accountants = new List<AccountantInformation>();
            // EngagementTypeDescription is "-" only when HSVSNUMARASI is non-empty and trims to
            // "-". In every other case it is "description/type/date/number", and the date part is
            // left empty when it equals DateTime.MinValue. For example, a date of
            // DateTime.MinValue with number "12" gives "desc/type//12".
            accountants.Add(new AccountantInformation
            {
                AccountantName = defterData.ACCOUNTANTNAME,
                BuildingNumber = defterData.ABUILDINGNUMBER,
                AddressStreet = defterData.ASTREET,
                AddressStreet2 = defterData.ASTREET2,
                AddressCity = defterData.ACITY,
                AddressCountry = defterData.ACOUNTRY,
                AddressZipOrPostalCode = defterData.APOSTAL,
                EngagementTypeDescription = !(string.IsNullOrEmpty(defterData.HSVSNUMARASI) || !defterData.HSVSNUMARASI.Trim().Equals("-", StringComparison.InvariantCultureIgnoreCase)) ? "-" : $"{defterData.HSVSACIKLAMA}/{defterData.HSVSCESIDI}/{(defterData.HSVSTARIHI== DateTime.MinValue ? string.Empty : defterData.HSVSTARIHI.ToString("yyyy-MM-dd"))}/{defterData.HSVSNUMARASI}",
                PhoneNumberDescription= "bookkeeper",
                PhoneNumber = defterData.ACONTACTPHONE,
                FaxNumber = defterData.AFAXNUMBER,
                EmailAddress = defterData.AEMAIL

            });

            // Additional accountants come from the repository and not from `defterData`, so they
            // are appended after the main one.
            var formAccountsList = _repo.GetBFormMasEk();
            if (formAccountsList == null || !formAccountsList.Any())
                return accountants;

            // OnyTipiAck is put in front of the name. Trim removes the leading space when that
            // prefix is empty.
            foreach (var formAccount in formAccountsList)
                accountants.Add(new AccountantInformation
                {
                    AccountantName = $"{formAccount.OnyTipiAck} {formAccount.ACCOUNTANTNAME}".Trim(),
                    BuildingNumber = formAccount.ABUILDINGNUMBER,
                    AddressStreet = formAccount.ASTREET,
                    AddressStreet2 = formAccount.ASTREET2,
                    AddressCity = formAccount.ACITY,
                    AddressCountry = formAccount.ACOUNTRY,
                    AddressZipOrPostalCode = formAccount.APOSTAL,
                    EngagementTypeDescription = !(string.IsNullOrEmpty(formAccount.HSVSNUMARASI) || !formAccount.HSVSNUMARASI.Trim().Equals("-", StringComparison.InvariantCultureIgnoreCase)) ? "-" : $"{formAccount.HSVSACIKLAMA}/{formAccount.HSVSCESIDI}/{(formAccount.HSVSTARIHI == DateTime.MinValue ? string.Empty : formAccount.HSVSTARIHI.ToString("yyyy-MM-dd"))}/{formAccount.HSVSNUMARASI}",
                    PhoneNumberDescription = "bookkeeper",
                    PhoneNumber = formAccount.ACONTACTPHONE,
                    FaxNumber = formAccount.AFAXNUMBER,
                    EmailAddress = formAccount.AEMAIL

                });

            return accountants;
        }

        /// <summary>
        /// Empties the shared GroupedDataDictionary, so the next lookup that uses it has to fill it
        /// again.
        /// </summary>
        public void ClearCache()
        {
            GroupedDataDictionary.Clear();
        }

        /// <summary>
        /// Sends the seal settings to EFaturaConsole.exe as the "getdeviceinfo" command and reads
        /// back a GetDeviceInfoResult. Each nullable handle is read with `.Value`, which throws if
        /// that handle has no value. The stored seal password is decrypted before it is sent.
        /// </summary>
        private GetDeviceInfoResult GetDeviceInfo()
        {
            var signatureSettings = new NSignatureSettings
            {
                CertificateHandle = _signatureSettings.CERTIFICATE_HANDLE.Value,
                LibraryPath = _signatureSettings.SEAL_LIBRARY,
                Password = NCipherUtility.Decrypt<AesManaged>(_signatureSettings.SEAL_PASSWORD),
                PrivateKeyHandle = _signatureSettings.PRIVATEKEY_HANDLE.Value,
                PublicKeyHandle = _signatureSettings.PUBLICKEY_HANDLE.Value,
                SlotId = _signatureSettings.SLOTID.Value,
                TimeStampServer = ConnectionParams.TimeStampServer,
                TimeStampServerCustomerNo = ConnectionParams.TimeStampServerCustomerNo,
                TimeStampServerPassword =  ConnectionParams.TimeStampServerPassword
            };
            // The settings object is serialized to bytes and then Base64-encoded, so it can be
            // passed as a single command-line argument.
            var settingsString = Convert.ToBase64String(Helpers.ObjectToByteArray(signatureSettings));
            // The console executable is expected in the same directory as the running assembly,
            // resolved from its CodeBase path.
            var assemblyPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            var eFatrazConsole = Path.Combine(assemblyPath, "EFaturaConsole.exe");
            // Standard output is redirected because the result is returned through it, and no
            // window is created for the child process.
            using (var process = Process.Start(new ProcessStartInfo(eFatrazConsole, $"getdeviceinfo {settingsString}")
            {
                ErrorDialog = false,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            }))
            {
                // ReadToEnd blocks until the child closes its output. Only after that is the
                // process closed.
                var result = process.StandardOutput.ReadToEnd();
                process.Close();
                if (string.IsNullOrEmpty(result))
                    throw new NException("Could not get certificate");

                // Empty lines and both CR and LF are dropped, so a trailing newline does not count
                // as a second line.
                var lines = result.Split(new[] {'\n', '\r'}, StringSplitOptions.RemoveEmptyEntries);

                // Exactly one line is accepted, and it must be the Base64 of the serialized
                // result. Any other line count is treated as a failure.
                if (lines.Length != 1)
                    throw new NException("Exception on get certificate");

                // The `as` cast returns null if the deserialized object is not a
                // GetDeviceInfoResult.
                var certificateResultObject = Helpers.ByteArrayToObject(Convert.FromBase64String(lines[0]), typeof(GetDeviceInfoResult));

                return certificateResultObject as GetDeviceInfoResult;
            }
        }

        /// <summary>
        /// Returns false only when a signer certificate was found and it expires within three
        /// months. Every other outcome returns true: no-sign mode, no device info, no slots, no
        /// certificates, or any exception. In those cases `expireDate` stays at DateTime.MinValue,
        /// so callers should read it only after a false result or a real date.
        /// </summary>
        public bool CheckCertificateExpireDate(out DateTime expireDate)
        {
            expireDate = DateTime.MinValue;

            // When signing is turned off there is no certificate to check, so the check passes.
            if (IsNoSign())
                return true;

            try
            {
                var deviceInfo = GetDeviceInfo();

                // A missing device or a device with no slots is not reported as an expiring
                // certificate.
                if (deviceInfo?.DeviceInfo == null || !deviceInfo.DeviceInfo.Slots.Any())
                    return true;

                // Slots were already checked to be non-empty, so this selects the
                // SignerCertificates of the first slot, which may still be null.
                var certificates = deviceInfo.DeviceInfo.Slots
                    .Select(t => t.SignerCertificates)
                    .DefaultIfEmpty()
                    .First();

                if (certificates == null || !certificates.Any())
                    return true;

                expireDate = certificates.First().SignerCertificate.NotAfter;
                // Only the first certificate of the first slot is checked. A certificate that
                // expires in two months gives false, and one that expires in four months gives
                // true.
                return expireDate > DateTime.Now.AddMonths(3);
            }
            catch
            {
                // Any failure, including a failure to start the console process, is treated as "no
                // warning needed".
                return true;
            }
        }

        /// <summary>
        /// With `forReportLedgerWithoutDet` false and the detail type set to WithoutDetail, an
        /// empty list is returned without calling the repository. In all other cases the repository
        /// totals for the period are returned. The flag therefore forces the query for the ledger
        /// report.
        /// </summary>
        public List<GroupedAccountTotal> GetGroupedAccountTotals(int month, int year, DateTime fiscalYearStart, bool forReportLedgerWithoutDet = false)
        {
            List<GroupedAccountTotal> result = null;
            if (!forReportLedgerWithoutDet)
            {
                result = ConnectionParams.AccountDetailType == AccountDetailType.WithoutDetail ? 
                    new List<GroupedAccountTotal>() : 
                    _repo.GetGroupedAccountTotals(month, year, fiscalYearStart);
            }
            else
                result = _repo.GetGroupedAccountTotals(month, year, fiscalYearStart);

            return result;
        }

        /// <summary>
        /// Returns true when every account total in the approval (berat) XML has a computed total
        /// with the same account, debit/credit code and amount string. Computed totals that have no
        /// berat counterpart do not affect the result.
        /// </summary>
        public bool CheckLedgerAndApprovalTotals(NEdefter edefter)
        {
            var fileInfoRows = FetchDefterRows(edefter);
            if (fileInfoRows == null || !fileInfoRows.Any())
                return false;

            var ledgers = fileInfoRows.Where(t => t.Tip == (int) DefterTypeEnum.YevmiyeDefter);
            if (!ledgers.Any())
                return false;

            // The berat is taken from the first fetched row, whatever its type. A missing or empty
            // berat fails the check.
            var berat = fileInfoRows.First().BeratXml;
            if (berat == null || berat.Length==0)
                return false;
            var parsedXbrlLog = LedgerParser.ParseAccountTotals(berat);
            // Without per-account detail the berat carries no totals to compare, so the check
            // passes.
            if (parsedXbrlLog.AccountDetailType == AccountDetailType.NotSet ||
                parsedXbrlLog.AccountDetailType == AccountDetailType.WithoutDetail)
                return true;

            var accountTotals = GenerateAccountTotalsFromLedgers(ledgers);
            // Amounts are compared as strings, so both sides must format the same value the same
            // way for a match.
            return parsedXbrlLog.AccountTotals.All(groupedAccountTotal => accountTotals.Any(t=> t.AccountMainId.Equals(groupedAccountTotal.AccountMainId)  && t.DebitCreditCode.Equals(groupedAccountTotal.DebitCreditCode) && t.AmountAsString.Equals( groupedAccountTotal.AmountAsString)));

        }

        /// <summary>
        /// Defterxmlden toplamları üret
        /// </summary>
        /// <param name="yLedgers"></param>
        /// <returns></returns>
        private List<GroupedAccountTotal> GenerateAccountTotalsFromLedgers(IEnumerable<NEdefter> yLedgers)
        {
            // Only accounts listed in TaxDetailAccounts are summed. Entries for every other
            // account are skipped while reading.
            var includedAccounts = ConnectionParams.TaxDetailAccounts;
            var result = new List<GroupedAccountTotal>();

            foreach (var ledger in yLedgers)
            {
                // DefterXml holds a zip archive. Only its first entry is read as the ledger XML.
                using (var stream = new MemoryStream(ledger.DefterXml))
                using (var zip = ZipFile.Read(stream))
                {
                    // The entry is extracted to the system temp directory, overwriting any file
                    // with the same name, and that file is deleted once it has been read.
                    var xmlStream = zip.Entries.First();
                    string tempPath = Path.GetTempPath();
                    xmlStream.Extract(tempPath, ExtractExistingFileAction.OverwriteSilently);

                    string filePath = Path.Combine(tempPath, xmlStream.FileName);

                    using (var fileStream = File.OpenRead(filePath))
                    using (var reader = new XmlTextReader(fileStream))
                    {
                        reader.WhitespaceHandling = WhitespaceHandling.None;
                        // Reads forward through each entryDetail in the XBRL GL "cor" namespace.
                        // The account, amount and debit/credit code are taken from the next
                        // matching elements after it.
                        while (reader.ReadToFollowing("entryDetail", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                        {
                            // ReadToFollowing is not limited to the current entryDetail. If no
                            // later accountMainID exists, the loop moves on.
                            if (!reader.ReadToFollowing("accountMainID", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                continue;

                            string accountMainID = reader.ReadElementContentAsString();
                            // Accounts outside the configured list are skipped before their amount
                            // is read.
                            if (!includedAccounts.Contains(accountMainID))
                                continue;


                            if (!reader.ReadToFollowing("amount", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                continue;

                            // The group separator is replaced with the decimal separator before
                            // parsing. If TryParse fails, the amount is 0.
                            decimal.TryParse(reader.ReadElementContentAsString().Replace( Constants.numGrpSep, Constants.numDecSep), out decimal amount);

                            // ReadElementContentAsString leaves the reader on the next node. If
                            // that node is already debitCreditCode, a further ReadToFollowing
                            // would skip past it to a later entry's code, so it is read in place.
                            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "debitCreditCode")
                            {
                                if (!reader.ReadToFollowing("debitCreditCode", "http://www.xbrl.org/int/gl/cor/2006-10-25"))
                                    continue;
                            }

                            string debitCreditCode = reader.ReadElementContentAsString();
                            // Totals are accumulated per account and debit/credit code. The first
                            // match is updated, and otherwise a new total is added.
                            var details = result.Where(t => t.AccountMainId.Equals(accountMainID) && t.DebitCreditCode.Equals(debitCreditCode));

                            bool isFound = details.Any();
                            // A new total maps code "D" to side "1" and any other code to "2".
                            var obj = isFound ? details.First() : new GroupedAccountTotal
                            {
                                AccountMainId = accountMainID,
                                Amount = amount,
                                DebitCredit = debitCreditCode.Equals("D") ? "1" : "2"
                            };

                            if (!isFound)
                                result.Add(obj);
                            else
                                obj.Amount += amount;
                        }
                    }

                    // The extracted temp file is removed after its reader and stream are disposed.
                    File.Delete(filePath);
                }
            }
            // Every configured account ends up with both a "1" and a "2" total. For example,
            // debits of 100 and 50 on one account give ("1", 150) plus an added ("2", 0).
            foreach (var includedAccount in includedAccounts)
            {
                if (!result.Any(t=>t.AccountMainId.Equals(includedAccount) && t.DebitCredit.Equals("1")))
                {
                    result.Add(new GroupedAccountTotal(){AccountMainId = includedAccount , DebitCredit = "1" , Amount = 0});
                }
                if (!result.Any(t => t.AccountMainId.Equals(includedAccount) && t.DebitCredit.Equals("2")))
                {
                    result.Add(new GroupedAccountTotal() { AccountMainId = includedAccount, DebitCredit = "2", Amount = 0 });
                }
            }

            return result;
        }

        /// <summary>
        /// Returns one key-only NEdefter per year, month, business, company and branch that still
        /// has created or downloaded files. Returns null when there is nothing pending.
        /// </summary>
        public List<NEdefter> GetToBeSendLedgersToService()
        {
            var ledgers = _repo.GetToBeQueriedFiles();

            if (!ledgers.Any())
                return null;

            // Only created or downloaded (not yet sent) files are kept, ordered by year, month and part. Parts of one
            // period then collapse into a single entry per year, month, business, company and
            // branch.
            var records = ledgers
                .Where(t => (t.Durum == (short)DurumEnum.FileCreated || t.Durum == (short)DurumEnum.ZipFileDownloaded))
                .OrderBy(t => t.YilKodu)
                .ThenBy(t => t.AyKodu)
                .ThenBy(t => t.Part);

            if (!records.Any())
                return null;

            // GroupBy keeps the order in which each group first appears, so the result follows the
            // year and month ordering. Only the key fields are filled on the returned objects.
            var distinctSenderFileIds = records
                                            .GroupBy(w => new {w.YilKodu, w.AyKodu, w.IsletmeKodu, w.Sirket, w.SubeKodu})
                                            .Select(g => new NEdefter
                                            {
                                                YilKodu = g.Key.YilKodu,
                                                AyKodu = g.Key.AyKodu,
                                                IsletmeKodu = g.Key.IsletmeKodu,
                                                Sirket = g.Key.Sirket,
                                                SubeKodu = g.Key.SubeKodu
                                            });
            return distinctSenderFileIds.ToList();
        }

        /// <summary>
        /// Checks whether any created or downloaded file, other than a DefterRaporBerat, is waiting
        /// with the given seal type (MuhurlemeTip).
        /// </summary>
        public bool CheckSignLedgerTypeExists(SignLedgerTypeEnum typeSign)
        {
            var ledgers = _repo.GetToBeQueriedFiles();

            // Ledger report (DR) files are excluded.
            var records = ledgers
                .Where(t => (t.Durum == (short)DurumEnum.FileCreated || t.Durum == (short)DurumEnum.ZipFileDownloaded) && t.Tip != (short)DefterTypeEnum.DefterRaporBerat  && t.MuhurlemeTip == (short)typeSign)
                .OrderBy(t => t.YilKodu)
                .ThenBy(t => t.AyKodu)
                .ThenBy(t => t.Part);

            // The result depends only on whether at least one record matches.
            return records != null && records.Any();
        }

        /// <summary>
        /// Reads the account detail type from the berat of the most recently approved ledger in the
        /// fiscal year of `bFormMas`. Returns NotSet when no ledger exists or none is approved.
        /// </summary>
        public AccountDetailType CheckAccountDetailType(int year, int month, DefterData bFormMas )
        {
            // The company key is the database name for SQL connections and the user name
            // otherwise. The same key must be used wherever these ledgers are stored.
            var defters = GetCreatedDeftersInFiscal(new NEdefter
            {
                Tip = 0,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu,
            },bFormMas.FISCALYEARSTART.Year, bFormMas.FISCALYEAREND.Year, bFormMas.FISCALYEARSTART.Month, bFormMas.FISCALYEAREND.Month );

            if (!defters.Any())
                return AccountDetailType.NotSet;

            var successDefters = defters.Where(t => t.Durum == (short) DurumEnum.Approved);

            if (!successDefters.Any())
                return AccountDetailType.NotSet;

            // The newest approval date wins when several ledgers in the fiscal period are
            // approved.
            var defterInfo = successDefters.OrderByDescending(t => t.OnayTarihi).First();

            // The record is loaded again by its IncKeyNo to obtain the BeratXml that is parsed
            // next.
            var loadedDefterInfo = FetchDefterInfo(defterInfo.IncKeyNo);

            var parsedXbrlLog = LedgerParser.ParseAccountTotals(loadedDefterInfo.BeratXml);
            return parsedXbrlLog.AccountDetailType;
        }

        /// <summary>
        /// For each non-zero total whose opposite side is missing, a zero total on the opposite
        /// side is added. For example, (120, "1", 500) alone gains (120, "2", 0). A zero total with
        /// no partner gets nothing. The input list is changed in place, and a re-sorted copy is
        /// returned only when rows were added.
        /// </summary>
        public List<GroupedAccountTotal> CheckNeededAccountTotals(List<GroupedAccountTotal> dataAccountTotals)
        {
            var addDetails = new List<GroupedAccountTotal>();
            foreach (var GroupedAccount in dataAccountTotals)
            {
                // Side "1" pairs with "2". Any value other than "1" is treated as needing a "1"
                // partner.
                var dc = GroupedAccount.DebitCredit == "1" ? "2" : "1";
                if (!dataAccountTotals.Any(t => t.AccountMainId.Equals(GroupedAccount.AccountMainId) && t.DebitCredit.Equals(dc)))
                {
                    // Zero totals are left unpaired, so they add no empty counterpart.
                    if (!GroupedAccount.Amount.Equals(decimal.Zero))
                    {
                        addDetails.Add(
                            new GroupedAccountTotal
                            {
                                AccountMainId = GroupedAccount.AccountMainId,
                                DebitCredit = dc,
                                Amount = decimal.Zero
                            });
                    }
                }
            }

            if (addDetails.Any())
            {
                dataAccountTotals.AddRange(addDetails);
                // Sorting by account and then side puts each added zero row next to its partner.
                dataAccountTotals = dataAccountTotals.OrderBy(t => t.AccountMainId).ThenBy(t=>t.DebitCredit).ToList();
            }
            return dataAccountTotals;
        }

        /// <summary>
        /// Adds zero "1" and "2" totals for every configured account missing either side. This is
        /// done in place, without sorting. A null list is returned unchanged.
        /// </summary>
        public List<GroupedAccountTotal> AddTaxDetailGroupedAccountTotals(List<GroupedAccountTotal> groupedData)
        {
            // With a null list nothing is added and null is returned.
            if (groupedData != null)
            {
                foreach (var includedAccount in ConnectionParams.TaxDetailAccounts)
                {
                    if (!groupedData.Any(t => t.AccountMainId.Equals(includedAccount) && t.DebitCredit.Equals("1")))
                    {
                        groupedData.Add(new GroupedAccountTotal
                        {
                            AccountMainId = includedAccount,
                            DebitCredit = "1",
                            Amount = decimal.Zero
                        });
                    }
                    if (!groupedData.Any(t => t.AccountMainId.Equals(includedAccount) && t.DebitCredit.Equals("2")))
                    {
                        groupedData.Add(new GroupedAccountTotal
                        {
                            AccountMainId = includedAccount,
                            DebitCredit = "2",
                            Amount = decimal.Zero
                        });
                    }

                }
            }
            return groupedData;
        }

        /// <summary>
        /// Returns the grouped account info from the repository unchanged.
        /// </summary>
        public List<GroupedAccountInfo> GetGroupedAccountInfo()
        {
            var defterData = _repo.GetGroupedAccountInfo();
            return defterData;
        }
    }
}
