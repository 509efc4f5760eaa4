/*
 * Shows the signature verification results for one record in a dialog, doing the slow work on a
 * background thread. The constructor starts a BackgroundWorker. Its DoWork handler fetches the
 * record from the service, extracts its XML files and verifies the first two. The results go into
 * fields, which the completion handler reads on the UI thread to build two tabs, each holding a
 * grid control. If an exception occurs, the handler shows an ErrorDialog instead. The grid control
 * drops results that have no label and picks a status icon for each row while the grid paints.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using SignatureVerifier;
using System.Xml;
using System.Security.Cryptography;
using EDefterForms.Properties;

namespace EDefterForms
{
    /// <summary>
    /// Read-only, headerless grid with a Label column, a Message column, a hidden Status column and
    /// an unbound Image column.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class SignatureInfoControl : UserControl
    {
        private DataGridView grdSignatureInfo;
        private BindingSource verificationResultBindingSource;
        private DataGridViewTextBoxColumn Label;
        private DataGridViewTextBoxColumn messageDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn;
        private DataGridViewImageColumn Image;
        private System.ComponentModel.IContainer components = null;

        public SignatureInfoControl(List<VerificationResult> verificationResults)
        {
            InitializeComponent();
            // The filtered list replaces the designer's binding source as the DataSource. As a
            // result, each row's DataBoundItem is a VerificationResult, which CellFormatting casts
            // to directly. ToList takes a snapshot, so later changes to the caller's list are not
            // shown.
            grdSignatureInfo.DataSource = verificationResults.Where(t => !String.IsNullOrEmpty(t.Label)).ToList();
        }

        /// <summary>
        /// The Image column has no DataPropertyName, so its value is supplied here from the row's
        /// Status. Nok maps to cancel, Ok to yes, and Info or any other value to information. Cells
        /// in the Label column get a bold copy of their current font.
        /// </summary>
        private void grdSignatureInfo_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (grdSignatureInfo.Columns[e.ColumnIndex].Name == "Image")
            {
                var result = (VerificationResult)grdSignatureInfo.Rows[e.RowIndex].DataBoundItem;
                switch (result.Status)
                {
                    case VerificationStatus.Nok:
                        e.Value = Properties.Resources.cancel;
                        break;
                    case VerificationStatus.Ok:
                        e.Value = Properties.Resources.yes;
                        break;
                    case VerificationStatus.Info:
                        e.Value = Properties.Resources.information;
                        break;
                    default:
                        e.Value = Properties.Resources.information;
                        break;
                }
            }
            if (grdSignatureInfo.Columns[e.ColumnIndex].Name == "Label")
            {
                e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Bold);
            }
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent method
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.grdSignatureInfo = new System.Windows.Forms.DataGridView();
            this.verificationResultBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.Label = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.messageDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.statusDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Image = new System.Windows.Forms.DataGridViewImageColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdSignatureInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.verificationResultBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // grdSignatureInfo
            // 
            this.grdSignatureInfo.AllowUserToAddRows = false;
            this.grdSignatureInfo.AllowUserToDeleteRows = false;
            this.grdSignatureInfo.AutoGenerateColumns = false;
            this.grdSignatureInfo.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdSignatureInfo.ColumnHeadersVisible = false;
            this.grdSignatureInfo.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Label,
            this.messageDataGridViewTextBoxColumn,
            this.statusDataGridViewTextBoxColumn,
            this.Image});
            this.grdSignatureInfo.DataSource = this.verificationResultBindingSource;
            this.grdSignatureInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdSignatureInfo.Location = new System.Drawing.Point(0, 0);
            this.grdSignatureInfo.Name = "grdSignatureInfo";
            this.grdSignatureInfo.ReadOnly = true;
            this.grdSignatureInfo.RowTemplate.Height = 28;
            this.grdSignatureInfo.Size = new System.Drawing.Size(518, 150);
            this.grdSignatureInfo.TabIndex = 0;
            grdSignatureInfo.CellFormatting += new DataGridViewCellFormattingEventHandler(grdSignatureInfo_CellFormatting);
            // 
            // verificationResultBindingSource
            // 
            this.verificationResultBindingSource.DataSource = typeof(SignatureVerifier.VerificationResult);
            // 
            // Label
            // 
            this.Label.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Label.DataPropertyName = "Label";
            this.Label.HeaderText = "Label";
            this.Label.Name = "Label";
            this.Label.ReadOnly = true;
            this.Label.Width = 5;
            // 
            // messageDataGridViewTextBoxColumn
            // 
            this.messageDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.messageDataGridViewTextBoxColumn.DataPropertyName = "Message";
            this.messageDataGridViewTextBoxColumn.FillWeight = 500F;
            this.messageDataGridViewTextBoxColumn.HeaderText = "Message";
            this.messageDataGridViewTextBoxColumn.Name = "messageDataGridViewTextBoxColumn";
            this.messageDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // statusDataGridViewTextBoxColumn
            // 
            this.statusDataGridViewTextBoxColumn.DataPropertyName = "Status";
            this.statusDataGridViewTextBoxColumn.HeaderText = "Status";
            this.statusDataGridViewTextBoxColumn.Name = "statusDataGridViewTextBoxColumn";
            this.statusDataGridViewTextBoxColumn.ReadOnly = true;
            this.statusDataGridViewTextBoxColumn.Visible = false;
            // 
            // Image
            // 
            this.Image.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Image.HeaderText = "Image";
            this.Image.MinimumWidth = 30;
            this.Image.Name = "Image";
            this.Image.ReadOnly = true;
            this.Image.Width = 30;
            // 
            // SignatureInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grdSignatureInfo);
            this.Name = "SignatureInfoControl";
            this.Size = new System.Drawing.Size(518, 150);
            ((System.ComponentModel.ISupportInitialize)(this.grdSignatureInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.verificationResultBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class SignatureInfoDialog : Form
    {
        private EDefterLib.Service.IDefterService _service;
        /// <summary>
        /// Both lists start empty. If BuildTabs returns early, the completion handler still builds
        /// both tabs, but with empty grids.
        /// </summary>
        private List<VerificationResult> _nverificationResults = new List<VerificationResult>();
        private List<VerificationResult> _bverificationResults = new List<VerificationResult>();
        private int _incKeyno;
        private string _nName;
        private string _bName;
        private BackgroundWorker bgWorker;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.ComponentModel.IContainer components = null;

        public SignatureInfoDialog(EDefterLib.Service.IDefterService service, int inckeyNo)
        {
            this._service = service;
            this._incKeyno = inckeyNo;
            InitializeComponent();
            // The worker starts inside the constructor, so verification may begin before the form
            // is shown. The marquee progress bar stays visible until the completion handler hides
            // it.
            this.bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread, so it only fills fields and never touches controls. It
        /// returns early when the record is null or when no paths are extracted. The first path
        /// feeds the tab named after the record type, and the second feeds the tab whose name has a
        /// suffix appended.
        /// </summary>
        private void BuildTabs()
        {
            var defter = _service.FetchDefterInfo(_incKeyno);
            if (defter == null)
                return;

            _nName = defter.TipAsString;
            _bName = $"{defter.TipAsString} Beratı";

            var extractedxmls = _service.ExtractXmls(defter);

            if (extractedxmls == null || extractedxmls.Length == 0)
                return;

            _nverificationResults = VerifySignature(extractedxmls[0]);
            _bverificationResults = VerifySignature(extractedxmls[1]);
        }

        private List<VerificationResult> VerifySignature(String path)
        {
            var results = new List<VerificationResult>();
            
            var doc = new XmlDocument();
            
            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            // This context makes xml:space preserve the default for the whole document. Whitespace
            // is then reported as significant, so IgnoreWhitespace does not strip it before
            // verification.
            var context = new XmlParserContext(null, null, "", XmlSpace.Preserve);
            XmlReader xmlrdr = null;

            using (xmlrdr = XmlReader.Create(path, settings, context))
            {
                doc.Load(xmlrdr);

                // The verifier is disposed before the reader closes, while the loaded document is
                // still referenced.
                using (var verifier = new SignatureVerifier.SignatureVerifier(doc))
                {
                    results = verifier.Verify();
                }
               
                doc = null;
            }

            // The document reference has already been cleared, and a full collection is forced
            // after each file is verified.
            GC.Collect();
            return results;
        }

        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BuildTabs();
        }

        /// <summary>
        /// Runs on the UI thread. If the user cancels the ErrorDialog, the progress bar is hidden
        /// and the method returns. Otherwise execution falls through to the final line. No tabs are
        /// built in either error path.
        /// </summary>
        private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                var dlg = new ErrorDialog(e.Error);
                dlg.StartPosition = FormStartPosition.CenterParent;

                using (dlg)
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                    {
                        progressBar1.Visible = false;
                        return;
                    }
            }
            else
            {
                // Added after the progress bar and docked to fill the form.
                var tabControl = new TabControl();
                tabControl.Dock = DockStyle.Fill;
                this.Controls.Add(tabControl);

                // Create a tab for the Defter
                var tabPage1 = new TabPage()
                {
                    Name = "nTabPage",
                    Text = _nName
                };

                // Create a tab for the Berat
                var tabPage2 = new TabPage()
                {
                    Name = "bTabPage",
                    Text = _bName
                };

                // The first tab holds the results of the first extracted file, and the second tab
                // holds those of the second.
                tabControl.TabPages.Add(tabPage1);
                tabControl.TabPages.Add(tabPage2);

                // Create a control for the first tab
                var nSignatureInfoControl = new SignatureInfoControl(_nverificationResults);
                nSignatureInfoControl.Dock = DockStyle.Fill;
                tabPage1.Controls.Add(nSignatureInfoControl);

                // Create a control for the second tab
                var bSignatureInfoControl = new SignatureInfoControl(_bverificationResults);
                bSignatureInfoControl.Dock = DockStyle.Fill;
                tabPage2.Controls.Add(bSignatureInfoControl);
            }

            // Reached on success, and also after an error whose dialog was closed with any result
            // other than Cancel.
            progressBar1.Visible = false;
        }

        /// <summary>
        /// Dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent method
        /// </summary>
        private void InitializeComponent()
        {
            this.bgWorker = new BackgroundWorker();
            this.progressBar1 = new ProgressBar();
            this.SuspendLayout();
            // 
            // bgWorker
            // 
            this.bgWorker.WorkerReportsProgress = true;
            this.bgWorker.DoWork += new DoWorkEventHandler(bgWorker_DoWork);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(255, 135);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(147, 23);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.TabIndex = 0;
            // 
            // SignatureInfoDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(646, 327);
            this.Controls.Add(this.progressBar1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SignatureInfoDialog";
            this.ShowIcon = false;
            this.Text = "İmza Bilgileri";
            this.ResumeLayout(false);
        }

    }
}
