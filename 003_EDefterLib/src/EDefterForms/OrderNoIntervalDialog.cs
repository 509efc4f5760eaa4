/*
 * A dialog for splitting one month's entries into date and YevNo intervals (PartDate rows) before
 * ledgers are created. The constructor loads the month's grouped data through a blocking
 * background call. It then sets the date pickers and number spinners to the range that is still
 * free, rebuilding rows from existing partitioned ledgers. The add button appends rows and moves
 * the free range forward, and the grid's delete button removes only the last row and moves it
 * back. Create validates the list and closes with OK, after which the caller reads PartList.
 * endPicker and nEnd keep each other in step through two guard flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;
using EDefterLib.db;
using LedgerParser = EDefterLib.utils.LedgerParser;
using System.ComponentModel;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class OrderNoIntervalDialog : Form
    {
        /// <summary>
        /// Month and year the intervals are built for; used in every service query and to test
        /// whether a day still lies inside that month.
        /// </summary>
        private readonly int _startMonth;
        private readonly int _startYear;
        /// <summary>
        /// Highest YevNo in the grouped data; a month counts as fully covered when the largest row
        /// end equals this and the last row ends on the month's last day.
        /// </summary>
        private readonly int _lastMaddeNo;

        /// <summary>
        /// Ledgers passed in, sorted by IncKeyNo, so Last and the per-ledger row chain follow that
        /// order.
        /// </summary>
        private readonly List<NEdefter> _existingLedgers;
        /// <summary>
        /// Grouped data pairing a GroupDate with a YevNo; First and Last are used as the lowest and
        /// highest YevNo, so the list is treated as sorted ascending by YevNo.
        /// </summary>
        private readonly List<GroupedData> _initialGroup;
        /// <summary>
        /// Interval rows bound to the grid and returned by PartList; a row with StartYevNo and
        /// EndYevNo both 0 is an empty interval that holds no entries.
        /// </summary>
        private readonly List<PartDate> _dates = new List<PartDate>();
        /// <summary>
        /// Re-entry guards: each value-changed handler sets its flag while it changes the other
        /// control, and the other handler returns early when it sees that flag.
        /// </summary>
        private bool _changeTrgFrmNEnd;
        private bool _changeTrgFrmPEnd;
        /// <summary>
        /// Settings from GetBFormMas; the fiscal year start and end and EDefterDonemAyBasi bound
        /// the dates offered.
        /// </summary>
        private DefterData _mas;

        public OrderNoIntervalDialog(int startMonth, int startYear, List<NEdefter> existingDefters)
        {
            InitializeComponent();
            // Service and _mas must be set before GetGroupData, because its worker lambda uses
            // both.
            Service = new DefterService();
            Icon = FormUtils.GetAssociatedIcon();

            _startMonth = startMonth;
            _startYear = startYear;

            _existingLedgers = existingDefters
                .OrderBy(t => t.IncKeyNo)
                .ToList();

            // The start number is never typed; it is always set by code from the rows already
            // present.
            nStart.Enabled = false;
            _mas = Service.GetBFormMas();

            _initialGroup = GetGroupData();

            // With no grouped data the controls keep their defaults, and the Load handler closes
            // the dialog.
            if (!_initialGroup.Any())
                return;

            // NumericUpDown rejects a Value outside Minimum..Maximum, so the bounds are set before
            // each Value.
            nStart.Minimum = nEnd.Minimum = _initialGroup.First().YevNo;
            nStart.Value = nStart.Minimum;
            nEnd.Maximum = nStart.Maximum = _initialGroup.Last().YevNo;
            nEnd.Value = nEnd.Maximum;
            startPicker.Enabled = false;
            // The first allowed day is the 1st, or the fiscal start day when the fiscal year
            // starts in this very month; e.g. fiscal start 15.03.2020 with month 3 and year 2020
            // gives 15.03.2020.
            var minDate = new DateTime(startYear, startMonth, _mas.FISCALYEARSTART.Year == startYear && _mas.FISCALYEARSTART.Month == startMonth ? _mas.FISCALYEARSTART.Day : 1);
            startPicker.MinDate = endPicker.MinDate = minDate;
            // The month-start option moves only the start picker back to the 1st; the end picker
            // keeps the later minimum.
            if (_mas.EDefterDonemAyBasi && startMonth == _mas.FISCALYEARSTART.Month)
            {
                startPicker.MinDate = new DateTime(startYear, startMonth, 1);
            }
            startPicker.Value = startPicker.MinDate;
            // Last day of the start month: for February 2020, 01.02 plus one month is 01.03, minus
            // one day is 29.02.
            endPicker.MaxDate = startPicker.MaxDate = new DateTime(startPicker.MinDate.Year, startPicker.MinDate.Month, 1).AddMonths(1).AddDays(-1);
            endPicker.Value = endPicker.MaxDate;

            _lastMaddeNo = _initialGroup.Last().YevNo;
            if (_existingLedgers.Any())
            {
                // LastFisNo of the highest-Part ledger of the YevmiyeDefter type is turned into
                // the last YevNo already used.
                var fisKodu = _existingLedgers.Where(t => t.Tip == Extensions.ValueToInt(DefterTypeEnum.YevmiyeDefter)).OrderByDescending(t=>t.Part).First().LastFisNo;
                var lastMaddeNo = Service.GetLastMaddeNo(fisKodu, _startMonth, _startYear);

                nStart.Minimum = nEnd.Minimum = lastMaddeNo;
                nStart.Maximum = _initialGroup.Max(t => t.YevNo);
                // Continue one past the last used number unless that number is already the top;
                // e.g. max 50: last 40 gives 41, last 50 stays 50, because 51 would exceed
                // Maximum.
                nStart.Value = lastMaddeNo == _initialGroup.Max(t => t.YevNo) ? lastMaddeNo : lastMaddeNo + 1;
            }

            // When any ledger is partitioned, each existing ledger becomes a row, and each row's
            // start is the previous row's end plus one.
            if (_existingLedgers.Any(t => t.Part != 0))
            {
                var startYev = _initialGroup.First().YevNo;
                foreach (var partDate in _existingLedgers)
                {
                    // A ledger without LastFisNo yields end 0, and its start is then forced to 0,
                    // marking an empty row; the next row after it starts at 0 + 1 = 1.
                    var endYev = string.IsNullOrEmpty(partDate.LastFisNo) ? 0 : Service.GetLastMaddeNo(partDate.LastFisNo, _startMonth, _startYear);
                   
                    if (endYev == 0)
                        startYev = 0;
                    
                    var toBeAddedPart = new PartDate
                    {
                        StartDate = partDate.PeriodStart,
                        EndDate = partDate.PeriodEnd,
                        StartYevNo = startYev,
                        EndYevNo = endYev,
                        PartStatus = partDate.Durum.ToPartStatus()
                    };
                    startYev = endYev + 1;
                    _dates.Add(toBeAddedPart);
                }

                int maxPartYevNo = _dates.Max(t => t.EndYevNo);
                PartDate lastPart = _dates.Last();

                // Numbers remain after the covered ones, so the free range starts at maxPartYevNo
                // + 1, which the condition keeps within Maximum.
                if (_initialGroup.Max(t => t.YevNo) > maxPartYevNo)
                {
                    var nextGroup = _initialGroup.First(t => t.YevNo > maxPartYevNo);
                    nStart.Value = nStart.Minimum = maxPartYevNo + 1;

                    // The start day is the next group's date when that date is at most one day
                    // after the last row's end, otherwise the day after that end; e.g. end 10th:
                    // group on 11th gives 11th, group on 15th gives 11th.
                    startPicker.Value = startPicker.MinDate = nextGroup.GroupDate.Subtract(lastPart.EndDate).Days <= 1
                        ? nextGroup.GroupDate
                        : lastPart.EndDate.AddDays(1);
                    endPicker.MinDate = startPicker.MinDate;
                }
                else
                {
                    // All numbers are covered; if days remain, the next row can only be an empty
                    // one starting the day after the last end.
                    if (lastPart.EndDate != endPicker.MaxDate)
                    {
                        startPicker.Value = startPicker.MinDate = lastPart.EndDate.AddDays(1);
                        endPicker.MinDate = startPicker.MinDate;
                        nStart.Value = nStart.Minimum = maxPartYevNo;
                    }
                    else
                    {
                        // Both numbers and days are covered, so both pickers are pinned to the
                        // month's last day.
                        startPicker.Value = endPicker.Value = endPicker.MaxDate;
                        nStart.Value = nStart.Minimum = maxPartYevNo;
                    }
                }
                bndPart.DataSource = _dates;
                // Adding stays possible until both the last number and the month's last day are
                // covered.
                if (_lastMaddeNo == maxPartYevNo && lastPart.EndDate == endPicker.MaxDate)
                {
                    btnAddInterval.Enabled = false;
                }
                else
                {
                    btnAddInterval.Enabled = true;
                }
            }
        }

        public IDefterService Service { get; set; }

        /// <summary>
        /// Returns the live row list itself, so the caller sees the rows exactly as the dialog left
        /// them.
        /// </summary>
        public List<PartDate> PartList { get { return _dates; } }


        /// <summary>
        /// Runs dowork on a worker thread while a modal wait dialog is shown; the call returns only
        /// after that dialog closes, so callers can treat it as synchronous. The ShowDialog message
        /// loop is what lets the worker's Invoke reach the UI thread.
        /// </summary>
        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback, string dialogInfo)
        {
            // While the constructor runs the form is not yet visible, so the wait dialog is
            // centred on the screen.
            var dialog = new PleaseWaitDialog(dialogInfo)
            {
                StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen
            };
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                try
                {
                    T response = dowork();

                    Thread.Sleep(100);

                    // The callback runs on the UI thread.
                    Invoke(callback, new object[] {response});
                }
                finally
                {
                    // Setting DialogResult closes the wait dialog, also when dowork or the callback
                    // throws, which releases the blocking ShowDialog call in the caller.
                    dialog.DialogResult = DialogResult.OK;
                }
            };
            // Invoke needs a window handle. The work runs while the constructor is still running,
            // before the form has been shown, so the handle is made here on the UI thread.
            if (!IsHandleCreated)
            {
                CreateHandle();
            }
            worker.RunWorkerAsync();
            // Blocks here until the finally block in DoWork sets DialogResult on the wait dialog.
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Returns the list handed to the callback, or an empty list when none arrives; an
        /// exception thrown in DoWork is caught by BackgroundWorker and not rethrown, so a failed
        /// load shows up as no data.
        /// </summary>
        private List<GroupedData> GetGroupData()
        {
            List<GroupedData> groupedData = new List<GroupedData>();
            CreateBackgroundWorker(() =>
                {
                    List<GroupedData> result = Service.GetGroupedData(_startMonth, _startYear, _mas.FISCALYEARSTART);
                    return result;
                }, delegate(List<GroupedData> response)
                {
                    groupedData = response;
                },
                Resources.GettingGroupInfo);
            return groupedData;
        }

        private void btnAddInterval_Click(object sender, EventArgs e)
        {
            // An exact duplicate of an existing row is ignored silently.
            if (_dates.Any(t => t.StartYevNo == nStart.Value && 
                t.EndYevNo == nEnd.Value && 
                t.StartDate == startPicker.Value && 
                t.EndDate == endPicker.Value))
                return;

            var addedPart = GetToBeAddedPart();

            // An empty interval is accepted only when it ends on the month's last day.
            if (addedPart.StartYevNo == 0 && addedPart.EndYevNo == 0 && addedPart.EndDate != endPicker.MaxDate)
            {
                MessageBox.Show(Resources.CantCreateEmptyLedgerWithoutLastDay, 
                    Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An empty interval that closes the month after every number is covered needs the
            // user's confirmation.
            if (addedPart.StartYevNo == 0 && addedPart.EndYevNo == 0 && 
                _dates.Max(t => t.EndYevNo) == _lastMaddeNo && addedPart.EndDate == endPicker.MaxDate)
            {
                if (MessageBox.Show(Resources.EmptyLedgerWillBeCreatedForInterval, Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
                return;
            }

            _dates.Add(addedPart);

            // The next start is one past the last row with a non-zero end, or 1 when none has one;
            // e.g. rows (1,40) and (0,0) give 41.
            var enumerable = _dates.Where(t => t.EndYevNo != 0);
            var nextMinYev = enumerable.Any() ? enumerable.Last().EndYevNo + 1 : 1;

            // Adding is turned off once the numbers are used up and the new row's end is the last
            // day of its month.
            if (nextMinYev >= nEnd.Maximum && (addedPart.EndDate.AddDays(1).Month != _startMonth))
            {
                btnAddInterval.Enabled = false;
            }

            // When nextMinYev exceeds the maximum, the spinners keep their values, since
            // NumericUpDown would reject it.
            if (nextMinYev <= nEnd.Maximum)
            {
                nStart.Value = nStart.Minimum = nEnd.Minimum = nextMinYev;
            }
            // Setting these values fires nEnd_ValueChanged and endPicker_ValueChanged, which can
            // also move the other control and its MinDate.
            nEnd.Value = nStart.Maximum;
            endPicker.Value = endPicker.MaxDate;

            // For a row with numbers, the next start date is derived from the group whose YevNo
            // equals the new start number.
            if (addedPart.EndYevNo != 0)
            {
                var group = _initialGroup.Where(t => t.YevNo == nStart.Value);
                if (group.Any())
                {
                    var gd = group.First();
                    // A gap of more than one day after the row's end starts the next row the day
                    // after the end; otherwise it starts on the group's date.
                    if (gd.GroupDate.Subtract(addedPart.EndDate).Days > 1)
                    {
                        startPicker.Value = startPicker.MinDate = addedPart.EndDate.AddDays(1);
                    }
                    else
                    {
                        startPicker.Value = startPicker.MinDate = gd.GroupDate;
                    }
                    // When the last number is reached but days remain in the month, the start
                    // moves to the day after the end so a closing empty row can be added.
                    if(addedPart.EndYevNo == _lastMaddeNo && addedPart.EndDate.AddDays(1).Month == _startMonth)
                        startPicker.Value = addedPart.EndDate.AddDays(1);
                    endPicker.MinDate = startPicker.Value;

                }
                else
                {
                    // Without a group for the new start number the row is removed again and an
                    // error is shown.
                    _dates.Remove(addedPart);

                    if (Owner != null)
                    {
                        var frm = (EDefterForm)Owner;
                        // The owner's control tree is searched for a control named
                        // chkSubelerDahil; when it is found and visible, the message variant for
                        // branches is shown instead.
                        Control[] chkSubeList = frm.Controls.Find("chkSubelerDahil", true);
                        if (!chkSubeList.Any())
                        {
                            MessageBox.Show(string.Format(Resources.NewStartYevNoNotFound, nStart.Value), Resources.Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        else
                        {
                            CheckBox chkSubeler = (CheckBox) chkSubeList.First();
                            if (chkSubeler.Visible)
                            {
                                MessageBox.Show(string.Format(Resources.NewStartYevNoNotFoundBranchInclude, nStart.Value),
                                    Resources.Error,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            MessageBox.Show(string.Format(Resources.NewStartYevNoNotFound, nStart.Value), Resources.Error,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format(Resources.NewStartYevNoNotFound, nStart.Value), Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }
            else
            {
                // An empty row moves the start to the next day while that day is in the same
                // month; otherwise the month is complete and adding is turned off.
                if (addedPart.EndDate.AddDays(1).Month == _startMonth)
                {
                    startPicker.Value = startPicker.MinDate = addedPart.EndDate.AddDays(1);
                    endPicker.MinDate = startPicker.Value;
                }
                else
                {
                    btnAddInterval.Enabled = false;
                }
            }
            // The list sends no change notifications, so the source is cleared and reassigned to
            // make the grid read it again.
            bndPart.DataSource = null;
            bndPart.DataSource = _dates;
        }

        /// <summary>
        /// Dates come from the pickers. Numbers come from the spinners only when at least one
        /// grouped item's date lies within the two dates, inclusive; otherwise both are 0, marking
        /// an empty row.
        /// </summary>
        private PartDate GetToBeAddedPart()
        {
            var part = new PartDate {EndDate = endPicker.Value, StartDate = startPicker.Value, PartStatus = PartStatusEnum.NotProcessed};

            var enumerable = _initialGroup.Where(t => t.GroupDate >= startPicker.Value && t.GroupDate <= endPicker.Value).ToList();
            if (!enumerable.Any())
            {
                part.StartYevNo = 0;
                part.EndYevNo = 0;
            }
            else
            {
                part.StartYevNo = nStart.Value.ToInt();
                part.EndYevNo = nEnd.Value.ToInt();
            }
                
            return part;
        }

        /// <summary>
        /// Checks in order: at least one row, no approved ledgers in later months while this month
        /// is not fully covered, and no missing month; setting DialogResult then closes the modal
        /// dialog.
        /// </summary>
        private void btnCreateLedger_Click(object sender, EventArgs e)
        {
            if (!_dates.Any())
            {
                MessageBox.Show(Resources.NoIntervalFound, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (HasApprovedLedgersNextMonths())
            {
                MessageBox.Show(Resources.IntervalHasApprovedLedgersNextMonths,
                    Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string errMssg;
            if (HasEmptyInterval(out errMssg))
            {
                MessageBox.Show(errMssg, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
                DialogResult = DialogResult.OK;
        }

        private void grdInterval_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }

        /// <summary>
        /// Fills the two unbound columns by index, 4 for status text and 5 for the button caption,
        /// so these indices rely on the column order set in InitializeComponent.
        /// </summary>
        private void grdInterval_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex > -1 && e.RowIndex > -1)
            {
                var part = grdInterval.Rows[e.RowIndex].DataBoundItem as PartDate;

                grdInterval.Rows[e.RowIndex].Cells[4].Value = part.PartStatus.ValueToString();
                grdInterval.Rows[e.RowIndex].Cells[5].Value = "Sil";
            }
        }

        /// <summary>
        /// Handles the delete button. Approved or sent rows cannot be deleted, and only the last
        /// row may be deleted, so rows are always removed from the end.
        /// </summary>
        private void grdInterval_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex > -1 && e.RowIndex > -1 && grdInterval.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                var partDate = grdInterval.Rows[e.RowIndex].DataBoundItem as PartDate;
                if (partDate != null)
                {
                    if (partDate.PartStatus == PartStatusEnum.Approved || partDate.PartStatus == PartStatusEnum.FileSend)
                    {
                        MessageBox.Show(string.Format(Resources.CantDeleteDateIntervalWithStatus, Extensions.ValueToString(partDate.PartStatus)), Resources.Error,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if(e.RowIndex+1 != grdInterval.RowCount)
                    {
                        MessageBox.Show(Resources.StartWithTheLastRecordForIntervalEdit, Resources.Error, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    else
                    {
                        string errMessg;
                        // For these two statuses deletion is confirmed, the month sequence is
                        // checked, and stored ledgers with the same period start and end are
                        // deleted and logged; for other statuses only the row is removed.
                        if (partDate.PartStatus == PartStatusEnum.NotProcessed || partDate.PartStatus == PartStatusEnum.ZipFileDownloaded)
                        {
                            if (MessageBox.Show(string.Format(Resources.AreYouSureDeleteInterval, Extensions.ValueToString(partDate.PartStatus)), Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                            {
                                var hasEmptyInterval = HasEmptyInterval(out errMessg);
                                if (hasEmptyInterval)
                                {
                                    MessageBox.Show(errMessg, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    return;
                                }
                                var ledgers = _existingLedgers.Where(t => t.PeriodStart == partDate.StartDate && t.PeriodEnd == partDate.EndDate);
                                if (ledgers.Any())
                                {
                                    foreach (var ledger in ledgers)
                                    {
                                        Service.DeleteDefterDataWithPart(ledger);
                                        Service.AddLog(new EdefterLog
                                        {
                                            Aciklama = string.Format("{0} defter dosyası ve {1} beratı madde numarası aralığında defter oluşturma ekranından silinmiştir", ledger.DefterDosyaAdi, ledger.BeratDosyaAdi),
                                            AyKodu = ledger.AyKodu,
                                            YilKodu = ledger.YilKodu,
                                            IsletmeKodu = ledger.IsletmeKodu,
                                            LogType = LogTypeEnum.DeleteLedger,
                                            Sirket = ledger.Sirket,
                                            SubeKodu = ledger.SubeKodu
                                        });
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }

                        // The row is found again by equal numbers and dates, then removed after
                        // the controls are reset.
                        var daylist = _dates.Where(t => t.StartYevNo == partDate.StartYevNo && t.EndYevNo == partDate.EndYevNo && t.StartDate == partDate.StartDate && t.EndDate == partDate.EndDate);
                        if (daylist.Any())
                        {
                            PartDate part = daylist.First();

                            // The free range restarts at the removed row's start number, or at 1
                            // when it was an empty row.
                            if (part.StartYevNo != 0)
                            {
                                nStart.Minimum = part.StartYevNo;
                                nEnd.Minimum = part.StartYevNo;
                                nStart.Value = part.StartYevNo;
                            }
                            else
                            {
                                nStart.Minimum = 1;
                                nEnd.Minimum = 1;
                                nStart.Value = 1;
                            }



                            btnAddInterval.Enabled = true;

                            nEnd.Value = nEnd.Maximum;
                            // MinDate is lowered first, so the removed row's start date becomes a
                            // valid Value again.
                            startPicker.Value = startPicker.MinDate = part.StartDate;
                            endPicker.MinDate = startPicker.Value;
                            _dates.Remove(part);

                            bndPart.DataSource = null;
                            bndPart.DataSource = _dates;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves nEnd to the highest YevNo whose date lies between the two pickers; it does nothing
        /// when no grouped item lies in that range.
        /// </summary>
        private void endPicker_ValueChanged(object sender, EventArgs e)
        {
            if (_changeTrgFrmNEnd)
                return;
            _changeTrgFrmPEnd = true;
            var enumerable = _initialGroup.Where(t => t.GroupDate >= startPicker.Value && t.GroupDate <= endPicker.Value);
            if (!enumerable.Any()) return;
            var yevNo = enumerable.Last().YevNo;
            // The end spinner's floor is set to the current start before its value is set.
            nEnd.Minimum = nStart.Value;
            nEnd.Value = yevNo;
            _changeTrgFrmPEnd = false;
        }

        /// <summary>
        /// Moves endPicker to the date of the group with this YevNo, and that date also becomes the
        /// picker's minimum; it does nothing when no group has that number.
        /// </summary>
        private void nEnd_ValueChanged(object sender, EventArgs e)
        {
            if (_changeTrgFrmPEnd)
                return;
            _changeTrgFrmNEnd = true;
            var enumerable = _initialGroup.Where(t => t.YevNo == nEnd.Value);
            if (!enumerable.Any()) return;
            var dt = enumerable.First().GroupDate;
            endPicker.Value = endPicker.MinDate = dt;
            _changeTrgFrmNEnd = false;
        }

        private void nEnd_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// When the control's text and its Value differ as integers, the value is reset to the
        /// maximum.
        /// </summary>
        private void nEnd_Validated(object sender, EventArgs e)
        {
            var txBox = (UpDownBase)sender;
            if (txBox == null)
                return;
            
            if(Extensions.ToInt(txBox.Text) != Extensions.ToInt(nEnd.Value))
                nEnd.Value = nEnd.Maximum;
        }

        /// <summary>
        /// Runs before the form is shown; closing here with Cancel ends ShowDialog for the caller
        /// when the month has no grouped data, including after a failed load.
        /// </summary>
        private void OrderNoIntervalDialog_Load(object sender, EventArgs e)
        {
            if (!_initialGroup.Any())
            {
                MessageBox.Show(Resources.NoDataFoundForGivenMonthUseFrontForEmptyLedger,
                    Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Detects later months in the fiscal year with ledgers whose Durum is 2 while this month's
        /// rows do not yet cover all numbers or all days.
        /// </summary>
        private bool HasApprovedLedgersNextMonths()
        {
            var createdDeftersInFiscal = Service.GetCreatedDeftersInFiscal(new NEdefter
            {
                YilKodu = _startYear,
                AyKodu = -1,
                Tip = -1,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu =  ConnectionParams.SubeKodu
            }, _mas.FISCALYEARSTART.Year, _mas.FISCALYEAREND.Year, _mas.FISCALYEARSTART.Month, _mas.FISCALYEAREND.Month);
            // Months are compared as year*100+month keys, which sort in time order; e.g. March
            // 2020 is 202003.
            int yearMonthValue = _startYear * 100 + _startMonth;
            int currMaxMaddeNo = _dates.Max(t => t.EndYevNo);
            PartDate lastPart = _dates.Last();
            return (_lastMaddeNo != currMaxMaddeNo || lastPart.EndDate != endPicker.MaxDate) && createdDeftersInFiscal.Any(t => t.YilKodu * 100 + t.AyKodu > yearMonthValue && t.Durum == 2);
        }

        /// <summary>
        /// Reports a gap in the monthly ledger sequence. The first ledger's approval file must
        /// exist and its id must end in sequence 1, and no month between that id's month and the
        /// last ledger's month may lack a ledger, except the month being built now.
        /// </summary>
        private bool HasEmptyInterval(out string errStr)
        {
            errStr = string.Empty;
            // Settings are read again from the service here; _mas is not reused.
            var defterData = Service.GetBFormMas();
            var thisYear = _startYear;
            var createdDeftersInFiscal = Service.GetCreatedDeftersInFiscal(new NEdefter
                                                                            {
                                                                                YilKodu = thisYear,
                                                                                AyKodu = -1,
                                                                                Tip = 0,
                                                                                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                                                                                IsletmeKodu = ConnectionParams.IsletmeKodu,
                                                                                SubeKodu = ConnectionParams.SubeKodu
                                                                            }, defterData.FISCALYEARSTART.Year, defterData.FISCALYEAREND.Year, defterData.FISCALYEARSTART.Month, defterData.FISCALYEAREND.Month);
            if (!createdDeftersInFiscal.Any()) return false;
            var existingList = createdDeftersInFiscal.OrderBy(t=>t.YilKodu).ThenBy(t=>t.AyKodu).ThenBy(t => t.Part).Select(t => t.YilKodu*100 + t.AyKodu).ToList();
            var date = defterData.FISCALYEARSTART;
            var fullList = new List<int>();
            // Months are stepped from the fiscal start day, so a month whose same day lies after
            // the fiscal end is left out; e.g. start 15.01 and end 10.12 leave out 202012.
            while (date <= defterData.FISCALYEAREND)
            {
                fullList.Add(date.Year * 100 + date.Month);
                date = date.AddMonths(1);
            }

            var firstLedger = createdDeftersInFiscal.OrderBy(t=>t.YilKodu).ThenBy(t=>t.AyKodu).ThenBy(t => t.Part).First();
            Service.FetchBerat(firstLedger);
            if (firstLedger.BeratXml == null)
            {
                errStr = string.Format(Resources.FirstLedgerApprovalNotFound, firstLedger.YilKodu, firstLedger.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }
            string filePath = Service.ExtractBerat(firstLedger);
            if (string.IsNullOrEmpty(filePath))
            {
                errStr = string.Format(Resources.FirstLedgerApprovalNotFound, firstLedger.YilKodu, firstLedger.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }
            ParsedLedger parsedLedger = LedgerParser.Parse(File.ReadAllBytes(filePath), filePath);
            // After removing "YEV", the id is read as 4 digits of year, 2 of month and a sequence;
            // e.g. YEV202001000001 gives 2020, 01 and 1. A part that does not parse stays 0.
            var id = parsedLedger.UniqueId.Replace("YEV", "");
            var part1 = id.Substring(0, 4);
            var part2 = id.Substring(4, 2);
            var part3 = id.Substring(6);
            int numPart3 = 0;
            int firstYear = 0;
            int firstMonth = 0;
            int.TryParse(part3, out numPart3);
            int.TryParse(part1, out firstYear);
            int.TryParse(part2, out firstMonth);
            if (numPart3 != 1)
            {
                errStr = string.Format(Resources.FirstLedgerUIdNotStartsWithOne, parsedLedger.UniqueId);
                return true;
            }
            // Missing months after the first ledger's month and up to the last month that has a
            // ledger.
            var found = fullList.Where(i => !existingList.Contains(i)
                                       && i <= existingList.Last()
                                       && i > (firstYear * 100 + firstMonth)
                ).ToList();
            if (found.Any())
            {
                var currentYearMonth = _startYear * 100 + _startMonth;
                // The month being built is removed from the gaps, since its ledger is created from
                // this dialog.
                found.Remove(currentYearMonth);
            }

            if (!found.Any()) return false;

            var first = found.First();
            // Only the earliest missing month is reported, with its key split into year and month;
            // e.g. 202004 gives 2020 and 04.
            errStr = string.Format(Resources.LedgerNotFoundYearMonth, first.ToString().Substring(0, 4), first.ToString().Substring(4, 2));
            return true;
        }
    }
}
