/*
 * Manages ledger packages for electronic submission: downloading stored zip files to a local save
 * folder, validating and uploading an approval file, preparing XML/XSLT working folders, and
 * polling or sending ledgers to two remote services. DownloadZipFiles advances a ledger's status,
 * then fetches and saves its rows' zip files. UploadDefterOnay extracts and validates a zip and
 * uploads it only when validation reports nothing. QueryWebService reads pending files from the
 * repository and splits them by sealing type (MukellefMusavir over a SOAP client,
 * JalriLioIntegrator over RestDYSClient). Each branch first checks rows already sent, then sends
 * rows that are created or downloaded. All persistence goes through the shared _repo, and all
 * paths hang off GetSavePath.
 */
namespace EDefterLib.Service
{
    using EDefterLib.Client;
    using EDefterLib.DataModel;
    using EDefterLib.DataModel.Cloud;
    using EDefterLib.db;
    using EDefterLib.EDefterWs;
    using EDefterLib.Entity;
    using EDefterLib.Enums;
    using EDefterLib.utils;
    using EDefterLib.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.ServiceModel.Channels;
    using System.Text;
    using System.Net;

    public partial class DefterService : IDefterService
    {
        #region Defter Indir

        /// <summary>
        /// Returns the folder of the first saved zip, or all saved paths joined by semicolons when
        /// ConnectionParams.FromWings is set; for saved paths a\x.zip and a\y.zip that is "a" or
        /// "a\x.zip;a\y.zip", and an empty string when nothing was saved.
        /// </summary>
        public string DownloadZipFiles(NEdefter filter)
        {
            try
            {
                var resultZipPaths = string.Empty;
                var savePath = GetSavePath();

                // Checked before any status change, so a missing save folder leaves the ledger's
                // state untouched.
                if (string.IsNullOrEmpty(savePath))
                    throw new SavePathException("Dosyaların kayıt edileceği yol seçilmelidir");

                // Status only moves forward: a ledger already at or past ZipFileDownloaded keeps
                // its status. The last argument is true only for DefterRaporBerat ledgers, and it
                // is passed through to the repository's status update.
                if (filter.Durum < (int)DurumEnum.ZipFileDownloaded)
                    UpdateDefterStatus(filter, DurumEnum.ZipFileDownloaded, filter.Tip == (int)DefterTypeEnum.DefterRaporBerat);

                var rows = FetchDefterRows(filter);

                var paths = SaveZipFiles(rows);

                resultZipPaths = !paths.Any() ? string.Empty : Path.GetDirectoryName(paths[0]);

                if (!ConnectionParams.FromWings) return resultZipPaths;

                resultZipPaths = !paths.Any() ? string.Empty : $"{string.Join(";", paths)}";

                return resultZipPaths;
            }
            catch (SavePathException)
            {
                // A missing save path is rethrown without logging, unlike the general failure
                // below.
                throw;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(DownloadZipFiles), ex);
                throw;
            }
        }

        #endregion

        #region Defter Onayla

        /// <summary>
        /// An empty list means the file passed both checks and was uploaded. A non-empty list means
        /// nothing was uploaded and the findings are returned to the caller.
        /// </summary>
        public List<LedgerValidationResult> UploadDefterOnay(string path, int dosyaId, int defterTip)
        {
            try
            {
                // The XML extracted from the zip is validated, but the upload further down sends
                // the original zip bytes read from path.
                var xmlPath = ExtractZip(path);
                var xmlBytes = File.ReadAllBytes(xmlPath);

                var schematronValidator = new SchematronValidator();
                // Inventory (EnvanterDefter) files use their own schematron and schema checks;
                // every other ledger type uses the berat checks.
                var results = defterTip != (int)DefterTypeEnum.EnvanterDefter
                    ? schematronValidator.ValidateBerat(xmlBytes, Path.GetFileName(xmlPath))
                    : schematronValidator.ValidateEnvanterBerat(xmlBytes, Path.GetFileName(xmlPath));

                var validator = new SchemaValidator();
                if (defterTip != (int)DefterTypeEnum.EnvanterDefter)
                    validator.Validate(xmlBytes);
                else
                    validator.ValidateEnvanter(xmlBytes);

                // Schema findings are appended after the schematron findings in the same list.
                if (validator.Results.Any())
                {
                    results.AddRange(validator.Results);
                }

                if (results.Any())
                    return results;

                // Reached only when both validators produced no results.
                _repo.UploadDefterOnay(File.ReadAllBytes(path), dosyaId, "");
                return new List<LedgerValidationResult>();
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(UploadDefterOnay), ex);
                throw;
            }
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Each DataTable row the repository returns is mapped to an NEdefter; an empty table
        /// yields an empty list.
        /// </summary>
        public List<NEdefter> FetchDefterRows(NEdefter defter)
        {
            var dt = _repo.FetchDefterRows(defter);
            return dt.AsEnumerable().Select(r => MapDataToNEdefter(r)).ToList();
        }

