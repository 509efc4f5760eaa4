/*
 * Creates ledgers for the selected month in parts, by entry-number or date intervals, and also
 * runs schema and schematron checks on a saved ledger's files, fills grid tooltips and computes a
 * per-fiscal-year sequence number. The create handler reads the month and year combos into
 * SelectedMonth and SelectedYear and refuses months already approved or sent. It then asks the
 * user for parts and runs a chain of subscription, date, accountant, currency, existing-ledger and
 * certificate checks, any of which can show a message and return. Only when all pass does it lock
 * the buttons and start backgroundWorker. The chosen parts, partial-part count and groups are kept
 * in form-level properties, which a cancelled dialog resets. GetUniqueId's result depends on the
 * current SelectedYear and SelectedMonth.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EDefterLib;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.db;
using EDefterLib.utils;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using AccountDetailType = EDefterLib.Enums.AccountDetailType;
using Res = EDefterForms.Properties.Resources;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Handles both the entry-number menu item and the date-based one; the sender decides which
        /// interval dialog is shown. Every check that fails shows a message and returns before
        /// backgroundWorker is started.
        /// </summary>
        private void createLedgerByOrderNoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SelectedMonth = ayCmb.SelectedValue.ToInt();
            var yil = yilCmb.SelectedItem as ComboItem;
            SelectedYear = yil.Value.ToInt();
            // A month cannot be split into parts while an earlier month still has ledgers that are
            // not approved.
            if (HasNotApprovedPreviousMonth())
            {
                MessageBox.Show(Res.NotApprovedLedgersExistsFromPreviousMonth, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The company key is the database name for SQL connections and the user name
            // otherwise; the same key is built again after the dialog closes.
            var existingDefters = Service.CheckForExistingDefters(new NEdefter
            {
                YilKodu = yil.Value.ToInt(),
                AyKodu = ayCmb.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu,
            });


            if (existingDefters != null && existingDefters.Any())
            {
                // The latest existing part is found by PeriodEnd, so the month counts as finished
                // only when that part reaches the month's last day.
                var lastLedger = existingDefters.OrderBy(t => t.PeriodEnd).Last();
                // Last day of the selected month: for month 2, the first of month 2 plus one month
                // is the first of month 3, and minus one day gives the last day of month 2; month
                // 12 rolls into January of the next year.
                var monthEnd = new DateTime(SelectedYear, SelectedMonth, 1).AddMonths(1).AddDays(-1);
                // Blocks only when every existing record is approved and the parts already cover
                // the whole month; a partly covered month can still get more parts.
                if (existingDefters.All(t => t.Durum == DurumEnum.Approved.ValueToInt() && lastLedger.PeriodEnd == monthEnd))
                {
                    MessageBox.Show(string.Format(Res.FilesExistsWithStatusApproved, DurumEnum.Approved.ValueToString()), Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Same rule for sent files: every record must be in FileSend with service code 0,
                // and the last part must end on the month's last day.
                if (existingDefters.All(t => t.Durum == DurumEnum.FileSend.ValueToInt() && t.ServisDurumKodu == 0) && lastLedger.PeriodEnd == monthEnd)
                {
                    MessageBox.Show(string.Format(Res.FilesExistsWithStatusApproved, DurumEnum.FileSend.ValueToString()), Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Fetched before the dialog, but checked for null only after the dialog and only when
            // parts were chosen.
            var bformMas = Service.GetBFormMas();
            // Only records with a non-zero Part and Tip 0 are passed to the dialog as earlier
            // parts. When nothing exists, an empty list is passed instead of null.
            // "Tarih Bazında Defter Oluştur" comes here too and asks for date intervals instead of entry numbers.
            var parts = (existingDefters != null ? existingDefters.Where(t => t.Part != 0 && t.Tip == 0) : new List<NEdefter>()).ToList();
            // Both dialogs receive the same list of earlier parts; the cast to Form lets the
            // conditional hold either dialog type.
            var dialog = sender == tarihBazindaDefterOlusturToolStripMenuItem ? new DateIntervalDialog(SelectedMonth, SelectedYear, parts) : (Form)new OrderNoIntervalDialog(SelectedMonth, SelectedYear, parts);
            dialog.StartPosition = FormStartPosition.CenterParent;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // If the dialog is a DateIntervalDialog its PartList is used, otherwise the dialog
                // is cast to OrderNoIntervalDialog.
                var partList = (dialog as DateIntervalDialog)?.PartList ?? ((OrderNoIntervalDialog)dialog).PartList;
                // When the dialog returns OK with no parts, all the checks inside this block are
                // skipped and flow goes straight to the branch and record checks below.
                if (partList.Any())
                {
                    GC.Collect();
                    // Queried again so the checks below see the records as they are after the
                    // dialog closed, not as they were before it opened.
                    existingDefters = Service.CheckForExistingDefters(new NEdefter
                    {
                        YilKodu = yil.Value.ToInt(),
                        AyKodu = ayCmb.SelectedValue.ToInt(),
                        Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                        IsletmeKodu = ConnectionParams.IsletmeKodu,
                        SubeKodu = ConnectionParams.SubeKodu,
                    });
                    // Stored in the form-level PartDates property; the else branch at the end
                    // clears it when the dialog is cancelled.
                    PartDates = partList;

                    bool expired;
                    // A true return means the contract is no longer valid; the out flag chooses
                    // between the subscription and the contract message.
                    if (SsoClient.Instance().ContractDateExpired(out expired))
                    {
                        MessageBox.Show(expired ? Res.SubscriptionDateExpired : Res.ContractDateExpired, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // A true result only warns; the user can still go on by pressing OK.
                    if (SsoClient.Instance().CheckLedgerFileVersion("9.0.23.0"))
                    {
                        if (MessageBox.Show(Res.CheckLedgerFileVersionWarning, Res.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel) return;
                    }

                    // A true result means the system date is not acceptable for the selected
                    // period, so creation stops.
                    if (CheckDateValidity(SelectedMonth, SelectedYear))
                    {
                        // Both months are shown in full, whatever the digit count of today's month.
                        var message = string.Format(Res.SystemDateNotValid, new[]
                        {
                            DateTime.Now.Date.Year.ToString().Substring(0, 4),
                            DateTime.Now.Date.Month.ToString(),
                            SelectedYear.ToString().Substring(0, 4),
                            SelectedMonth.ToString(),
                        });
                        MessageBox.Show(message, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    var statusResult = SsoClient.Instance().GetSsoVersion();
                    if (statusResult.ResultCode == ResultCodes.Error)
                    {
                        MessageBox.Show(statusResult.ResultMessage, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }


                    // Accountant data is required from here on; the identifier and currency checks
                    // below read bformMas.
                    if (bformMas == null)
                    {
                        MessageBox.Show(Res.AccountantInfoNotFound, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Stops when the accountant records mix rows with and without a branch.
                    if (!Service.CheckDistinctBFormBranch())
                    {
                        MessageBox.Show(Res.HasNullAndNotNullBranches, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // The national ID number is preferred; IDENTIFIER is used when it is null or
                    // empty.
                    var moduleDetailResult = SsoClient.Instance().CheckModuleDetail(string.IsNullOrEmpty(bformMas.TCKIMLIK) ? bformMas.IDENTIFIER : bformMas.TCKIMLIK);
                    if (moduleDetailResult.ResultCode == ResultCodes.Error)
                    {
                        MessageBox.Show(moduleDetailResult.ResultMessage, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Must come before the next check, which calls Equals on CURRENCYCODE and
                    // would throw if it were null.
                    if (chkCurrency.Checked && string.IsNullOrEmpty(bformMas.CURRENCYCODE))
                    {
                        MessageBox.Show(Res.CurrencyShouldBeExistsWhenCurrencyChecked, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Any currency other than TRY, in any letter case, only needs a confirmation;
                    // TRY goes on without a prompt.
                    if (chkCurrency.Checked && !bformMas.CURRENCYCODE.Equals("TRY", StringComparison.InvariantCultureIgnoreCase))
                    {
                        var result = MessageBox.Show(string.Format(Res.LedgerCurrencyAreYouSureToContinue, bformMas.CURRENCYCODE), Res.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                        if (result == DialogResult.Cancel)
                            return;
                    }

                    if (existingDefters != null && existingDefters.Any())
                    {
                        // Earlier partial parts exist, so the grouped data is fetched to see
                        // whether the new intervals produce more groups than the parts already
                        // made.
                        if (existingDefters.Any(t => t.Part != 0 && t.Tip == 0))
                        {
                            CreateBackgroundWorker((() =>
                                {
                                    // Grouped month data, using the fiscal-year start from the
                                    // accountant record.
                                    var response = Service.GetGroupedData(SelectedMonth, SelectedYear, bformMas.FISCALYEARSTART);
                                    return response;
                                }),
                                response =>
                                {
                                    // No data or no groups leaves PartialPartCount unchanged.
                                    if (response == null || response.Count == 0) return;
                                    var defterGroups = Service.GroupDefterData(response, partList);
                                    var maxPartNumber = existingDefters.Max(t => t.Part);
                                    // Example: if the highest existing part is 2 and the intervals
                                    // give 5 groups, the user is asked to go on, and on OK
                                    // PartialPartCount becomes 3 so creation continues from the
                                    // third part; with 2 or fewer groups nothing changes.
                                    if (defterGroups.Count <= maxPartNumber) return;
                                    var r = MessageBox.Show(string.Format(Res.PartialPartWarning, defterGroups.Count, maxPartNumber), Res.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                                    if (r == DialogResult.OK)
                                    {
                                        PartialPartCount = maxPartNumber + 1;
                                        PartialDefterGroups = defterGroups;
                                    }
                                }, Res.GettingGroupInfo);
                        }

                        // The warning text uses the status of the first existing ledger only.
                        // The enclosing check ensures the list is not empty here.
                        var durum = existingDefters.First().Durum;
                        // The stored integer is turned into its enum member through its string
                        // form, which Enum.Parse accepts as a numeric value.
                        var durumValue = (DurumEnum)Enum.Parse(typeof(DurumEnum), durum.ToString());

                        // PartialPartCount is zero unless the callback above set it, which means
                        // this is a full rebuild of the month.
                        if (PartialPartCount == 0)
                        {
                            // Unlike the checks before the dialog, a single approved record is
                            // enough to stop a full rebuild.
                            if (existingDefters.Any(t => t.Durum == DurumEnum.Approved.ValueToInt()))
                            {
                                MessageBox.Show(string.Format(Res.FilesExistsWithStatusApproved, DurumEnum.Approved.ValueToString()), Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            // A single record already sent with service code 0 also stops the
                            // rebuild.
                            if (existingDefters.Any(t => t.Durum == DurumEnum.FileSend.ValueToInt() && t.ServisDurumKodu == 0))
                            {
                                MessageBox.Show(string.Format(Res.FilesExistsWithStatusApproved, DurumEnum.FileSend.ValueToString()), Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }

                            // Other statuses can be overwritten, but only after the user confirms.
                            var res = MessageBox.Show(string.Format(Res.FilesExistWithStatus, durumValue.ValueToString()), Res.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            if (res == DialogResult.Cancel) return;
                        }
                    }
                }

                // The include-branches setting is copied only when the checkbox is shown;
                // otherwise the existing value of ConnectionParams.SubelerDahilMi is kept.
                if (chkSubelerDahil.Visible)
                {
                    ConnectionParams.SubelerDahilMi = chkSubelerDahil.Checked ? 1 : 0;
                }

                // Stops when the month has no accounting records to build from.
                if (!Service.CheckMuhMasHasRecords(SelectedMonth, SelectedYear))
                {
                    MessageBox.Show(Res.CantCreateLedgerForWholeMonth, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var messageStr = "";
                // The service fills messageStr with the text shown when a time stamp is required.
                if (Service.TimeStampRequired(SelectedMonth, SelectedYear, out messageStr))
                {
                    MessageBox.Show(messageStr, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // The integrator signature type skips the local certificate check and is
                // authorized through the service below instead.
                var signatureType = SignTypeCmb.SelectedValue.ToInt();
                if (signatureType != (int)SignLedgerTypeEnum.JalriLioIntegrator)
                {
                    DateTime certificateExpireDate;
                    // A false result means the certificate has expired or is close to expiry; only
                    // an expiry date already passed stops creation, otherwise a warning is shown
                    // and creation goes on.
                    if (!Service.CheckCertificateExpireDate(out certificateExpireDate))
                    {
                        if (DateTime.Now > certificateExpireDate)
                        {
                            MessageBox.Show(string.Format(Res.CertificateExpired, certificateExpireDate.ToString("dd.MM.yyyy HH:mm:ss")), Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        MessageBox.Show(string.Format(Res.CertificateGoingToExpire, certificateExpireDate.ToString("dd.MM.yyyy HH:mm:ss")), Res.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }

                // May set ConnectionParams.AccountDetailType; if it is still NotSet afterwards,
                // creation stops without a message here.
                CheckAccountDetailType(bformMas);
                if (ConnectionParams.AccountDetailType == AccountDetailType.NotSet) return;

                if (signatureType == (int)SignLedgerTypeEnum.JalriLioIntegrator)
                {
                    // The integrator must allow this taxpayer to use the e-book keeping service;
                    // the same ID choice as for the module check is used.
                    var authorizationResult = Service.QueryJalrilioIfCanUseKeepingEbookService(string.IsNullOrEmpty(bformMas.TCKIMLIK) ? bformMas.IDENTIFIER : bformMas.TCKIMLIK);
                    if (authorizationResult.ResultCode == ResultCodes.Error)
                    {
                        MessageBox.Show(authorizationResult.ResultMessage, Res.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

                // The create and interval buttons are disabled before the worker starts, so a
                // second run cannot be started from them while one is in progress.
                edefterOlusturBtn.Enabled = false;
                btnInterval.Enabled = false;
                progressInfoBox.Visible = true;
                progressBar.Style = ProgressBarStyle.Marquee;
                progressLbl.Text = string.Empty;
                lblTimer.Visible = true;
                lblPart.Visible = true;
                // The elapsed time shown by lblTimer starts from zero for each run.
                _currentElapsedTime = TimeSpan.Zero;
                eDefterTabControl.SelectTab(0);
                opTimer.Start();
                backgroundWorker.RunWorkerAsync();
            }
            else
            {
                // A cancelled dialog clears all form-level part state so a later run does not
                // reuse parts, groups or counts from an earlier one.
                PartDates = new List<PartDate>();
                PartialPartCount = 0;
                PartialDefterGroups = new List<DefterGroup>();
                TotalPartCount = 0;
            }
        }

        /// <summary>
        /// Keeps ConnectionParams in step with the checkbox; the create handler copies the same
        /// value again when the checkbox is visible.
        /// </summary>
        private void chkSubelerDahil_CheckedChanged(object sender, EventArgs e)
        {
            ConnectionParams.SubelerDahilMi = chkSubelerDahil.Checked ? 1 : 0;
        }

        private void schematronLedgerControlToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing is done when no row is selected; only SavePathException is caught
                // below.
                if (edefterGridView.SelectedRows.Count == 0) return;
                // The selected row's bound object is used as the ledger whose saved XML files are
                // checked.
                var defter = (NEdefter)edefterGridView.SelectedRows[0].DataBoundItem;
                if (defter == null) return;

                // Paths of the ledger's XML files on disk, found by the record key.
                var paths = Service.ShowDefterXml(defter.IncKeyNo);

                // Created outside the worker so the dialog below reads the results filled in by
                // the work lambda.
                var schResults = new SchValidationResults();

                CreateBackgroundWorker((() =>
                    {
                        var approvalResults = new List<LedgerValidationResult>();
                        var validationResults = new List<LedgerValidationResult>();
                        var schemaValidator = new SchemaValidator();
                        var schValidator = new SchematronValidator();

                        // The approval file is found by a case-insensitive "B-" in its path; only
                        // the first match is checked.
                        var beratFiles = paths.Where(t => t.IndexOf("B-", StringComparison.InvariantCultureIgnoreCase) > -1);
                        if (beratFiles.Any())
                        {
                            var content = File.ReadAllBytes(beratFiles.First());
                            // Inventory ledgers use the inventory schema and schematron rules for
                            // their approval file; every other type uses the general ones.
                            if (defter.Tip != (int)DefterTypeEnum.EnvanterDefter)
                                schemaValidator.Validate(content);
                            else
                                schemaValidator.ValidateEnvanter(content);
                            approvalResults.AddRange(schemaValidator.Results);
                            // The schema validator is reused for each file, so its results are
                            // cleared after copying to keep them from being added again.
                            schemaValidator.Results.Clear();
                            approvalResults.AddRange(defter.Tip != (int)DefterTypeEnum.EnvanterDefter
                                ? schValidator.ValidateBerat(content, Path.GetFileName(beratFiles.First()))
                                : schValidator.ValidateEnvanterBerat(content, Path.GetFileName(beratFiles.First())));
                            schResults.ApprovalValidationResults = approvalResults;
                            schResults.ApprovalFilePath = beratFiles.First();
                            schResults.ApprovalFileName = defter.BeratDosyaAdi;
                        }

                        // The journal, general ledger and inventory files all add to the same
                        // validationResults list; when more than one is found, the path and name
                        // of the last one checked are kept.
                        var yFiles = paths.Where(t => t.IndexOf("-Y-", StringComparison.InvariantCultureIgnoreCase) > -1);
                        if (yFiles.Any())
                        {
                            var content = File.ReadAllBytes(yFiles.First());
                            schemaValidator.Validate(content);
                            validationResults.AddRange(schemaValidator.Results);
                            schemaValidator.Results.Clear();
                            validationResults.AddRange(schValidator.ValidateYevmiye(content, Path.GetFileName(yFiles.First())));
                            schResults.LedgerValidationResults = validationResults;
                            schResults.LedgerFilePath = yFiles.First();
                            schResults.LedgerFileName = defter.DefterDosyaAdi;
                        }

                        var kFiles = paths.Where(t => t.IndexOf("-K-", StringComparison.InvariantCultureIgnoreCase) > -1);
                        if (kFiles.Any())
                        {
                            var content = File.ReadAllBytes(kFiles.First());
                            schemaValidator.Validate(content);
                            validationResults.AddRange(schemaValidator.Results);
                            schemaValidator.Results.Clear();
                            validationResults.AddRange(schValidator.ValidateKebir(content, Path.GetFileName(kFiles.First())));
                            schResults.LedgerValidationResults = validationResults;
                            schResults.LedgerFilePath = kFiles.First();
                            schResults.LedgerFileName = defter.DefterDosyaAdi;
                        }

                        var eFiles = paths.Where(t => t.IndexOf("-E-", StringComparison.InvariantCultureIgnoreCase) > -1);
                        if (eFiles.Any())
                        {
                            var content = File.ReadAllBytes(eFiles.First());
                            // Inventory files always use the inventory schema, whatever the ledger
                            // type.
                            schemaValidator.ValidateEnvanter(content);
                            validationResults.AddRange(schemaValidator.Results);
                            schemaValidator.Results.Clear();
                            validationResults.AddRange(schValidator.ValidateEnvanter(content, Path.GetFileName(eFiles.First())));
                            schResults.LedgerValidationResults = validationResults;
                            schResults.LedgerFilePath = eFiles.First();
                            schResults.LedgerFileName = defter.DefterDosyaAdi;
                        }

                        return schResults;
                    }),
                    response =>
                    {
                    }, Res.ExecutingSchemaSchematronControl);

                // Shows whatever schResults holds; sections for file kinds that were not found
                // stay unset.
                var validationDialog = new ValidationDialog(schResults) { StartPosition = FormStartPosition.CenterParent };
                validationDialog.ShowDialog(this);
            }
            catch (EDefterLib.Exceptions.SavePathException ex)
            {
                MessageBox.Show(ex.Message, Res.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds a per-cell tooltip from the bound ledger; rows with no bound item are left as
        /// they are.
        /// </summary>
        private void edefterGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var item = edefterGridView.Rows[e.RowIndex].DataBoundItem;
            if (item == null) return;

            var tempEdefter = (NEdefter)item;
            var cell = edefterGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            var sb = new StringBuilder();

            if (tempEdefter.Tip == (int)DefterTypeEnum.BuyukDefter)
            {
                // Totals use two decimals, and any comma becomes a dot: if the culture writes
                // 1234.5 as "1234,50", the tooltip shows "1234.50".
                sb.Append("Toplam Borç : ").Append(string.Format("{0:0.00}", tempEdefter.TotalDebit).Replace(",", ".")).Append(Environment.NewLine)
                    .Append("Toplam Alacak : ").Append(string.Format("{0:0.00}", tempEdefter.TotalCredit).Replace(",", "."));
            }
            else
            {
                // Journal ledgers show their last entry, line and voucher numbers; other ledger
                // types get an empty tooltip, which clears any earlier text.
                if (tempEdefter.Tip == (int)DefterTypeEnum.YevmiyeDefter)
                {
                    sb.Append("Son Madde No : ").Append(tempEdefter.LastMaddeNo).Append(Environment.NewLine)
                        .Append("Son Sıra No : ").Append(tempEdefter.LastLineNumber).Append(Environment.NewLine)
                        .Append("Son Fiş No : ").Append(tempEdefter.LastFisNo);
                }
            }

            cell.ToolTipText = sb.ToString();
        }

        /// <summary>
        /// Returns the next sequence number for a ledger in the current fiscal year: one more than
        /// the number of ledgers of the chosen type created up to and including the selected month.
        /// </summary>
        private int GetUniqueId(DefterData defter, bool useDefterRapor, DefterTypeEnum type)
        {
            // AyKodu -1 is passed together with the fiscal-year start and end years and months to
            // bound the search; the type is the given one only when useDefterRapor is set,
            // otherwise journal.
            var createdDefters = Service.GetCreatedDeftersInFiscal(new NEdefter
            {
                YilKodu = SelectedYear,
                AyKodu = -1,
                Tip = useDefterRapor ? (int)type : (int)DefterTypeEnum.YevmiyeDefter,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu,
            }, defter.FISCALYEARSTART.Year, defter.FISCALYEAREND.Year, defter.FISCALYEARSTART.Month, defter.FISCALYEAREND.Month);
            // The first ledger of the fiscal year gets number 1.
            if (!createdDefters.Any()) return 1;

            // Year and month are packed as year*100+month so months compare across a year
            // boundary: for selected month 3, a record from month 12 of the year before scores
            // 100*(year-1)+12, which is below 100*year+3, so it is counted.
            var tempList = createdDefters
                            .Where(t => (t.YilKodu * 100 + t.AyKodu) <= (SelectedYear * 100 + SelectedMonth))
                            .OrderBy(t => t.IncKeyNo);

            if (!tempList.Any()) return 1;
            // Example: three earlier ledgers at or before the selected month give 4; the ordering
            // does not change the count.
            return tempList.Count() + 1;
        }
    }
}
