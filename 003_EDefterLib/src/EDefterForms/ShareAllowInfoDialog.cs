/*
 * Each button runs its click handler and closes the dialog with its own DialogResult, so the
 * caller reads Yes or No from ShowDialog. Meanwhile, the handler writes the answer through the
 * injected service.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.DataModel;
using EDefterLib.Service;
using EDefterLib.utils;

namespace EDefterForms
{
    /// <summary>
    /// Asks whether the archived e-ledgers may be shared with banks. The answer is stored as the
    /// registry row that CheckLedgerAllowInfoShow looks for (1 = yes, 0 = no), so the offer is not
    /// shown again; a "no" without the checkbox stores nothing and the offer comes back.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ShareAllowInfoDialog : Form
    {
        private Label lblQuestion;
        private CheckBox chkNotShowAgain;
        private Button btnYes;
        private Button btnNo;

        public IDefterService Service { get; set; }

        public ShareAllowInfoDialog(IDefterService service)
        {
            Service = service;
            InitializeComponent();
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            SaveAnswer(1);
        }

        private void btnNo_Click(object sender, EventArgs e)
        {
            if (chkNotShowAgain.Checked) SaveAnswer(0);
        }

        /// <summary>
        /// The answer goes into RegNumberVal under the fixed key and name; Yes stores 1 whether or
        /// not the checkbox is ticked.
        /// </summary>
        private void SaveAnswer(int allow)
        {
            Service.AddReg(new EdefterReg
            {
                RegKey = Constants.EDefterAllowShareInfoRegistryKey,
                RegName = Constants.EDefterAllowShareInfoRegistryName,
                RegNumberVal = allow
            });
        }

        private void InitializeComponent()
        {
            this.lblQuestion = new Label();
            this.chkNotShowAgain = new CheckBox();
            this.btnYes = new Button();
            this.btnNo = new Button();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.Location = new Point(12, 9);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new Size(360, 60);
            this.lblQuestion.Text = Resources.WantToShareAllowEledgersWithBanks;
            // 
            // chkNotShowAgain
            // 
            this.chkNotShowAgain.AutoSize = true;
            this.chkNotShowAgain.Location = new Point(12, 78);
            this.chkNotShowAgain.Name = "chkNotShowAgain";
            this.chkNotShowAgain.Text = Resources.NotShowOfferAgain;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Location = new Point(216, 104);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(75, 23);
            this.btnYes.Text = "Evet";
            this.btnYes.Click += new EventHandler(this.btnYes_Click);
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Location = new Point(297, 104);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(75, 23);
            this.btnNo.Text = "Hayır";
            this.btnNo.Click += new EventHandler(this.btnNo_Click);
            // 
            // ShareAllowInfoDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(384, 139);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.chkNotShowAgain);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ShareAllowInfoDialog";
            this.Text = "E-Defter Paylaşım İzni";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
