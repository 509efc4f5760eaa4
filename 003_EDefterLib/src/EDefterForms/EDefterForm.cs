
/*
 * Builds the ledger form, sets application-wide values in the static ConnectionParams and creates
 * the DefterService that later steps call. The constructor runs in a fixed order: controls, global
 * settings, proxy, service and rights, then the visibility of rights-dependent menu items, the
 * save path, combo items, the ledger list and the archive tab. Any exception raised during
 * construction is shown in a dialog instead of propagating. A missing-signature-settings error
 * also sets a flag that the Load handler reads to close the form. A static assembly resolver loads
 * IKVM and saxon DLLs from a Temelset\TUIK folder, turning mapped drive letters into their
 * registry-recorded remote paths.
 */
using EDefterLib;
using EDefterLib.db;
using EDefterLib.DataModel;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.Service;
using EDefterLib.utils;


using Microsoft.Win32;


using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Security;
using System.Windows.Forms;

using Convert = System.Convert;
using File = System.IO.File;
using Path = System.IO.Path;

namespace EDefterForms
{
    [ComVisible(false)]
    public partial class EDefterForm : Form
    {
        #region Controls

        private System.ComponentModel.IContainer components = null;
        private TabControl eDefterTabControl;
        private TabPage paramsTabPage;
        private TabPage eDefterListTabPage;
        private Button edefterOlusturBtn;
        private Label monthCodeLbl;
        private DataGridView edefterGridView;
        private BindingSource eDefterBindingSource;
        private ProgressBar progressBar;
        private BackgroundWorker backgroundWorker;
        private Label progressLbl;
        private Label yearLbl;
        private Panel progressInfoBox;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem showDefterXml;
        private ToolStripMenuItem uploadDefterOnay;
        private ToolStripMenuItem downloadDefterZip;
        private ComboBox ayCmb;
        private ComboBox cmbTipFilter;
        private Label lblTip;
        private ComboBox cmbAyFilter;
        private Label lblAy;
        private ComboBox cmbYilFilter;
        private Label lblYil;
        private Button btnFilter;
        private Button btnClearFilter;
        private FolderBrowserDialog saveDefterDialog;
        private Label lblSavePath;
        private LinkLabel lnkSavePathRemark;
        private LinkLabel lnkPath;
        private FlowLayoutPanel flowLayoutPath;
        private OpenFileDialog openFileDialogOnay;
        private System.Windows.Forms.Timer opTimer;
        private Label lblTimer;
        private Button btnSendAndReceive;
        private ProgressBar prgBarSendReceive;
        private BackgroundWorker sendAndReciveWorker;
        private ToolStripMenuItem showSignatureInfo;
        private ComboBox yilCmb;
        private Label lblPart;
        private Label lblSubelerDahil;
        private CheckBox chkSubelerDahil;
        private Label lblCurrency;
        private CheckBox chkCurrency;
        private Label lblCurrencyWarning;
        private Button btnUploadLedger;
        private Button btnInterval;
        private Button btnDeleteLedger;
        private MenuStrip menuStrip1;
        private ToolStripMenuItem menuToolStripMenuItem;
        private ToolStripMenuItem defterYukleToolStripMenuItem;
        private ToolStripMenuItem defterSilToolStripMenuItem;
        private ToolStripMenuItem logBilgileriniGoruntuleToolStripMenuItem;
        private ToolStripMenuItem tarihBazindaDefterOlusturToolStripMenuItem;
        private ToolStripMenuItem createLedgerByOrderNoToolStripMenuItem;
        private ToolStripMenuItem schematronLedgerControlToolStripMenuItem;
        private GroupBox grpSummary;
        private Label lblTotalDebitData;
        private Label lblLastSiraNoData;
        private Label lblLastFisNoData;
        private Label lblLastMaddeNoData;
        private Label label5;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label lblSonMaddeNo;
        private Label lblTotalCreditData;
        private ToolStripMenuItem archiveLedgerToolStripMenuItem;
        private TabPage archiveTab;
        private Label label7;
        private Label label6;
        private Button btnArcClearFilter;
        private Button btnArcFilter;
        private ComboBox cmbArcTipFilter;
        private ComboBox cmbArcAyFilter;
        private ComboBox cmbArcYilFilter;
        private Label label1;
        private DataGridView arcGridView;
        private BindingSource arhiveBindingSource;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private LinkLabel lnkAccountDetails;
        private Label lblIncKeyno;
        private DataGridViewTextBoxColumn incKeyNoDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn sirketDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn ısletmeKoduDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn subeKoduDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn ayKoduDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn yilKoduDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn ayAsStringDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn tipDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn tipAsStringDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dosyaAdiDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn arsvDrmDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn arsvSrvDrmDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn arsvSrvDrmAckDataGridViewTextBoxColumn;
        private Label lblYilHint;
        private ContextMenuStrip contextMenuStripEx;
        private ToolStripMenuItem sortOpenCloseVoucher;
        private CheckBox chkUseLedgerReport;
        private Label lblLedgerReportUse;
        private ComboBox SignTypeCmb;
        private Label SignTypeLbl;
        private DataGridViewTextBoxColumn sirketDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn IncKeyNo;
        private DataGridViewTextBoxColumn ısletmeKoduDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn subeKoduDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn yilKoduDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn ayKoduDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn AyAsString;
        private DataGridViewTextBoxColumn tipDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn tipAsStringDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn defterDosyaAdiDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn beratDosyaAdiDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn durumDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn durumAsStringDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn prgVersionDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn kayitTarihiDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn OnayTarihi;
        private DataGridViewTextBoxColumn ServisDurumBilgi;
        private DataGridViewTextBoxColumn MuhurTipDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn MuhurlemeTipAsStringDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn LastFisNo;
        private DataGridViewTextBoxColumn LastMaddeNo;
        private DataGridViewTextBoxColumn TotalDebit;
        private DataGridViewTextBoxColumn TotalCredit;

