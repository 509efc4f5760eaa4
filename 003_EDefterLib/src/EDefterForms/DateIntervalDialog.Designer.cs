namespace EDefterForms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using EDefterLib.DataModel;

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public partial class DateIntervalDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnAddInterval;
        private System.Windows.Forms.DateTimePicker startPicker;
        private System.Windows.Forms.DateTimePicker endPicker;
        private System.Windows.Forms.DataGridView grdInterval;
        private System.Windows.Forms.Button btnCreateLedger;
        private System.Windows.Forms.BindingSource bndPart;
        private System.Windows.Forms.DataGridViewCheckBoxColumn processedDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn startDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn endDateDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn StartYevNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn EndYevNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn FileExists;
        private System.Windows.Forms.DataGridViewButtonColumn op;
        public global::EDefterLib.Service.IDefterService Service { get; set; }
        public List<PartDate> PartList => _dates;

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
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.btnAddInterval = new System.Windows.Forms.Button();
            this.startPicker = new System.Windows.Forms.DateTimePicker();
            this.endPicker = new System.Windows.Forms.DateTimePicker();
            this.grdInterval = new System.Windows.Forms.DataGridView();
            this.btnCreateLedger = new System.Windows.Forms.Button();
            this.bndPart = new System.Windows.Forms.BindingSource(this.components);
            this.startDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.endDateDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StartYevNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.EndYevNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FileExists = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.op = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grdInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bndPart)).BeginInit();
            this.SuspendLayout();
            // 
            // btnAddInterval
            // 
            this.btnAddInterval.Location = new System.Drawing.Point(228, 10);
            this.btnAddInterval.Name = "btnAddInterval";
            this.btnAddInterval.Size = new System.Drawing.Size(102, 23);
            this.btnAddInterval.TabIndex = 0;
            this.btnAddInterval.Text = "Tarih Aralığı Ekle";
            this.btnAddInterval.UseVisualStyleBackColor = true;
            this.btnAddInterval.Click += new System.EventHandler(this.btnAddInterval_Click);
            // 
            // startPicker
            // 
            this.startPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.startPicker.Location = new System.Drawing.Point(12, 12);
            this.startPicker.Name = "startPicker";
            this.startPicker.Size = new System.Drawing.Size(102, 20);
            this.startPicker.TabIndex = 1;
            // 
            // endPicker
            // 
            this.endPicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.endPicker.Location = new System.Drawing.Point(120, 12);
            this.endPicker.Name = "endPicker";
            this.endPicker.Size = new System.Drawing.Size(102, 20);
            this.endPicker.TabIndex = 2;
            // 
            // grdInterval
            // 
            this.grdInterval.AllowUserToAddRows = false;
            this.grdInterval.AllowUserToDeleteRows = false;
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
            this.grdInterval.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.grdInterval.Location = new System.Drawing.Point(0, 65);
            this.grdInterval.Name = "grdInterval";
            this.grdInterval.ReadOnly = true;
            this.grdInterval.Size = new System.Drawing.Size(741, 259);
            this.grdInterval.TabIndex = 3;
            this.grdInterval.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.grdInterval_CellContentClick);
            this.grdInterval.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.grdInterval_CellFormatting);
            this.grdInterval.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.grdInterval_CellPainting);
            // 
            // btnCreateLedger
            // 
            this.btnCreateLedger.Location = new System.Drawing.Point(336, 10);
            this.btnCreateLedger.Name = "btnCreateLedger";
            this.btnCreateLedger.Size = new System.Drawing.Size(102, 23);
            this.btnCreateLedger.TabIndex = 4;
            this.btnCreateLedger.Text = "E-Defter Oluştur";
            this.btnCreateLedger.UseVisualStyleBackColor = true;
            this.btnCreateLedger.Click += new System.EventHandler(this.btnCreateLedger_Click);
            // 
            // bndPart
            // 
            this.bndPart.DataSource = typeof(EDefterLib.DataModel.PartDate);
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
            this.op.FillWeight = 115F;
            this.op.HeaderText = "";
            this.op.MinimumWidth = 115;
            this.op.Name = "op";
            this.op.ReadOnly = true;
            this.op.Text = "İşlem";
            // 
            // DateIntervalDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(741, 324);
            this.Controls.Add(this.btnCreateLedger);
            this.Controls.Add(this.grdInterval);
            this.Controls.Add(this.endPicker);
            this.Controls.Add(this.startPicker);
            this.Controls.Add(this.btnAddInterval);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateIntervalDialog";
            this.Text = "Tarih Bazında Defter Oluşturma";
            ((System.ComponentModel.ISupportInitialize)(this.grdInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bndPart)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private void grdInterval_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
        }
    }
}
