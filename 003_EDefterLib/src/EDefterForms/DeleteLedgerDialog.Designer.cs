namespace EDefterForms
{
    partial class DeleteLedgerDialog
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

        private void InitializeComponent()
        {
            this.yilCmb = new System.Windows.Forms.ComboBox();
            this.ayCmb = new System.Windows.Forms.ComboBox();
            this.yearLbl = new System.Windows.Forms.Label();
            this.monthCodeLbl = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.lblDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // yilCmb
            // 
            this.yilCmb.DisplayMember = "Value";
            this.yilCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.yilCmb.FormattingEnabled = true;
            this.yilCmb.Location = new System.Drawing.Point(114, 9);
            this.yilCmb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.yilCmb.Name = "yilCmb";
            this.yilCmb.Size = new System.Drawing.Size(238, 28);
            this.yilCmb.TabIndex = 11;
            // 
            // ayCmb
            // 
            this.ayCmb.DisplayMember = "Value";
            this.ayCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ayCmb.FormattingEnabled = true;
            this.ayCmb.Location = new System.Drawing.Point(114, 51);
            this.ayCmb.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ayCmb.Name = "ayCmb";
            this.ayCmb.Size = new System.Drawing.Size(238, 28);
            this.ayCmb.TabIndex = 13;
            // 
            // yearLbl
            // 
            this.yearLbl.AutoSize = true;
            this.yearLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.yearLbl.Location = new System.Drawing.Point(18, 14);
            this.yearLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.yearLbl.Name = "yearLbl";
            this.yearLbl.Size = new System.Drawing.Size(21, 13);
            this.yearLbl.TabIndex = 10;
            this.yearLbl.Text = "Yıl";
            // 
            // monthCodeLbl
            // 
            this.monthCodeLbl.AutoSize = true;
            this.monthCodeLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.monthCodeLbl.Location = new System.Drawing.Point(18, 55);
            this.monthCodeLbl.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.monthCodeLbl.Name = "monthCodeLbl";
            this.monthCodeLbl.Size = new System.Drawing.Size(21, 13);
            this.monthCodeLbl.TabIndex = 12;
            this.monthCodeLbl.Text = "Ay";
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(476, 242);
            this.btnDelete.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(88, 35);
            this.btnDelete.TabIndex = 15;
            this.btnDelete.Text = "Sil";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // txtDescription
            // 
            this.txtDescription.Location = new System.Drawing.Point(114, 92);
            this.txtDescription.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(448, 138);
            this.txtDescription.TabIndex = 14;
            // 
            // lblDescription
            // 
            this.lblDescription.AutoSize = true;
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(162)));
            this.lblDescription.Location = new System.Drawing.Point(18, 145);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(58, 13);
            this.lblDescription.TabIndex = 16;
            this.lblDescription.Text = "Açıklama";
            // 
            // DeleteLedgerDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(602, 295);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.yilCmb);
            this.Controls.Add(this.ayCmb);
            this.Controls.Add(this.yearLbl);
            this.Controls.Add(this.monthCodeLbl);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeleteLedgerDialog";
            this.Text = "Defter Sil";
            this.Load += new System.EventHandler(this.DeleteLedgerDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox yilCmb;
        private System.Windows.Forms.ComboBox ayCmb;
        private System.Windows.Forms.Label yearLbl;
        private System.Windows.Forms.Label monthCodeLbl;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label lblDescription;
    }
}