        #endregion

        #region Properties

        /// <summary>
        /// Set only by the SignatureSettingsNotFoundException catch in the constructor;
        /// EDefterForm_Load reads it and closes the form once it starts loading.
        /// </summary>
        private bool HasSignatureSettingException = false;

        public IDefterService Service { get; set; }

        private TimeSpan _currentElapsedTime = TimeSpan.Zero;

        public int SelectedYear { get; set; }
        public int SelectedMonth { get; set; }

        #region my
        public int PartialPartCount { get; set; }
        public int TotalPartCount { get; set; }
        public int CurrentPartCount { get; set; }
        public int PartialEnvanterPartCount { get; set; }
        #endregion

        #endregion

        #region Contructor

        public EDefterForm()
        {
            try
            {
                // Must run first: every later line touches designer-created controls, and those
                // fields stay null until this call creates them.
                InitializeComponent();
                Load += EDefterForm_Load;

                ClearSummary();
                grpSummary.Visible = false;


                // The handler is static and attached to the whole AppDomain, so it answers failed
                // loads anywhere in the process, not just for this form; each construction adds
                // one more subscription.
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
                lblTimer.Text = string.Empty;
                lblPart.Text = string.Empty;
                Icon = FormUtils.GetAssociatedIcon();
                createLedgerByOrderNoToolStripMenuItem.Visible = true;
                btnSendAndReceive.Visible = true;
                btnInterval.Visible = false;
                ConnectionParams.AccountDetailType = AccountDetailType.NotSet;
                ConnectionParams.AppVersion = new Version(9, 0, 70, 5);
                ConnectionParams.TemelSetProductVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().Modules[0].FileName).ProductMajorPart;
                // These globals are reset to 0 and false on every construction, overwriting
                // whatever an earlier form instance left in ConnectionParams.
                ConnectionParams.TimeStampRequiredDays = 0;

                ConnectionParams.UseLedgerReport = false;

                ConfigureProxy();



                // When launched from Wings the window cannot be maximized or minimized, and
                // further down the save-path link is disabled.
                if (ConnectionParams.FromWings)
                {
                    MaximizeBox = false;
                    MinimizeBox = false;
                }

                Service = new DefterService();
                // The user is fetched and stored before SetRights runs, and the right flags tested
                // below are read from ConnectionParams only after SetRights and ClearCache have
                // both run.
                ConnectionParams.DorlevelUser = Service.GetDorlevelUser();
                Service.SetRights();
                Service.ClearCache();

                // Admins keep every item visible, including the order-number item forced visible
                // earlier. Non-admins always lose the upload and schematron items, and lose delete
                // and create-by-order-number only when the matching right flag is false.
                if (!ConnectionParams.IsAdmin)
                {
                    defterYukleToolStripMenuItem.Visible = false;
                    schematronLedgerControlToolStripMenuItem.Visible = false;

                    if (!ConnectionParams.HasDeleteLedgerRight)
                    {
                        defterSilToolStripMenuItem.Visible = false;
                    }

                    if (!ConnectionParams.HasCreateLedgerByOrderNoRight)
                    {
                        createLedgerByOrderNoToolStripMenuItem.Visible = false;
                    }
                }

                CheckSavePath();

                if (ConnectionParams.FromWings)
                {
                    lnkPath.Enabled = false;
                }
                // The Oracle client identifier is set only for Oracle connections; other database
                // types skip this call.
                if (ConnectionParams.DbType == DbTypeEnum.Oracle) Service.SetOracleClientIdentifier();
                // Exactly 1 hides the branch checkbox and its label; any other value shows them.
                if (ConnectionParams.SubelerDahilMi == 1)
                {
                    lblSubelerDahil.Visible = false;
                    chkSubelerDahil.Visible = false;
                }
                else
                {
                    lblSubelerDahil.Visible = true;
                    chkSubelerDahil.Visible = true;
                }
                // Combo items are filled before the ledger list is bound.
                SetComboItems();
                BindCreatedDefters();
                // Separators are added at both ends of the menu strip, index 0 and the end,
                // framing the designer's items.
                menuStrip1.Items.Insert(0, new ToolStripSeparator());
                menuStrip1.Items.Add(new ToolStripSeparator());

                // When CheckArchiveInfo is false, the archive tab is removed from the tab control
                // entirely and its menu item is hidden; otherwise the archived ledgers are bound
                // now.
                if (CheckArchiveInfo())
                {
                    archiveLedgerToolStripMenuItem.Visible = true;
                    archiveTab.Visible = true;
                    BindArchivedLedgers();
                }
                else
                {
                    archiveLedgerToolStripMenuItem.Visible = false;
                    eDefterTabControl.TabPages.Remove(archiveTab);
                }

                // Brings the menu checkmark in line with the stored ordering setting so the menu
                // reflects it on first display.
                sortOpenCloseVoucher.Checked = ConnectionParams.SortByOpenCloseVoucher;
            }
            catch (SignatureSettingsNotFoundException exception)
            {
                HasSignatureSettingException = true;
                ShowThreadExceptionDialog(exception);
            }
            catch (Exception exception)
            {
                ShowThreadExceptionDialog(exception);
            }
        }

