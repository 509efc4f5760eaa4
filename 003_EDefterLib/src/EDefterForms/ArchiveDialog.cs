/*
 * Lets the user pick a year and month and queue that period's ledger files for backup. The
 * constructor creates a DefterService and fills the combos, defaulting to the current month and
 * the service's current company year. On the archive button, the dialog asks the service for
 * ledgers matching the period and the company, branch and unit taken from the static
 * ConnectionParams. It then summarises them by type and, once confirmed, adds the same filter to
 * the archive queue. CreateBackgroundWorker is a helper that runs work off the UI thread while a
 * wait dialog is shown modally.
 */
using EDefterLib.DataModel;
using EDefterLib.Service;
using EDefterLib.utils;
using EDefterLib.db;
using EDefterLib.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EDefterForms.Properties;
using System.Text;
using EDefterLib.Entity;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ArchiveDialog : Form
    {
        private Button btnArchive;
        private ComboBox yilCmb;
        private ComboBox ayCmb;
        private Label yearLbl;
        private Label monthCodeLbl;
        private IContainer components = null;

        /// <summary>
        /// Set to a DefterService in the constructor before SetComboItems runs, because
        /// SetComboItems needs it to choose the default year.
        /// </summary>
        public IDefterService Service { get; set; }

        public ArchiveDialog()
        {
            InitializeComponent();
            Service = new DefterService();
            Icon = FormUtils.GetAssociatedIcon();
            SetComboItems();
        }

        private void SetComboItems()
        {
            var ayItems = Combo.GetMonthItems();
            // The "select" placeholder is removed so a real month is always chosen, which means
            // ToInt on SelectedValue is never asked to parse the placeholder.
            ayItems.Remove(Combo.SecinizItem);

            ayCmb.DataSource = ayItems;
            ayCmb.DisplayMember = "Description";
            ayCmb.ValueMember = "Value";
            // The month value is an unpadded string such as "3". It only preselects an item if the
            // combo items use the same format.
            ayCmb.SelectedValue = DateTime.Now.Month.ToString();

            yilCmb.DataSource = Combo.GetYearInfo();
            yilCmb.DisplayMember = "Description";
            yilCmb.ValueMember = "Value";
            yilCmb.SelectedValue = Service.GetCurrentCompanyYear().ToString(); ;
        }

        /// <summary>
        /// Runs dowork on a worker thread and shows a modal wait dialog, which blocks this method
        /// until it closes. The worker then passes the result to callback on the UI thread through
        /// Invoke. The finally block sets the wait dialog's DialogResult even when dowork or
        /// callback throws, so ShowDialog always returns.
        /// </summary>
        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback,string dialogInfo)
        {
            PleaseWaitDialog dialog = new PleaseWaitDialog(dialogInfo)
            {
                StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen
            };

            BackgroundWorker backgroundWorker1 = new BackgroundWorker();

            backgroundWorker1.DoWork += (sender, args) =>
            {
                try
                {
                    T result = dowork.Invoke();

                    // Invoke needs a window handle. Creating one here lets the callback run even
                    // when the work finishes before this form has been shown.
                    if (!IsHandleCreated)
                        CreateHandle();

                    Thread.Sleep(100);
                    this.Invoke(callback, result);
                }
                finally
                {
                    dialog.DialogResult = DialogResult.OK;
                }
            };

            backgroundWorker1.RunWorkerAsync();
            dialog.ShowDialog(this);
        }

        /// <summary>
        /// Queries the ledgers for the selected period and shows a per-type count. After OK it
        /// makes sure the sharing-consent information has been shown, then queues the period for
        /// archiving. When nothing is found only a warning appears and DialogResult is left unset,
        /// so the dialog stays open.
        /// </summary>
        private void btnArchive_Click(object sender, EventArgs e)
        {
            var list = Service.GetToBeArchivedLedgers(new NEdefter()
            {
                YilKodu = yilCmb.SelectedValue.ToInt(),
                AyKodu = ayCmb.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == DbTypeEnum.Sql
                        ? ConnectionParams.DatabaseName
                        : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu,
            });

            if (list == null || list.Any() == false)
                MessageBox.Show(Resources.NoLedgersFoundToBeArchived, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            else
            {
                // One row per ledger type. For example, three ledgers of one type, one of which
                // has ArsvDrm 4, produce "3 (1 adet daha önce gönderilmiş)". Rows with ArsvDrm 1
                // or 4 are the only ones counted as already sent.
                var typeLists = list.GroupBy(n => n.TipAsString).Select(group => new
                {
                    Type = group.Key,
                    Count = group.Count(),
                    AlreadySendCount = group.Count(t => t.ArsvDrm == 4 || t.ArsvDrm == 1),
                }).OrderBy(t => t.Type);

                if (typeLists.Any())
                {
                    StringBuilder strBuilder = new StringBuilder();

                    foreach (var archiveItem in typeLists)
                    {
                        if (archiveItem.AlreadySendCount == 0)
                        {
                            strBuilder.Append($"{archiveItem.Type} tipinde {archiveItem.Count} defter dosyası bulundu. ");
                        }
                        else
                        {
                            strBuilder.Append($"{archiveItem.Type} tipinde {archiveItem.Count} ({archiveItem.AlreadySendCount} adet daha önce gönderilmiş) defter dosyası bulundu. ");
                        }
                     
                        strBuilder.Append(Environment.NewLine);
                    }

                    // The total counts every found ledger, including those already sent, because
                    // it adds up Count and not the not-yet-sent part.
                    strBuilder.Append($"{typeLists.Sum(t => t.Count)} adet defter dosyası yedeklenmek üzere kuyruğa alınacaktır. Devam etmek istediğinize emin misiniz? ");

                    if (MessageBox.Show(strBuilder.ToString(), Resources.Warning, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                    {
                         
                        // If the service reports that the consent information has not been shown,
                        // that dialog appears first. The queueing below runs however that dialog
                        // is closed.
                        if(!Service.CheckLedgerAllowInfoShow())
                        {
                            var shareAllowInfoDialog = new ShareAllowInfoDialog(Service)
                            {
                                StartPosition = FormStartPosition.CenterParent
                            };

                            shareAllowInfoDialog.ShowDialog(this);                    

                        }

                        // The filter is rebuilt from the current combo values, not reused from the
                        // query above.
                        Service.AddToArchiveQueue(new NEdefter()
                        {
                            YilKodu = yilCmb.SelectedValue.ToInt(),
                            AyKodu = ayCmb.SelectedValue.ToInt(),
                            Sirket = ConnectionParams.DbType == DbTypeEnum.Sql
                                     ? ConnectionParams.DatabaseName
                                     : ConnectionParams.UserName,
                            IsletmeKodu = ConnectionParams.IsletmeKodu,
                            SubeKodu = ConnectionParams.SubeKodu,
                        });
    
                        // Setting DialogResult closes this modal form, and the caller receives OK
                        // or Cancel.
                        DialogResult=DialogResult.OK;
                    }
                    else
                    {
                        DialogResult = DialogResult.Cancel;
                    }                  
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnArchive = new Button();
            this.yilCmb = new ComboBox();
            this.ayCmb = new ComboBox();
            this.yearLbl = new Label();
            this.monthCodeLbl = new Label();
            this.SuspendLayout();
            // 
            // btnArchive
            // 
            this.btnArchive.Location = new Point(121, 63);
            this.btnArchive.Name = "btnArchive";
            this.btnArchive.Size = new Size(84, 23);
            this.btnArchive.TabIndex = 21;
            this.btnArchive.Text = "Yedekle";
            this.btnArchive.UseVisualStyleBackColor = true;
            this.btnArchive.Click += new EventHandler(this.btnArchive_Click);
            // 
            // yilCmb
            // 
            this.yilCmb.DisplayMember = "Value";
            this.yilCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.yilCmb.FormattingEnabled = true;
            this.yilCmb.Location = new Point(45, 9);
            this.yilCmb.Name = "yilCmb";
            this.yilCmb.Size = new Size(160, 21);
            this.yilCmb.TabIndex = 20;
            // 
            // ayCmb
            // 
            this.ayCmb.DisplayMember = "Value";
            this.ayCmb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ayCmb.FormattingEnabled = true;
            this.ayCmb.Location = new Point(45, 36);
            this.ayCmb.Name = "ayCmb";
            this.ayCmb.Size = new Size(160, 21);
            this.ayCmb.TabIndex = 19;
            // 
            // yearLbl
            // 
            this.yearLbl.AutoSize = true;
            this.yearLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            this.yearLbl.Location = new Point(18, 12);
            this.yearLbl.Name = "yearLbl";
            this.yearLbl.Size = new Size(21, 13);
            this.yearLbl.TabIndex = 18;
            this.yearLbl.Text = "Yıl";
            // 
            // monthCodeLbl
            // 
            this.monthCodeLbl.AutoSize = true;
            this.monthCodeLbl.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            this.monthCodeLbl.Location = new Point(18, 39);
            this.monthCodeLbl.Name = "monthCodeLbl";
            this.monthCodeLbl.Size = new Size(21, 13);
            this.monthCodeLbl.TabIndex = 17;
            this.monthCodeLbl.Text = "Ay";
            // 
            // ArchiveDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(233, 98);
            this.Controls.Add(this.btnArchive);
            this.Controls.Add(this.yilCmb);
            this.Controls.Add(this.ayCmb);
            this.Controls.Add(this.yearLbl);
            this.Controls.Add(this.monthCodeLbl);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ArchiveDialog";
            this.Text = "E-Defter Dosyalarını Yedekleme";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
