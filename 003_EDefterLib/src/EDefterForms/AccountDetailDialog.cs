/*
 * Shows a read-only HTML table of account totals built from a ParsedAccountTotal. Values are
 * filled positionally into the Resources.AccountDetailHtml template with String.Format. Slot {0}
 * is a CSS display toggle, {1} is the entry count, and each account then takes four slots in
 * ascending account-id order: id, description, debit total and credit total.
 */
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Service;
using EDefterLib.utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EDefterForms.Properties;

namespace EDefterForms
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class AccountDetailDialog : Form
    {
        private WebBrowser webBrowser1;
        private IContainer components = null;

        public AccountDetailDialog(ParsedAccountTotal parsedAccountTotal)
        {
            InitializeComponent();
            Icon = FormUtils.GetAssociatedIcon();

            // Turning navigation off keeps the generated page in place; links inside it cannot
            // replace it.
            webBrowser1.AllowNavigation = false;

            List<string> args = new List<string>();

            // The entry-count row is hidden when there are no entries. With zero entries {0}
            // becomes "display:none" and {1} becomes "0".
            args.Add((parsedAccountTotal.NumberofEntries != 0 ? "display:''" : "display:none"));
            args.Add(parsedAccountTotal.NumberofEntries.ToString());

            // With two accounts the args list ends up with 2 + 2×4 = 10 items, so the template
            // must use {2}..{9}. A template that uses more placeholders than there are arguments
            // makes String.Format throw a FormatException.
            var distinctAccounts = parsedAccountTotal.AccountTotals.Select(t => t.AccountMainId).Distinct().OrderBy(t => t);

            foreach (var distinctAccount in distinctAccounts)
            {
                // Each account needs both a "D" row and a "C" row. First throws
                // InvalidOperationException if either one is missing, and the dialog is then never
                // built.
                var debitAcc = parsedAccountTotal.AccountTotals.First(t => t.AccountMainId.Equals(distinctAccount) && t.DebitCreditCode.Equals("D"));
                var creditAcc = parsedAccountTotal.AccountTotals.First(t => t.AccountMainId.Equals(distinctAccount) && t.DebitCreditCode.Equals("C"));
                // The description is taken from the first row found for the account, whichever
                // side that row is.
                var accDesc = parsedAccountTotal.AccountTotals.First(t => t.AccountMainId.Equals(distinctAccount)).AccountMainDescription;

                args.Add(distinctAccount);
                args.Add(accDesc);
                // N2 formats with the current culture's separators, so Turkish settings turn
                // 1234.5 into "1.234,50".
                args.Add(String.Format("{0:N2}", debitAcc.Amount));
                args.Add(String.Format("{0:N2}", creditAcc.Amount));
            }

            var xyz = String.Format(Resources.AccountDetailHtml, args.ToArray());

            webBrowser1.DocumentText = xyz;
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
            this.webBrowser1 = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new Point(0, 0);
            this.webBrowser1.MinimumSize = new Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new Size(569, 405);
            this.webBrowser1.TabIndex = 0;
            // 
            // AccountDetailDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(569, 405);
            this.Controls.Add(this.webBrowser1);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccountDetailDialog";
            this.Text = "Vergi Detayı";
            this.ResumeLayout(false);
        }
    }
}
