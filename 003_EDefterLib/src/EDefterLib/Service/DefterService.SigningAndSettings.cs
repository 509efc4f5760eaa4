/*
 * Signs ledger XML files, sends berat files to the remote ledger service and polls for their
 * approval, and loads the signing and timestamp settings those steps need. SignEdefterXml reads
 * the handles in _signatureSettings and the timestamp fields on ConnectionParams, which
 * SetTimeStampSettings fills, so timestamp values must be loaded before signing for them to be
 * used. SendBeratFilesForApproval packs and sends a berat and marks the ledger as FileSend.
 * GetBatchStatus later polls the same batch name, downloads the approval zip, validates it and
 * uploads it through the repository. The remaining helpers extract zips into the temp folder,
 * build Turkish descriptions and XBRL currency units, and resolve display names for ledger users.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.EDefterWs;
using EDefterLib.Exceptions;
using EDefterLib.utils;
using EDefterLib.utils.xmlSigner;
using EFaturaContracts;
using EFaturaContracts.Result;
using Ionic.Zip;
using Dorlevel.Framework.Utils.NToolkit;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Returns the signature value for the element signatureValueId in the file at xmlPath. If
        /// a marker file exists beside the assembly, the document is signed in-process with
        /// NXmlSign. Otherwise all four token handles are required: the settings are serialized to
        /// Base64 and passed to EDefterConsole.exe with the "signdefter" verb, and the console must
        /// print exactly one non-empty line holding a Base64 serialized dictionary. Every failure
        /// is logged and rethrown.
        /// </summary>
        public string SignEdefterXml(string xmlPath,string signatureValueId)
        {
            try
            {

                // CodeBase gives the assembly's own folder. It is used to find the marker file and
                // is passed to the console as its last argument.
                string dllFolderPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

                // Only the file's existence selects test signing; its contents are never read.
                var isDefterTestSignFile = File.Exists(Path.Combine(dllFolderPath,"edeftertestsign.dat"));
                if (isDefterTestSignFile)
                {
                    // The test path passes only the timestamp server fields, so no certificate,
                    // key or slot handles are needed here.
                    var xmlSignerTest = new NXmlSign(xmlPath,signatureValueId,new NSignatureSettings
                    {
                        TimeStampServer =  ConnectionParams.TimeStampServer,
                        TimeStampServerCustomerNo = ConnectionParams.TimeStampServerCustomerNo,
                        TimeStampServerPassword = ConnectionParams.TimeStampServerPassword
                    },true);

                    var strSignatureValue = xmlSignerTest.SignDocument();
                    return strSignatureValue;
                }
                // If any of the four handles is missing, the method logs and throws before any
                // process is started.
                if (!_signatureSettings.CERTIFICATE_HANDLE.HasValue || !_signatureSettings.PRIVATEKEY_HANDLE.HasValue || !_signatureSettings.PUBLICKEY_HANDLE.HasValue || !_signatureSettings.SLOTID.HasValue)
                {
                    LogError("E-İmza sertifika ayarları bulunamadı.",null);
                    throw new SignatureSettingsNotFoundException("E-İmza sertifika ayarları bulunamadı. Lütfen sertifika tanımı yapınız");
                }

                // The stored password is decrypted here with the AES-based NCipherUtility, so the
                // object serialized below carries the plain password.
                var signatureSettings = new NSignatureSettings
                {
                    CertificateHandle = _signatureSettings.CERTIFICATE_HANDLE.Value,
                    LibraryPath = _signatureSettings.SEAL_LIBRARY,
                    Password = NCipherUtility.Decrypt<System.Security.Cryptography.AesManaged>(_signatureSettings.SEAL_PASSWORD),
                    PrivateKeyHandle = _signatureSettings.PRIVATEKEY_HANDLE.Value,
                    PublicKeyHandle = _signatureSettings.PUBLICKEY_HANDLE.Value,
                    SlotId = _signatureSettings.SLOTID.Value,
                    TimeStampServer =  ConnectionParams.TimeStampServer,
                    TimeStampServerCustomerNo = ConnectionParams.TimeStampServerCustomerNo,
                    TimeStampServerPassword = ConnectionParams.TimeStampServerPassword
                };

                // Serializing to bytes and then to Base64 lets the whole settings object travel as
                // one quoted command-line argument.
                var objData = Convert.ToBase64String(Helpers.ObjectToByteArray(signatureSettings));
                // The console executable is expected in the user's temp folder; nothing here
                // copies it there.
                string edefterConsoleuExe =
                    Path.Combine(Path.GetTempPath(), "EDefterConsole.exe");

                string output = "";
                using (var process = Process.Start(new ProcessStartInfo(edefterConsoleuExe,
                    $"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"{objData}\" \"{dllFolderPath}\"")
                {
                    ErrorDialog = false,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true,
                    Verb = "runas"
                }))
                {
                    // ReadToEnd blocks until the child process closes its standard output, so the
                    // call waits for signing to finish.
                    output = process.StandardOutput.ReadToEnd();
                    process.Close();
                }

                if (string.IsNullOrEmpty(output))
                {
                    // The logged command line replaces the Base64 settings argument with "***", so
                    // the serialized settings, including the password, do not reach the log.
                    LogError($"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"***\" \"{dllFolderPath}\"",null);
                    throw new NException("Could not sign with defter console no output");
                }

                // CR and LF both split the output, and empty pieces are dropped. For example,
                // "abc\r\n" yields one entry, but any extra line printed by the console yields two
                // entries and is rejected.
                var removeSigningWindow = output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                if (removeSigningWindow.Length != 1)
                {
                    LogError($"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"***\" \"{dllFolderPath}\"",null);
                    throw new NException("Could not sign with defter console no output");
                }

                // The single line is Base64-decoded and deserialized. Any result that is not a
                // Dictionary<string, object> becomes null through the as cast.
                var data = Helpers.ByteArrayToObject(Convert.FromBase64String(removeSigningWindow[0])) as Dictionary<string, object>;
                if (data == null || !data.ContainsKey("SignatureValueResult"))
                {
                    LogError($"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"***\" \"{dllFolderPath}\"",null);
                    throw new NException("Could not sign with defter console no output");
                }

                var signatureValueResult = data["SignatureValueResult"] as SignatureValueResult;
                if (signatureValueResult == null)
                {
                    LogError($"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"***\" \"{dllFolderPath}\"",null);
                    throw new NException("Could not sign with defter console no output");
                }

                // On a non-success code, the log records ResultMessage, but the thrown exception's
                // text comes from the dictionary's "Message" entry.
                if (signatureValueResult.ResultCode != ResultCodes.Success)
                {
                    LogError($"signdefter \"{xmlPath}\" \"{signatureValueId}\" \"***\" \"{dllFolderPath}\"",new Exception(signatureValueResult.ResultMessage));
                    throw new SignatureResultException(data["Message"].ToString());
                }

                return signatureValueResult.SignatureValue;
            }
            catch (Exception e)
            {
                // Exceptions thrown above also reach this block, so they are logged a second time
                // under the method name and then rethrown with their original stack.
                LogMethodError(nameof(SignEdefterXml), e);
                throw;
            }
        }

        /// <summary>
        /// Builds the identifier list for a ledger. When tckimlik is non-empty, the first entry
        /// uses the name-surname description, but its value is still identifier, not tckimlik.
        /// Otherwise a non-empty identifier gets the institution description. When both are empty,
        /// the list starts with no entry. Unless defterBranch is -999, a branch name entry such as
        /// "Merkez Şubesi" and a branch number padded to four digits (7 becomes "0007") are
        /// appended.
        /// </summary>
        private static List<OrganizationalIdentifierInfo> CreateOrganizationalIdentifierInfos(string identifier, int defterBranch, string branchName, string tckimlik)
        {
            var dataReferenceIdentifiers = new List<OrganizationalIdentifierInfo>();
            if (!string.IsNullOrEmpty(tckimlik))
            {
                dataReferenceIdentifiers.Add(new OrganizationalIdentifierInfo()
                {
                    OrganizationDescription = Constants.NameSurnameOrganizationDescription,
                    OrganizationIdentifier = identifier
                });
            }
            else if (!string.IsNullOrEmpty(identifier))
            {
                dataReferenceIdentifiers.Add(new OrganizationalIdentifierInfo()
                {
                    OrganizationDescription = Constants.InstitutionOrganizationDescription,
                    OrganizationIdentifier = identifier
                });
            }

            // A branch code of -999 returns only the identity entry, or an empty list.
            if (defterBranch == -999) return dataReferenceIdentifiers;

            dataReferenceIdentifiers.Add(new OrganizationalIdentifierInfo()
            {
                OrganizationDescription = "Şube Adı",
                OrganizationIdentifier = $"{branchName} Şubesi"
            });

            dataReferenceIdentifiers.Add(new OrganizationalIdentifierInfo()
            {
                OrganizationDescription = "Şube No",
                OrganizationIdentifier = defterBranch.ToString().PadLeft(4, '0')
            });

            return dataReferenceIdentifiers;
        }

        /// <summary>
        /// Polls the service using the berat file name without its extension. Status code 0 means
        /// the approval is downloaded, extracted, schematron-validated and uploaded. Any other code
        /// is saved on the ledger row together with its description.
        /// </summary>
        private void GetBatchStatus(EDefterWSClient fClient, NEdefter sendFile)
        {
            try
            {
	            // This is the same guard as in SendBeratFilesForApproval, so a büyük defter is
	            // neither sent nor polled while ledger reporting is off.
	            if (!ConnectionParams.UseLedgerReport && sendFile.Tip == (int)Enums.DefterTypeEnum.BuyukDefter) return;
                var durum = fClient.getBatchStatus(Path.GetFileNameWithoutExtension(sendFile.BeratDosyaAdi));
                if (durum.durumKodu == 0)
                {
                    try
                    {
                        var retVal = fClient.receiveDocumentFile(Path.GetFileNameWithoutExtension(sendFile.BeratDosyaAdi));
                        var tempPath = ExtractZip(retVal.binaryData);
                        var schematronValidator = new SchematronValidator();
                        // Envanter ledgers use their own berat schematron. All other types use the
                        // general berat validator.
                        var results = sendFile.Tip != (int)Enums.DefterTypeEnum.EnvanterDefter
                            ? schematronValidator.ValidateBerat(File.ReadAllBytes(tempPath), Path.GetFileName(tempPath))
                            : schematronValidator.ValidateEnvanterBerat(File.ReadAllBytes(tempPath), Path.GetFileName(tempPath));
                        // Any validation result stops the upload. The exception carries the
                        // extracted file's path and name so the caller can show the failing
                        // approval file.
                        if (results.Any()) throw new ValidationException { ValidationResults = new SchValidationResults { ApprovalFilePath = tempPath, ApprovalValidationResults = results, ApprovalFileName = Path.GetFileName(tempPath) } };
                        _repo.UploadDefterOnay(retVal.binaryData,sendFile.IncKeyNo, Properties.Resources.BeratApprovalUploadedSuccessfullyFromService);
                    }
                    catch (ValidationException e)
                    {
                        LogError("Berat şematron kontrolü sırasında hata oluştu",e);
                        throw;
                    }
                    catch (Exception e)
                    {
                        // ValidationException is caught first and rethrown. Every other failure
                        // during download, validation setup or upload is only logged, and the
                        // ledger's status is left unchanged.
                        LogError("GIB Servis receiveDocumentFile sırasında hata oluştu",e);
                    }
                }
                else
                {
                    sendFile.ServisDurumKodu = durum.durumKodu;
                    sendFile.ServisDurumAck = durum.durumAciklama;
                    _repo.UpdateDefterServisStatus(sendFile);
                }
            }
            catch (FaultException e)
            {
                // FaultExceptions raised by receiveDocumentFile are swallowed by the inner catch.
                // Only faults from getBatchStatus reach this block, which stores the default code
                // and the fault message.
                sendFile.ServisDurumKodu = Constants.DefaultServisDurumKodu;
                sendFile.ServisDurumAck = e.Message;
                _repo.UpdateDefterServisStatus(sendFile);
            }
        }

        /// <summary>
        /// Returns null when either zip blob is missing. Otherwise both blobs are extracted into
        /// the temp folder, and exactly two paths are returned: the first entry of the defter zip,
        /// then the first entry of the berat zip. ExtractAll writes every entry, but only each
        /// zip's first entry is listed, and an empty zip makes First() throw.
        /// </summary>
        public string[] ExtractBeratFilesXmls(NEdefter defter)
        {
            var tempPath = Path.GetTempPath();

            if (defter.DefterXml == null || defter.BeratXml == null) return null;
            var beratFilePaths = new List<string>();
            using (var ms = new MemoryStream(defter.DefterXml))
            {
                using (var zipFile = Ionic.Zip.ZipFile.Read(ms))
                {
                    beratFilePaths.Add($"{tempPath}\\{zipFile.Entries.First().FileName}");
                    // The previous copy of the target file is removed before extracting, along
                    // with any .tmp and .pendingoverwrite files left in the application folder.
                    DeleteLeftOvers($"{tempPath}\\{zipFile.Entries.First().FileName}");
                    zipFile.ExtractAll(tempPath, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            using (var ms = new MemoryStream(defter.BeratXml))
            {
                using (var zipFile = Ionic.Zip.ZipFile.Read(ms))
                {
                    var entryPath = $"{tempPath}\\{zipFile.Entries.First().FileName}";
                    beratFilePaths.Add(entryPath);
                    DeleteLeftOvers($"{tempPath}\\{zipFile.Entries.First().FileName}");
                    zipFile.ExtractAll(tempPath, ExtractExistingFileAction.OverwriteSilently);
                }
            }

            return beratFilePaths.ToArray();
        }

        /// <summary>
        /// Sends a ledger's berat for approval and, on success, stores the service's reply text,
        /// sets Durum to FileSend and persists both the service status and the ledger status. A
        /// büyük defter, or a yevmiye defter for which CheckConcurrentOnlyBuyukDefterBeratDate
        /// returns true, sends the stored berat blob unchanged. Every other type is re-zipped
        /// together with its defter file into one archive.
        /// </summary>
        private void SendBeratFilesForApproval(EDefterWSClient fClient, NEdefter sendFile)
        {
            try
            {
	            if (!ConnectionParams.UseLedgerReport && sendFile.Tip == (int)Enums.DefterTypeEnum.BuyukDefter) return;
                // This loads the berat column into sendFile. A null berat means there is nothing
                // to send yet, so the method returns without touching the status.
                _repo.FetchDefterBeratRow(sendFile);
                if (sendFile.BeratXml == null) return;
                
                byte[] rar;
                if (sendFile.Tip != (int)Enums.DefterTypeEnum.BuyukDefter)
                {
                    if (CheckConcurrentOnlyBuyukDefterBeratDate(sendFile.AyKodu, sendFile.YilKodu, out _) && sendFile.Tip == (int)Enums.DefterTypeEnum.YevmiyeDefter)
                    {
                        rar = sendFile.BeratXml;
                    }
                    else
                    {
                        var beratFiles = ExtractBeratFilesXmls(sendFile);
                        // Null here means DefterXml or BeratXml was missing, so nothing is sent.
                        if (beratFiles == null || beratFiles.Length == 0) return;

                        // GetTempFileName creates an empty file, and FileMode.Create then
                        // truncates and reuses it.
                        var sendFileName = Path.GetTempFileName();
                        using (var outStream = new FileStream(sendFileName, FileMode.Create))
                        {
                            using (var zipFile = new ZipFile())
                            {
                                foreach (var file in beratFiles)
                                {
                                    // Each file stream is opened only when Save writes that entry
                                    // and is disposed right after. This means no extracted file
                                    // stays open across the whole archive.
                                    zipFile.AddEntry(Path.GetFileName(file), n => new FileStream(file, FileMode.Open), (n, s) => s.Dispose());
                                }
                                zipFile.Save(outStream);
                            }
                        }

                        // The bytes are read only after both using blocks have closed, so the
                        // archive is complete on disk.
                        rar = File.ReadAllBytes(sendFileName);
                    }
                }
                else
                {
                    rar = sendFile.BeratXml;
                }

                // Replace changes every ".xml" in the name; for example, "x.xml" is sent as
                // "x.zip".
                var retVal = fClient.sendDocumentFile(new attachment { binaryData = rar, fileName = sendFile.BeratDosyaAdi.Replace(".xml", ".zip")});
                sendFile.ServisDurumAck = retVal;
                sendFile.Durum = Enums.DurumEnum.FileSend.ToInt();
                _repo.UpdateDefterServisStatus(sendFile);
                _repo.UpdateDefterStatus(sendFile, Enums.DurumEnum.FileSend, true);
            }
            catch (FaultException e)
            {
                sendFile.ServisDurumKodu = Constants.DefaultServisDurumKodu;
                sendFile.ServisDurumAck = e.Message;
                _repo.UpdateDefterServisStatus(sendFile);
            }
        }

        /// <summary>
        /// Builds a Turkish description such as "5 Mart &lt;year&gt; - 31 Mart &lt;year&gt; arası
        /// …" with an unpadded day. Branch code -999 omits the branch title. The type comparison is
        /// case-sensitive, so only "y" gives yevmiye, and any other value, including "Y", gives
        /// büyük.
        /// </summary>
        private string GetEntriesComment(DefterData defterData, DateTime startDate, DateTime enDate, string type)
        {
            var startDateStr = $"{startDate.Day} {GetMonthStr(startDate.Month)} {startDate.Year}";
            var endDateStr = $"{enDate.Day} {GetMonthStr(enDate.Month)} {enDate.Year}";
            if (defterData.EDEFTERSUBE_KODU == -999)
            {
                return $"{startDateStr} - {endDateStr} arası {defterData.OIDENTIFIER} ye ait {(type.Equals("y") ? "yevmiye" : "büyük")} defteri";
            }

            return $"{startDateStr} - {endDateStr} arası {defterData.OIDENTIFIER} nin {defterData.EDEFTERSUBEUNVAN} şubesine ait {(type.Equals("y") ? "yevmiye" : "büyük")} defteri";
        }

        /// <summary>
        /// Maps 1–12 to Turkish month names and returns an empty string for other values.
        /// DateTime.Month is always 1–12, so GetEntriesComment never reaches the default case.
        /// </summary>
        private string GetMonthStr(int month)
        {
            switch (month)
            {
                case 1:
                    return "Ocak";
                case 2:
                    return "Şubat";
                case 3:
                    return "Mart";
                case 4:
                    return "Nisan";
                case 5:
                    return "Mayıs";
                case 6:
                    return "Haziran";
                case 7:
	                return "Temmuz";
	            case 8:
		            return "Ağustos";
                case 9:
                    return "Eylül";
                case 10:
                    return "Ekim";
                case 11:
                    return "Kasım";
                case 12:
                    return "Aralık";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Looks first for a TIMESTAMPSERVER record for the current company and database, then for
        /// the global record with code -1. The integrator fields carry the timestamp data: the
        /// version field holds the server, the user field holds the customer number (0 when it is
        /// not numeric), and a null password becomes empty. With no record, the ConnectionParams
        /// values are left as they were.
        /// </summary>
        private void SetTimeStampSettings()
        {
            var tsSettings = _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, ConnectionParams.DatabaseName, "TIMESTAMPSERVER") ?? _repo.GetEImzaReg(-1,"TIMESTAMPSERVER","TIMESTAMPSERVER");
            if (tsSettings == null) return;

            ConnectionParams.TimeStampServer = tsSettings.INTEGRATOR_VERSION;
            ConnectionParams.TimeStampServerCustomerNo = int.TryParse(tsSettings.INTEGRATOR_USER,out var no) ? no : 0;
            ConnectionParams.TimeStampServerPassword = string.IsNullOrEmpty(tsSettings.INTEGRATOR_PASSWORD) ? string.Empty : tsSettings.INTEGRATOR_PASSWORD;
        }

        /// <summary>
        /// In no-sign mode, this returns a test record with no handles. In a remote session whose
        /// client computer name differs from this machine's name, a record for that client name is
        /// tried first. Otherwise, or when no record is found, the company record with no computer
        /// name is used, which may be null.
        /// </summary>
        private TBLEIMZAREG GetSignatureSettings()
        {
            if (IsNoSign())
            {
                return new TBLEIMZAREG { TEST = true };
            }
            
            TBLEIMZAREG dbSettings = null;
            if (Helpers.IsRemoteSession())
            {
                var compName = Helpers.GetComputerName();
                if (!compName.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase))
                    dbSettings = _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, null, compName);
            }
            if (dbSettings != null) return dbSettings;
            dbSettings = _repo.GetEImzaReg(ConnectionParams.IsletmeKodu, null, null);
            return dbSettings;
        }

        /// <summary>
        /// Without IncludeCurrency the unit is TRY. With it, a code of "USD" gives the id "usd" and
        /// the measure "iso4217:USD". The two helpers below build the same strings separately, so
        /// all three must change together.
        /// </summary>
        private XbrlUnit GetCurrencyUnit(DefterData data)
        {
            return !data.IncludeCurrency
                ? new XbrlUnit { Id = "try", Measure = "iso4217:TRY" }
                : new XbrlUnit { Id = data.MASCURRENCYCODE.ToLowerInvariant(), Measure = $"iso4217:{data.MASCURRENCYCODE}" };
        }

        private string GetLedgerCurrencyUnitId(DefterData data)
        {
            return !data.IncludeCurrency
                ? "try"
                : data.MASCURRENCYCODE.ToLowerInvariant();
        }

        private static string GetLedgerCurrencyMeasure(DefterData data)
        {
            return !data.IncludeCurrency
                ? "iso4217:TRY"
                : $"iso4217:{data.MASCURRENCYCODE}";
        }

        /// <summary>
        /// Builds the folder &lt;save path&gt;\&lt;first '-' part of DefterDosyaAdi&gt;\&lt;fiscal
        /// start&gt;-&lt;fiscal end&gt;\&lt;two-digit month&gt; and creates it if needed. For
        /// example, "123-…" with month 3 ends in "\123\dd.MM.yyyy-dd.MM.yyyy\03". It returns empty
        /// when the name is empty or contains only dashes.
        /// </summary>
        private string GetGibSavePath(NEdefter defter)
        {
            var filePath = GetSavePath();
            var sendFileName = defter.DefterDosyaAdi;
            if (string.IsNullOrEmpty(sendFileName)) return string.Empty;
            var split = sendFileName.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            
            if (!split.Any()) return string.Empty;
            var bFormMas = GetBFormMas();

            var taxNumber = split[0];
            
            var dirName = $"{filePath}\\{taxNumber}\\{bFormMas.FISCALYEARSTART.ToString("dd.MM.yyyy")}" +
                          $"-{bFormMas.FISCALYEAREND.ToString("dd.MM.yyyy")}\\{defter.AyKodu.ToString().PadLeft(2, '0')}";

            if (!Directory.Exists(dirName)) Directory.CreateDirectory(dirName);

            
            // Each XSLT stylesheet is written from resources only when missing, so files already
            // in the folder are never overwritten.
            if (!File.Exists($"{dirName}\\{Constants.BeratXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.BeratXsltFileName}", Properties.Resources.berat);

            if (!File.Exists($"{dirName}\\{Constants.YevmiyeXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.YevmiyeXsltFileName}", Properties.Resources.yevmiye);

            if (!File.Exists($"{dirName}\\{Constants.KebirXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.KebirXsltFileName}", Properties.Resources.kebir);

            if (!File.Exists($"{dirName}\\{Constants.YevmiyeDorlevelXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.YevmiyeDorlevelXsltFileName}", Properties.Resources.yevmiye_dorlevel);

            if (!File.Exists($"{dirName}\\{Constants.KebirDorlevelXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.KebirDorlevelXsltFileName}", Properties.Resources.kebir_dorlevel);

            if (!File.Exists($"{dirName}\\{Constants.DefterRaporBeratXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.DefterRaporBeratXsltFileName}", Properties.Resources.defterraporu);

            if (!File.Exists($"{dirName}\\{Constants.EnvanterXsltFileName}"))
                File.WriteAllText($"{dirName}\\{Constants.EnvanterXsltFileName}", Properties.Resources.envanter);

            return dirName;
        }

        /// <summary>
        /// Encrypts each distinct KAYITYAPANKUL value twice. The local form is used for matching,
        /// and a copy with single quotes doubled is built into a list such as 'a','b' for the
        /// repository query. Matches are made on the unescaped encrypted name, and each user then
        /// gets a display name.
        /// </summary>
        private LedgerUser[] GetLedgerUsers(List<DefterData> defterData)
        {
            var distinctUsers = defterData.Select(t => t.KAYITYAPANKUL).Distinct();
            var localUsers = distinctUsers.Select(u => new LedgerUser
            {
                Username = u,
                EncryptedUsername = u.DorlevelEncrypt()
            }).ToArray();
            var sqlServerUsers = distinctUsers.Select(u => new LedgerUser
            {
                Username = u,
                EncryptedUsername = Regex.Replace(u.DorlevelEncrypt(),"'","''")
            }).ToArray();
            var encryptedUsernames = $"'{string.Join("','", sqlServerUsers.Select(t=>t.EncryptedUsername).ToArray())}'";
            var existingUsers = _repo.GetUserInfo(encryptedUsernames);
            // When nothing matches, LedgerNameSurname stays unset. GetLedgerUsername later fills
            // that gap through GetLedgerUserNameFromExisting, which falls back to the application
            // user or the fixed default.
            if (!existingUsers.Any()) return localUsers;

            foreach (var ledgerUser in localUsers)
            {
                var existing = existingUsers.Where(t=>t.EncryptedUsername.Equals(ledgerUser.EncryptedUsername));
                var ledgerUsers = existing as LedgerUser[] ?? existing.ToArray();
                if (ledgerUsers.Any())
                {
                    ledgerUser.LedgerNameSurname = GetLedgerUserNameFromExisting(ledgerUsers.First());
                }

                else
                {
                    ledgerUser.LedgerNameSurname = string.IsNullOrEmpty(ConnectionParams.ApplicationUser)
                        ? "DORLEVEL"
                        : ConnectionParams.ApplicationUser;
                }
            }
            return localUsers;
        }

        /// <summary>
        /// The name is chosen in this priority order: the SSO name, then the stored name, then
        /// ConnectionParams.ApplicationUser, then the fixed default.
        /// </summary>
        private static string GetLedgerUserNameFromExisting(LedgerUser user)
        {
            return string.IsNullOrEmpty(user.SsoNameSurname)
                ? (string.IsNullOrEmpty(user.NameSurname)
                    ? string.IsNullOrEmpty(ConnectionParams.ApplicationUser)
                        ? "DORLEVEL"
                        : ConnectionParams.ApplicationUser
                    : user.NameSurname)
                : user.SsoNameSurname;
        }
        
        /// <summary>
        /// Matches the username case-insensitively, unlike the default Distinct in GetLedgerUsers.
        /// A null or empty array, or no match, gives the application user or the fixed default.
        /// </summary>
        private static string GetLedgerUsername(LedgerUser[] ledgerUsers, string username)
        {
            if (ledgerUsers == null || !ledgerUsers.Any())
                return string.IsNullOrEmpty(ConnectionParams.ApplicationUser) ? "DORLEVEL" : ConnectionParams.ApplicationUser;

            var existingUsers = ledgerUsers.Where(t =>
                !string.IsNullOrEmpty(t.Username) && t.Username.Equals(username, StringComparison.InvariantCultureIgnoreCase));
            
            return !existingUsers.Any()
                ? string.IsNullOrEmpty(ConnectionParams.ApplicationUser) ? "DORLEVEL" : ConnectionParams.ApplicationUser
                : string.IsNullOrEmpty(existingUsers.First().LedgerNameSurname) ? GetLedgerUserNameFromExisting(existingUsers.First()) : existingUsers.First().LedgerNameSurname;
        }

        /// <summary>
        /// Deletes the given file and then every .tmp or .pendingoverwrite file in the application
        /// base directory. Extensions are lowercased before comparing, and each delete ignores
        /// errors. The scan covers the application folder, not the temp folder used for extraction.
        /// </summary>
        private static void DeleteLeftOvers(string fileName)
        {
            try
            {
                File.Delete(fileName);
            }
            catch
            {
                //ignored
            }

            var extensions = new string[] {".tmp", ".pendingoverwrite"};
            var targetFiles = Directory
                .GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.*").Where(f => extensions.Contains((new FileInfo(f)).Extension.ToLower(CultureInfo.InvariantCulture))).ToArray();

            foreach (var file in targetFiles)
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                    //ignored
                }
            }
        }

        /// <summary>
        /// Any parsing failure is logged and replaced by an NException with a generic message; the
        /// original exception is not attached as the inner exception.
        /// </summary>
        public ParsedLedger ParseLedger(string fileName)
        {
            try
            {
                return LedgerParser.Parse(fileName);
            }
            catch (Exception e)
            {
                LogMethodError(nameof(ParseLedger), e);
                throw new NException("Defter ayrıştırılması sırasında bir hata oluştu");
            }
        }
    }
}