        private void EDefterForm_Load(object sender, EventArgs e)
        {
            // Closing happens here rather than in the constructor, so the error dialog has already
            // been shown before the form goes away.
            if (HasSignatureSettingException) Close();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Resolves only assemblies whose names start with "IKVM" or "saxon" (case-insensitive);
        /// every other request is answered with null, so the runtime's normal resolution applies.
        /// </summary>
        private static System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (!args.Name.StartsWith("IKVM", StringComparison.InvariantCultureIgnoreCase) && !args.Name.StartsWith("saxon", StringComparison.InvariantCultureIgnoreCase))
                return null;

            // Directory of the executing assembly's code base. For example, a file in C:\App\bin
            // yields C:\App\bin, and the line after next takes its parent and appends
            // Temelset\TUIK, giving C:\App\Temelset\TUIK.
            var settingFolderPath = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            // Without a directory there is no folder to probe, so the request falls back to normal
            // resolution.
            if (settingFolderPath == null) return null;
            var idaFolder = GetNetworkLocation(Path.Combine(Path.Combine(Directory.GetParent(settingFolderPath).ToString(), "Temelset", "TUIK")));
            var dir = new DirectoryInfo(idaFolder);
            // Throws if the folder does not exist; nothing in this handler catches that.
            var dllFiles = dir.GetFiles("*.dll");

            // The simple name is taken from the full display name (an IKVM.Runtime request with
            // version and culture parts becomes IKVM.Runtime.dll) and compared with == against
            // each file name, so the match is case-sensitive.
            var dllFile = dllFiles.FirstOrDefault(fi => fi.Name == $"{new System.Reflection.AssemblyName(args.Name).Name}.dll");
            // The DLL is read into a byte array and loaded from those bytes, with its path
            // translated again in case it uses a mapped drive.
            return dllFile == null ? null : AppDomain.CurrentDomain.Load(File.ReadAllBytes(GetNetworkLocation(dllFile.FullName)));

        }

