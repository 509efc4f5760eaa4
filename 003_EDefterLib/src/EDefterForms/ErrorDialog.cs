/*
 * Shows an exception in a fixed-size dialog, with the message at the top and the full ToString
 * text in a hidden read-only box below.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EDefterForms.Properties;

namespace EDefterForms
{
    /// <summary>
    /// Shows an exception's message; the details button opens the full exception text below it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ErrorDialog : Form
    {
        private Label lblMessage;
        private Button btnDetail;
        private Button btnOk;
        private TextBox txtDetail;

        public ErrorDialog(Exception exception)
        {
            InitializeComponent();
            lblMessage.Text = exception.Message;
            txtDetail.Text = exception.ToString();
        }

        private void btnDetail_Click(object sender, EventArgs e)
        {
            txtDetail.Visible = !txtDetail.Visible;
            btnDetail.Image = txtDetail.Visible ? Resources.down1 : Resources.down;
            // A height of 300 fits the box, which starts at 110 and is 180 high, plus a margin;
            // 110 matches the starting height in InitializeComponent.
            ClientSize = new Size(ClientSize.Width, txtDetail.Visible ? 300 : 110);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.btnDetail = new Button();
            this.btnOk = new Button();
            this.txtDetail = new TextBox();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Location = new Point(12, 9);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(436, 60);
            // 
            // btnDetail
            // 
            this.btnDetail.Image = Resources.down;
            this.btnDetail.ImageAlign = ContentAlignment.MiddleRight;
            this.btnDetail.Location = new Point(12, 76);
            this.btnDetail.Name = "btnDetail";
            this.btnDetail.Size = new Size(100, 25);
            this.btnDetail.Text = Resources.ErrorDetail;
            this.btnDetail.TextAlign = ContentAlignment.MiddleLeft;
            this.btnDetail.Click += new EventHandler(this.btnDetail_Click);
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Location = new Point(373, 76);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 25);
            this.btnOk.Text = "Tamam";
            // 
            // txtDetail
            // 
            this.txtDetail.Location = new Point(12, 110);
            this.txtDetail.Multiline = true;
            this.txtDetail.Name = "txtDetail";
            this.txtDetail.ReadOnly = true;
            this.txtDetail.ScrollBars = ScrollBars.Both;
            this.txtDetail.Size = new Size(436, 180);
            this.txtDetail.Visible = false;
            // 
            // ErrorDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(460, 110);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnDetail);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtDetail);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ErrorDialog";
            this.Text = Resources.ApplicationError;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
