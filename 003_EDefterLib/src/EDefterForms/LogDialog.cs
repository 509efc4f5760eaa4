/*
 * Lets the user pick a date range and a log type, asks the service for the matching log entries
 * and shows them in a read-only grid. The grid's data source, set by the list button, is what the
 * export button reads, so exporting before any listing does nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.DataModel;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;

namespace EDefterForms
{
    /// <summary>
    /// Lists the e-ledger log entries of one type between two dates and exports them to a text
    /// file.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LogDialog : Form
    {
        private Label lblStart;
        private DateTimePicker startPicker;
        private Label lblEnd;
        private DateTimePicker endPicker;
        private Label lblLogType;
        private ComboBox cmbLogType;
        private Button btnList;
        private Button btnExport;
        private DataGridView grdLogs;
        private SaveFileDialog saveLogDialog;

        public IDefterService Service { get; set; }

        public LogDialog()
        {
            InitializeComponent();
            Service = new DefterService();
            Icon = FormUtils.GetAssociatedIcon();
            // The ValueMember "Value" is what btnList_Click turns into a LogTypeEnum with ToInt.
            cmbLogType.DataSource = Combo.GetLogTypesTypes();
            cmbLogType.DisplayMember = "Description";
            cmbLogType.ValueMember = "Value";
        }

        /// <summary>
        /// Example: picking 01.03 to 05.03 queries from 01.03 00:00 up to one tick before 06.03
        /// 00:00.
        /// </summary>
        private void btnList_Click(object sender, EventArgs e)
        {
            // The end picker's day is included whole.
            grdLogs.DataSource = Service.GetLogs(startPicker.Value.Date, endPicker.Value.Date.AddDays(1).AddTicks(-1), (LogTypeEnum)cmbLogType.SelectedValue.ToInt());
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            var logs = grdLogs.DataSource as List<EdefterLog>;
            if (logs == null || saveLogDialog.ShowDialog(this) != DialogResult.OK) return;
            // Writes one line per entry, with the time as day.month.year and 24-hour time and the
            // fields separated by tabs; an existing file at that path is replaced.
            File.WriteAllLines(saveLogDialog.FileName, logs.Select(t => $"{t.KayitTarihi:dd.MM.yyyy HH:mm:ss}\t{t.LogTypeAsString}\t{t.YilKodu}\t{t.AyKodu}\t{t.LoginName}\t{t.PcName}\t{t.Aciklama}"));
            MessageBox.Show(Resources.LogInfoExported, Resources.Info, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void InitializeComponent()
        {
            this.lblStart = new Label();
            this.startPicker = new DateTimePicker();
            this.lblEnd = new Label();
            this.endPicker = new DateTimePicker();
            this.lblLogType = new Label();
            this.cmbLogType = new ComboBox();
            this.btnList = new Button();
            this.btnExport = new Button();
            this.grdLogs = new DataGridView();
            this.saveLogDialog = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.grdLogs)).BeginInit();
            this.SuspendLayout();
            // 
            // lblStart, startPicker, lblEnd, endPicker
            // 
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new Point(12, 15);
            this.lblStart.Text = "Başlangıç";
            this.startPicker.Format = DateTimePickerFormat.Short;
            this.startPicker.Location = new Point(75, 12);
            this.startPicker.Name = "startPicker";
            this.startPicker.Size = new Size(100, 20);
            this.startPicker.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new Point(185, 15);
            this.lblEnd.Text = "Bitiş";
            this.endPicker.Format = DateTimePickerFormat.Short;
            this.endPicker.Location = new Point(220, 12);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new Size(100, 20);
            // 
            // lblLogType, cmbLogType
            // 
            this.lblLogType.AutoSize = true;
            this.lblLogType.Location = new Point(330, 15);
            this.lblLogType.Text = "Log Tipi";
            this.cmbLogType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbLogType.Location = new Point(385, 12);
            this.cmbLogType.Name = "cmbLogType";
            this.cmbLogType.Size = new Size(150, 21);
            // 
            // btnList, btnExport
            // 
            this.btnList.Location = new Point(545, 10);
            this.btnList.Name = "btnList";
            this.btnList.Size = new Size(75, 23);
            this.btnList.Text = "Listele";
            this.btnList.Click += new EventHandler(this.btnList_Click);
            this.btnExport.Location = new Point(626, 10);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(90, 23);
            this.btnExport.Text = "Dışa Aktar";
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // grdLogs
            // 
            this.grdLogs.AllowUserToAddRows = false;
            this.grdLogs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grdLogs.Location = new Point(12, 42);
            this.grdLogs.Name = "grdLogs";
            this.grdLogs.ReadOnly = true;
            this.grdLogs.Size = new Size(760, 400);
            // 
            // saveLogDialog
            // 
            this.saveLogDialog.DefaultExt = "txt";
            this.saveLogDialog.FileName = "EDefterLog.txt";
            this.saveLogDialog.Filter = "Metin dosyası (*.txt)|*.txt";
            // 
            // LogDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 454);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.startPicker);
            this.Controls.Add(this.lblEnd);
            this.Controls.Add(this.endPicker);
            this.Controls.Add(this.lblLogType);
            this.Controls.Add(this.cmbLogType);
            this.Controls.Add(this.btnList);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.grdLogs);
            this.Name = "LogDialog";
            this.Text = "Log Bilgileri";
            ((System.ComponentModel.ISupportInitialize)(this.grdLogs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
