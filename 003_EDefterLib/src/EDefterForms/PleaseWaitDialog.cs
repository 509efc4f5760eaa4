/*
 * Wait box with a message and a marquee bar; with ControlBox off and no buttons, the user cannot
 * close it.
 */
using System.Drawing;
using System.Windows.Forms;
using EDefterForms.Properties;

namespace EDefterForms
{
    /// <summary>
    /// Modal wait box shown while a background worker runs. It has no buttons: the worker closes
    /// it by setting DialogResult.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PleaseWaitDialog : Form
    {
        private Label lblInfo;
        private ProgressBar progressBar;

        public PleaseWaitDialog(string info)
        {
            InitializeComponent();
            lblInfo.Text = info;
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.progressBar = new ProgressBar();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new Point(12, 9);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new Size(296, 36);
            this.lblInfo.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // progressBar
            // 
            this.progressBar.Location = new Point(12, 50);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(296, 18);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            // 
            // PleaseWaitDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(320, 80);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.progressBar);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "PleaseWaitDialog";
            this.ShowInTaskbar = false;
            this.Text = Resources.PleaseWait;
            this.ResumeLayout(false);
        }
    }
}
