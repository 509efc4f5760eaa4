/*
 * A modal dialog that asks whether the generated approval files should include tax detail. The
 * caller reads AccountDetailType after ShowDialog returns. The value stays NotSet unless OK is
 * pressed with one radio button selected, because only then is the choice stored and
 * DialogResult.OK set.
 */
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Service;
using EDefterLib.utils;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EDefterLib.Enums;
using EDefterForms.Properties;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ApprovalTypeWarningDialog : Form
    {
        private RichTextBox richTextBox1;
        private RadioButton radioDetail;
        private RadioButton radioWithoutDetail;
        private Button btnOk;
        private Label label1;
        private IContainer components = null;

        /// <summary>
        /// Remains NotSet if the user closes the window without confirming, so callers must check
        /// for that value as well as for DialogResult.
        /// </summary>
        public AccountDetailType AccountDetailType { get; set; } = AccountDetailType.NotSet;

        public ApprovalTypeWarningDialog()
        {
            InitializeComponent();
            Icon = FormUtils.GetAssociatedIcon();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // When neither option is selected the user gets a warning and the dialog stays open,
            // because DialogResult is not set.
            if (!radioDetail.Checked && !radioWithoutDetail.Checked)
                MessageBox.Show(Resources.PleaseSelectApprovalAccountDetailInfo, Resources.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
            {
                // The two radio buttons share a container, so only one can be checked; this line
                // maps that one to the enum.
                AccountDetailType = radioDetail.Checked ? AccountDetailType.WithDetail : AccountDetailType.WithoutDetail;
                DialogResult = DialogResult.OK;
                Close();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ApprovalTypeWarningDialog));
            this.richTextBox1 = new RichTextBox();
            this.radioDetail = new RadioButton();
            this.radioWithoutDetail = new RadioButton();
            this.btnOk = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = DockStyle.Bottom;
            this.richTextBox1.Font = new Font("Arial", 11F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            this.richTextBox1.Location = new Point(0, 94);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new Size(625, 320);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // radioDetail
            // 
            this.radioDetail.AutoSize = true;
            this.radioDetail.Font = new Font("Arial", 10F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(162)));
            this.radioDetail.Location = new Point(12, 42);
            this.radioDetail.Name = "radioDetail";
            this.radioDetail.Size = new Size(129, 20);
            this.radioDetail.TabIndex = 1;
            this.radioDetail.TabStop = true;
            this.radioDetail.Text = "VERGİ DETAYLI";
            this.radioDetail.UseVisualStyleBackColor = true;
            // 
            // radioWithoutDetail
            // 
            this.radioWithoutDetail.AutoSize = true;
            this.radioWithoutDetail.Font = new Font("Arial", 10F, FontStyle.Bold);
            this.radioWithoutDetail.Location = new Point(12, 65);
            this.radioWithoutDetail.Name = "radioWithoutDetail";
            this.radioWithoutDetail.Size = new Size(138, 20);
            this.radioWithoutDetail.TabIndex = 2;
            this.radioWithoutDetail.TabStop = true;
            this.radioWithoutDetail.Text = "VERGİ DETAYSIZ";
            this.radioWithoutDetail.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new Point(538, 62);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "Tamam";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Arial", 11F);
            this.label1.Location = new Point(13, 13);
            this.label1.Name = "label1";
            this.label1.Size = new Size(464, 17);
            this.label1.TabIndex = 4;
            this.label1.Text = "Lüften oluşturulacak olan berat dosyalarının vergi detay içeriğini seçiniz";
            // 
            // ApprovalTypeWarningDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(625, 414);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.radioWithoutDetail);
            this.Controls.Add(this.radioDetail);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApprovalTypeWarningDialog";
            this.Text = "Uyarı - Berat Vergi Detay Seçimi";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
