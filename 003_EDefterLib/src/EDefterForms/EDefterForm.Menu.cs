/*
 * These are the menu and button handlers of the ledger form. They show signature info behind a
 * license check, run work on a background thread behind a wait dialog, open the manual file upload
 * behind several SSO checks, and delete ledgers behind a rights check. They also decide whether
 * months before the selected period are missing or unfinished. They share the form's Service, the
 * ledger grid, SelectedYear and SelectedMonth, and the static ConnectionParams that identify the
 * company, business and branch.
 */
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EDefterLib.Service;
using System.Text;
using System.Threading;
using System.ComponentModel;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Exceptions;
using EDefterLib.db;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Handles the end of the send/receive work. The progress bar, grid rebinding and button
        /// re-enabling come before the error checks, so the form recovers whether the work
        /// succeeded or failed. A ValidationException shows its validation results in a dedicated
        /// dialog. Any other error goes to the general exception dialog.
        /// </summary>
        private void sendAndReciveWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            prgBarSendReceive.Visible = false;
            this.BindCreatedDefters();
            this.btnSendAndReceive.Enabled = true;

            if (e.Error != null)
            {
                if (e.Error is ValidationException)
                {
                    ValidationException ex = (ValidationException)e.Error;
                    using (ValidationDialog validationDialog = new ValidationDialog(ex.ValidationResults) { StartPosition = FormStartPosition.CenterParent })
                    {
                        if (validationDialog.ShowDialog() == DialogResult.Cancel)
                            return;
                    }
                }
                else
                {
                    ShowThreadExceptionDialog(e.Error);
                }
            }
        }

        /// <summary>
        /// Both the first license summary returned by SSO and the TemelSet product version must
        /// have a major version of at least 8. An unparsable version string falls back to 1.1.1, so
        /// it always fails the check. For example, "7.9.0" gives Major 7 and shows the warning,
        /// while "8.0.1" passes if the product version is also 8 or higher.
        /// </summary>
        private void showSignatureInfo_Click(object sender, EventArgs e)
        {
            GetLicensesResponse response = NWcfClientConnectBase<ISsoServiceImpl, SsoClient>.Instance().GetLicense();

            if (response.ResultCode == ResultCodes.Error)
            {
                MessageBox.Show(response.ResultMessage, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (response.LicenseSummaries.Length == 0)
            {
                MessageBox.Show(Properties.Resources.NoLicenseFoundForTemelset, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string tsetVersionString = response.LicenseSummaries[0].Version;
            bool parse = Version.TryParse(tsetVersionString, out Version tsetBaseVersion);
            if (!parse)
                tsetBaseVersion = new Version(1, 1, 1);
            if (tsetBaseVersion.Major < 8 || ConnectionParams.TemelSetProductVersion < 8)
            {
                MessageBox.Show(Properties.Resources.AtLeast80VersionRequiredForFunctionUsage, Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Takes the ledger bound to the first selected grid row. Its IncKeyNo identifies the
            // ledger for the signature info dialog.
            NEdefter ed = (NEdefter)this.edefterGridView.SelectedRows[0].DataBoundItem;
            if (ed == null)
                return;
            SignatureInfoDialog signature = new SignatureInfoDialog(this.Service, ed.IncKeyNo) { StartPosition = FormStartPosition.CenterParent };
            signature.ShowDialog(this);
        }



        /// <summary>
        /// Runs dowork on a worker thread while a modal wait dialog blocks this form. The dowork
        /// result is passed to callback through Invoke, so callback runs on the UI thread. The
        /// dialog is centered on the form when the form is visible, otherwise on the screen.
        /// </summary>
        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback, string dialogInfo)
        {
            PleaseWaitDialog dialog = new PleaseWaitDialog(dialogInfo) { StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen };

            BackgroundWorker backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += new DoWorkEventHandler((sender, args) =>
            {
                try
                {
                    T result = dowork();
                    // Invoke needs a window handle, so one is created when the form has none yet,
                    // for example before the form is shown.
                    if (!IsHandleCreated)
                    {
                        CreateHandle();
                    }
                    Thread.Sleep(100);
                    Invoke(callback, result);
                }
                finally
                {
                    // Closed even when dowork or callback throws, so the wait dialog never stays open.
                    dialog.DialogResult = DialogResult.OK;
                }
            });

            // The worker starts before ShowDialog because ShowDialog blocks until the DoWork
            // finally block sets the dialog's DialogResult.
            backgroundWorker.RunWorkerAsync();
            dialog.ShowDialog(this);
        }

        private void chkCurrency_CheckedChanged(object sender, EventArgs e)
        {
            // The currency warning label is visible exactly while the currency box is checked.
            this.lblCurrencyWarning.Visible = this.chkCurrency.Checked;
        }

        /// <summary>
        /// Gates the manual ledger file upload through a chain of checks, each stopping with a
        /// message on failure. The order is: the contract is not expired, the SSO version call does
        /// not fail, an optional ledger-file-version warning is accepted, company info exists, the
        /// module check passes for the company identifier, and the user confirms. Only then does
        /// UploadFileDialog open, centered on this form.
        /// </summary>
        private void btnUploadLedger_Click(object sender, EventArgs e)
        {
            if (!NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                   .Instance()
                   .ContractDateExpired(out bool withSubscription))
            {
                BaseResponse ssoResponse = NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                    .Instance()
                    .GetSsoVersion();

                if (ssoResponse.ResultCode != ResultCodes.Error)
                {
                    if (NWcfClientConnectBase<ISsoServiceImpl, SsoClient>.Instance().CheckLedgerFileVersion("9.0.23.0"))
                        if (MessageBox.Show(Properties.Resources.CheckLedgerFileVersionWarning,
                                Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            return;

                    // A null result means no company record was found, which ends in the
                    // AccountantInfoNotFound error.
                    DefterData bFormMas = Service.GetBFormMas();
                    if (bFormMas != null)
                    {
                        BaseResponse response = NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                         .Instance()
                         .CheckModuleDetail(string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK);

                        if (response.ResultCode != ResultCodes.Error)
                        {
                            // Uses the same choice as the module check: TCKIMLIK when it is
                            // non-empty, otherwise IDENTIFIER. This way the upload dialog gets
                            // exactly the identifier that was checked.
                            string sirketIdentifier = string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK;

                            StringBuilder builder = new StringBuilder();
                            // Builds a fixed Turkish confirmation text. Only OK on this message
                            // box opens the upload dialog.
                            _ = builder.Append("E-Defter dosya yükleme işlemi çeşitli sebepler ile şirket datasında bulunmayan resmi E-Defter dosyalarınızın manuel olarak yüklenmesini sağlayacaktır.").Append(Environment.NewLine);
                            _ = builder.Append("Devam etmek istiyor musunuz?");

                            if (MessageBox.Show(builder.ToString(), Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            {
                                UploadFileDialog form = new UploadFileDialog(this.Service, sirketIdentifier) { StartPosition = FormStartPosition.CenterParent };
                                form.ShowDialog(this);
                            }
                        }
                        else
                        {
                            MessageBox.Show(response.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.AccountantInfoNotFound, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(ssoResponse.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // The out flag from ContractDateExpired picks the message: subscription expiry
                // when true, contract expiry when false.
                MessageBox.Show(withSubscription ? Properties.Resources.SubscriptionDateExpired : Properties.Resources.ContractDateExpired, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ctrl+Shift+P reveals the order-number ledger menu item. Nothing in these handlers hides
        /// it again.
        /// </summary>
        private void EDefterForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.Shift && e.KeyCode == Keys.P)
            {
                this.createLedgerByOrderNoToolStripMenuItem.Visible = true;
            }

        }

        /// <summary>
        /// The delete right is checked before the dialog opens. After an OK result, the selection
        /// is cleared and the grid is rebound so it shows the ledgers as they now are.
        /// </summary>
        private void btnDeleteLedger_Click(object sender, EventArgs e)
        {
            if (!Service.HasDeleteLedgerRight())
            {
                MessageBox.Show(Properties.Resources.DontHaveRightToDeleteLedger, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DeleteLedgerDialog dialog = new DeleteLedgerDialog() { StartPosition = FormStartPosition.CenterScreen };
            dialog.ShowDialog(this);
            if (dialog.DialogResult == DialogResult.OK)
            {
                this.edefterGridView.ClearSelection();
                this.BindCreatedDefters();
            }
        }

        private void menuToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs the same steps as btnDeleteLedger_Click with a separate copy of the logic, so a
        /// change to one must be repeated in the other.
        /// </summary>
        private void defterSilToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!Service.HasDeleteLedgerRight())
            {
                MessageBox.Show(Properties.Resources.DontHaveRightToDeleteLedger, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            DeleteLedgerDialog dialog = new DeleteLedgerDialog() { StartPosition = FormStartPosition.CenterScreen };
            dialog.ShowDialog(this);
            if (dialog.DialogResult == DialogResult.OK)
            {
                this.edefterGridView.ClearSelection();
                this.BindCreatedDefters();
            }
        }

        /// <summary>
        /// Runs the same check chain as btnUploadLedger_Click. The only difference is that
        /// UploadFileDialog is centered on the screen instead of on this form.
        /// </summary>
        private void defterYukleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                   .Instance()
                   .ContractDateExpired(out bool withSubscription))
            {
                BaseResponse ssoResponse = NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                    .Instance()
                    .GetSsoVersion();

                if (ssoResponse.ResultCode != ResultCodes.Error)
                {
                    if (NWcfClientConnectBase<ISsoServiceImpl, SsoClient>.Instance().CheckLedgerFileVersion("9.0.23.0"))
                        if (MessageBox.Show(Properties.Resources.CheckLedgerFileVersionWarning,
                                Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                            return;

                    DefterData bFormMas = Service.GetBFormMas();
                    if (bFormMas != null)
                    {
                        BaseResponse response = NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
                         .Instance()
                         .CheckModuleDetail(string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK);

                        if (response.ResultCode != ResultCodes.Error)
                        {
                            string sirketIdentifier = string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK;

                            StringBuilder builder = new StringBuilder();
                            _ = builder.Append("E-Defter dosya yükleme işlemi çeşitli sebepler ile şirket datasında bulunmayan resmi E-Defter dosyalarınızın manuel olarak yüklenmesini sağlayacaktır.").Append(Environment.NewLine);
                            _ = builder.Append("Devam etmek istiyor musunuz?");

                            if (MessageBox.Show(builder.ToString(), Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            {
                                UploadFileDialog form = new UploadFileDialog(this.Service, sirketIdentifier) { StartPosition = FormStartPosition.CenterScreen };
                                form.ShowDialog(this);
                            }
                        }
                        else
                        {
                            MessageBox.Show(response.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.AccountantInfoNotFound, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    MessageBox.Show(ssoResponse.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show(withSubscription ? Properties.Resources.SubscriptionDateExpired : Properties.Resources.ContractDateExpired, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void logBilgileriniGoruntuleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Show rather than ShowDialog leaves the log window modeless, so this form stays
            // usable while the log is open.
            LogDialog dialog = new LogDialog() { StartPosition = FormStartPosition.CenterScreen };
            dialog.Show(this);
        }

        private void tarihBazindaDefterOlusturToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The date-based menu item reuses the order-number handler's behavior unchanged.
            createLedgerByOrderNoToolStripMenuItem_Click(sender, e);
        }

        /// <summary>
        /// Returns true when the selected period follows a gap or an unfinished earlier month in
        /// the fiscal year. It returns false when nothing is found. Periods are compared as
        /// year*100+month integers. Ledgers with Tip 2 are ignored throughout.
        /// </summary>
        private bool HasNotApprovedPreviousMonth()
        {
            try
            {
                DefterData fiscalDate = Service.GetBFormMas();
                // The company key is the database name on SQL connections and the user name
                // otherwise. AyKodu and Tip are passed as -1, and the fiscal start and end years
                // and months bound the search.
                IList<NEdefter> createdList = Service.GetCreatedDeftersInFiscal(new NEdefter { YilKodu = SelectedYear, AyKodu = -1, Tip = -1, Sirket = EDefterLib.db.ConnectionParams.DbType == EDefterLib.Enums.DbTypeEnum.Sql ? EDefterLib.db.ConnectionParams.DatabaseName : EDefterLib.db.ConnectionParams.UserName, IsletmeKodu = EDefterLib.db.ConnectionParams.IsletmeKodu, SubeKodu = EDefterLib.db.ConnectionParams.SubeKodu },
                    fiscalDate.FISCALYEARSTART.Year, fiscalDate.FISCALYEAREND.Year, fiscalDate.FISCALYEARSTART.Month, fiscalDate.FISCALYEAREND.Month);

                if (!createdList.Any())
                    return false;

                // Sorting by year, then month, makes Last() the latest existing period. For
                // example, March 2024 becomes 202403.
                List<int> existingList = createdList.Where(t => t.Tip != 2).OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).Select(t => t.YilKodu * 100 + t.AyKodu).ToList();
                if (!existingList.Any())
                    return false;
                DateTime start = fiscalDate.FISCALYEARSTART;
                List<int> allMonthsInFiscalYear = new List<int>();
                // Lists every month from fiscal start to fiscal end as year*100+month. For
                // example, a fiscal year starting on 2024-01-01 and ending on 2024-12-31 yields
                // 202401 through 202412.
                while (start <= fiscalDate.FISCALYEAREND)
                {
                    allMonthsInFiscalYear.Add(start.Year * 100 + start.Month);
                    start = start.AddMonths(1);
                }
                int yearMonthValue = SelectedYear * 100 + SelectedMonth;

                // Keeps the fiscal months without a ledger that lie strictly after the smaller of
                // (latest existing, selected) and up to the larger one. For example, with existing
                // 202401 and 202402 and selected 202405, the range (202402, 202405] gives 202403,
                // 202404 and 202405.
                List<int> difference = allMonthsInFiscalYear.Where(i => !existingList.Contains(i) && i <= (existingList.Last() > yearMonthValue ? existingList.Last() : yearMonthValue) && i > (existingList.Last() > yearMonthValue ? yearMonthValue : existingList.Last())).ToList();
                // The selected month itself is not a gap. In the example it is removed, which
                // leaves 202403 and 202404, so the method returns true.
                difference.Remove(yearMonthValue);
                if (difference.Any())
                {
                    return true;
                }

                // These are the ledgers for periods before the selected one. When there are none,
                // there is nothing earlier to be unfinished.
                var result = createdList.Where(t => t.YilKodu * 100 + t.AyKodu < yearMonthValue && t.Tip != 2);
                if (!result.Any())
                {
                    return false;
                }
                else if (result.Any(t => t.Durum != 2))
                {
                    return true;
                }
                else
                {
                    // When every earlier ledger has Durum 2, each earlier month must also have
                    // some ledger whose PeriodEnd is that month's last day.
                    var groupedResult = result.GroupBy(g => new { g.YilKodu, g.AyKodu });

                    foreach (var item in groupedResult)
                    {
                        // Computes the last day of the month as the first day, plus one month,
                        // minus one day. For example, 2024-02 gives 2024-03-01, then 2024-02-29.
                        DateTime lastDate = new DateTime(item.Key.YilKodu, item.Key.AyKodu, 1);
                        lastDate = lastDate.AddMonths(1);
                        lastDate = lastDate.AddDays(-1).Date;
                        if (!result.Any(t => t.PeriodEnd == lastDate))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            catch (Exception err)
            {
                // Any failure is logged as an error entry with the selected period and connection
                // identity, then rethrown to the caller.
                Service.AddLog(new EdefterLog()
                {
                    Aciklama = err.ToString(),
                    AyKodu = SelectedMonth,
                    YilKodu = SelectedYear,
                    IsletmeKodu = EDefterLib.db.ConnectionParams.IsletmeKodu,
                    Sirket = EDefterLib.db.ConnectionParams.DbType == EDefterLib.Enums.DbTypeEnum.Sql ? EDefterLib.db.ConnectionParams.DatabaseName : EDefterLib.db.ConnectionParams.UserName,
                    LogType = EDefterLib.Enums.LogTypeEnum.Error,
                    SubeKodu = EDefterLib.db.ConnectionParams.SubeKodu
                });
                throw err;
            }
        }

    }
}
