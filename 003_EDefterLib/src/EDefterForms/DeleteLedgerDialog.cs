/*
 * Lets the user pick a year and month and delete the ledgers stored for them, with a required
 * description. The delete click checks the input, asks the service for matching ledgers, checks
 * the fiscal year for a gap in its journal sequence, shows a per-status summary for confirmation
 * and, for an approved integrator-sealed ledger, queries the remote status first. Deletion runs on
 * a background worker behind a modal wait dialog: zip files are backed up, the data is deleted, a
 * log entry is added and the files under the save path are removed. CreateBackgroundWorker does
 * not return until its callback has run, so the code after each call sees the final result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.db;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;

namespace EDefterForms
{
    [ComVisible(false)]
    public partial class DeleteLedgerDialog : Form
    {
        /// <summary>
        /// Created once in the constructor and used by every step, including the work run on
        /// background threads.
        /// </summary>
        private IDefterService Service { get; set; }

        public DeleteLedgerDialog()
        {
            InitializeComponent();
            Icon = FormUtils.GetAssociatedIcon();
            // Must be assigned before SetComboItems, which reads the current company year from the
            // service.
            Service = new DefterService();
            SetComboItems();
        }

        private void SetComboItems()
        {
            // The placeholder item is removed so that only real months can be chosen, and a month
            // is always selected.
            var items = Combo.GetMonthItems();
            items.Remove(Combo.SecinizItem);
            ayCmb.DataSource = items;
            ayCmb.DisplayMember = "Description";
            ayCmb.ValueMember = "Value";
            // Selects by the current month number as a string, so March gives "3"; the item is
            // selected only if an item's Value equals that string.
            ayCmb.SelectedValue = DateTime.Now.Month.ToString();

            yilCmb.DataSource = Combo.GetYearInfo();
            yilCmb.DisplayMember = "Description";
            yilCmb.ValueMember = "Value";
            yilCmb.SelectedValue = Service.GetCurrentCompanyYear().ToString();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // A description made only of spaces passes this check, because only null and "" are
            // rejected.
            if (string.IsNullOrEmpty(txtDescription.Text))
            {
                MessageBox.Show(Resources.DeleteDescriptionRequired, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The ledger key is year, month and company (the database name for SQL connections,
            // otherwise the user name), plus business and branch codes; the same key is built
            // again inside the background work.
            var defter = new NEdefter
            {
                YilKodu = yilCmb.SelectedValue.ToInt(),
                AyKodu = ayCmb.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            };
            var existingDefters = Service.CheckForExistingDefters(defter);

            if (existingDefters == null || !existingDefters.Any())
            {
                MessageBox.Show(Resources.NoLedgerFoundSelectedYearMonth, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string errStr;
            // The gap check runs only after matching ledgers are found and before the user is
            // asked to confirm, so a gap stops the deletion without a prompt.
            if (HasEmptyInterval(out errStr))
            {
                MessageBox.Show(errStr, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Builds one line per distinct status. For example, statuses 2, 2, 3 give codeList [2,
            // 3] with counts 2 and 1, so two lines joined by a newline with none at the end.
            IEnumerable<int> statusList = existingDefters.Select(t => t.Durum).Distinct();
            var builder = new StringBuilder();
            var codeList = statusList as int[] ?? statusList.ToArray();
            for (var i = 0; i < codeList.Count(); i++)
            {
                var status = codeList[i];
                var count = existingDefters.Count(t => t.Durum == status);
                builder.Append(string.Format("{0} durumunda {1} defter", DurumAsString(status), count));
                if (i < codeList.Count() - 1)
                {
                    builder.Append(Environment.NewLine);
                }
            }

            if (MessageBox.Show(string.Format(Resources.AreYouSureToDeleteLedgers, builder.ToString()),
                Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) != DialogResult.OK)
            {
                return;
            }
            // Only the first approved ledger is queried, and only when its sealing type is
            // dongle-less (integrator sealed). Other approved ledgers go on to deletion without a query.
            var queriedDefter = existingDefters.Where(t => t.Durum == (int)DurumEnum.Approved);
            if (queriedDefter.Any())
            {
                var selectedDefter = queriedDefter.First();
                if (selectedDefter.MuhurlemeTip == (int)SignLedgerTypeEnum.JalriLioIntegrator)
                {
                    // Blocks behind a wait dialog and writes the service status code and message
                    // into selectedDefter, which the checks below read.
                    QueryGibIfCanDelete(selectedDefter);
                    if (selectedDefter.ServisDurumKodu == Constants.ServiceQueryError)
                    {
                        if (selectedDefter.ServisDurumAck.Contains("Cihaz"))
                        {
                            selectedDefter.ServisDurumAck = selectedDefter.ServisDurumAck + Environment.NewLine + "Mühürünüzün takılı olduğundan emin olunuz.";
                        }
                        MessageBox.Show(this, selectedDefter.ServisDurumAck, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    // Only the ApprovalDeletedFromGib status lets deletion continue; any other
                    // status is shown to the user and stops the deletion.
                    if (selectedDefter.ServisDurumKodu != Constants.ApprovalDeletedFromGib)
                    {
                        MessageBox.Show(this, string.Format(Resources.CanNotDeleteLedgerCheckGibStatus, selectedDefter.ServisDurumAck), Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }

            }
            // Year and month are read here on the UI thread, and the worker uses these captured
            // ints.
            var yil = yilCmb.SelectedValue.ToInt();
            var ay = ayCmb.SelectedValue.ToInt();
            var deleteResult = false;
            CreateBackgroundWorker<bool>(() =>
            {
                try
                {
                    var d = new NEdefter
                    {
                        YilKodu = yil,
                        AyKodu = ay,
                        Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                        IsletmeKodu = ConnectionParams.IsletmeKodu,
                        SubeKodu = ConnectionParams.SubeKodu
                    };
                    // Starts empty, so that if the backup throws, no backup folder is known and
                    // copying the .xslt files is skipped.
                    var destDir = new string[0];
                    try
                    {
                        destDir = Service.BackupToBeDeletedZipFiles(d);
                    }
                    catch (IOException)
                    {
                    }
                    catch (SecurityException)
                    {
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                    // The data is deleted whether or not the backup succeeded.
                    Service.DeleteDefterData(d);
                    Service.AddLog(new EdefterLog
                    {
                        Aciklama = string.Format("{0} yılı {1} ayı için var olan defter dosyaları {2} açıklaması ile silinmiştir", d.YilKodu, d.AyAsString, txtDescription.Text),
                        AyKodu = d.AyKodu,
                        YilKodu = d.YilKodu,
                        IsletmeKodu = d.IsletmeKodu,
                        LogType = LogTypeEnum.DeleteLedger,
                        Sirket = d.Sirket,
                        SubeKodu = d.SubeKodu
                    });
                    // The folder comes from the first matching ledger. An empty path means no
                    // folder was found, which still counts as success with nothing removed from
                    // disk.
                    var basePath = GetGibSavePath(existingDefters.First());
                    if (string.IsNullOrEmpty(basePath))
                        return true;

                    var defterPathInfo = new DirectoryInfo(basePath);
                    foreach (var file in defterPathInfo.GetFiles())
                    {
                        // Each .xslt file is copied, overwriting, into the parent of the first
                        // backup directory before it is deleted. A failed copy is ignored and the
                        // file is deleted anyway.
                        if (file.Extension.Equals(".xslt"))
                        {
                            if (!destDir.Any())
                                continue;
                            var firstDir = destDir.First();
                            var destinationDir = new DirectoryInfo(firstDir);
                            try
                            {
                                if (destinationDir.Parent != null)
                                    file.CopyTo(Path.Combine(destinationDir.Parent.FullName, file.Name), true);
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                        file.Delete();
                    }
                    foreach (var dir in defterPathInfo.GetDirectories())
                    {
                        // This subfolder is kept; every other subdirectory is deleted with its
                        // contents.
                        if (dir.Name.Equals("iptal edilenler-silinenler", StringComparison.InvariantCultureIgnoreCase))
                            continue;
                        dir.Delete(true);
                    }
                    return true;
                }
                catch (IOException)
                {
                    // File, security and access exceptions from anywhere in the work count as
                    // success; only other exception types report failure.
                    return true;
                }
                catch (SecurityException)
                {
                    return true;
                }
                catch (UnauthorizedAccessException)
                {
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }, response =>
            {
                // Runs on the UI thread through Invoke before the wait dialog closes, so
                // deleteResult is set by the time CreateBackgroundWorker returns.
                deleteResult = response;
            }, Resources.DeletingLedgers);

            if (deleteResult)
            {
                MessageBox.Show(Resources.DeleteLedgersCompleted, Resources.Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                MessageBox.Show(Resources.ErrorOnDeletingLedgers, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private string DurumAsString(int status)
        {
            // Enum.Parse on a numeric string gives the enum value with that number, so the stored
            // int becomes a DurumEnum and is then formatted by ValueToString.
            return ((DurumEnum)Enum.Parse(typeof(DurumEnum), status.ToString())).ValueToString();
        }

        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback, string dialogInfo)
        {
            // Centred on this dialog when it is visible, otherwise on the screen.
            var dialog = new PleaseWaitDialog(dialogInfo) { StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen };
            var bgWorker = new BackgroundWorker();

            bgWorker.DoWork += (sender, args) =>
            {
                // The work runs on the worker thread, and the handle is created if needed so that
                // Invoke can marshal the callback to the UI thread.
                var wr = dowork.Invoke();
                if (!IsHandleCreated)
                {
                    CreateHandle();
                }

                Thread.Sleep(100);
                // Invoke waits until the callback finishes, and only then is the wait dialog
                // closed by setting its DialogResult.
                Invoke(callback, new object[] { wr });

                dialog.DialogResult = DialogResult.OK;
            };
            bgWorker.RunWorkerAsync();
            // ShowDialog blocks the caller until the worker closes the dialog, which keeps the
            // whole method synchronous for its callers.
            dialog.ShowDialog(this);
        }

        private string GetGibSavePath(NEdefter defter)
        {
            // Builds savePath\code\start-end\MM, where code is the text before the first dash in
            // the ledger file name, start and end are the fiscal bounds formatted dd.MM.yyyy and
            // MM is the month padded to two digits (month 3 gives "03").
            var savePath = Service.GetSavePath();
            var path = defter.DefterDosyaAdi;

            if (string.IsNullOrEmpty(path))
                return string.Empty;

            // A file name made only of dashes gives no entries, and then no path is returned.
            var arr = path.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            if (!arr.Any())
                return string.Empty;

            var bFormMas = Service.GetBFormMas();
            var defterNoAlaniGercekKisiKodu = arr[0];
            var result = string.Format("{0}\\{1}\\{2}-{3}\\{4}", savePath, defterNoAlaniGercekKisiKodu,
                bFormMas.FISCALYEARSTART.ToString("dd.MM.yyyy"), bFormMas.FISCALYEAREND.ToString("dd.MM.yyyy"),
                defter.AyKodu.ToString().PadLeft(2, '0'));
            // Returns the path only if the folder exists, so callers treat an empty string as
            // nothing to remove.
            return Directory.Exists(result) ? result : string.Empty;
        }

        private void DeleteLedgerDialog_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Returns true with a message when the first ledger's approval is missing, when its unique
        /// id's sequence number is not 1, or when a month is missing from the sequence; otherwise
        /// it returns false.
        /// </summary>
        private bool HasEmptyInterval(out string errStr)
        {
            errStr = string.Empty;
            var bFormMas = Service.GetBFormMas();
            var yil = yilCmb.SelectedValue.ToInt();
            var d = new NEdefter
            {
                YilKodu = yil,
                AyKodu = -1,
                Tip = (int)DefterTypeEnum.YevmiyeDefter,
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            };
            var defterPartsAvailable = Service.GetCreatedDeftersInFiscal(d, bFormMas.FISCALYEARSTART.Year, bFormMas.FISCALYEAREND.Year, bFormMas.FISCALYEARSTART.Month, bFormMas.FISCALYEAREND.Month);
            // With no journal ledgers created in the fiscal period, there is nothing to check.
            if (!defterPartsAvailable.Any()) return false;

            // Each ledger becomes the key YilKodu*100+AyKodu, so month 3 of year y gives y*100+3,
            // and these keys sort in calendar order.
            var existingList = defterPartsAvailable.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part).Select(t => t.YilKodu * 100 + t.AyKodu).ToList();

            var start = bFormMas.FISCALYEARSTART;
            var monthsNeeded = new List<int>();
            // Lists every month key from the fiscal start to the fiscal end inclusive, stepping
            // one month at a time.
            while (start <= bFormMas.FISCALYEAREND)
            {
                monthsNeeded.Add(start.Year * 100 + start.Month);
                start = start.AddMonths(1);
            }

            var firstDefter = defterPartsAvailable.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part).First();
            // FetchBerat fills BeratXml on the earliest part; a null value means its approval was
            // not found.
            Service.FetchBerat(firstDefter);
            if (firstDefter.BeratXml == null)
            {
                errStr = string.Format(Resources.FirstLedgerApprovalNotFound, firstDefter.YilKodu, firstDefter.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }
            var firstBeratFile = Service.ExtractBerat(firstDefter);
            if (string.IsNullOrEmpty(firstBeratFile))
            {
                errStr = string.Format(Resources.FirstLedgerApprovalNotFound, firstDefter.YilKodu, firstDefter.AyKodu.ToString().PadLeft(2, '0'));
                return true;
            }
            var firstLedger = LedgerParser.Parse(File.ReadAllBytes(firstBeratFile), firstBeratFile);
            // After removing "YEV", the first four characters are read as the year, the next two
            // as the month and the rest as the sequence number. A TryParse failure leaves 0, so a
            // non-numeric sequence fails the start-number check.
            var uidStr = firstLedger.UniqueId.Replace("YEV", "");
            var startYearStr = uidStr.Substring(0, 4);
            var startMonthStr = uidStr.Substring(4, 2);
            var startNumberStr = uidStr.Substring(6);
            int startNumber;
            int.TryParse(startNumberStr, out startNumber);
            int firstYear;
            int firstMonth;
            int.TryParse(startYearStr, out firstYear);
            int.TryParse(startMonthStr, out firstMonth);

            if (startNumber != 1)
            {
                errStr = string.Format(Resources.FirstLedgerUIdNotStartsWithOne, firstLedger.UniqueId);
                return true;
            }

            // A month is missing if it is needed, has no ledger, is not after the last ledger and
            // is after the first ledger's month. For example, ledgers for months 1, 2 and 4 with
            // the first ledger in month 1 make month 3 missing.
            var missing = monthsNeeded.Where(i => !existingList.Contains(i) && i <= existingList.Last() && i > firstYear * 100 + firstMonth).ToList();
            if (!missing.Any()) return false;
            var firstMissingPart = missing.First();
            // The first missing key is split back into a four-digit year and a two-digit month for
            // the message.
            errStr = string.Format(Resources.LedgerNotFoundYearMonth, firstMissingPart.ToString().Substring(0, 4), firstMissingPart.ToString().Substring(4, 2));
            return true;
        }

        private void QueryGibIfCanDelete(NEdefter defter)
        {
            // The callback is empty because results are written into defter itself. An exception
            // turns into the ServiceQueryError code with its message, which the delete handler
            // then shows.
            CreateBackgroundWorker<NEdefter>(() =>
            {
                 try
                {
                    Service.QueryGibIfCanDelete(defter);
                    return defter;
                }
                catch (Exception ex)
                {
                    defter.ServisDurumKodu = Constants.ServiceQueryError;
                    defter.ServisDurumAck = ex.Message;
                    return defter;
                }
            }, response =>
            {
            }, Resources.QueryingBeratGibStatus);
        }
    }
}
