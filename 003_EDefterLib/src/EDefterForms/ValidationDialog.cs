/*
 * Builds one tab per result list when constructed, each holding a read-only grid bound to that
 * list with four fixed columns. Each tab is titled with its file name, or with the fallback name
 * when there is none. The dialog keeps the results object, so saving writes the findings of both
 * lists, whichever tabs are shown, as tab-separated lines led by their file name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.utils;

namespace EDefterForms
{
    /// <summary>
    /// Lists the schema, schematron and custom findings for a ledger file and its approval, one
    /// tab each; the save button writes them to a text file.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ValidationDialog : Form
    {
        private TabControl tabResults;
        private Button btnSave;
        private Button btnClose;
        private SaveFileDialog saveResultsDialog;
        private readonly SchValidationResults _results;

        public ValidationDialog(SchValidationResults results)
        {
            _results = results;
            InitializeComponent();
            Icon = FormUtils.GetAssociatedIcon();
            // The ledger tab is added first, so it comes first when both files have findings.
            AddTab("Defter", results.LedgerFileName, results.LedgerValidationResults);
            AddTab("Berat", results.ApprovalFileName, results.ApprovalValidationResults);
        }

        /// <summary>
        /// A file without findings gets no tab.
        /// </summary>
        private void AddTab(string name, string fileName, List<LedgerValidationResult> results)
        {
            if (results == null || results.Count == 0) return;
            // AutoGenerateColumns is off so only the four columns below appear. In Fill mode the
            // width is split by FillWeight 15:15:50:20 out of 100, which gives the message column
            // half.
            var grid = new DataGridView
            {
                Name = name + "Grid",
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ResultAsString", HeaderText = "Sonuç", FillWeight = 15 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "ValidatorTypeAsString", HeaderText = "Kontrol", FillWeight = 15 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Message", HeaderText = "Mesaj", FillWeight = 50 });
            grid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Location", HeaderText = "Yer", FillWeight = 20 });
            grid.DataSource = results;
            // A null or empty file name falls back to the tab name, "Defter" or "Berat".
            var page = new TabPage { Name = name, Text = string.IsNullOrEmpty(fileName) ? name : fileName };
            page.Controls.Add(grid);
            tabResults.TabPages.Add(page);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (saveResultsDialog.ShowDialog(this) != DialogResult.OK) return;
            // A null list is skipped and an empty one adds no lines, so with no findings at all an
            // empty file is written.
            var lines = new[] { new { File = _results.LedgerFileName, List = _results.LedgerValidationResults }, new { File = _results.ApprovalFileName, List = _results.ApprovalValidationResults } }
                .Where(t => t.List != null)
                .SelectMany(t => t.List.Select(r => $"{t.File}\t{r.ResultAsString}\t{r.ValidatorTypeAsString}\t{r.Message}\t{r.Location}"));
            File.WriteAllLines(saveResultsDialog.FileName, lines);
        }

        private void InitializeComponent()
        {
            this.tabResults = new TabControl();
            this.btnSave = new Button();
            this.btnClose = new Button();
            this.saveResultsDialog = new SaveFileDialog();
            this.SuspendLayout();
            // 
            // tabResults
            // 
            this.tabResults.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabResults.Location = new Point(12, 12);
            this.tabResults.Name = "tabResults";
            this.tabResults.Size = new Size(760, 400);
            // 
            // btnSave
            // 
            this.btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSave.Location = new Point(616, 420);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 25);
            this.btnSave.Text = "Kaydet";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Location = new Point(697, 420);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 25);
            this.btnClose.Text = "Kapat";
            // 
            // saveResultsDialog
            // 
            this.saveResultsDialog.DefaultExt = "txt";
            this.saveResultsDialog.FileName = "KontrolSonuclari.txt";
            this.saveResultsDialog.Filter = "Metin dosyası (*.txt)|*.txt";
            this.saveResultsDialog.Title = Resources.WantToSaveValidationResults;
            // 
            // ValidationDialog
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(784, 456);
            this.Controls.Add(this.tabResults);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnClose);
            this.Name = "ValidationDialog";
            this.Text = "Kontrol Sonuçları";
            this.ResumeLayout(false);
        }
    }
}
