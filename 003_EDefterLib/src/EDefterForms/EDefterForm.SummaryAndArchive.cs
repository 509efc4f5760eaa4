/*
 * Fills a summary panel when a ledger row is selected, runs two checks of ledger continuity within
 * the fiscal year, lists archived ledgers and shows the tax details held in an approval. A
 * selected row writes its IncKeyNo into lblIncKeyno, and lnkAccountDetails_LinkClicked reads that
 * label back to fetch the record, so the link only works after a selection. Both continuity checks
 * fetch Tip 0 records between the fiscal year start and end from GetBFormMas. They compare periods
 * as year*100+month, so April 2023 becomes 202304. The archive menu and the filter buttons all end
 * in BindArchivedLedgers. Checkbox handlers copy their state into the shared ConnectionParams.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Collections;
using System.IO;
using EDefterLib.utils;
using EDefterLib.db;
using EDefterLib;
using System.Globalization;
using EDefterLib.DataModel;
using EDefterLib.Service;
using EDefterLib.Entity;
using System.Xml.Linq;
using EDefterLib.Enums;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Skips events on tab 0 and events other than a Selected change; since StateChanged names
        /// the flag that changed, a row losing its selection also gets through.
        /// </summary>
        private void edefterGridView_RowStateChanged(object sender, DataGridViewRowStateChangedEventArgs e)
        {
            if (e.StateChanged != DataGridViewElementStates.Selected) return;
            if (eDefterTabControl.SelectedIndex == 0) return;
            var item = e.Row.DataBoundItem;
            if (item == null) return;
            // A direct cast, so a bound item of another type throws InvalidCastException.
            var edefter = (NEdefter)item;

            // Fetches every record of the same year, month, company, business and branch; the list
            // is then split by Tip value.
            IList<NEdefter> edfLst = Service.GetCreatedDefters(new NEdefter
            {
                YilKodu = edefter.YilKodu,
                AyKodu = edefter.AyKodu,
                Tip = -1,
                Sirket = edefter.Sirket,
                IsletmeKodu = edefter.IsletmeKodu,
                SubeKodu = edefter.SubeKodu
            });

            if (!edfLst.Any())
            {
                ClearSummary();
                return;
            }

            // Tip 0 entries feed the last voucher, item and line numbers; ClearSummary empties
            // labels but leaves grpSummary's visibility unchanged.
            var ledger = edfLst.Where(t => t.Tip == 0);

            if (!ledger.Any())
            {
                ClearSummary();
                return;
            }

            grpSummary.Visible = true;

            if (edefter != null)
            {
                // The account-details link is disabled when the selected row has Tip 2 or 3.
                lnkAccountDetails.Enabled = !(edefter.Tip == 2 || edefter.Tip == 3);
            }

            // Takes the entry with the highest Part.
            var ledgerItem = ledger.OrderByDescending(t => t.Part).First();
            // Shows the IncKeyNo of the selected row, not of ledgerItem;
            // lnkAccountDetails_LinkClicked parses this text.
            lblIncKeyno.Text = edefter.IncKeyNo.ToString();
            // If the newest part has no LastFisNo, the code falls back to the highest Part that
            // has one. For parts 1, 2 and 3 where only 1 and 2 have it, part 2 is used. If none
            // has one, DefaultIfEmpty supplies a new NEdefter whose default values are shown.
            if (string.IsNullOrEmpty(ledgerItem.LastFisNo))
            {
                ledgerItem = ledger.Where(t => !string.IsNullOrEmpty(t.LastFisNo)).DefaultIfEmpty(new NEdefter()).OrderByDescending(t => t.Part).First();
            }
            lblLastFisNoData.Text = ledgerItem.LastFisNo;
            lblLastMaddeNoData.Text = ledgerItem.LastMaddeNo.ToString();
            lblLastSiraNoData.Text = ledgerItem.LastLineNumber.ToString();

            var journal = edfLst.Where(t => t.Tip == 1);
            // Debit and credit totals come only from Tip 1 entries; without them the totals are
            // cleared.
            if (!journal.Any())
            {
                lblTotalDebitData.Text = string.Empty;
                lblTotalCreditData.Text = string.Empty;
                return;
            }

            // Turkish number format with "N" gives dots for grouping and a comma for decimals, so
            // 1234.5 shows as 1.234,50.
            var nfi = new CultureInfo("tr-TR", false).NumberFormat;
            lblTotalDebitData.Text = journal.Sum(t => t.TotalDebit).ToString("N", nfi);
            lblTotalCreditData.Text = journal.Sum(t => t.TotalCredit).ToString("N", nfi);
        }


        private void ClearSummary()
        {
            lblLastFisNoData.Text = string.Empty;
            lblLastMaddeNoData.Text = string.Empty;
            lblLastSiraNoData.Text = string.Empty;
            lblTotalDebitData.Text = string.Empty;
            lblTotalCreditData.Text = string.Empty;
            lblIncKeyno.Text = string.Empty;
        }

        private void label9_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reports an error when the unique-id gap left for the selected month does not fit the
        /// parts to be created. The gap runs from the last ledger before the month to the first one
        /// after it. If the last id before is 5 and the next id after is 9, the gap holds 3 parts.
        /// </summary>
        private bool HasUniqueIdErrorForCreation(int totalPartCount, out string errStr)
        {
            errStr = string.Empty;
            DefterData mas = Service.GetBFormMas();
            IList<NEdefter> fetched = Service.GetCreatedDeftersInFiscal(new NEdefter
            {
                YilKodu = SelectedYear,
                AyKodu = -1,
                Tip = 0,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            }, mas.FISCALYEARSTART.Year, mas.FISCALYEAREND.Year, mas.FISCALYEARSTART.Month, mas.FISCALYEAREND.Month);
            var sortedList = fetched.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);
            // With no ledgers in the fiscal year, or none after the selected month, there is
            // nothing to fit between, so no error.
            if (!sortedList.Any()) return false;

            int yearMonthValue = SelectedYear * 100 + SelectedMonth;
            // Both lists keep the sort order, so Last() of the earlier list is the nearest
            // preceding part and First() of the later list is the nearest following part.
            var listBeforeMonth = sortedList.Where(t => (t.YilKodu * 100 + t.AyKodu) < yearMonthValue).OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);
            int lastUniqueIdBeforeMonth = 0;
            var listAfterMonth = sortedList.Where(t => (t.YilKodu * 100 + t.AyKodu) > yearMonthValue).OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);
            if (!listAfterMonth.Any()) return false;

            NEdefter lastAfterMonth = listAfterMonth.First();
            int nextUniqueId = Service.GetUniqueId(lastAfterMonth, out errStr);

            if (listBeforeMonth.Any())
            {
                NEdefter lastBeforeMonth = listBeforeMonth.Last();
                lastUniqueIdBeforeMonth = Service.GetUniqueId(lastBeforeMonth, out errStr);
            }

            // A following ledger whose id is already 1 leaves no room at all, so the message
            // reports 0 available.
            if (nextUniqueId == 1)
            {
                errStr = string.Format(Properties.Resources.IntervalUniqueIdError, SelectedMonth.ToString().PadLeft(2, '0'), 0, totalPartCount);
                return true;
            }
            else if (nextUniqueId - lastUniqueIdBeforeMonth - 1 == TotalPartCount)
            {
                return false;
            }
            else
            {
                errStr = string.Format(Properties.Resources.IntervalUniqueIdError, SelectedMonth.ToString().PadLeft(2, '0'), nextUniqueId - lastUniqueIdBeforeMonth - 1, totalPartCount);
                return true;
            }
        }

        /// <summary>
        /// Short-circuits: CheckArchiveColumns runs only when archive settings exist.
        /// </summary>
        private bool CheckArchiveInfo()
        {
            bool res = Service.GetArchiveSettings() != null;
            return res && Service.CheckArchiveColumns();
        }
        private void archiveLedgerToolStripMenuItem_Click(object sender, EventArgs e)
        {

            var dlg = new ArchiveDialog { StartPosition = FormStartPosition.CenterScreen };
            dlg.ShowDialog(this);
            // The archive grid is refreshed only when the dialog closes with OK.
            if (dlg.DialogResult == DialogResult.OK)
            {
                BindArchivedLedgers();
            }
        }

        private void btnArcFilter_Click(object sender, EventArgs e)
        {
            BindArchivedLedgers();
        }

        private void btnArcClearFilter_Click(object sender, EventArgs e)
        {
            // Resets the year filter to the main year combo's value and the month and type filters
            // to the placeholder item, then rebinds.
            var yilItem = yilCmb.SelectedItem as ComboItem;
            cmbArcYilFilter.SelectedValue = yilItem.Value;
            cmbArcAyFilter.SelectedItem = Combo.SecinizItem;
            cmbArcTipFilter.SelectedItem = Combo.SecinizItem;
            BindArchivedLedgers();
        }

        private void BindArchivedLedgers()
        {
            // Company is the database name for SQL connections and the user name otherwise, the
            // same rule used by the fiscal-year queries.
            IList<ArchivedLedgerDto> dtoLst = Service.GetArchivedLedgers(new NEdefter
            {
                YilKodu = cmbArcYilFilter.SelectedValue.ToInt(),
                AyKodu = cmbArcAyFilter.SelectedValue.ToInt(),
                Tip = cmbArcTipFilter.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            });
            arhiveBindingSource.DataSource = dtoLst;
            // Hides the first column only when its header is IncKeyNo, then clears selection so no
            // row starts highlighted.
            if (arcGridView.Columns[0].HeaderText.Equals("IncKeyNo"))
            {
                arcGridView.Columns[0].Visible = false;
            }
            arcGridView.ClearSelection();
        }

        /// <summary>
        /// Returns true with a message when a month inside the fiscal year is missing a ledger
        /// before the latest existing one, or when the first ledger's approval is missing or does
        /// not start at part 1.
        /// </summary>
        private bool HasEmptyInterval(out string errStr)
        {
            errStr = string.Empty;

            DefterData mas = Service.GetBFormMas();
            int financialYear = SelectedYear;
            IList<NEdefter> fetched = Service.GetCreatedDeftersInFiscal(new NEdefter
            {
                YilKodu = financialYear,
                AyKodu = -1,
                Tip = 0,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            }, mas.FISCALYEARSTART.Year, mas.FISCALYEAREND.Year, mas.FISCALYEARSTART.Month, mas.FISCALYEAREND.Month);


            if (!fetched.Any()) return false;

            // Sorted, so Last() below is the latest month that has a ledger.
            var existingList = fetched.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part).Select(t => t.YilKodu * 100 + t.AyKodu).ToList();
            DateTime runningDate = mas.FISCALYEARSTART;
            var fiscalMonthsList = new List<int>();
            // Lists each fiscal month by stepping one month at a time; a start of January 2023 and
            // an end of December 2023 give 202301 to 202312.
            while (runningDate <= mas.FISCALYEAREND)
            {
                fiscalMonthsList.Add(runningDate.Year * 100 + runningDate.Month);
                runningDate = runningDate.AddMonths(1);
            }

            // The earliest ledger's approval is fetched and written to a file; a null approval or
            // an empty path gives the same error.
            NEdefter firstLedgerItem = fetched.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part).First();

            Service.FetchBerat(firstLedgerItem);
            if (firstLedgerItem.BeratXml == null)
            {
                errStr = string.Format(Properties.Resources.FirstLedgerApprovalNotFound, firstLedgerItem.YilKodu, firstLedgerItem.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }

            string path = Service.ExtractBerat(firstLedgerItem);
            if (string.IsNullOrEmpty(path))
            {
                errStr = string.Format(Properties.Resources.FirstLedgerApprovalNotFound, firstLedgerItem.YilKodu, firstLedgerItem.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }

            ParsedLedger parsedLedger = LedgerParser.Parse(File.ReadAllBytes(path), path);
            // After removing "YEV", the first four characters are the year, the next two the month
            // and the rest the part number. For instance "YEV2023010001" gives 2023, 01 and 1. A
            // failed TryParse leaves 0.
            string uIdMidPart = parsedLedger.UniqueId.Replace("YEV", "");
            string yearPart = uIdMidPart.Substring(0, 4);
            string monthPart = uIdMidPart.Substring(4, 2);
            string uIdNoPart = uIdMidPart.Substring(6);
            int.TryParse(uIdNoPart, out int firstPart);
            int.TryParse(yearPart, out int firstYear);
            int.TryParse(monthPart, out int firstMonth);

            // A first part other than 1 is an error unless the month being created is the fiscal
            // start month.
            if (firstPart != 1 && SelectedYear * 100 + SelectedMonth != mas.FISCALYEARSTART.Year * 100 + mas.FISCALYEARSTART.Month)
            {
                errStr = string.Format(Properties.Resources.FirstLedgerUIdNotStartsWithOne, parsedLedger.UniqueId);
                    return true;
            }

            // Missing months after the first ledger's month up to the latest existing one. The
            // selected month is then removed because it is the one being created. With ledgers for
            // 202301, 202302 and 202304, choosing 202303 passes, but choosing 202305 reports
            // 202303.
            List<int> conflictList = fiscalMonthsList.Where(t => !existingList.Contains(t) && t <= existingList.Last() && t > firstYear * 100 + firstMonth).ToList();
            if (conflictList.Any())
            {
                var yearmonth = SelectedYear * 100 + SelectedMonth;
                conflictList.Remove(yearmonth);
            }

            if (!conflictList.Any()) return false;

            var selected = conflictList.First();
            // Splits the six-digit period into year and month text for the message, e.g. 202303
            // into 2023 and 03.
            errStr = string.Format(Properties.Resources.LedgerNotFoundYearMonth, selected.ToString().Substring(0, 4), selected.ToString().Substring(4, 2));
            return true;
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show(this, string.Format(Properties.Resources.AppVersion, ConnectionParams.AppVersion), Properties.Resources.About, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void lnkAccountDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // An empty label means no row has been selected since the summary was last cleared.
            if (string.IsNullOrEmpty(lblIncKeyno.Text))
            {
                MessageBox.Show(this, "Lütfen liste üzerinden işlem yapmak istediğiniz satırı seçiniz.", Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The id comes from the label text set on row selection, and the account totals are
            // parsed from the stored approval XML.
            var data = Service.FetchDefterInfo(Convert.ToInt32(lblIncKeyno.Text));
            var accountTotal = LedgerParser.ParseAccountTotals(data.BeratXml);
            // Approvals of the NotSet or WithoutDetail kind hold no tax detail to display.
            if (accountTotal.AccountDetailType == AccountDetailType.NotSet ||
                accountTotal.AccountDetailType == AccountDetailType.WithoutDetail)
            {
                MessageBox.Show(this, "Berat içerisinde vergi detay bilgisi bulunamadı.", Properties.Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            var dlgAccTotal = new AccountDetailDialog(accountTotal) { StartPosition = FormStartPosition.CenterParent };
            dlgAccTotal.ShowDialog(this);
        }

        /// <summary>
        /// Stores the account detail type for the selected period; for NotSet the user may pick
        /// another type, and cancelling the dialog keeps NotSet.
        /// </summary>
        private void CheckAccountDetailType(DefterData bformMas)
        {
            ConnectionParams.AccountDetailType = Service.CheckAccountDetailType(SelectedYear, SelectedMonth, bformMas);
            if (ConnectionParams.AccountDetailType != AccountDetailType.NotSet) return;
            // The using block disposes the dialog; only an OK result replaces NotSet with the
            // user's choice.
            using (ApprovalTypeWarningDialog dlg = new ApprovalTypeWarningDialog() { StartPosition = FormStartPosition.CenterParent })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    ConnectionParams.AccountDetailType = dlg.AccountDetailType;
                }
            }
        }

        private void sortOpenCloseVoucher_CheckedChanged(object sender, EventArgs e)
        {
            // Copies the checkbox state into the shared connection settings on each change.
            ConnectionParams.SortByOpenCloseVoucher = sortOpenCloseVoucher.Checked;
        }

        private void chkUseLedgerReport_CheckedChanged(object sender, EventArgs e)
        {
            // Same pattern: the checkbox state is stored in ConnectionParams as soon as it
            // changes.
            ConnectionParams.UseLedgerReport = chkUseLedgerReport.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container before the base form cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
