namespace EDefterForms
{
    partial class NValidationDialog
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
            this.txtErrorDetail = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtErrorDetail
            // 
            this.txtErrorDetail.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtErrorDetail.Location = new System.Drawing.Point(0, 0);
            this.txtErrorDetail.Multiline = true;
            this.txtErrorDetail.Name = "txtErrorDetail";
            this.txtErrorDetail.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtErrorDetail.Size = new System.Drawing.Size(723, 382);
            this.txtErrorDetail.TabIndex = 1;
            // 
            // ValidationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(723, 382);
            this.Controls.Add(this.txtErrorDetail);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValidationDialog";
            this.Text = "Veri Kontrol Sonuçları";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox txtErrorDetail;


    }
}
