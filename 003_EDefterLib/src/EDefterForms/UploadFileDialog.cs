/*
 * Lets a user pick a ledger zip and an approval zip, shows what each parses to, validates both and
 * stores one record through the service. Opening a ledger extracts and parses it, checks its type
 * and may auto-load a matching approval found beside it via CheckApprovalExists and LoadApproval.
 * LoadApproval can also load a ledger from the approval's path through LoadLedger. The parsed
 * results, the stored paths and the path text boxes are the state shared by these steps. Upload
 * reads that state, runs schema and Schematron checks on a background worker behind a wait dialog,
 * then either shows errors or builds an NEdefter row and inserts it.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EDefterForms.Properties;
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Enums;
using EDefterLib.Service;
using EDefterLib.utils;

#endregion

namespace EDefterForms
{
    [ComVisible(false)]
    public partial class UploadFileDialog : Form
    {
        /// <summary>
        /// Does the zip extraction, parsing, date checks, save-zip steps, validation and the final
        /// insert for this dialog.
        /// </summary>
        private readonly IDefterService _service;

        /// <summary>
        /// Null means no ledger is loaded or the last one was rejected; btnUpload uses this null
        /// check to decide whether it may proceed.
        /// </summary>
        private ParsedLedger _parsedLedger;
        /// <summary>
        /// Same null rule as _parsedLedger but for the approval; a DefterRaporBerat ledger may be
        /// uploaded while this is null.
        /// </summary>
        private ParsedLedger _parsedApproval;
        /// <summary>
        /// Passed unchanged to ValidateToBeUploadedLedgers during upload.
        /// </summary>
        private readonly string _identifier;

        /// <summary>
        /// Path the background validation reads the ledger bytes from. It can differ from
        /// txtLedgerPath.Text, which the final NEdefter reads for DefterXml.
        /// </summary>
        private string _ledgerFilePath;
        /// <summary>
        /// Path the background validation reads the approval bytes from; txtApprovalPath.Text is
        /// read separately for BeratXml.
        /// </summary>
        private string _approvalFilePath;

        /// <summary>
        /// Set only in LoadApproval, from the approval path segment being "Y" or "K". When true,
        /// the approval is also saved to a "berat" subfolder.
        /// </summary>
        private bool _fileSimultaneousMethod;

        /// <summary>
        /// The designer has already built the controls when this body runs, so the assignments
        /// below override designer values.
        /// </summary>
        public UploadFileDialog(IDefterService service, string identifier)
        {
            InitializeComponent();
            _service = service;
            // Both path boxes are read-only to the user, so their text comes only from the file
            // dialogs or from code. Upload later reads files from these texts.
            txtLedgerPath.Enabled = false;
            txtApprovalPath.Enabled = false;
            _identifier = identifier;
            _fileSimultaneousMethod = false;
            Icon = FormUtils.GetAssociatedIcon();

            // DataSource is set before DisplayMember and ValueMember. This replaces the designer's
            // "Value" display with "Description", and the selected Value becomes MuhurlemeTip on
            // upload.
            var signTypes = Combo.GetDefterSignTypes();
            SignTypeCmb.DataSource = signTypes;
            SignTypeCmb.DisplayMember = "Description";
            SignTypeCmb.ValueMember = "Value";
        }

        /// <summary>
        /// Runs extract, parse, date check (DefterRaporBerat only), type check, then the approval
        /// lookup. Each rejection clears the parsed ledger, the path box and the grid.
        /// </summary>
        private void btnOpenLedger_Click(object sender, EventArgs e)
        {
            if (openFileDialogLedger.ShowDialog() == DialogResult.OK)
            {
                // The box keeps the zip path, while _ledgerFilePath below gets the extracted path.
                // Upload uses both.
                txtLedgerPath.Text = openFileDialogLedger.FileName;

                //unzip the zip file to temp folder
                var dir = _service.ExtractZip(txtLedgerPath.Text);
                // ExtractZip's return value is treated as the path of the file to parse, not as a
                // folder to search.
                _ledgerFilePath = dir;
                // Fills _parsedLedger and returns the rows for the grid; the grid is bound only
                // after the checks pass.
                var model = ParseLedger(dir, out _parsedLedger);
                if (_parsedLedger.DefterType == LedgerTypeEnum.DefterRaporBerat)
                {
                    string errorMessage;

                    // Month and year codes are converted to int before the service decides whether
                    // this report may be loaded now. On failure the service supplies the message
                    // shown.
                    if (!_service.CheckDefterRaporBeratDate(
                        _parsedLedger.MonthCode.ToInt(), _parsedLedger.YearCode.ToInt(), out errorMessage))
                    {
                        MessageBox.Show(errorMessage, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _parsedLedger = null;
                        txtLedgerPath.Text = string.Empty;
                        grdLedger.DataSource = new List<LedgerObj>();
                        // Returning here skips the type check below, which would otherwise run on
                        // a null _parsedLedger.
                        return;
                    }
                }

                // Accepted ledger types are BuyukDefter, DefterRaporBerat and the zero value.
                // Upload routes the zero value to ValidateYevmiye. Anything else is rejected with
                // the selected type named in the message.
                if (_parsedLedger.DefterType != LedgerTypeEnum.BuyukDefter &&
                    (int)_parsedLedger.DefterType != 0 &&
                    _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat)
                {
                    var sb = new StringBuilder();
                    sb.Append("Defter olarak yüklenecek dosyanın tipi Büyük defter, Yevmiye defteri ya da Defter raporu beratı olmalıdır.")
                      .Append(Environment.NewLine)
                      .Append(string.Format("Seçmiş olduğunuz defter tipi:{0}", _parsedLedger.DefterType.ValueToString()));

                    MessageBox.Show(sb.ToString());
                    _parsedLedger = null;
                    txtLedgerPath.Text = string.Empty;
                    grdLedger.DataSource = new List<LedgerObj>();
                }
                else
                {
                    grdLedger.DataSource = model;
                    // A report approval has no separate approval file, so only other ledger types
                    // look for one next to the chosen zip.
                    if ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat )
                    {
                    // Passes the original zip path, not the extracted one, because the lookup
                    // works on names in the zip's folder.
                    CheckApprovalExists(openFileDialogLedger.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// A manual choice passes false for both flags, so LoadApproval decides whether the file is
        /// a GIB approval from its name alone.
        /// </summary>
        private void btnOpenApproval_Click(object sender, EventArgs e)
        {
            if (openFileDialogApproval.ShowDialog() == DialogResult.OK)
            {
                txtApprovalPath.Text = openFileDialogApproval.FileName;
                //unzip the zip file to temp folder
                LoadApproval(txtApprovalPath.Text, false, false);
            }
        }

        /// <summary>
        /// Delegates parsing to the service and turns the result into 16 label/value rows. The
        /// grids show these rows through columns bound to Code and Value.
        /// </summary>
        private List<LedgerObj> ParseLedger(string xmlFilePath, out ParsedLedger ledger)
        {
            // The out parameter is assigned first, so callers see the parsed object even though
            // the rows are built afterwards.
            ledger = _service.ParseLedger(xmlFilePath);

            var model = new List<LedgerObj>
                        {
                            new LedgerObj
                            {
                                // The labels are fixed display text; only the Value side depends
                                // on the parsed file.
                                Code = "Dosya Adı",
                                Value = Path.GetFileName(xmlFilePath)
                            },
                            new LedgerObj
                            {
                                Code = "VKN/TCKN",
                                Value = ledger.Identifier
                            },
                            new LedgerObj
                            {
                                Code = "Id",
                                Value = ledger.UniqueId
                            },
                            new LedgerObj
                            {
                                Code = "Oluşturulma Tar.",
                                Value = ledger.CreationDate
                            },
                            new LedgerObj
                            {
                                Code = "Ay Kodu",
                                Value = ledger.MonthCode
                            },
                            new LedgerObj
                            {
                                Code = "Yıl Kodu",
                                Value = ledger.YearCode
                            },
                            new LedgerObj
                            {
                                Code = "Defter Tipi",
                                Value = ledger.DefterType.ValueToString()
                            },
                            new LedgerObj
                            {
                                Code = "Periyod Baş.",
                                Value = ledger.PeriodCoverStart
                            },
                            new LedgerObj
                            {
                                Code = "Periyod Bit.",
                                Value = ledger.PeriodCoverEnd
                            },
                            new LedgerObj
                            {
                                Code = "Kurum",
                                Value = ledger.OrganizationIdentifier
                            },
                            new LedgerObj
                            {
                                Code = "Şube No",
                                Value = ledger.BranchNo
                            },
                            new LedgerObj
                            {
                                Code = "Şube",
                                Value = ledger.BranchDescription
                            },
                            new LedgerObj
                            {
                                Code = "Mali Yıl Baş.",
                                Value = ledger.FiscalYearStart
                            },
                            new LedgerObj
                            {
                                Code = "Mali Yıl Bit.",
                                Value = ledger.FiscalYearEnd
                            },
                            new LedgerObj
                            {
                                Code = "Parça No.",
                                Value = ledger.Part == 0 ? string.Empty : ledger.Part.ToString()
                            },
                            new LedgerObj
                            {
                                Code = "İmza Değeri",
                                Value = ledger.SignatureValue
                            }
                        };

            // A Part of 0 shows as an empty cell rather than "0".
            return model;
        }

        /// <summary>
        /// Derives an approval file name from the ledger file name and loads the first match found
        /// in the same folder, trying the GIB-prefixed name before the plain one.
        /// </summary>
        private void CheckApprovalExists( string ledgerFileName ) {
            var ledgerFileOnlyName = Path.GetFileName( ledgerFileName );
            // Returns silently when the path has no file name or no folder, leaving the approval
            // side untouched.
            if ( string.IsNullOrEmpty( ledgerFileOnlyName ) ) return;

            var madiFileDir = Path.GetDirectoryName( ledgerFileName );
            if ( string.IsNullOrEmpty( madiFileDir ) ) return;

            // Splits the name on "-" and drops empty segments, so doubled dashes do not shift the
            // segment positions.
            var madiFilePartitions = ledgerFileOnlyName.Split( "-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries );

            // Only names with more than three segments are rewritten. Example: "A-B-Y-D.zip" has 4
            // segments, segment 2 "Y" becomes "YB", giving "A-B-YB-D.zip". Any other value in that
            // slot becomes "KB".
            if ( madiFilePartitions.Length > 3 ) {
                madiFilePartitions[ 2 ] = ( madiFilePartitions[ 2 ].Equals( "Y", StringComparison.InvariantCultureIgnoreCase ) ||
                                            madiFilePartitions[ 2 ].Equals( "YB", StringComparison.InvariantCultureIgnoreCase ) ) ?
                                                              "YB" : "KB";
            }
            
            var madiFile = string.Join( "-", madiFilePartitions );
            // With the example above, this gives "GIB-A-B-YB-D.zip".
            var madiFileSimultaneous = $"GIB-{ madiFile }";
            
            if ( File.Exists( Path.Combine( madiFileDir, madiFileSimultaneous ) ) ) {
                // Both flags are true, so LoadApproval treats this as a GIB approval and skips the
                // name rewriting and the simultaneous handling.
                LoadApproval( Path.Combine( madiFileDir, madiFileSimultaneous ), true, true );
            }
            else
                if ( File.Exists( Path.Combine( madiFileDir, madiFile ) ) ) {
                // The plain-name match is tried only when no GIB-prefixed file exists.
                LoadApproval( Path.Combine( madiFileDir, madiFile ), true, false );
            }
        }

        /// <summary>
        /// Extracts the approval, works out which path to parse, and checks that the type is one of
        /// the four approval types. For non-GIB approvals it may also load the ledger and save a
        /// copy of the approval to a "berat" folder.
        /// </summary>
        private void LoadApproval(string fileName , bool fromCheckApproval, bool gibApproval)
        {
            txtApprovalPath.Text = fileName;
            // Reset on every call, so a GIB approval or a rejected file never keeps a flag left
            // from an earlier load.
            _fileSimultaneousMethod = false;
            var ledgerFileName = string.Empty;
            // Picks which dash-separated segment of the extracted path holds the marker: index 2
            // when ConnectionParams.FromWings is set, otherwise 3.
            var identifierIndex = ConnectionParams.FromWings ? 2 : 3;
            //unzip the zip file to temp folder
            var tempDir = _service.ExtractZip(txtApprovalPath.Text);
            var changedName = string.Empty;
            var approvalFileName = Path.GetFileNameWithoutExtension(fileName);

            // A file counts as GIB if the caller says so or its name starts with "GIB", compared
            // case-insensitively.
            if (!gibApproval && !approvalFileName.StartsWith("GIB", StringComparison.InvariantCultureIgnoreCase))
            {
                // Splits the whole extracted path, including folders, on "-". Any dash in a folder
                // name therefore shifts the segment that identifierIndex points at.
                var partitions = tempDir.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (partitions.Length > 3)
                {
                    // Same rule as CheckApprovalExists: "Y" or "YB" becomes "YB", any other value
                    // becomes "KB". The rewrite happens only when there are more than three
                    // segments.
                    partitions[identifierIndex] = (partitions[identifierIndex].Equals("Y", StringComparison.InvariantCultureIgnoreCase) ||
                                                   partitions[identifierIndex].Equals("YB", StringComparison.InvariantCultureIgnoreCase))
                        ? "YB"
                        : "KB";
                }

                changedName = string.Join("-", partitions);
            }
            else
            {
                // For GIB approvals the path parsed is the chosen file with ".zip" replaced by
                // ".xml", not the ExtractZip result.
                tempDir = fileName.Replace( ".zip", ".xml" );
            }

            // changedName stays empty only on the GIB branch, or when the split produced nothing.
            // In those cases the unchanged tempDir is parsed.
            _approvalFilePath = (changedName == string.Empty) ? tempDir : changedName;
            var model = ParseLedger(_approvalFilePath, out _parsedApproval);

            // Only BuyukDefterBerat, YevmiyeDefterBerat and their Gib variants are accepted. On
            // rejection the approval state and grid are cleared.
            if (_parsedApproval.DefterType != LedgerTypeEnum.BuyukDefterBerat &&
                _parsedApproval.DefterType != LedgerTypeEnum.YevmiyeDefterBerat &&
                _parsedApproval.DefterType != LedgerTypeEnum.YevmiyeDefterBeratGib && 
                _parsedApproval.DefterType != LedgerTypeEnum.BuyukDefterBeratGib)
            {
                var sb = new StringBuilder();
                sb.Append("Berat olarak yüklenecek dosyanın tipi Büyük defter beratı ya da Yevmiye defter beratı olmalıdır.")
                    .Append(Environment.NewLine)
                    .Append(string.Format("Seçmiş olduğunuz berat tipi:{0}", _parsedApproval.DefterType.ValueToString()));

                MessageBox.Show(sb.ToString());
                _parsedApproval = null;
                txtApprovalPath.Text = string.Empty;
                grdApproval.DataSource = new List<LedgerObj>();
            }
            else
            {
                grdApproval.DataSource = model;

                // Uses tempDir before the rewrite, so the flag sees the raw "Y" or "K" segment
                // rather than "YB" or "KB".
                if (!gibApproval && !approvalFileName.StartsWith("GIB", StringComparison.InvariantCultureIgnoreCase))
                {
                    var partitions = tempDir.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (partitions.Length > 3)
                    {
                        // True only when the segment is exactly "Y" or "K", ignoring case. A path
                        // with three or fewer segments leaves the flag false.
                        _fileSimultaneousMethod = partitions[identifierIndex].Equals("Y", StringComparison.InvariantCultureIgnoreCase) ||
                            partitions[identifierIndex].Equals("K", StringComparison.InvariantCultureIgnoreCase);
                        ledgerFileName = tempDir;
                    }
                    if (_fileSimultaneousMethod && ledgerFileName != string.Empty)
                    {
                        // Parses the same extracted approval path as a ledger. This replaces
                        // _parsedLedger, the ledger grid and txtLedgerPath.
                        LoadLedger(ledgerFileName);
                    }
                }

                if (_fileSimultaneousMethod)
                {
                    // The copy goes into a "berat" folder under the approval's directory, and the
                    // folder is created if it is missing.
                    var baseDir = Path.GetDirectoryName(_approvalFilePath);
                    var dir = $@"{baseDir}\{"berat"}";
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);
                    // An empty string from SaveZipFile leaves the path box unchanged. Any other
                    // value becomes the path later read for BeratXml.
                    var messagebox = _service.SaveZipFile(_approvalFilePath, dir);
                    if (messagebox != string.Empty)
                        txtApprovalPath.Text = messagebox;
                }
            }
        }

        /// <summary>
        /// Same type rule as btnOpenLedger, with no date check. On success the ledger is saved as a
        /// zip and the path the service returns becomes the ledger path box text.
        /// </summary>
        private void LoadLedger(string fileName)
        {
            var ledgerFileName = fileName;
            var model = ParseLedger(ledgerFileName, out _parsedLedger);
            if (_parsedLedger.DefterType != LedgerTypeEnum.BuyukDefter &&
                (int)_parsedLedger.DefterType != 0 &&
                _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat)
            {
                var sb = new StringBuilder();
                sb.Append("Defter olarak yüklenecek dosyanın tipi Büyük defter, Yevmiye defteri ya da Defter raporu beratı olmalıdır.")
                    .Append(Environment.NewLine)
                    .Append(string.Format("Seçmiş olduğunuz defter tipi:{0}", _parsedLedger.DefterType.ValueToString()));
                MessageBox.Show(sb.ToString());
                _parsedLedger = null;
                txtLedgerPath.Text = string.Empty;
                grdLedger.DataSource = new List<LedgerObj>();
            }
            else
            {
                // An empty target folder is passed here, unlike the "berat" folder used for
                // approvals.
                var messagebox = _service.SaveZipFile(fileName, string.Empty);
                txtLedgerPath.Text = messagebox;
                // Validation reads fileName, while txtLedgerPath.Text, read for DefterXml, holds
                // the saved zip path.
                _ledgerFilePath = ledgerFileName;
                grdLedger.DataSource = model;
            }
        }

        /// <summary>
        /// Runs dowork off the UI thread while a modal wait dialog blocks the caller. callback then
        /// runs on the UI thread with the result, and any worker exception is rethrown to the
        /// caller after the dialog closes.
        /// </summary>
        public void CreateBackgroundWorker<T>(Func<T> dowork, Action<T> callback, string dialogInfo)
        {
            var dialog = new PleaseWaitDialog(dialogInfo)
            {
                StartPosition = Visible ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen
            };

            var backgroundWorker = new BackgroundWorker();
            backgroundWorker.DoWork += delegate (object sender, DoWorkEventArgs args)
            {
                var response = dowork.Invoke();

                // Invoke needs a window handle; without one it throws, so the handle is created
                // first.
                if (!IsHandleCreated)
                {
                    // Force-create the window handle
                    CreateHandle();
                }

                // Pauses 100 ms after dowork returns and before the callback is marshaled.
                Thread.Sleep(100);

                //main threade return data ile işi yaptır
                Invoke(callback, new object[] { response });

                // Setting DialogResult closes the modal wait dialog, which lets ShowDialog return.
                dialog.DialogResult = DialogResult.OK;
            };

            Exception workError = null;
            // A normal finish returns early; the dialog has already been closed by the DoWork
            // body.
            backgroundWorker.RunWorkerCompleted += delegate (object sender, RunWorkerCompletedEventArgs args)
            {
                if (args.Error == null)
                    return;
                workError = args.Error;
                // Abort closes the wait dialog when dowork, the handle creation or the callback
                // throws.
                dialog.DialogResult = DialogResult.Abort;
            };

            backgroundWorker.RunWorkerAsync();
            // ShowDialog blocks the UI thread until the worker sets DialogResult or fails. This is
            // why callers may read results right after CreateBackgroundWorker returns.
            dialog.ShowDialog(this);
            // ExceptionDispatchInfo rethrows with the worker's original stack trace instead of a
            // new one.
            if (workError != null)
                ExceptionDispatchInfo.Capture(workError).Throw();
        }

        /// <summary>
        /// Checks which files are loaded, validates the chosen files in the background, then either
        /// shows the validation errors or inserts one NEdefter row. Both outcomes close the dialog
        /// with OK.
        /// </summary>
        private void btnUpload_Click(object sender, EventArgs e)
        {
            // Three cases pass: both files loaded, or a DefterRaporBerat ledger with no approval.
            // A lone approval is rejected.
            if (_parsedApproval == null && _parsedLedger == null)
            {
                MessageBox.Show("Defter ve berat dosyaları seçilmelidir.");
                return;
            }

            if ( _parsedApproval == null && _parsedLedger != null ) {
                if ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ) {
                    MessageBox.Show( "Berat dosyaları veya defter raporu beratı dosyası seçilmelidir." );
                    return;
                }
            }
            else
                if ( _parsedLedger == null ) {
                MessageBox.Show( "Defter ve berat dosyaları seçilmelidir." );
                return;
            }

            // Created here so both the background work and the callback write to the same object.
            var validationList = new SchValidationResults();

            CreateBackgroundWorker(() =>
            {
                var ledgerStream = File.ReadAllBytes(_ledgerFilePath);
                // Stays empty for a report approval, which has no separate approval file.
                var approvalStream = new byte[] { };

                if ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ) {
                    approvalStream = File.ReadAllBytes( _approvalFilePath );
                    validationList.ApprovalFilePath = _approvalFilePath;
                    // The "GIB-" prefix is removed so the name matches the plain approval naming.
                    validationList.ApprovalFileName = _parsedApproval.FileName.Replace( "GIB-", string.Empty );
                }

                validationList.LedgerFilePath = _ledgerFilePath;
                validationList.LedgerFileName = _parsedLedger.FileName;

                var schv = new SchemaValidator();
                // The schema validator's Results list is filled as a side effect and reused below
                // for the approval.
                schv.Validate(ledgerStream);
                var schtv = new SchematronValidator();
                // Example: type value 0 uses ValidateYevmiye, DefterRaporBerat uses
                // ValidateDefterRaporBerat, and every other type uses ValidateKebir.
                var schtLedgerResults = (int)_parsedLedger.DefterType == 0
                    ? schtv.ValidateYevmiye(ledgerStream, Path.GetFileName(_ledgerFilePath))
                    : _parsedLedger.DefterType == LedgerTypeEnum.DefterRaporBerat
                ? schtv.ValidateDefterRaporBerat( ledgerStream, Path.GetFileName( _ledgerFilePath ) )
                                   : schtv.ValidateKebir(ledgerStream, Path.GetFileName(_ledgerFilePath));

                // LedgerValidationResults is assigned only when at least one schema or Schematron
                // result exists.
                if (schv.Results.Any() || schtLedgerResults.Any())
                {
                    var results = new List<LedgerValidationResult>();
                    results.AddRange(schv.Results);
                    results.AddRange(schtLedgerResults);
                    validationList.LedgerValidationResults = results;
                }

                // Without this Clear, the ledger's schema results would also appear among the
                // approval results.
                schv.Results.Clear();
                var schtApprovalResults = new List<LedgerValidationResult>();

                if ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ) {
                    schv.Validate( approvalStream );
                    schtApprovalResults = schtv.ValidateBerat( approvalStream, Path.GetFileName( _approvalFilePath ) );
                }

                if (schv.Results.Any() || schtApprovalResults.Any())
                {
                    var results = new List<LedgerValidationResult>();
                    results.AddRange(schv.Results);
                    results.AddRange(schtApprovalResults);
                    validationList.ApprovalValidationResults = results;
                }

                // The service checks the ledger and approval together against the identifier, and
                // its results are appended to the ledger results.
                var comVal = _service.ValidateToBeUploadedLedgers(_parsedLedger, _parsedApproval, _identifier);

                if (comVal.Any())
                {
                    validationList.LedgerValidationResults.AddRange(comVal);
                }
                return validationList;
            }, response =>
            {
                // The result dialog is shown only when there are errors.
                if (!validationList.HasErrors)
                    return;
                validationList = response;
                var validationResultsDialog = new ValidationDialog(response)
                {
                    StartPosition = FormStartPosition.CenterParent
                };
                validationResultsDialog.ShowDialog(this);
            }, Resources.ValidatingToBeUploadedLedgers);

            // After ShowDialog returns, validationList holds the background results. Errors close
            // the dialog here without inserting anything.
            if(validationList.HasErrors)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                // Stays 0 when no usable six-character suffix parses; int.TryParse writes 0 on
                // failure.
                var counter = 0;
                if (_parsedApproval != null && !string.IsNullOrEmpty(_parsedApproval.UniqueId) && _parsedApproval.UniqueId.Length >= 6)
                {
                    // Example: a UniqueId ending in "000123" gives counterStr "000123" and counter
                    // 123.
                    var counterStr = _parsedApproval.UniqueId.Substring(_parsedApproval.UniqueId.Length - 6);
                    {
                        if (!string.IsNullOrEmpty(counterStr))
                        {
                            int.TryParse(counterStr, out counter);
                        }
                    }
                }
                //Defter Raporu Beratı yüklencekse
                if ( _parsedLedger.DefterType == LedgerTypeEnum.DefterRaporBerat ) {
                    // For a report approval, the ledger's own UniqueId suffix replaces any value
                    // taken from an approval.
                    var counterStr = _parsedLedger.UniqueId.Substring( _parsedLedger.UniqueId.Length - 6 );
                    {
                        if ( !string.IsNullOrEmpty( counterStr ) ) {
                            int.TryParse( counterStr, out counter );
                        }
                    }
                }
                //eskiden ParsedLedger ile çalışıyordu ledger nesnesinden veri çekiyordu artık ledger ve approval karma olduğundan model.
                var model = new NEdefter
                {
                    AyKodu = _parsedLedger.MonthCode.ToInt(),
                    BeratDosyaAdi = _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ?
                                                   _parsedApproval.FileName.Replace("GIB-", string.Empty) :
                                                   _parsedLedger.FileName,
                    BeratXml = _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ? 
                                               File.ReadAllBytes(txtApprovalPath.Text) :
                                               File.ReadAllBytes(txtLedgerPath.Text),
                    DefterDosyaAdi = _parsedLedger.FileName,
                    DefterXml = File.ReadAllBytes(txtLedgerPath.Text),
                    Durum = (_parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat && ( _parsedApproval != null &&
                                                                                                ( _parsedApproval.DefterType ==
                                                                                                LedgerTypeEnum
                                                                                                .BuyukDefterBeratGib ||
                                                                                                _parsedApproval.DefterType ==
                                                                                                LedgerTypeEnum
                                                                                                .YevmiyeDefterBeratGib ) ))
                                             ?
                        2
                        : 0,
                    IsletmeKodu = ConnectionParams.IsletmeKodu,
                    KayitTarihi = DateTime.Now,
                    KayitLoginName = Environment.UserName,
                    KayitPcName = Environment.MachineName,
                    PrgVersion = _parsedLedger.Version,
                    Sirket = (int)ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                    SubeKodu = ConnectionParams.SubeKodu,
                    Tip = ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ) ? (int)_parsedLedger.DefterType : 2,
                    YilKodu = _parsedLedger.YearCode.ToInt(),
                    PeriodStart = _parsedLedger.PeriodStart,
                    PeriodEnd = _parsedLedger.PeriodEnd,
                    LastFisNo = _parsedLedger.LastFisNo,
                    LastLineNumber = _parsedLedger.LastLineNumber,
                    LastMaddeNo = _parsedLedger.LastMaddeNo,
                    TotalDebit = _parsedLedger.TotalDebit,
                    TotalCredit = _parsedLedger.TotalCredit,
                    Part = _parsedLedger.Part,
                    UniqueId = counter,
                    MuhurlemeTip = Convert.ToInt16( SignTypeCmb.SelectedValue )
                };

                // Only Gib approval types get the approval login, machine and time fields. This
                // matches Durum being 2 in the same case.
                if (_parsedApproval != null && (_parsedApproval.DefterType == LedgerTypeEnum.BuyukDefterBeratGib ||
                    _parsedApproval.DefterType == LedgerTypeEnum.YevmiyeDefterBeratGib ))
                {
                    model.OnayLoginName = Environment.UserName;
                    model.OnayPcName = Environment.MachineName;
                    model.OnayTarihi = DateTime.Now;
                }
                // The row is sent as a one-item list to the service's batch insert.
                _service.InsertEdefterDataManuel( new List<NEdefter> { model } );
                if ( _parsedLedger.DefterType != LedgerTypeEnum.DefterRaporBerat ) {
                    MessageBox.Show( "Defter ve berat dosyası başarı ile kayıt edildi" );
                }
                else {
                    MessageBox.Show( "Defter raporu berat dosyası başarı ile kayıt edildi" );
                }
                // OK is returned on success as well as on validation errors, so the caller cannot
                // tell the two apart by DialogResult.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Resets the parsed results, grids, path boxes and flag, which returns btnUpload to its
        /// "nothing selected" case. The stored file path fields are left as they are.
        /// </summary>
        private void ClearScreen()
        {
            _parsedApproval = null;
            _parsedLedger = null;
            grdApproval.DataSource = new List<LedgerObj>();
            grdLedger.DataSource = new List<LedgerObj>();
            txtApprovalPath.Text = string .Empty;
            txtLedgerPath.Text = string.Empty;
            _fileSimultaneousMethod = false;

        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            // Clearing does not delete any extracted or saved files.
            ClearScreen();
        }
    }
}
