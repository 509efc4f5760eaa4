using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EDefterForms;
using EDefterLib.DataModel;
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
            Ui.Run(() => main.Invoke(null, new object[] { new[] { "HostName=127.0.0.1,1", "DatabaseName=DORLEVEL", "UserName=sa", "Password=x", "DatabaseType=MSSQL", "IsletmeKodu=1" } }), form =>
            {
                if (form is ErrorDialog)
                    error = Ui.Find<TextBox>(form, "txtDetail").Text;
                else if (form is EDefterForm)
                {
                    window = (EDefterForm)form;
                    tabs.AddRange(Ui.Find<TabControl>(form, "eDefterTabControl").TabPages.Cast<TabPage>().Select(t => t.Name));
                }
                form.Close();
            });
            // The constructor stops at new DefterService(): its first query finds no server.
            Assert.StartsWith("System.Data.SqlClient.SqlException", error);
            Assert.Null(window.Service);
            Assert.Equal(new[] { "paramsTabPage", "eDefterListTabPage", "archiveTab" }, tabs);
        }

        [Fact]
        public void NValidationDialogShowsTheMessage()
        {
            string text = null;
            Ui.Run(() => new NValidationDialog("Satır 3: tutar boş olamaz").ShowDialog(), form =>
            {
                text = Ui.Find<TextBox>(form, "txtErrorDetail").Text;
                form.Close();
            });
            Assert.Equal("Satır 3: tutar boş olamaz", text);
        }
    }
}
