/*
 * Lets the user split one month into consecutive date intervals, keeps them in `_dates` and shows
 * them in the grid through `bndPart`. The constructor limits both pickers to that month and
 * rebuilds earlier intervals from existing ledgers. Each added interval moves the start picker to
 * the next free day. Only the last row can be removed, and for some statuses its stored ledgers
 * are deleted and logged through `Service`. The create button closes the dialog with OK only when
 * at least one interval exists, and the caller then reads `PartList`.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using EDefterLib.DataModel;
using EDefterLib.Service;
using EDefterLib.utils;
using EDefterLib.Enums;

namespace EDefterForms
{
    public partial class DateIntervalDialog : Form
    {
        /// <summary>
        /// Used to stop adding intervals once the day after an interval falls outside this month.
        /// </summary>
        private readonly int _startMonth;
        private readonly List<NEdefter> _existingLedgers;
        /// <summary>
        /// Backs both the grid and `PartList`, and is rebound to `bndPart` after every change.
        /// </summary>
        private readonly List<PartDate> _dates = new List<PartDate>();

        public DateIntervalDialog(int startMonth, int startYear, List<NEdefter> existingDefters)
        {
            InitializeComponent();
            Service = new DefterService();
            Icon = FormUtils.GetAssociatedIcon();
            _startMonth = startMonth;
            _existingLedgers = existingDefters;
            startPicker.Enabled = false;
            // For startMonth 3, the range runs from day 1 to the last day of month 3, because
            // adding one month and then subtracting one day lands on that month's final day.
            startPicker.MinDate = endPicker.MinDate = new DateTime(startYear, startMonth, 1);
            startPicker.Value = startPicker.MinDate;
            endPicker.MaxDate = startPicker.MaxDate = (endPicker.MinDate.AddMonths(1)).AddDays(-1);
            endPicker.Value = endPicker.MaxDate;
            // Earlier intervals are rebuilt only when some ledger has a nonzero Part. Ledgers that
            // share the same start and end dates produce a single row.
            if (existingDefters.Any(t => t.Part != 0))
            {
                foreach (var existingDefter in existingDefters)
                {
                    if (_dates.Any(t => t.StartDate == existingDefter.PeriodStart && t.EndDate == existingDefter.PeriodEnd))
                        continue;
                    _dates.Add(new PartDate { StartDate = existingDefter.PeriodStart, EndDate = existingDefter.PeriodEnd, PartStatus = existingDefter.Durum.ToPartStatus() });
                }
                bndPart.DataSource = _dates;
                // The ledger with the highest Part sets where the next interval begins. For
                // example, an end on day 15 gives a start on day 16. If that day is in the next
                // month, the month is fully covered and adding is disabled.
                var lastEndDate = existingDefters.OrderBy(t => t.Part).Last().PeriodEnd;
                var nextStart = lastEndDate.AddDays(1);
                if (nextStart.Month == startMonth)
                {
                    startPicker.Value = nextStart;
                    endPicker.MinDate = startPicker.Value;
                    startPicker.MinDate = startPicker.Value;
                }
                else
                {
                    btnAddInterval.Enabled = false;
                    return;
                }
            }
        }

        private void btnAddInterval_Click(object sender, EventArgs e)
        {
            // An interval that is already in the list is ignored.
            if (_dates.Any(t => t.StartDate == startPicker.Value && t.EndDate == endPicker.Value))
                return;
            _dates.Add(new PartDate { StartDate = startPicker.Value, EndDate = endPicker.Value, PartStatus = PartStatusEnum.NotProcessed });
            // An end on day 10 makes day 11 the next start. An end on the month's last day moves
            // into the next month, so adding is disabled instead.
            var nextDate = endPicker.Value.AddDays(1);
            if (nextDate.Month == _startMonth)
                startPicker.Value = nextDate;
            else
            {
                btnAddInterval.Enabled = false;
            }
            // Raising both minimums to the new start stops later intervals from overlapping
            // earlier ones.
            endPicker.MinDate = startPicker.Value;
            startPicker.MinDate = startPicker.Value;
            endPicker.Value = endPicker.MaxDate;
            // Setting the source to null and back makes the grid reread the plain list, which
            // raises no change events.
            bndPart.DataSource = null;
            bndPart.DataSource = _dates;
        }

        private void btnCreateLedger_Click(object sender, EventArgs e)
        {
            if (!_dates.Any())
            {
                MessageBox.Show(Properties.Resources.NoIntervalFound, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The FileExists and op columns have no data property, so their text is written from the
        /// row's PartStatus on each formatting pass.
        /// </summary>
        private void grdInterval_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                if (grdInterval.Rows[e.RowIndex].DataBoundItem is PartDate partDate)
                {
                    grdInterval.Rows[e.RowIndex].Cells["FileExists"].Value = partDate.PartStatus.ValueToString();

                    grdInterval.Rows[e.RowIndex].Cells["op"].Value = "Tarih Aralığı Sil";
                }
            }
        }

        private void grdInterval_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                if (grdInterval.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
                {
                    if (grdInterval.Rows[e.RowIndex].DataBoundItem is PartDate partDate)
                    {
                        // Rows that are Approved or FileSend cannot be removed.
                        if (partDate.PartStatus == PartStatusEnum.Approved || partDate.PartStatus == PartStatusEnum.FileSend)
                        {
                            MessageBox.Show(string.Format(Properties.Resources.CantDeleteDateIntervalWithStatus, partDate.PartStatus.ValueToString()), Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            // Only the last row can be removed, so the remaining intervals stay
                            // contiguous with the start picker.
                            if (e.RowIndex + 1 != grdInterval.RowCount)
                            {
                                MessageBox.Show(Properties.Resources.StartWithTheLastRecordForIntervalEdit, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // For FileCreated or ZipFileDownloaded, each stored ledger with the
                            // same period is deleted by IncKeyNo and logged once the user
                            // confirms. Cancel leaves everything unchanged, and other statuses
                            // skip straight to removal.
                            if (partDate.PartStatus == PartStatusEnum.FileCreated || partDate.PartStatus == PartStatusEnum.ZipFileDownloaded)
                            {
                                if (MessageBox.Show(string.Format(Properties.Resources.AreYouSureDeleteInterval, partDate.PartStatus.ValueToString()), Properties.Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                                {
                                    var existingValues = _existingLedgers.Where(t => t.PeriodStart == partDate.StartDate && t.PeriodEnd == partDate.EndDate);
                                    if (existingValues.Any())
                                    {
                                        foreach (var item in existingValues)
                                        {
                                            Service.DeleteDefterByInckeyno(item.IncKeyNo);
                                            Service.AddLog(new EdefterLog { Aciklama = $"{item.DefterDosyaAdi} defter dosyası ve {item.BeratDosyaAdi} beratı tarih aralığında defter oluşturma ekranından silinmiştir", AyKodu = item.AyKodu, YilKodu = item.YilKodu, IsletmeKodu = item.IsletmeKodu, LogType = LogTypeEnum.DeleteLedger, Sirket = item.Sirket, SubeKodu = item.SubeKodu });
                                        }
                                    }
                                }
                                else
                                    return;
                            }

                            var selectedPartDates = _dates.Where(t => t.StartDate == partDate.StartDate && t.EndDate == partDate.EndDate);
                            if (selectedPartDates.Any())
                            {
                                // The minimums are lowered before Value is set, because a
                                // DateTimePicker throws when Value is below MinDate. The next
                                // interval then restarts at the removed row's start date.
                                startPicker.MinDate = selectedPartDates.First().StartDate;
                                endPicker.MinDate = selectedPartDates.First().StartDate;
                                startPicker.Value = selectedPartDates.First().StartDate;
                                btnAddInterval.Enabled = true;
                                endPicker.Value = endPicker.MaxDate;
                                _dates.Remove(selectedPartDates.First());
                                bndPart.DataSource = null;
                                bndPart.DataSource = _dates;
                            }
                        }
                    }
                }
            }
        }
    }
}