        /// <summary>
        /// Turns a path that starts with a drive letter into one based on the drive's RemotePath
        /// value under HKCU\Network. For example, Z:\Apps\x with Z mapped to remote path R becomes
        /// R\Apps\x. Paths without a drive letter, or with an unmapped drive, come back unchanged.
        /// </summary>
        private static string GetNetworkLocation(string rootFolder)
        {
            try
            {
                // Requires more than two characters, so a bare "Z:" is never translated.
                if (rootFolder.Length > 2 && rootFolder[1] == ':')
                {
                    var driver = rootFolder[0];
                    if (driver >= 'a' && driver <= 'z' || driver >= 'A' && driver <= 'Z')
                    {
                        var rk = Registry.CurrentUser.OpenSubKey("Network");
                        if (rk != null)
                            foreach (var keyName in rk.GetSubKeyNames())
                            {
                                var key = rk.OpenSubKey(keyName);
                                // Registry subkeys are named by drive letter; the comparison
                                // ignores case, so drive z matches key Z.
                                if (key == null || !driver.ToString().Equals(keyName, StringComparison.InvariantCultureIgnoreCase)) continue;
                                var value = key.GetValue("RemotePath", string.Empty);
                                // Replace swaps every "Z:" occurrence in the string, not only the
                                // leading one; the loop stops after the first matching key.
                                rootFolder = rootFolder.Replace(driver + ":", value.ToString());
                                break;
                            }
                    }
                }
            }
            catch
            {
                // Any registry or access error returns the input untouched, so callers always get
                // a usable string back.
                return rootFolder;
            }

            return rootFolder;
        }
        /// <summary>
        /// Returns true when the given month and year lie after the current month. For example,
        /// with today in year Y month 5: (Y, 6) and (Y+1, 1) give true, (Y, 5) and (Y-1, 12) give
        /// false. A null year or, in the current year, a null month makes the lifted comparisons
        /// false, so the result is false.
        /// </summary>
        private bool CheckDateValidity(int? month, int? year)
        {
            if ((year > DateTime.Now.Date.Year) || (year == DateTime.Now.Date.Year && month > DateTime.Now.Date.Month)) return true;
            return false;
        }

        public int LastLineNumber = 0;

        /// <summary>
        /// Created empty together with the form, so callers can add groups without first checking
        /// for null.
        /// </summary>
        public List<DefterGroup> PartialDefterGroups = new List<DefterGroup>();

        public List<PartDate> PartDates = new List<PartDate>();



        /// <summary>
        /// Kept separate from PartialDefterGroups, with its own last-line counter below starting at
        /// zero.
        /// </summary>
        public List<DefterGroup> PartialEnvanterGroups = new List<DefterGroup>();

        public int LastLineNumberEnvanter = 0;



        #endregion
    }
}
