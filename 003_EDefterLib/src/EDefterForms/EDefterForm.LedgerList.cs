/*
 * Handles the ledger list screen: it fills the filter and creation combos, binds created ledgers
 * to the grid, and drives the per-row context actions for viewing, downloading and uploading
 * approval files. The grid's right-click handler enables menu items from the selected NEdefter's
 * Durum and MuhurlemeTip, and the action handlers read that same row back through SelectedRows[0].
 * Viewing runs an external console renderer once per XSLT and opens or hands off each HTML result.
 * Download and send-and-receive run the same total checks through Service before any file leaves
 * the form. Wherever ConnectionParams.FromWings is set, results go to the host as download window
 * messages instead of being opened locally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using EDefterLib.db;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.Service;
using EDefterLib.utils;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using Dorlevel.Framework.SsoService.SsoContracts.Response;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Progress reports carry a text status in UserState. The special "NO_DATA" value also
        /// raises a warning box, and the same text still becomes the label.
        /// </summary>
        private void BackgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e.UserState.ToString() == "NO_DATA")
                MessageBox.Show(Properties.Resources.NoDataFoundForXml, Properties.Resources.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            progressLbl.Text = e.UserState.ToString();
            // The part counter is shown only for multi-part output, e.g. CurrentPartCount 2 and
            // TotalPartCount 3 show "Parça Sayısı:2/3"; a single part leaves lblPart as it was.
            if (TotalPartCount > 1)
            {
                lblPart.Text = $"Parça Sayısı:{ CurrentPartCount}/{TotalPartCount}";
            }
        }

        /// <summary>
        /// Right-click on a data row selects that row and opens the context menu with items enabled
        /// for its state. Clicks on headers or empty space (RowIndex -1) and other buttons do
        /// nothing.
        /// </summary>
        private void EdefterGridViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            if (edefterGridView.HitTest(e.X, e.Y).RowIndex == -1)
                return;

            var row = edefterGridView.Rows[edefterGridView.HitTest(e.X, e.Y).RowIndex];
            row.Selected = true;
            // Approval upload is allowed only after the zip has been downloaded and only for
            // ledgers not sealed by the integrator type. Find(...)[0] requires the menu item to
            // exist under that name.
            contextMenuStrip.Items.Find("uploadDefterOnay", true)[0].Enabled = ((NEdefter)row.DataBoundItem).Durum == ((int)DurumEnum.ZipFileDownloaded)&&((NEdefter)row.DataBoundItem).MuhurlemeTip!=(int)SignLedgerTypeEnum.JalriLioIntegrator;
            // Download is enabled for Approved integrator ledgers (the negated OR reduces to Durum
            // == Approved AND type == JalriLioIntegrator), and always for MukellefMusavir ledgers.
            contextMenuStrip.Items.Find("downloadDefterZip", true)[0].Enabled = !(((NEdefter)row.DataBoundItem).Durum != ((int)DurumEnum.Approved)||((NEdefter)row.DataBoundItem).MuhurlemeTip != (int)SignLedgerTypeEnum.JalriLioIntegrator)||((NEdefter)row.DataBoundItem).MuhurlemeTip == (int)SignLedgerTypeEnum.MukellefMusavir;
            contextMenuStrip.Show(edefterGridView, new Point(e.X, e.Y));

        }

        /// <summary>
        /// Fills every combo on the form. The creation month combo drops the selection placeholder
        /// so a real month (the current one) is always chosen, while the filter combos keep it and
        /// start at "-1". Filter years start at the company's current year.
        /// </summary>
        private void SetComboItems()
        {
            var months = Combo.GetMonthItems();
            months.Remove(Combo.SecinizItem);
            ayCmb.DataSource = months;
            ayCmb.DisplayMember = "Description";
            ayCmb.ValueMember = "Value";
            ayCmb.SelectedValue = DateTime.Now.Month.ToString();

            cmbAyFilter.DataSource = Combo.GetMonthItems();
            cmbAyFilter.DisplayMember = "Description";
            cmbAyFilter.ValueMember = "Value";
            cmbAyFilter.SelectedValue = "-1";

            var currentYearAsString = Service.GetCurrentCompanyYear().ToString();
            cmbYilFilter.DataSource = Combo.GetYearInfo();
            cmbYilFilter.DisplayMember = "Description";
            cmbYilFilter.ValueMember = "Value";
            cmbYilFilter.SelectedValue = currentYearAsString;

            var types = Combo.GetDefterTypes();
            cmbTipFilter.DataSource = types;
            cmbTipFilter.DisplayMember = "Description";
            cmbTipFilter.ValueMember = "Value";
            cmbTipFilter.SelectedValue = "-1";

            #region Arsiv

            cmbArcAyFilter.DataSource = Combo.GetMonthItems();
            cmbArcAyFilter.DisplayMember = "Description";
            cmbArcAyFilter.ValueMember = "Value";
            cmbArcAyFilter.SelectedValue = "-1";

            cmbArcYilFilter.DataSource = Combo.GetYearInfo();
            cmbArcYilFilter.DisplayMember = "Description";
            cmbArcYilFilter.ValueMember = "Value";
            cmbArcYilFilter.SelectedValue = currentYearAsString;

            var arcTypes = Combo.GetDefterTypes();
            cmbArcTipFilter.DataSource = arcTypes;
            cmbArcTipFilter.DisplayMember = "Description";
            cmbArcTipFilter.ValueMember = "Value";
            cmbArcTipFilter.SelectedValue = "-1";

            #endregion

            // The creation year combo comes from the fiscal year dates. When those are missing, it
            // is disabled and the sign type combo is left unbound.
            var bFormMasEntity = this.Service.GetBFormMas();

            if (bFormMasEntity == null)
            {
                MessageBox.Show(Properties.Resources.AccountantInfoNotFound, Properties.Resources.Error, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                this.yilCmb.Enabled = false;
            }
            else if (bFormMasEntity.FISCALYEARSTART == DateTime.MinValue ||
                     bFormMasEntity.FISCALYEAREND == DateTime.MinValue)
            {
                MessageBox.Show(Properties.Resources.FiscalYearStartAndEndShouldNotBeEmpty, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.yilCmb.Enabled = false;
            }
            else
            {
                var yilSource = new List<ComboItem>();
                var plascaYilStartItem = new ComboItem
                {
                    Description = bFormMasEntity.FISCALYEARSTART.Year.ToString(),
                    Value = bFormMasEntity.FISCALYEARSTART.Year.ToString()
                };

                yilSource.Add(plascaYilStartItem);

                // A fiscal year crossing a calendar year gives two choices, e.g. start 2023-07-01
                // and end 2024-06-30 give "2023" and "2024" with "2023" selected. A
                // calendar-aligned year gives one item.
                if (bFormMasEntity.FISCALYEARSTART.Year != bFormMasEntity.FISCALYEAREND.Year)
                {
                    var yilEndItem = new ComboItem
                    {
                        Description = bFormMasEntity.FISCALYEAREND.Year.ToString(),
                        Value = bFormMasEntity.FISCALYEAREND.Year.ToString()
                    };
                    yilSource.Add(yilEndItem);
                }
                yilCmb.DataSource = yilSource;
                yilCmb.DisplayMember = "Description";
                yilCmb.ValueMember = "Value";
                yilCmb.SelectedValue = bFormMasEntity.FISCALYEARSTART.Year.ToString();

                var signTypes = Combo.GetDefterSignTypes();
                SignTypeCmb.DataSource = signTypes;
                SignTypeCmb.DisplayMember = "Description";
                SignTypeCmb.ValueMember = "Value";
                SignTypeCmb.SelectedValue = ((int)Combo.GetSignLedgerTypeEnumByBFormMuhurTip(bFormMasEntity.EDEFTERMUHURLEMETIP)).ToString();
                // The sign type can be changed only when the stored seal type is 0 (ask on creation);
                // otherwise it stays fixed to the mapped value.
                SignTypeCmb.Enabled = bFormMasEntity.EDEFTERMUHURLEMETIP == 0;

            }

        }

        private void BtnFilterClick(object sender, EventArgs e)
        {
            BindCreatedDefters();
        }

        /// <summary>
        /// Resets the filters to the year chosen in the creation combo, not the company's current
        /// year, and to the placeholder month and type, then reloads the grid.
        /// </summary>
        private void BtnClearFilterClick(object sender, EventArgs e)
        {
            var yil = yilCmb.SelectedItem as ComboItem;
            cmbYilFilter.SelectedValue = yil.Value;
            cmbAyFilter.SelectedItem = Combo.SecinizItem;
            cmbTipFilter.SelectedItem = Combo.SecinizItem;
            BindCreatedDefters();
        }

        /// <summary>
        /// Loads created ledgers that match the filter combos and the current connection's company,
        /// business and branch codes.
        /// </summary>
        private void BindCreatedDefters()
        {
            var data = this.Service.GetCreatedDefters(new NEdefter
            {
                YilKodu = cmbYilFilter.SelectedValue.ToInt(),
                AyKodu = cmbAyFilter.SelectedValue.ToInt(),
                Tip = cmbTipFilter.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql
                    ? ConnectionParams.DatabaseName
                    : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            });

            // Clearing DataSource before assigning forces the grid to rebind even when the service
            // returns the same list instance. Clearing the selection leaves no row selected after
            // the reload.
            eDefterBindingSource.DataSource = null;
            eDefterBindingSource.DataSource = data;
            edefterGridView.ClearSelection();
        }

        /// <summary>
        /// Sets the save-path link texts from the stored path; with no path, the path link is
        /// hidden and the remark asks the user to assign one.
        /// </summary>
        private void CheckSavePath()
        {
            var savePath = this.Service.GetSavePath();
            if (string.IsNullOrEmpty(savePath))
            {
                lnkSavePathRemark.Text = Properties.Resources.ClickToAssignFilePath;
                lnkPath.Visible = false;
            }
            else
            {
                lnkSavePathRemark.Text = Properties.Resources.ClickToChangeFilePath;
                lnkPath.Visible = true;
                lnkPath.Text = savePath;
            }
        }

        /// <summary>
        /// Stores the chosen folder through Service and updates the links the same way
        /// CheckSavePath does for a non-empty path. A cancelled dialog changes nothing.
        /// </summary>
        private void LnkSavePathLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (saveDefterDialog.ShowDialog() != DialogResult.OK)
                return;
            this.Service.SetSavePath(saveDefterDialog.SelectedPath);
            lnkSavePathRemark.Text = Properties.Resources.ClickToChangeFilePath;
            lnkPath.Visible = true;
            lnkPath.Text = saveDefterDialog.SelectedPath;
        }

        private void LnkPathLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // In host-embedded mode the folder is not opened in Explorer.
            if (!ConnectionParams.FromWings)
                Process.Start("explorer.exe", lnkPath.Text);
        }

        /// <summary>
        /// Renders the selected ledger's XML files to HTML in three groups: berat files, the first
        /// ledger body file, and the first ledger report file. A null file list from Service ends
        /// the method quietly.
        /// </summary>
        private void ShowDefterXmlClick(object sender, EventArgs e)
        {
            var defter = (NEdefter)edefterGridView.SelectedRows[0].DataBoundItem;
            try
            {
                var files = this.Service.ShowDefterXml(defter.IncKeyNo);
                if (files == null)
                    return;

                #region Berat Rendering

                // Each berat file is rendered with berat.xslt from its own folder. A success opens
                // the result and moves to the next file; the first failure returns from the whole
                // method, so the later groups are skipped.
                var beratFiles = files.Where(t => t.IndexOf("B-", StringComparison.InvariantCultureIgnoreCase) > -1);
                if (beratFiles.Any())
                {
                    foreach (var xmlFile in beratFiles)
                    {
                        var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(xmlFile);
                        var exportXml = Path.Combine(Path.GetDirectoryName(xmlFile),
                            string.Format("{0}.html", fileNameWithoutExtension));
                        var workingDirectory = Directory.GetParent(xmlFile).FullName;
                        var result = RunConsoleRender(string.Format("{0} \"{1}\" \"{2}\" \"{3}\"", "renderxslt", xmlFile,
                            Path.Combine(workingDirectory, "berat.xslt"), exportXml));
                        if (result.Equals("1"))
                        {
                            if (!ConnectionParams.FromWings)
                                Process.Start(exportXml);
                            else
                                NNativeUtil.SendWindowMessage(NNativeUtil.WEBACTIONTYPE.webActionDownload, exportXml, "", "", "");
                            continue;
                        }
                        return;
                    }
                }

                #endregion

                #region Defter Rendering

                // Ledger body files are recognised by "-K-", "-Y-" or "-E-" in the path, ignoring
                // case, and only the first match is rendered.
                var defterFiles =
                    files.Where(
                        t =>
                            (t.IndexOf("-K-", StringComparison.InvariantCultureIgnoreCase) > -1 ||
                             t.IndexOf("-Y-", StringComparison.InvariantCultureIgnoreCase) > -1 || t.IndexOf("-E-", StringComparison.InvariantCultureIgnoreCase) > -1));
                if (defterFiles.Any())
                {
                    var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(defterFiles.First());
                    var exportXml = Path.Combine(Path.GetDirectoryName(defterFiles.First()),
                        string.Format("{0}.html", fileNameWithoutExtension));
                    var exportXmlSpecial = Path.Combine(Path.GetDirectoryName(defterFiles.First()),
                        string.Format("{0}Ozel.html", fileNameWithoutExtension));
                    var workingDirectory = Directory.GetParent(defterFiles.First()).FullName;
                    // The stylesheet choice uses case-sensitive IndexOf: "-K-" selects kebir,
                    // "-E-" envanter, and anything else, including a lowercase "-k-" that passed
                    // the filter, yevmiye.
                    var result = RunConsoleRender(string.Format("{0} \"{1}\" \"{2}\" \"{3}\"", "renderxslt", defterFiles.First(),
                        defterFiles.First().IndexOf("-K-") > -1 ? Path.Combine(workingDirectory, "kebir.xslt") :
                        defterFiles.First().IndexOf("-E-") > -1 ? Path.Combine(workingDirectory, "envanter.xslt") : Path.Combine(workingDirectory, "yevmiye.xslt"), exportXml));
                    if (!result.Equals("1"))
                        return;
                    if (!ConnectionParams.FromWings)
                        Process.Start(exportXml);
                    else
                        NNativeUtil.SendWindowMessage(NNativeUtil.WEBACTIONTYPE.webActionDownload, exportXml, "", "", "");

                    // A second rendering of the same file goes to the "Ozel.html" output with the
                    // alternate kebir or yevmiye stylesheet; envanter files reuse envanter.xslt.
                    // It runs only if the first rendering returned "1".
                    result = RunConsoleRender(string.Format("{0} \"{1}\" \"{2}\" \"{3}\"", "renderxslt", defterFiles.First(),
                    defterFiles.First().IndexOf("-K-") > -1 ? Path.Combine(workingDirectory, "kebir_dorlevel.xslt") :
                    defterFiles.First().IndexOf("-E-") > -1 ? Path.Combine(workingDirectory, "envanter.xslt") :
                    Path.Combine(workingDirectory, "yevmiye_dorlevel.xslt"), exportXmlSpecial));
                    if (!result.Equals("1"))
                        return;
                    if (!ConnectionParams.FromWings)
                        Process.Start(exportXmlSpecial);
                    else
                        NNativeUtil.SendWindowMessage(NNativeUtil.WEBACTIONTYPE.webActionDownload, exportXmlSpecial, "", "", "");
                }
                #endregion

                #region Defter Raporu

                // Only the first ledger report file ("-DR-") is rendered, with defterraporu.xslt.
                // Both outcomes end the method, so this group is always the last one processed.
                var defterRaporFiles = files.Where(t => t.IndexOf("-DR-", StringComparison.InvariantCultureIgnoreCase) > -1);
                if (defterRaporFiles.Any())
                {
                    var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(defterRaporFiles.First());
                    var exportXml = Path.Combine(Path.GetDirectoryName(defterRaporFiles.First()),
                        string.Format("{0}.html", fileNameWithoutExtension));

                    var workingDirectory = Directory.GetParent(defterRaporFiles.First()).FullName;
                    var result = RunConsoleRender(string.Format("{0} \"{1}\" \"{2}\" \"{3}\"", "renderxslt", defterRaporFiles.First(), Path.Combine(workingDirectory, "defterraporu.xslt"), exportXml));
                    if (result.Equals("1"))
                    {
                        if (!ConnectionParams.FromWings)
                            Process.Start(exportXml);
                        else
                            NNativeUtil.SendWindowMessage(NNativeUtil.WEBACTIONTYPE.webActionDownload, exportXml, "", "", "");
                        return;
                    }
                    return;
                }

                #endregion

            }
            catch (SavePathException ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs the console executable found beside the running assembly with the given arguments
        /// and returns its single output line. The callers treat "1" as success.
        /// </summary>
        private string RunConsoleRender(string args)
        {
            var directoryPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);

            var consolePath = Path.Combine(directoryPath, "EFaturaConsole.exe");
            if (!File.Exists(consolePath))
            {
                consolePath = Path.Combine(directoryPath, "EFaturaConsole.exe");
            }
            if (!File.Exists(consolePath))
            {
                throw new NException("EFaturaConsole.exe bulunamadi");
            }

            // The window is hidden and stdout is redirected so the result can be read back.
            // ReadToEnd blocks until the process closes its output.
            var process = Process.Start(new ProcessStartInfo(consolePath, args)
            {
                ErrorDialog = false,
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                Verb = "runas"
            });
            string result;
            using (process)
            {
                result = process.StandardOutput.ReadToEnd();
                process.Close();
            }
            // Empty output is an error.
            if (string.IsNullOrEmpty(result))
                throw new NException($"Could not execute {args[0]} with args {args} line 1");

            // Output must be exactly one non-empty line, e.g. "1\r\n" splits to ["1"] and returns
            // "1", while "1\r\nwarn\r\n" gives two parts and throws.
            var parts = result.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 1)
                throw new NException($"Could not execute {args[0]} with args {args} line 2");

            return parts[0];
        }


        /// <summary>
        /// Uploads a received approval file for the selected ledger after checking that its name
        /// matches the ledger's berat file name.
        /// </summary>
        private void UploadDefterOnayClick(object sender, EventArgs e)
        {
            var defter = (NEdefter)edefterGridView.SelectedRows[0].DataBoundItem;
            //Berat 
            if (defter.Tip == (int)DefterTypeEnum.DefterRaporBerat)
                return;
            openFileDialogOnay.InitialDirectory = Service.GetSavePath();
            if (openFileDialogOnay.ShowDialog() != DialogResult.OK)
                return;

            if (Service.CheckUploadedOnayFileName(defter.BeratDosyaAdi, openFileDialogOnay.FileName))
            {
                // A non-empty result means local validation found issues. The dialog then lets the
                // user stop with Cancel before the grid reloads; any other result continues to the
                // reload.
                var localValidationResults = Service.UploadDefterOnay(openFileDialogOnay.FileName, defter.IncKeyNo, defter.Tip);

                if (localValidationResults.Any())
                {
                    var dialog = new ValidationDialog(new SchValidationResults()
                    {
                        ApprovalFilePath = openFileDialogOnay.FileName,
                        ApprovalValidationResults = localValidationResults,
                        ApprovalFileName = string.Format("{0}.xml", Path.GetFileNameWithoutExtension(openFileDialogOnay.FileName))
                    })
                    { StartPosition = FormStartPosition.CenterParent };
                    using (dialog)
                    {
                        if (dialog.ShowDialog() == DialogResult.Cancel) return;

                    }
                }
                BindCreatedDefters();
            }
            else
                MessageBox.Show(Properties.Resources.ApprovalAndBookFileNamesDoNotMatch, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);

        }


        /// <summary>
        /// Checks the selected ledger's totals, downloads its zip files, reloads the grid and opens
        /// or hands off the downloaded paths.
        /// </summary>
        private void DownloadDefterZipClick(object sender, EventArgs e)
        {
            MessageBox.Show(Properties.Resources.CheckBeforeUploadApproval, Properties.Resources.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

            var defter = (NEdefter)edefterGridView.SelectedRows[0].DataBoundItem;
            try
            {

                // Ledgers already Approved skip
                // the total checks and go straight to the download.
                if (defter.Durum != (int)DurumEnum.Approved)
                {
                    var checkResult = false;

                    this.CreateBackgroundWorker(() => Service.CheckLedgerAndApprovalTotals(defter), (bool response) =>
                    {
                        checkResult = response;
                    }, Properties.Resources.CheckingLedgerAndAprrovalAccountTotals);

                    // A failed ledger and approval total check stops before any download.
                    if (!checkResult)
                    {
                        MessageBox.Show(Properties.Resources.LedgerAndAprrovalAccountTotalsError, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    string message;
                    // The report check runs only when CheckDefterRaporBeratDate accepts the
                    // period. Otherwise checkResult keeps the value set by the first check, so a
                    // ledger that passed that check continues.
                    if (Service.CheckDefterRaporBeratDate(defter.AyKodu, defter.YilKodu, out message))
                    {
                        this.CreateBackgroundWorker(() => Service.CheckReportLedgerAccountTotals(defter), (bool response) =>
                        {
                            checkResult = response;
                        }, Properties.Resources.CheckingReportLedgerAndAccountTotals);
                    }

                    if (!checkResult)
                    {
                        MessageBox.Show(Properties.Resources.ReportAndLedgerApprovalAccountTotalsError, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // The returned path may hold several entries separated by ";". Outside host mode
                // the whole string goes to Explorer; in host mode each distinct non-empty entry is
                // sent once.
                var filePath = this.Service.DownloadZipFiles(defter);
                BindCreatedDefters();
                if (!ConnectionParams.FromWings)
                    Process.Start("explorer.exe", filePath);
                else
                {
                    var beratPathList = filePath.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).ToList();
                    foreach (var uploadDefterPath in beratPathList.Distinct())
                    {
                        NNativeUtil.SendWindowMessage(NNativeUtil.WEBACTIONTYPE.webActionDownload,
                            uploadDefterPath, "", "", "");
                    }
                }
            }
            catch (SavePathException ex)
            {
                MessageBox.Show(ex.Message, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Each tick adds one second to the elapsed time, so the label matches wall time only when
        /// the timer interval is one second. TimeSpan formatting shows it as "00:01:05".
        /// </summary>
        private void OpTimerTick(object sender, EventArgs e)
        {
            _currentElapsedTime = _currentElapsedTime.Add(new TimeSpan(0, 0, 0, 1));
            lblTimer.Text = _currentElapsedTime.ToString();
        }

        /// <summary>
        /// Shows an exception in a modal error dialog that is disposed when closed; the dialog
        /// result makes no difference afterwards.
        /// </summary>
        private static void ShowThreadExceptionDialog(Exception ex)
        {
            var dialog = new ErrorDialog(ex) { StartPosition = FormStartPosition.CenterParent };
            using (dialog)
            {
                if (dialog.ShowDialog() == DialogResult.Cancel) return;

            }
        }

        /// <summary>
        /// Cancels closing while backgroundWorker is still running, so its work and progress
        /// handlers can finish with the form still open.
        /// </summary>
        private void EDefterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!backgroundWorker.IsBusy) return;
            MessageBox.Show(Properties.Resources.OperationGoingOnPleaseDoNotClose, Properties.Resources.Warning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
            e.Cancel = true;
        }

        /// <summary>
        /// Sends pending ledgers to the web service after a license, version, certificate and
        /// totals gate. Each failing step shows a message and returns before the worker starts.
        /// </summary>
        private void btnSendAndReceive_Click(object sender, EventArgs e)
        {
            var licenseResponse = SsoClient.Instance().GetLicense();

            if (licenseResponse.ResultCode==ResultCodes.Error)
            {
                MessageBox.Show(licenseResponse.ResultMessage, Properties.Resources.Warning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
                return;
            }

            if (licenseResponse.LicenseSummaries.Length == 0)
            {
                MessageBox.Show(Properties.Resources.NoLicenseFoundForTemelset, Properties.Resources.Warning, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);
                return;
            }

            // The first license summary's version must parse with Major 8 or higher, and the
            // connection's product version must also be at least 8. For example "7.5" is rejected,
            // and an unparseable string falls back to 1.1.1 and is rejected as well.
            var productVersion = licenseResponse.LicenseSummaries[0].Version;
            Version xVersion;
            var isTemelSetOldVersion = Version.TryParse(productVersion, out xVersion);
            if (!isTemelSetOldVersion)
                xVersion = new Version(1, 1, 1);

            if (xVersion.Major < 8 || ConnectionParams.TemelSetProductVersion < 8)
            {
                MessageBox.Show(Properties.Resources.AtLeast80VersionRequiredForOnlineUsage, Properties.Resources.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                return;
            }

            MessageBox.Show(Properties.Resources.CheckBeforeUploadApproval, Properties.Resources.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            if (MessageBox.Show(Properties.Resources.AreYouSureToSendAndReceive, Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                return;

            DateTime certExpireDate;
            // The certificate is checked only when a MukellefMusavir-sealed ledger exists. A
            // failed check with an expiry date already past blocks the send; a date still in the
            // future only warns.
            if (Service.CheckSignLedgerTypeExists(SignLedgerTypeEnum.MukellefMusavir))
            {
                if (!Service.CheckCertificateExpireDate(out certExpireDate))
                {
                    if (DateTime.Now > certExpireDate)
                    {
                        MessageBox.Show(string.Format(Properties.Resources.CertificateExpired,
                            certExpireDate.ToString("dd.MM.yyyy HH:mm:ss")), Properties.Resources.Error, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                    MessageBox.Show(string.Format(Properties.Resources.CertificateGoingToExpire,
                    certExpireDate.ToString("dd.MM.yyyy HH:mm:ss")), Properties.Resources.Warning, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                }
            }
            // Every pending ledger must pass the approval totals check, and the report totals
            // check when its period qualifies. The first failure names its year-month, e.g.
            // "2024-3", and stops. A null or empty list skips these checks.
            var allDefters = Service.GetToBeSendLedgersToService();
            if (allDefters != null && allDefters.Any())
            {
                foreach (var defter in allDefters)
                {
                    if (Service.CheckLedgerAndApprovalTotals(defter))
                    {
                        string message;
                        if (Service.CheckDefterRaporBeratDate(defter.AyKodu, defter.YilKodu, out message))
                        {
                            if (!Service.CheckReportLedgerAccountTotals(defter))
                            {
                                MessageBox.Show(string.Format(Properties.Resources.ReportAndLedgerApprovalAccountTotalsErrorFor, string.Format("{0}-{1}", defter.YilKodu, defter.AyKodu)),
                                    Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Properties.Resources.LedgerAndAprrovalAccountTotalsErrorFor, string.Format("{0}-{1}", defter.YilKodu, defter.AyKodu)),
                            Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            // The button stays disabled and the progress bar visible once the worker starts;
            // re-enabling them is outside this method.
            btnSendAndReceive.Enabled = false;
            prgBarSendReceive.Visible = true;
            sendAndReciveWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Sets the process-wide default web proxy from the service settings, using a PAC lookup
        /// for the e-ledger service URL. Any exception is swallowed, leaving whatever default proxy
        /// was in place.
        /// </summary>
        private void ConfigureProxy()
        {
            try
            {
                var serviceSettings = SsoClient.Instance().GetServiceSettings();
                if (serviceSettings.ServiceSettings != null && serviceSettings.ServiceSettings.ProxySettings != null && !string.IsNullOrEmpty(serviceSettings.ServiceSettings.ProxySettings.ProxyAddress))
                {
                    var proxyAddress = serviceSettings.ServiceSettings.ProxySettings.ProxyAddress;
                    // With credentials, a PAC result may list several proxies separated by ";" and
                    // only the first is used. If the lookup returns null, the configured address
                    // itself is used. Local addresses are not bypassed.
                    if (!string.IsNullOrEmpty(serviceSettings.ServiceSettings.ProxySettings.Username) && !string.IsNullOrEmpty(serviceSettings.ServiceSettings.ProxySettings.Password))
                    {
                        var proxyForUrl = Proxy.GetProxyForUrlUsingPac("http://edefter.gov.tr/",
                            proxyAddress);
                        if (proxyForUrl != null)
                        {
                            var parts = proxyForUrl.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                            proxyAddress = parts.First();
                        }
                        WebRequest.DefaultWebProxy = new WebProxy(proxyAddress, false)
                        {
                            Credentials = new NetworkCredential(serviceSettings.ServiceSettings.ProxySettings.Username,
                            serviceSettings.ServiceSettings.ProxySettings.Password)
                        };
                    }
                    else
                    {
                        // Without credentials, a non-null PAC result is used as given; a null
                        // result leaves the default proxy unchanged.
                        var proxyForUrl = Proxy.GetProxyForUrlUsingPac("http://edefter.gov.tr/",
                                                   serviceSettings.ServiceSettings.ProxySettings.ProxyAddress);
                        if (proxyForUrl != null)
                        {
                            WebRequest.DefaultWebProxy = new WebProxy(proxyForUrl);
                        }
                    }
                }
                else
                {
                    // With no configured proxy, the system default is asked for the URL. Getting
                    // the URL itself back means no proxy applies, so nothing changes; otherwise
                    // that proxy is set explicitly with local bypass on.
                    var url = new Uri("http://edefter.gov.tr/");
                    var currentProxyUri = WebRequest.DefaultWebProxy.GetProxy(url);
                    if (currentProxyUri == url)
                        return;
                    WebRequest.DefaultWebProxy = new WebProxy(currentProxyUri, true);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs the web service query on the worker thread, so it must not touch form controls
        /// directly.
        /// </summary>
        private void sendAndReciveWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Service.QueryWebService();
        }

        private void sendAndReciveWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }
    }
}
