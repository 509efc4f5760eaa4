namespace EDefterForms
{
    partial class UploadFileDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.openFileDialogLedger = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SignTypeCmb = new System.Windows.Forms.ComboBox();
            this.SignTypeLbl = new System.Windows.Forms.Label();
            this.grpApproval = new System.Windows.Forms.GroupBox();
            this.grdApproval = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOpenApproval = new System.Windows.Forms.Button();
            this.txtApprovalPath = new System.Windows.Forms.TextBox();
            this.grpLedger = new System.Windows.Forms.GroupBox();
            this.grdLedger = new System.Windows.Forms.DataGridView();
            this.Code = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOpenLedger = new System.Windows.Forms.Button();
            this.txtLedgerPath = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnUpload = new System.Windows.Forms.Button();
            this.openFileDialogApproval = new System.Windows.Forms.OpenFileDialog();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.grpApproval.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdApproval)).BeginInit();
            this.grpLedger.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdLedger)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // openFileDialogLedger
            // 
            this.openFileDialogLedger.Filter = "DefterDosyaları|*.zip";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.grpApproval, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpLedger, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 1, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 92.27373F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7.726269F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(848, 453);
            this.tableLayoutPanel1.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.SignTypeCmb);
            this.panel2.Controls.Add(this.SignTypeLbl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 420);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(418, 30);
            this.panel2.TabIndex = 7;
            // 
            // SignTypeCmb
            // 
            this.SignTypeCmb.DisplayMember = "Value";
            this.SignTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SignTypeCmb.FormattingEnabled = true;
            this.SignTypeCmb.Location = new System.Drawing.Point(195, 4);
            this.SignTypeCmb.Name = "SignTypeCmb";
            this.SignTypeCmb.Size = new System.Drawing.Size(160, 21);
            this.SignTypeCmb.TabIndex = 21;
            // 
            // SignTypeLbl
            // 
            this.SignTypeLbl.AutoSize = true;
            this.SignTypeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.SignTypeLbl.Location = new System.Drawing.Point(8, 9);
            this.SignTypeLbl.Name = "SignTypeLbl";
            this.SignTypeLbl.Size = new System.Drawing.Size(144, 13);
            this.SignTypeLbl.TabIndex = 22;
            this.SignTypeLbl.Text = "E-Defter Mühürleme Tipi";
            // 
            // grpApproval
            // 
            this.grpApproval.Controls.Add(this.grdApproval);
            this.grpApproval.Controls.Add(this.btnOpenApproval);
            this.grpApproval.Controls.Add(this.txtApprovalPath);
            this.grpApproval.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpApproval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.grpApproval.Location = new System.Drawing.Point(427, 3);
            this.grpApproval.Name = "grpApproval";
            this.grpApproval.Size = new System.Drawing.Size(418, 411);
            this.grpApproval.TabIndex = 5;
            this.grpApproval.TabStop = false;
            this.grpApproval.Text = "Berat Bilgileri";
            // 
            // grdApproval
            // 
            this.grdApproval.AllowUserToAddRows = false;
            this.grdApproval.AllowUserToDeleteRows = false;
            this.grdApproval.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdApproval.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdApproval.ColumnHeadersVisible = false;
            this.grdApproval.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.grdApproval.Location = new System.Drawing.Point(6, 47);
            this.grdApproval.MultiSelect = false;
            this.grdApproval.Name = "grdApproval";
            this.grdApproval.ReadOnly = true;
            this.grdApproval.RowHeadersVisible = false;
            this.grdApproval.Size = new System.Drawing.Size(403, 380);
            this.grdApproval.TabIndex = 7;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.DataPropertyName = "Code";
            this.dataGridViewTextBoxColumn1.HeaderText = "Column1";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 120;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.DataPropertyName = "Value";
            this.dataGridViewTextBoxColumn2.FillWeight = 500F;
            this.dataGridViewTextBoxColumn2.HeaderText = "Column1";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // btnOpenApproval
            // 
            this.btnOpenApproval.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenApproval.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.btnOpenApproval.Location = new System.Drawing.Point(380, 21);
            this.btnOpenApproval.Name = "btnOpenApproval";
            this.btnOpenApproval.Size = new System.Drawing.Size(29, 20);
            this.btnOpenApproval.TabIndex = 6;
            this.btnOpenApproval.Text = "...";
            this.btnOpenApproval.UseVisualStyleBackColor = true;
            this.btnOpenApproval.Click += new System.EventHandler(this.btnOpenApproval_Click);
            // 
            // txtApprovalPath
            // 
            this.txtApprovalPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtApprovalPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.txtApprovalPath.Location = new System.Drawing.Point(6, 21);
            this.txtApprovalPath.Name = "txtApprovalPath";
            this.txtApprovalPath.Size = new System.Drawing.Size(368, 20);
            this.txtApprovalPath.TabIndex = 5;
            // 
            // grpLedger
            // 
            this.grpLedger.Controls.Add(this.grdLedger);
            this.grpLedger.Controls.Add(this.btnOpenLedger);
            this.grpLedger.Controls.Add(this.txtLedgerPath);
            this.grpLedger.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpLedger.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.grpLedger.Location = new System.Drawing.Point(3, 3);
            this.grpLedger.Name = "grpLedger";
            this.grpLedger.Size = new System.Drawing.Size(418, 411);
            this.grpLedger.TabIndex = 4;
            this.grpLedger.TabStop = false;
            this.grpLedger.Text = "Defter Bilgileri";
            // 
            // grdLedger
            // 
            this.grdLedger.AllowUserToAddRows = false;
            this.grdLedger.AllowUserToDeleteRows = false;
            this.grdLedger.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdLedger.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdLedger.ColumnHeadersVisible = false;
            this.grdLedger.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Code,
            this.Value});
            this.grdLedger.Location = new System.Drawing.Point(7, 47);
            this.grdLedger.MultiSelect = false;
            this.grdLedger.Name = "grdLedger";
            this.grdLedger.ReadOnly = true;
            this.grdLedger.RowHeadersVisible = false;
            this.grdLedger.Size = new System.Drawing.Size(405, 380);
            this.grdLedger.TabIndex = 5;
            // 
            // Code
            // 
            this.Code.DataPropertyName = "Code";
            this.Code.HeaderText = "Column1";
            this.Code.Name = "Code";
            this.Code.ReadOnly = true;
            this.Code.Width = 120;
            // 
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Value.DataPropertyName = "Value";
            this.Value.FillWeight = 500F;
            this.Value.HeaderText = "Column1";
            this.Value.Name = "Value";
            this.Value.ReadOnly = true;
            // 
            // btnOpenLedger
            // 
            this.btnOpenLedger.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenLedger.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.btnOpenLedger.Location = new System.Drawing.Point(383, 20);
            this.btnOpenLedger.Name = "btnOpenLedger";
            this.btnOpenLedger.Size = new System.Drawing.Size(29, 20);
            this.btnOpenLedger.TabIndex = 4;
            this.btnOpenLedger.Text = "...";
            this.btnOpenLedger.UseVisualStyleBackColor = true;
            this.btnOpenLedger.Click += new System.EventHandler(this.btnOpenLedger_Click);
            // 
            // txtLedgerPath
            // 
            this.txtLedgerPath.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLedgerPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.txtLedgerPath.Location = new System.Drawing.Point(7, 20);
            this.txtLedgerPath.Name = "txtLedgerPath";
            this.txtLedgerPath.Size = new System.Drawing.Size(370, 20);
            this.txtLedgerPath.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnClear);
            this.panel1.Controls.Add(this.btnUpload);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(427, 420);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(418, 30);
            this.panel1.TabIndex = 6;
            // 
            // btnClear
            // 
            this.btnClear.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClear.Location = new System.Drawing.Point(253, 4);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 26);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Temizle";
            this.btnClear.UseVisualStyleBackColor = true;
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpload.Location = new System.Drawing.Point(334, 3);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(75, 26);
            this.btnUpload.TabIndex = 0;
            this.btnUpload.Text = "Yükle";
            this.btnUpload.UseVisualStyleBackColor = true;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // openFileDialogApproval
            // 
            this.openFileDialogApproval.Filter = "DefterDosyaları|*.zip";
            // 
            // UploadFileDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(848, 453);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UploadFileDialog";
            this.Text = "Defter Dosya Yükle";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.grpApproval.ResumeLayout(false);
            this.grpApproval.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdApproval)).EndInit();
            this.grpLedger.ResumeLayout(false);
            this.grpLedger.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdLedger)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.OpenFileDialog openFileDialogLedger;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox grpApproval;
        private System.Windows.Forms.Button btnOpenApproval;
        private System.Windows.Forms.TextBox txtApprovalPath;
        private System.Windows.Forms.GroupBox grpLedger;
        private System.Windows.Forms.Button btnOpenLedger;
        private System.Windows.Forms.TextBox txtLedgerPath;
        private System.Windows.Forms.OpenFileDialog openFileDialogApproval;
        private System.Windows.Forms.DataGridView grdLedger;
        private System.Windows.Forms.DataGridViewTextBoxColumn Code;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value;
        private System.Windows.Forms.DataGridView grdApproval;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnUpload;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.ComboBox SignTypeCmb;
        private System.Windows.Forms.Label SignTypeLbl;
    }
}
