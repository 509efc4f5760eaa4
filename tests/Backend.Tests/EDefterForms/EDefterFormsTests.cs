/*
 * Drives the e-ledger main window and several of its dialogs on a UI loop, reading controls by
 * name from each form as it appears and then closing it or clicking its buttons. Services are
 * replaced by Fake<IDefterService> objects given a map from method name to a function over the
 * call arguments. Values are captured into locals inside the form callback and asserted once
 * Ui.Run returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EDefterForms;
using EDefterLib.DataModel;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;
using Xunit;

namespace Backend.Tests.EDefterForms
{
    /// <summary>
    /// The e-ledger window and its dialogs under Xvfb, each shown as the forms show it and closed
    /// by the test once it is up.
    /// </summary>
    public class EDefterFormsTests
    {
        [Fact]
        public void HostOpensTheWindowWhichReportsTheMissingDatabase()
        {
            string error = null;
            EDefterForm window = null;
            var tabs = new List<string>();
            // ErpHost's Main, as the example host runs: port 1 of this machine has no SQL Server.
            var main = Type.GetType("ErpHost.Program, ErpHost").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            // The host gets a SQL Server address on the loopback interface at port 1. The callback
            // sees both the error dialog and the main window and closes each one.
            Ui.Run(() => main.Invoke(null, new object[] { new[] { "HostName=127.0.0.1,1", "DatabaseName=DORLEVEL", "UserName=sa", "Password=x", "DatabaseType=MSSQL", "IsletmeKodu=1" } }), form =>
            {
                if (form is ErrorDialog)
                    error = Ui.Find<TextBox>(form, "txtDetail").Text;
                else if (form is EDefterForm)
                {
                    window = (EDefterForm)form;
                    // Tab page names are taken in TabPages order, which is the order the assertion
                    // below compares.
                    tabs.AddRange(Ui.Find<TabControl>(form, "eDefterTabControl").TabPages.Cast<TabPage>().Select(t => t.Name));
                }
                form.Close();
            });
            // The constructor stops at new DefterService(): its first query finds no server.
            Assert.StartsWith("System.Data.SqlClient.SqlException", error);
            // A null Service with the window still shown means the form opened even though its
            // service could not be built, so the test supplies its own fake below.
            Assert.Null(window.Service);
            Assert.Equal(new[] { "paramsTabPage", "eDefterListTabPage", "archiveTab" }, tabs);

            // Creating a ledger first checks the earlier months; a ledger report (Tip 2) is no ledger there.
            window.Service = new Fake<IDefterService>(new Dictionary<string, Func<object[], object>>
            {
                ["GetBFormMas"] = a => new DefterData { FISCALYEARSTART = new DateTime(2024, 1, 1), FISCALYEAREND = new DateTime(2024, 12, 31) },
                ["GetCreatedDeftersInFiscal"] = a => new List<NEdefter> { new NEdefter { YilKodu = 2024, AyKodu = 1, Tip = 2 } },
                ["AddLog"] = a => null
            }).Object;
            window.SelectedYear = 2024;
            window.SelectedMonth = 3;
            // The method is private, so it is reached by reflection as a non-public instance
            // method.
            var check = typeof(EDefterForm).GetMethod("HasNotApprovedPreviousMonth", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // With one Tip 2 entry for 2024-01 and March 2024 selected, the Tip filter leaves the
            // existing list empty, so the method returns false before any month gap is computed.
            Assert.False((bool)check.Invoke(window, null));
        }

        [Fact]
        public void NValidationDialogShowsTheMessage()
        {
            string text = null;
            // The message goes in through the constructor and must appear unchanged in
            // txtErrorDetail.
            Ui.Run(() => new NValidationDialog("Satır 3: tutar boş olamaz").ShowDialog(), form =>
            {
                text = Ui.Find<TextBox>(form, "txtErrorDetail").Text;
                form.Close();
            });
            Assert.Equal("Satır 3: tutar boş olamaz", text);
        }

        [Fact]
        public void SignatureInfoDialogShowsTheResultsOfLedgerAndBerat()
        {
            var ledger = Path.GetTempFileName();
            var berat = Path.GetTempFileName();
            File.WriteAllText(ledger, TestSignature.Sign("<defter><kayit>Kasa</kayit></defter>"));
            // The berat is changed after signing, 1500 becoming 1600, so its content no longer
            // matches what was signed and its consistency row is expected to be Nok while the
            // ledger's stays Ok.
            File.WriteAllText(berat, TestSignature.Sign("<berat><toplam>1500</toplam></berat>").Replace("1500", "1600"));
            // FetchDefterInfo echoes the key it is given and marks the entry as
            // DefterTypeEnum.YevmiyeDefter; ExtractXmls hands back the two temporary files in
            // ledger, then berat order.
            var service = new Fake<IDefterService>(new Dictionary<string, Func<object[], object>>
            {
                ["FetchDefterInfo"] = a => new NEdefter { IncKeyNo = (int)a[0], Tip = (int)DefterTypeEnum.YevmiyeDefter },
                ["ExtractXmls"] = a => new[] { ledger, berat }
            }).Object;
            var tabs = new Dictionary<string, List<global::SignatureVerifier.VerificationResult>>();
            Ui.Run(() => new SignatureInfoDialog(service, 7).ShowDialog(), form =>
            {
                // An error dialog fails the test with its detail text, so a dialog that cannot
                // verify does not pass silently.
                if (form is ErrorDialog) throw new Exception(Ui.Find<TextBox>(form, "txtDetail").Text);
                var tabControl = form.Controls.OfType<TabControl>().SingleOrDefault();
                // Forms without a tab control are skipped and left open; SingleOrDefault also
                // throws if a form holds more than one.
                if (tabControl == null) return;
                foreach (TabPage page in tabControl.TabPages)
                    tabs[page.Text] = (List<global::SignatureVerifier.VerificationResult>)Ui.Find<DataGridView>(page, "grdSignatureInfo").DataSource;
                form.Close();
            });
            File.Delete(ledger);
            File.Delete(berat);
            Assert.Equal(new[] { "Yevmiye Defteri", "Yevmiye Defteri Beratı" }, tabs.Keys);
            Assert.Equal(global::SignatureVerifier.VerificationStatus.Ok, tabs["Yevmiye Defteri"].Single(r => r.Label == "İmza Tutarlılığı").Status);
            Assert.Equal(global::SignatureVerifier.VerificationStatus.Nok, tabs["Yevmiye Defteri Beratı"].Single(r => r.Label == "İmza Tutarlılığı").Status);
        }

        [Fact]
        public void ApprovalTypeWarningDialogReturnsTheChosenDetail()
        {
            AccountDetailType chosen = AccountDetailType.NotSet;
            string text = null;
            Ui.Run(() =>
            {
                using (var dialog = new ApprovalTypeWarningDialog())
                    if (dialog.ShowDialog() == DialogResult.OK) chosen = dialog.AccountDetailType;
            }, form =>
            {
                text = Ui.Find<RichTextBox>(form, "richTextBox1").Text;
                // Checking radioDetail before clicking OK selects the WithDetail choice that the
                // assertion expects.
                Ui.Find<RadioButton>(form, "radioDetail").Checked = true;
                Ui.Find<Button>(form, "btnOk").PerformClick();
            });
            Assert.Equal(AccountDetailType.WithDetail, chosen);
            Assert.Contains("VERGİ DETAYLI", text);
        }

        [Fact]
        public void AccountDetailDialogOpensForTheTaxDetailAccounts()
        {
            // A berat with tax detail carries both sides of every tax-detail account (AddTaxDetailGroupedAccountTotals).
            var totals = new ParsedAccountTotal { NumberofEntries = 12, AccountDetailType = AccountDetailType.WithDetail, AccountTotals = new List<GroupedAccountTotal>() };
            // Five accounts on both sides give ten totals of 1180.50 each; the test checks only
            // that the dialog opens with them.
            foreach (var account in new[] { "191", "391", "600", "601", "602" })
                foreach (var side in new[] { "1", "2" })
                    totals.AccountTotals.Add(new GroupedAccountTotal { AccountMainId = account, DebitCredit = side, Amount = 1180.50m });
            var shown = false;
            Ui.Run(() => new AccountDetailDialog(totals).ShowDialog(), form =>
            {
                shown = form is AccountDetailDialog;
                form.Close();
            });
            Assert.True(shown);
        }

        [Fact]
        public void ValidationDialogListsTheFindingsOfEachFile()
        {
            // LedgerValidationResults is filled by a collection initializer, which adds to the
            // collection the property already holds instead of assigning a new one.
            var results = new SchValidationResults
            {
                LedgerFileName = "1234567890-202403-Y-000000.xml",
                LedgerValidationResults =
                {
                    new LedgerValidationResult { Message = "Tutar boş olamaz", Location = "/defter/kayit[1]", Result = ValidationResultEnum.Error, ValidatorType = ValidatorTypeEnum.Schematron },
                    new LedgerValidationResult { Message = "Eksik alan", Location = "/defter", Result = ValidationResultEnum.Warning, ValidatorType = ValidatorTypeEnum.Schema }
                }
            };
            var rows = new Dictionary<string, int>();
            Ui.Run(() => new ValidationDialog(results).ShowDialog(), form =>
            {
                foreach (TabPage page in Ui.Find<TabControl>(form, "tabResults").TabPages)
                    rows[page.Text] = page.Controls.OfType<DataGridView>().Single().Rows.Count;
                form.Close();
            });
            Assert.Equal(new Dictionary<string, int> { ["1234567890-202403-Y-000000.xml"] = 2 }, rows);
        }

        [Fact]
        public void ShareAllowInfoDialogStoresTheAnswer()
        {
            var stored = new List<EdefterReg>();
            var service = new Fake<IDefterService>(new Dictionary<string, Func<object[], object>>
            {
                ["AddReg"] = a => { stored.Add((EdefterReg)a[0]); return null; }
            }).Object;
            // The dialog is shown twice, answered No and then Yes; across both runs exactly one
            // AddReg call is expected, and its key, name and number are checked below.
            foreach (var button in new[] { "btnNo", "btnYes" })
                Ui.Run(() => new ShareAllowInfoDialog(service).ShowDialog(), form => Ui.Find<Button>(form, button).PerformClick());
            var reg = Assert.Single(stored);
            Assert.Equal(("EDEFTER", "NOTSHOWOFFER", 1), (reg.RegKey, reg.RegName, reg.RegNumberVal));
        }
    }
}
