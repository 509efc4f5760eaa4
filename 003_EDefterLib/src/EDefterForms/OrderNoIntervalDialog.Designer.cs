namespace EDefterForms
{
    partial class OrderNoIntervalDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnAddInterval = new System.Windows.Forms.Button();
            this.grdInterval = new System.Windows.Forms.DataGridView();
            this.startDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.endDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StartYevNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EndYevNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileExists = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.op = new System.Windows.Forms.DataGridViewButtonColumn();
            this.bndPart = new System.Windows.Forms.BindingSource(this.components);
            this.btnCreateLedger = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.nStart = new System.Windows.Forms.NumericUpDown();
            this.nEnd = new System.Windows.Forms.NumericUpDown();
            this.endPicker = new System.Windows.Forms.DateTimePicker();
            this.startPicker = new System.Windows.Forms.DateTimePicker();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.grdInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bndPart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nStart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nEnd)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAddInterval
            // 
            this.btnAddInterval.Location = new System.Drawing.Point(446, 25);
            this.btnAddInterval.Name = "btnAddInterval";
            this.btnAddInterval.Size = new System.Drawing.Size(154, 23);
            this.btnAddInterval.TabIndex = 0;
            this.btnAddInterval.Text = "Tarih/Madde No Aralığı Ekle";
            this.btnAddInterval.UseVisualStyleBackColor = true;
            this.btnAddInterval.Click += new System.EventHandler(this.btnAddInterval_Click);
            // 
            // grdInterval
            // 
            this.grdInterval.AllowUserToAddRows = false;
            this.grdInterval.AllowUserToDeleteRows = false;
            this.grdInterval.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grdInterval.AutoGenerateColumns = false;
            this.grdInterval.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grdInterval.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grdInterval.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.startDateDataGridViewTextBoxColumn,
            this.endDateDataGridViewTextBoxColumn,
            this.StartYevNo,
            this.EndYevNo,
            this.FileExists,
            this.op});
            this.grdInterval.DataSource = this.bndPart;
            this.grdInterval.Location = new System.Drawing.Point(0, 56);
            this.grdInterval.Name = "grdInterval";
            this.grdInterval.ReadOnly = true;
            this.grdInterval.Size = new System.Drawing.Size(741, 268);
            this.grdInterval.TabIndex = 3;
            this.grdInterval.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdInterval_CellContentClick);
            this.grdInterval.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdInterval_CellFormatting);
            this.grdInterval.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grdInterval_CellPainting);
            // 
            // startDateDataGridViewTextBoxColumn
            // 
            this.startDateDataGridViewTextBoxColumn.DataPropertyName = "StartDate";
            this.startDateDataGridViewTextBoxColumn.FillWeight = 125F;
            this.startDateDataGridViewTextBoxColumn.HeaderText = "Başlangıç Tarihi";
            this.startDateDataGridViewTextBoxColumn.MinimumWidth = 125;
            this.startDateDataGridViewTextBoxColumn.Name = "startDateDataGridViewTextBoxColumn";
            this.startDateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // endDateDataGridViewTextBoxColumn
            // 
            this.endDateDataGridViewTextBoxColumn.DataPropertyName = "EndDate";
            this.endDateDataGridViewTextBoxColumn.FillWeight = 125F;
            this.endDateDataGridViewTextBoxColumn.HeaderText = "Bitiş Tarihi";
            this.endDateDataGridViewTextBoxColumn.MinimumWidth = 125;
            this.endDateDataGridViewTextBoxColumn.Name = "endDateDataGridViewTextBoxColumn";
            this.endDateDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // StartYevNo
            // 
            this.StartYevNo.DataPropertyName = "StartYevNo";
            this.StartYevNo.HeaderText = "Baş.Mad.No";
            this.StartYevNo.MinimumWidth = 100;
            this.StartYevNo.Name = "StartYevNo";
            this.StartYevNo.ReadOnly = true;
            // 
            // EndYevNo
            // 
            this.EndYevNo.DataPropertyName = "EndYevNo";
            this.EndYevNo.HeaderText = "Bit.Mad.No";
            this.EndYevNo.MinimumWidth = 100;
            this.EndYevNo.Name = "EndYevNo";
            this.EndYevNo.ReadOnly = true;
            // 
            // FileExists
            // 
            this.FileExists.FillWeight = 120F;
            this.FileExists.HeaderText = "Dosya Durum";
            this.FileExists.MinimumWidth = 120;
            this.FileExists.Name = "FileExists";
            this.FileExists.ReadOnly = true;
            // 
            // op
            // 
            this.op.FillWeight = 71.68773F;
            this.op.HeaderText = "";
            this.op.MinimumWidth = 115;
            this.op.Name = "op";
            this.op.ReadOnly = true;
            this.op.Text = "İşlem";
            // 
            // bndPart
            // 
            this.bndPart.DataSource = typeof(EDefterLib.DataModel.PartDate);
            // 
            // btnCreateLedger
            // 
            this.btnCreateLedger.Location = new System.Drawing.Point(606, 25);
            this.btnCreateLedger.Name = "btnCreateLedger";
            this.btnCreateLedger.Size = new System.Drawing.Size(102, 23);
            this.btnCreateLedger.TabIndex = 4;
            this.btnCreateLedger.Text = "E-Defter Oluştur";
            this.btnCreateLedger.UseVisualStyleBackColor = true;
            this.btnCreateLedger.Click += new System.EventHandler(this.btnCreateLedger_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(225, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(106, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Başlangıç Madde No";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(337, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Bitiş Madde No";
            // 
            // nStart
            // 
            this.nStart.Location = new System.Drawing.Point(228, 27);
            this.nStart.Name = "nStart";
            this.nStart.Size = new System.Drawing.Size(103, 20);
            this.nStart.TabIndex = 9;
            // 
            // nEnd
            // 
            this.nEnd.Location = new System.Drawing.Point(337, 27);
            this.nEnd.Name = "nEnd";
            this.nEnd.Size = new System.Drawing.Size(103, 20);
            this.nEnd.TabIndex = 10;
            this.nEnd.ValueChanged += new System.EventHandler(this.nEnd_ValueChanged);
            this.nEnd.Validating += new System.ComponentModel.CancelEventHandler(this.nEnd_Validating);
            this.nEnd.Validated += new System.EventHandler(this.nEnd_Validated);
            // 
            // endPicker
            // 
            this.endPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endPicker.Location = new System.Drawing.Point(120, 26);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new System.Drawing.Size(102, 20);
            this.endPicker.TabIndex = 12;
            this.endPicker.ValueChanged += new System.EventHandler(this.endPicker_ValueChanged);
            // 
            // startPicker
            // 
            this.startPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startPicker.Location = new System.Drawing.Point(12, 26);
            this.startPicker.Name = "startPicker";
            this.startPicker.Size = new System.Drawing.Size(102, 20);
            this.startPicker.TabIndex = 11;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(117, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 14;
            this.label3.Text = "Bitiş Tarihi";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Başlangıç Tarihi";
            // 
            // OrderNoIntervalDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(741, 324);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.endPicker);
            this.Controls.Add(this.startPicker);
            this.Controls.Add(this.nEnd);
            this.Controls.Add(this.nStart);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCreateLedger);
            this.Controls.Add(this.grdInterval);
            this.Controls.Add(this.btnAddInterval);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "OrderNoIntervalDialog";
            this.Text = "Tarih/Madde Numarası Bazında Defter Oluşturma";
            this.Load += new System.EventHandler(this.OrderNoIntervalDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.grdInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bndPart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nStart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nEnd)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnAddInterval;
        private System.Windows.Forms.DataGridView grdInterval;
        private System.Windows.Forms.Button btnCreateLedger;
        private System.Windows.Forms.BindingSource bndPart;
        private System.Windows.Forms.DataGridViewCheckBoxColumn processedDataGridViewCheckBoxColumn;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown nStart;
        private System.Windows.Forms.NumericUpDown nEnd;
        private System.Windows.Forms.DataGridViewTextBoxColumn startDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn endDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StartYevNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn EndYevNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileExists;
        private System.Windows.Forms.DataGridViewButtonColumn op;
        private System.Windows.Forms.DateTimePicker endPicker;
        private System.Windows.Forms.DateTimePicker startPicker;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