        public NEdefter FetchDefterInfo(int dosyaId)
        {
            var dt = _repo.FetchDefterInfo(dosyaId);
            // Returns null when no row exists for the id, so callers must check for null; only the
            // first row is used when several match.
            return dt.Rows.Count == 0 ? null : MapDataToNEdefter(dt.Rows[0]);
        }

        

        #endregion

        #region Path Helpers

        public string GetZipPath()
        {
            var savePath = GetSavePath();
            // The folder is built by joining the save path and the constant with a backslash and
            // is created on demand, so the returned folder always exists after the call.
            var path = $"{savePath}\\{Constants.ZipDirectoryName}";
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            return path;
        }

        public string GetXmlPath()
        {
            var savePath = GetSavePath();
            var path = $"{savePath}\\{Constants.XmlDirectoryName}";
            // Calling this also ensures the XSLT subfolder and its stylesheet files exist, as a
            // side effect of asking for the XML folder.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            var xmlPath = $"{path}\\{Constants.XsltDirectoryName}";
            SetXsltPath(xmlPath);

            return path;
        }

        /// <summary>
        /// Writes each embedded stylesheet resource only when its file is missing, so a stylesheet
        /// already on disk, including an edited one, is never overwritten.
        /// </summary>
        private static void SetXsltPath(string xsltPath)
        {
            if (!Directory.Exists(xsltPath))
                Directory.CreateDirectory(xsltPath);

            if(!File.Exists($"{xsltPath}\\{Constants.BeratXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.BeratXsltFileName}", Properties.Resources.berat);

            if (!File.Exists($"{xsltPath}\\{Constants.YevmiyeXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.YevmiyeXsltFileName}", Properties.Resources.yevmiye);

            if (!File.Exists($"{xsltPath}\\{Constants.KebirXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.KebirXsltFileName}", Properties.Resources.kebir);

            if (!File.Exists($"{xsltPath}\\{Constants.YevmiyeDorlevelXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.YevmiyeDorlevelXsltFileName}", Properties.Resources.yevmiye_dorlevel);

            if (!File.Exists($"{xsltPath}\\{Constants.KebirDorlevelXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.KebirDorlevelXsltFileName}", Properties.Resources.kebir_dorlevel);

            if (!File.Exists($"{xsltPath}\\{Constants.DefterRaporBeratXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.DefterRaporBeratXsltFileName}", Properties.Resources.defterraporu);

            if (!File.Exists($"{xsltPath}\\{Constants.EnvanterXsltFileName}"))
                File.WriteAllText($"{xsltPath}\\{Constants.EnvanterXsltFileName}", Properties.Resources.envanter);
        }
        public string GetXsltPath()
        {
            // Goes through GetXmlPath so the XSLT folder and files are created before the path is
            // handed out.
            var xmlPath = GetXmlPath();
            var path = $"{xmlPath}\\{Constants.XsltDirectoryName}";
            return path;
        }
        #endregion

        #region Helpers

        public bool CheckUploadedOnayFileName(string defterFileName, string uploadedFileName)
        {
            // True when the defter file name, without its extension, appears anywhere in the
            // uploaded name, ignoring case; for "ABC.zip" and "onay_abc_1.zip" it finds "abc" and
            // returns true.
            return uploadedFileName.IndexOf(Path.GetFileNameWithoutExtension(defterFileName), StringComparison.InvariantCultureIgnoreCase) > -1;
        }

        public void UpdateDefterStatus(NEdefter defter, DurumEnum durum, bool useType)
        {
            _repo.UpdateDefterStatus(defter, durum, useType);
        }

        public void UpdateYevmiyeMaddeAndSiraNo(int month, int year)
        {
            _repo.UpdateYevmiyeMaddeAndSiraNo(month, year);
        }

        public void AlterSessionOracleForTest(string username)
        {
           _repo.AlterSessionOracleForTest(username);
        }
        public DefterData GetBFormMas() {
            return _repo.GetBFormMas();
        }
        #endregion

        #region WEBSERVICE
        /// <summary>
        /// Runs one polling pass. For each sealing type it first checks rows already sent, then
        /// sends rows that are ready. Any exception is logged and rethrown, which ends the pass for
        /// all remaining rows.
        /// </summary>
        public void QueryWebService()
        {
            try
            {
                var defters = _repo.GetToBeQueriedFiles();
                // With no pending files the pass returns before any binding, client or global TLS
                // setting is touched.
                if (!defters.Any())
                    return;

                // Configure HTTPS binding explicitly
                var binding = new CustomBinding();
                var soapHeader = new MixedContentTypeMessageEncodingBindingElement { MessageVersion = MessageVersion.Soap12, WriteEncoding = Encoding.UTF8 };
                // All four timeouts are five minutes.
                binding.OpenTimeout = new TimeSpan(0, 5, 0);
                binding.CloseTimeout = new TimeSpan(0, 5, 0);
                binding.SendTimeout = new TimeSpan(0, 5, 0);
                binding.ReceiveTimeout = new TimeSpan(0, 5, 0);

                binding.Elements.Add(soapHeader);
                // 2147483647 is int.MaxValue, so large responses are not rejected for size.
                binding.Elements.Add(new HttpsTransportBindingElement() { MaxReceivedMessageSize = 2147483647 });

                // Enable TLS 1.2
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                var inspectedMessages = new InspectedSoapMessages();

                var clientWs = new EDefterWSClient(
                    binding,
                    new System.ServiceModel.EndpointAddress(new Uri(_signatureSettings.TEST
                        ? "https://edeftertest.gib.gov.tr/edefter/services/EDefterWsPort"
                        : "https://edefter.gib.gov.tr/edefter/services/EDefterWsPort")));

                // The behavior records exchanged SOAP messages into inspectedMessages.
                clientWs.Endpoint.Behaviors.Add(new CapturingEndpointBehavior(inspectedMessages));

                // Rows in FileSend with MukellefMusavir sealing have already been submitted and
                // are only checked for their result.
                var approvedMasters = defters.Where(t => t.Durum == (int)DurumEnum.FileSend && t.Tip == (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.MukellefMusavir)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);
                var approvalLedgers = defters.Where(t => t.Durum == (int)DurumEnum.FileSend && t.Tip != (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.MukellefMusavir)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);

                var defterRowsEbook = approvalLedgers.ToList();
                var beratsEbook = approvedMasters.ToList();
                // Berat report rows are appended after the ledger rows, so within a pass every
                // ledger is checked before any berat.
                if (beratsEbook.Any())
                {
                    defterRowsEbook.AddRange(beratsEbook);
                }
                // Rows in FileCreated or ZipFileDownloaded have not been submitted yet; ledger
                // rows are also ordered by Part so multi-part ledgers go out in sequence.
                var approvedMastersToSend = defters.Where(t => (t.Durum == (int)DurumEnum.FileCreated || t.Durum == (int)DurumEnum.ZipFileDownloaded) && t.Tip == (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.MukellefMusavir)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);
                var approvalLedgersToSend = defters.Where(t => (t.Durum == (int)DurumEnum.FileCreated || t.Durum == (int)DurumEnum.ZipFileDownloaded) && t.Tip != (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.MukellefMusavir)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t=> t.Part);

                var defterRowsToSend = approvalLedgersToSend.ToList();
                var beratsToSend = approvedMastersToSend.ToList();
                if (beratsToSend.Any())
                {
                    defterRowsToSend.AddRange(beratsToSend);
                }

                foreach (var approvedMasterResult in defterRowsEbook)
                {
                    GetBatchStatus(clientWs, approvedMasterResult);
                }

                foreach (var approvalLedger in defterRowsToSend)
                {
                    // Rows for the current month or any later period are skipped. If the current
                    // month is 5, a row for month 5 of this year waits, while month 4 is sent.
                    if (approvalLedger.YilKodu > DateTime.Now.Year)
                    {
                        continue;
                    }
                    if (approvalLedger.YilKodu == DateTime.Now.Year && approvalLedger.AyKodu >= DateTime.Now.Month)
                    {
                        continue;
                    }

                    // Because berat rows were appended last, they are sent only after all the
                    // ledger rows of the pass.
                    SendBeratFilesForApproval(clientWs, approvalLedger);
                }

                // Rows sealed by the cloud sealing service
                approvedMasters = defters.Where(t => t.Durum == (int)DurumEnum.FileSend && t.Tip == (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.JalriLioIntegrator && !string.IsNullOrEmpty(t.MuhurDocumentId))
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);
                approvalLedgers = defters.Where(t => t.Durum == (int)DurumEnum.FileSend && t.Tip != (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.JalriLioIntegrator && !string.IsNullOrEmpty(t.MuhurDocumentId))
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);

                var sentDysRows = approvalLedgers.ToList();
                var sentDysBerats = approvedMasters.ToList();
                if (sentDysBerats.Any())
                {
                    sentDysRows.AddRange(sentDysBerats);
                }

                approvedMastersToSend = defters.Where(t => (t.Durum == (int)DurumEnum.FileCreated || t.Durum == (int)DurumEnum.ZipFileDownloaded) && t.Tip == (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.JalriLioIntegrator)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu);
                approvalLedgersToSend = defters.Where(t => (t.Durum == (int)DurumEnum.FileCreated || t.Durum == (int)DurumEnum.ZipFileDownloaded) && t.Tip != (int)DefterTypeEnum.DefterRaporBerat && t.MuhurlemeTip == (int)SignLedgerTypeEnum.JalriLioIntegrator)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);

                var dysRowsToSend = approvalLedgersToSend.ToList();
                var dysBeratsToSend = approvedMastersToSend.ToList();
                if (dysBeratsToSend.Any())
                {
                    dysRowsToSend.AddRange(dysBeratsToSend);
                }

                // The client gets staging or production service and identity addresses according
                // to _signatureSettings.TEST.
                var dysClient = new RestDYSClient(
                    _signatureSettings.TEST ? "https://dys-stg.example" : "https://dys.example",
                    _repo, _signatureSettings, "YOUR_CLIENT_ID",
                    "YOUR_CLIENT_SECRET",
                    _signatureSettings.TEST ? "http://idm-stg.example" : "https://idm.example");

                // Query each sealed document and download the returned package
                var documentGroups = sentDysRows.Where(t => !string.IsNullOrEmpty(t.MuhurDocumentId)).GroupBy(t => t.MuhurDocumentId).ToList();
                foreach (var group in documentGroups)
                {
                    var documentId = group.Key;
                    var first = group.First();
                    // One status query per document id, using the year and month of the group's
                    // first row.
                    var status = dysClient.QueryDYSEbookStatus(documentId, first.YilKodu, first.AyKodu);
                    // usesReplacement is decided here from the status and later chooses the
                    // download package type.
                    var resultDurum = MapStatusToDurum(status, out var usesReplacement);

                    foreach (var row in group)
                    {
                        // DefterRaporBerat rows are not updated here, but they stay in the group
                        // that is passed to SaveDownloadedZip below.
                        if (row.Tip == (int)DefterTypeEnum.DefterRaporBerat)
                            continue;

                        // The package status messages are joined with semicolons, skipping blank
                        // ones; a null message list gives an empty string.
                        row.ServisDurumAck = string.Join(";", status.PackageStatusMessages?.Where(x => !string.IsNullOrWhiteSpace(x)) ?? Enumerable.Empty<string>());
                        // Each row gets the same mapped status as resultDurum, since the status
                        // object is the same for the whole group.
                        row.Durum = (int)MapStatusToDurum(status, out usesReplacement);
                        _repo.UpdateDefterServisStatus(row);
                        _repo.UpdateDefterStatus(row, (DurumEnum)row.Durum, true);
                    }

                    if (resultDurum == DurumEnum.Approved)
                    {
                        // An approved document downloads the "GIBAPPROVAL" package; an empty or
                        // null response saves nothing.
                        var approvalContent = dysClient.DownloadDYSEbook(documentId, first.YilKodu, first.AyKodu, "GIBAPPROVAL");
                        if (approvalContent != null && approvalContent.Length > 0)
                            SaveDownloadedZip(group.ToList(), approvalContent, resultDurum);
                    }
                    else if (usesReplacement)
                    {
                        var downloadPackageType = GetDownloadPackageType(usesReplacement);
                        var replacementContent = dysClient.DownloadDYSEbook(documentId, first.YilKodu, first.AyKodu, downloadPackageType);
                        if (replacementContent != null && replacementContent.Length > 0)
                            SaveDownloadedZip(group.ToList(), replacementContent, resultDurum);
                    }
                }

                // Load BFormMas once before processing groups
                DefterData bFormMas = null;
                // The form data is loaded once per pass, and only when something will be uploaded.
                if (dysRowsToSend.Any())
                    bFormMas = GetBFormMas();

                // One upload batch per period and business, company and branch combination, so
                // rows of different periods or branches never share a package.
                var masterRowsPerGroup = dysRowsToSend.GroupBy(w => new { w.YilKodu, w.AyKodu, w.IsletmeKodu, w.Sirket, w.SubeKodu }).ToList();
                foreach (var group in masterRowsPerGroup)
                {
                    var groupRows = group.ToList();
                    // Inventory rows are sent as a separate "ENVANTER" upload; every other type
                    // goes in the "YEVMIYE" upload.
                    var ledgerRowsInGroup = groupRows.Where(x => x.Tip != (int)DefterTypeEnum.EnvanterDefter).ToList();
                    var bookRowsInGroup = groupRows.Where(x => x.Tip == (int)DefterTypeEnum.EnvanterDefter).ToList();

                    // ===== 1. gönder: Berat, Yevmiye, Kebir =====
                    if (ledgerRowsInGroup.Any())        {
                        var zipPath = GetSavePath();
                        var guid = Guid.NewGuid();
                        // A new GUID folder under the save path keeps each batch's prepared files
                        // apart from other batches.
                        var groupDataDir = Path.Combine(zipPath, guid.ToString());
                        Directory.CreateDirectory(groupDataDir);

                        var firstRow = ledgerRowsInGroup.First();
                        // The package is built from the first row of the batch; the last argument
                        // is false here and true for the inventory batch.
                        var zipOutputPath = PrepareFilesForUpload(firstRow, groupDataDir, bFormMas, false);
                        var sendResponse = dysClient.UploadZip(zipOutputPath, ledgerRowsInGroup, bFormMas, "YEVMIYE");
                        HandleUploadResponse(sendResponse, ledgerRowsInGroup, false);
                        // The working folder is removed only when the response carries a Cid;
                        // otherwise it stays on disk.
                        if (sendResponse != null && !string.IsNullOrEmpty(sendResponse.Cid))
                            Directory.Delete(groupDataDir, true);
                    }

                    // ===== 2. gönder: Envanter =====
                    if (bookRowsInGroup.Any())
                    {
                        var zipPath = GetSavePath();
                        var guid = Guid.NewGuid();
                        var groupDataDir = Path.Combine(zipPath, guid.ToString());
                        Directory.CreateDirectory(groupDataDir);

                        var firstRow = bookRowsInGroup.First();

                        var zipOutputPath = PrepareFilesForUpload(firstRow, groupDataDir, bFormMas, true);
                        var sendResponse = dysClient.UploadZip(zipOutputPath, bookRowsInGroup, bFormMas, "ENVANTER");
                        HandleUploadResponse(sendResponse, bookRowsInGroup, true);
                        // This if still governs the Directory.Delete below despite the blank line,
                        // so the folder is deleted only when a Cid came back.
                        if (sendResponse != null && !string.IsNullOrEmpty(sendResponse.Cid))

                        Directory.Delete(groupDataDir, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(QueryWebService), ex);
                throw;
            }
        }


        #endregion
    }
}
