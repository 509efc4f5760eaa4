/*
 * Builds and files electronic ledger documents from accounting rows loaded through an injected
 * repository. The constructor requires stored e-signature settings, loads them, and applies the
 * timestamp settings. Callers fetch rows with GetDefterData, which also clears tempZipDic, then
 * turn those rows into a DorlevelDefter with CreateDorlevelDefter. The Create*Xml methods each
 * take that DorlevelDefter. Each one writes its XML to a temp file and signs and validates it only
 * for the MukellefMusavir signing type. It then records the packaged file in tempZipDic under a
 * ledger code.
 */
using EDefterLib.DataModel;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.Exceptions;
using EDefterLib.Properties;
using EDefterLib.utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EDefterLib.Service
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Data access for every query below; each public data method only forwards to it.
        /// </summary>
        private readonly IEDefterRepository _repo;
        /// <summary>
        /// Loaded once in the constructor and never null afterwards, because a null result aborts
        /// construction.
        /// </summary>
        private readonly TBLEIMZAREG _signatureSettings;

        /// <summary>
        /// Construction fails when no signature settings are stored, so an instance always has them
        /// before any signing runs.
        /// </summary>
        public DefterService(IEDefterRepository repo)
        {
            try
            {
                _repo = repo;
                // GetSignatureSettings runs after _repo is assigned, so it has a repository to
                // use.
                _signatureSettings = GetSignatureSettings();
                if (_signatureSettings == null)
                {
                    LogError("E-Imza ayarları veritabanında bulunamadı", null);
                    // The settings check comes before SetTimeStampSettings, so timestamp setup is
                    // reached only when settings exist.
                    throw new SignatureSettingsNotFoundException("E-İmza ayarları bulunamadı. Lütfen sertifika tanımı yapınız");
                }
                SetTimeStampSettings();
            }
            catch (Exception ex)
            {
                // Every failure is logged here and rethrown unchanged. A missing-settings failure
                // is therefore logged twice: once with the specific message above and once here.
                LogError("DefterService constructor failed", ex);
                throw;
            }

        }

        /// <summary>
        /// Chains to the main constructor with a new EDefterRepository, so the same settings check
        /// applies.
        /// </summary>
        public DefterService() : this(new EDefterRepository())
        {
        }

        #region Edefter Dataları

        /// <summary>
        /// Each row of the repository's DataTable is mapped through CreateNEdefterWithoutBlobs. An
        /// empty table yields an empty list, not null.
        /// </summary>
        public IList<NEdefter> GetCreatedDefters(NEdefter filter)
        {
            var dataTable = _repo.GetCreatedDefters(filter);

            return dataTable
                .AsEnumerable()
                .Select(r => CreateNEdefterWithoutBlobs(r))
                .ToList();
        }

        /// <summary>
        /// Same mapping as GetCreatedDefters, but the repository also filters by the given year and
        /// month bounds.
        /// </summary>
        public IList<NEdefter> GetCreatedDeftersInFiscal(NEdefter filter, int startYear, int endYear, int startMonth, int endMonth)
        {
            var dataTable = _repo.GetCreatedDeftersInFiscal(filter, startYear, endYear, startMonth, endMonth);

            return dataTable
                             .AsEnumerable()
                             .Select(r => CreateNEdefterWithoutBlobs(r))
                             .ToList();
        }

        /// <summary>
        /// Clearing tempZipDic here marks the start of a new run. Zip entries that the Create*Xml
        /// methods add later belong only to the data fetched in this call.
        /// </summary>
        public List<DefterData> GetDefterData(DateTime startDate, DateTime endDate, int startYevNo, int endYevNo)
        {
            tempZipDic.Clear();
            return _repo.GetDefterData(startDate, endDate, startYevNo, endYevNo);
        }

        /// <summary>
        /// Unlike GetDefterData, this does not clear tempZipDic.
        /// </summary>
        public List<DefterData> GetDefterEnvanterData(DateTime startDate, DateTime endDate, string fistip)
        {
            return _repo.GetDefterEnvanterData(startDate, endDate, fistip);
        }

        public void SetOracleClientIdentifier()
        {
            _repo.SetOracleClientIdentifier();
        }

        public void SetSqlClientIdentifier()
        {
            _repo.SetSqlClientIdentifier();
        }

        public int GetCurrentCompanyYear()
        {
            return _repo.GetCurrentCompanyYear();
        }

        #endregion

        #region DorlevelDefter

        /// <summary>
        /// Assembles the in-memory ledger model from the rows. Header, entity and unit values come
        /// from the first row; totals and maxima come from all rows. defterData must be non-empty,
        /// because First() and [0] throw on an empty list; that exception is logged and rethrown
        /// below.
        /// </summary>
        public DorlevelDefter CreateDorlevelDefter(List<DefterData> defterData, DateTime startDate, DateTime endDate, int part, int uniqueId, DefterTypeEnum type)
        {
            // Both period bounds are formatted as yyyy-MM-dd for the document cover fields.
            var periodStart = startDate.ToString("yyyy-MM-dd");
            var periodEnd = endDate.ToString("yyyy-MM-dd");
            LedgerUser[] ledgerUsers;
            DorlevelDefter dorlevelDefter;

            try
            {
                // Ledger users are resolved from the rows before the model is built, because the
                // entry header builders below need them.
                ledgerUsers = GetLedgerUsers(defterData);
                dorlevelDefter = new DorlevelDefter
                {
                    Part = part,
                    PeriodStart = startDate,
                    PeriodEnd = endDate,
                    LastFisNo = string.IsNullOrEmpty(defterData.First().FISNO) ? string.Empty : defterData.Last().FISNO,
                    MonthCode = startDate.Month.ToString().PadLeft(2, '0'),
                    YearCode = startDate.Year.ToString(),
                    DefterType = type,
                    LedgerCurrencyUnitId = GetLedgerCurrencyUnitId(defterData[0]),
                    LedgerCurrencyMeasure = GetLedgerCurrencyMeasure(defterData[0]),
                    Xbrl = new DorlevelXbrl
                    {
                        SchemaRefHref = "../xsd/2006-10-25/plt/case-c-b/gl-plt-2006-10-25.xsd",
                        SchemaRefType = "simple",
                        Context = new XbrlContext
                        {
                            Id = "journal_context",
                            IdentifierScheme = "http://www.gib.gov.tr",
                            Identifier = defterData[0].IDENTIFIER,
                            PeriodInstant = DateTime.Now.ToString("yyyy-MM-dd")
                        },
                        Units = new List<XbrlUnit>
                    {
                        GetCurrencyUnit(defterData[0]),
                        new XbrlUnit
                        {
                            Id = "countable",
                            Measure = "xbrli:pure"
                        }
                    },
                        AccountingEntries = new AccountingEntries
                        {
                            DocumentInfo = new DocumentInfo
                            {
                                EntryType = "journal",
                                UniqueId = string.Format("YEV{0}{1}{2}", startDate.Year, startDate.Month.ToString().PadLeft(2, '0'), uniqueId.ToString().PadLeft(6, '0')),
                                Language = "iso639:tr",
                                CreationDate = DateTime.Now.ToString("yyyy-MM-dd"),
                                Creator = ConnectionParams.ApplicationUser,
                                EntriesComment = GetEntriesComment(defterData[0], startDate, endDate, "y"),
                                PeriodCoverStart = periodStart,
                                PeriodCoverEnd = periodEnd,
                                SourceApplication = "1234567890##EXAMPLE YAZILIM A.Ş.##Seldelin##1.9.9.1"

                            },
                            EntityInformation = new EntityInformation
                            {
                                PhoneNumberDescription = "main",
                                PhoneNumber = defterData[0].ENTITYPHONENUMBER,
                                FaxNumber = defterData[0].ENTITYFAXNUMBER,
                                EmailAddress = defterData[0].ENTITYEMAIL,
                                OrganizationalIdentifierInfos = CreateOrganizationalIdentifierInfos(defterData[0].OIDENTIFIER, defterData[0].EDEFTERSUBE_KODU, defterData[0].EDEFTERSUBEUNVAN, defterData[0].TCKIMLIK),
                                BuildingNumber = defterData[0].OBUILDINGNUMBER,
                                AddressStreet = defterData[0].OADDRESSSTREET,
                                AddressStreet2 = defterData[0].OADDRESSSTREET2,
                                AddressCity = defterData[0].OADDRESSCITY,
                                AddressZipOrPostalCode = defterData[0].OADDRESSPOSTAL,
                                AddressCountry = defterData[0].OADDRESSCOUNTRY,
                                WebSiteUrl = defterData[0].ENTITYWEBSITE,
                                BusinessDescription = defterData[0].BUSINESSDESC,
                                FiscalYearStart = defterData[0].FISCALYEARSTART.ToString("yyyy-MM-dd"),
                                FiscalYearEnd = defterData[0].FISCALYEAREND.ToString("yyyy-MM-dd"),
                                BranchNo = defterData[0].EDEFTERSUBE_KODU == -999 ? string.Empty : defterData[0].EDEFTERSUBE_KODU.ToString().PadLeft(4, '0'),
                                BranchDescrption = defterData[0].EDEFTERSUBE_KODU == -999 ? string.Empty : string.Format("{0} {1}", defterData[0].EDEFTERSUBEUNVAN, "Şubesi"),
                                AccountantInformations = CreateAccountantInformations(defterData[0])
                            },
                            EntryHeaders = type == DefterTypeEnum.EnvanterDefter ? CreateEnvanterEntryHeaders(defterData, ledgerUsers, type) : CreateEntryHeaders(defterData, ledgerUsers, type)
                        }
                    }

                };
                // Done after the initializer so LastLineNumber reflects the highest EDEFTER_SIRA
                // across all rows, not just the first.
                dorlevelDefter.LastLineNumber = defterData.Max(t => t.EDEFTER_SIRA);
                // Rows are grouped by BA converted to int and TUTAR is summed per group. Code 1
                // feeds TotalDebit and code 2 feeds TotalCredit; rows with any other BA value are
                // ignored.
                var group = defterData.AsEnumerable().GroupBy(r => new { baId = Convert.ToInt32(r.BA) }).Select(g => new
                {
                    ba = g.Key.baId,
                    Sum = g.Sum(t => Convert.ToDecimal(t.TUTAR))
                });

                var debitGroupList = group.Where(t => t.ba == 1);
                // When no row has BA 1, TotalDebit is left at whatever the model defaults to.
                if (debitGroupList.Any())
                {
                    dorlevelDefter.TotalDebit = debitGroupList.First().Sum;
                }

                // Same rule for credit: with no BA 2 rows, TotalCredit stays unset.
                var creditGroupList = group.Where(t => t.ba == 2);
                if (creditGroupList.Any())
                {
                    dorlevelDefter.TotalCredit = creditGroupList.First().Sum;
                }
                // For an EnvanterDefter the last entry number is the maximum RES_YEVM_NO_ENV; for
                // any other type it is the maximum RES_YEVM_NO.
                dorlevelDefter.LastMaddeNo = type == DefterTypeEnum.EnvanterDefter ? defterData.Max(t => t.RES_YEVM_NO_ENV) : defterData.Max(t => t.RES_YEVM_NO);
                dorlevelDefter.UniqueId = uniqueId;
                // The signing type comes from the first row's integer EDEFTERMUHURLEMETIP cast to
                // the enum. That value decides whether the Create*Xml methods sign and validate.
                dorlevelDefter.SignLedgerType = (SignLedgerTypeEnum)defterData[0].EDEFTERMUHURLEMETIP;
            }
            catch (Exception ex)
            {
                LogMethodError(nameof(CreateDorlevelDefter), ex);
                throw;
            }

            return dorlevelDefter;
        }

        /// <summary>
        /// Produces the journal file. Steps: build the XML, write it to a temp file, optionally
        /// sign it, enforce the size limit, optionally validate, then package it and record it
        /// under "Y". Returns the signature value, or an empty string when the signing type is not
        /// MukellefMusavir. CreateBeratXmlAndSign takes this value as its input.
        /// </summary>
        public string CreateYeymiyeXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial)
        {
            try
            {
                var service = new YevmiyeXmlService(dorlevelDefter);
                var xDoc = service.CreateYevmiyeXml();

                // The XDocument is converted, and both references are dropped with forced
                // collections. Only one large copy of the document is then held in memory at each
                // stage.
                XmlDocument xmldoc = xDoc.ToXmlDocument();
                xDoc = null;
                GC.Collect();
                var tempFileName = GetTempFileName();
                // Written unformatted as UTF-8, so the signature and size checks below work on
                // exactly the bytes that get packaged.
                using (XmlTextWriter wr = new XmlTextWriter(tempFileName, System.Text.Encoding.UTF8))
                {
                    wr.Formatting = Formatting.None;
                    xmldoc.Save(wr);
                }
                xmldoc = null;
                GC.Collect();

                string ledgerSignatureValue = string.Empty;

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    // The signing call gets "Y" when DefterType's integer value is 0 and "K"
                    // otherwise.
                    ledgerSignatureValue = SignEdefterXml(tempFileName, (int)dorlevelDefter.DefterType == 0 ? "Y" : "K");
                }

                // The first entry header's BatchId gives an optional file name suffix: empty stays
                // empty, and a value b becomes "-b". EntryHeaders must contain at least one
                // header, or First() throws.
                var batchId = string.IsNullOrEmpty(dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : string.Format("-{0}", dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId);
                // The name always uses "Y" as the ledger code and Part padded to six digits; for
                // example, Part 3 becomes "000003".
                var ledgerFileName = string.Format(Constants.FileNameFormat,
                                                        dorlevelDefter.Xbrl.Context.Identifier,
                                                        dorlevelDefter.YearCode,
                                                        dorlevelDefter.MonthCode,
                                                        "Y",
                                                        dorlevelDefter.Part.ToString().PadLeft(6, '0'),
                                                        batchId
                                                        );

                var fi = new FileInfo(tempFileName);
                var fileSizeInBytes = (fi.Length);
                // Whole megabytes by integer division; for example, 262,144,000 bytes shifted
                // right by 10 gives 256,000, and dividing by 1024 gives 250.
                var fileSizeInMegabytes = ((fileSizeInBytes >> 10) / 1024);
                // Fractional megabytes, later rounded to two decimals; for example, 1,572,864
                // bytes gives 1.5.
                var fileSizeInMegabytesFloat = (fileSizeInBytes / 1024f) / 1024f;
                // Files of 200 MB or more are rejected before validation and packaging.
                if (fileSizeInMegabytes >= 200)
                {
                    // Integer division before the conversion truncates, so 250 MB gives 250 / 200
                    // = 1. The message then suggests 1 + 1 = 2 parts, along with the size 250 and
                    // the limit 200.
                    var result = Convert.ToDecimal(fileSizeInMegabytes / 200);
                    GC.Collect();
                    throw new MaxFileSizeExceededException(
                        string.Format(Resources.MaxFileLengthExceededMsg,
                        fileSizeInMegabytes,
                        200,
                        Convert.ToInt32(Math.Truncate(result)) + 1
                        ));
                }

                // The size is stored on the model after the file was written and signed, so it
                // does not appear in this journal file itself.
                dorlevelDefter.Xbrl.AccountingEntries.DocumentInfo.MeasurableQuantity = Math.Round(Convert.ToDouble(fileSizeInMegabytesFloat), 2);

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    var ledgerFileBytes = File.ReadAllBytes(tempFileName);

                    var schemaValidator = new SchemaValidator();
                    // Structural schema validation runs first; its findings are kept in
                    // schemaValidator.Results instead of being thrown.
                    schemaValidator.Validate(ledgerFileBytes);

                    var schematronValidator = new SchematronValidator();
                    var ledgerValidationResults = schematronValidator.ValidateYevmiye(ledgerFileBytes, ledgerFileName);

                    // Findings from both validators are merged into one ValidationException. It
                    // carries the temp file path and the intended name so the caller can inspect
                    // the failing file.
                    if (schemaValidator.Results.Any() || ledgerValidationResults.Any())
                    {
                        var validationResult = new List<LedgerValidationResult>();
                        validationResult.AddRange(schemaValidator.Results);
                        validationResult.AddRange(ledgerValidationResults);

                        throw new ValidationException
                        {
                            ValidationResults = new SchValidationResults()
                            {
                                LedgerFilePath = tempFileName,
                                LedgerValidationResults = validationResult,
                                LedgerFileName = ledgerFileName
                            }
                        };
                    }
                }
                // Only a file that passed the size check, and validation when it applies, is
                // packaged and recorded.
                var zipName = SaveToTemp(tempFileName, ledgerFileName);
                tempZipDic.Add("Y", zipName);

                return ledgerSignatureValue;
            }
            catch (SignatureResultException) { throw; }
            catch (NException) { throw; }
            catch (Exception ex)
            {
                LogMethodError(nameof(CreateYeymiyeXmlAndSign), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the approval file for the given ledger. signatureValue is expected to be the
        /// value returned by the matching journal or ledger method, and it is embedded through
        /// BeratXmlService. No size limit is enforced here.
        /// </summary>
        public void CreateBeratXmlAndSign(DorlevelDefter dorlevelDefter, string signatureValue, string certificateSerial)
        {
            try
            {
                var service = new BeratXmlService(dorlevelDefter, signatureValue);
                var xDoc = service.CreateBeratXml();
                XmlDocument xmldoc = xDoc.ToXmlDocument();
                xDoc = null;
                GC.Collect();
                var tempFileName = GetTempFileName();
                using (XmlTextWriter wr = new XmlTextWriter(tempFileName, Encoding.UTF8))
                {
                    wr.Formatting = Formatting.None;
                    xmldoc.Save(wr);
                }
                xmldoc = null;
                GC.Collect();

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    // The approval code comes from GetIdByLedgerType; for example, a YevmiyeDefter
                    // is signed as "YB".
                    SignEdefterXml(tempFileName, GetIdByLedgerType(dorlevelDefter.DefterType, ledgerIsApproval: true));
                }
                var batchId = string.IsNullOrEmpty(dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : string.Format("-{0}", dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId);
                // The file name uses the same approval code as the signing call, so both agree on
                // the document kind.
                var ledgerFileName = string.Format(Constants.FileNameFormat,
                                                       dorlevelDefter.Xbrl.Context.Identifier,
                                                       dorlevelDefter.YearCode,
                                                       dorlevelDefter.MonthCode,
                                                       GetIdByLedgerType(dorlevelDefter.DefterType, ledgerIsApproval: true),
                                                       dorlevelDefter.Part.ToString().PadLeft(6, '0'),
                                                       batchId
                                                       );

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    var ledgerFileBytes = File.ReadAllBytes(tempFileName);

                    var schemaValidator = new SchemaValidator();
                    schemaValidator.Validate(ledgerFileBytes);

                    var schematronValidator = new SchematronValidator();
                    // Envanter ledgers use their own approval rule set; every other type uses
                    // ValidateBerat.
                    var approvalValidationResults = dorlevelDefter.DefterType == DefterTypeEnum.EnvanterDefter ?
                                                            schematronValidator.ValidateEnvanterBerat(ledgerFileBytes, ledgerFileName) :
                                                            schematronValidator.ValidateBerat(ledgerFileBytes, ledgerFileName);

                    if (schemaValidator.Results.Any() || approvalValidationResults.Any())
                    {
                        var validationResult = new List<LedgerValidationResult>();
                        validationResult.AddRange(schemaValidator.Results);
                        validationResult.AddRange(approvalValidationResults);

                        // Failures are reported in the Approval* fields of the results, not the
                        // Ledger* fields the journal and ledger methods use.
                        throw new ValidationException
                        {
                            ValidationResults = new SchValidationResults()
                            {
                                ApprovalFilePath = tempFileName,
                                ApprovalValidationResults = validationResult,
                                ApprovalFileName = ledgerFileName
                            }
                        };
                    }
                }
                var zipName = SaveToTemp(tempFileName, ledgerFileName);
                // Recorded under the approval code, for example "KB" for a BuyukDefter, so each
                // ledger type's approval has its own key.
                tempZipDic.Add(GetIdByLedgerType(dorlevelDefter.DefterType, ledgerIsApproval: true), zipName);
            }
            catch (SignatureResultException) { throw; }
            catch (NException) { throw; }
            catch (Exception ex)
            {
                LogMethodError(nameof(CreateBeratXmlAndSign), ex);
                throw;
            }
        }

        /// <summary>
        /// Produces the ledger file in the same steps as CreateYeymiyeXmlAndSign but without the
        /// 200 MB limit, and records it under "K". Returns the signature value, or an empty string
        /// when not signed.
        /// </summary>
        public string CreateKebirXmlAndSign(DorlevelDefter dorlevelDefter, string certificateSerial)
        {
            try
            {
                var service = new KebirXmlService(dorlevelDefter);
                var xDoc = service.CreateKebirXml();
                XmlDocument xmldoc = xDoc.ToXmlDocument();
                xDoc = null;
                GC.Collect();
                var tempFileName = GetTempFileName();
                using (XmlTextWriter wr = new XmlTextWriter(tempFileName, Encoding.UTF8))
                {
                    wr.Formatting = Formatting.None;
                    xmldoc.Save(wr);
                }
                xmldoc = null;
                GC.Collect();
                string ledgerSignatureValue = string.Empty;

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    // The signing call gets "B" when DefterType's integer value is 0 and "K"
                    // otherwise, while the file name below always uses "K".
                    ledgerSignatureValue = SignEdefterXml(tempFileName, (int)dorlevelDefter.DefterType == 0 ? "B" : "K");
                }

                // A further forced collection after signing, before the name and size work.
                GC.Collect();
                var batchId = string.IsNullOrEmpty(dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : string.Format("-{0}", dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId);
                var ledgerFileName = string.Format(Constants.FileNameFormat,
                                                        dorlevelDefter.Xbrl.Context.Identifier,
                                                        dorlevelDefter.YearCode,
                                                        dorlevelDefter.MonthCode,
                                                        "K",
                                                        dorlevelDefter.Part.ToString().PadLeft(6, '0'),
                                                        batchId
                                                        );

                var fi = new FileInfo(tempFileName);
                var fileSizeInBytes = (fi.Length);
                // Computed as in the journal method but not used for any limit here; only the
                // fractional value below is stored.
                var fileSizeInMegabytes = (fileSizeInBytes >> 10) / 1024;
                var fileSizeInMegabytesFloat = (fileSizeInBytes / 1024f) / 1024f;
                dorlevelDefter.Xbrl.AccountingEntries.DocumentInfo.MeasurableQuantity = Math.Round(Convert.ToDouble(fileSizeInMegabytesFloat), 2);

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    var ledgerFileBytes = File.ReadAllBytes(tempFileName);

                    var schemaValidator = new SchemaValidator();
                    schemaValidator.Validate(ledgerFileBytes);

                    var schematronValidator = new SchematronValidator();
                    // Ledger files use the ledger rule set for schematron checks.
                    var ledgerValidationResults = schematronValidator.ValidateKebir(ledgerFileBytes, ledgerFileName);

                    if (schemaValidator.Results.Any() || ledgerValidationResults.Any())
                    {
                        var validationResult = new List<LedgerValidationResult>();
                        validationResult.AddRange(schemaValidator.Results);
                        validationResult.AddRange(ledgerValidationResults);

                        throw new ValidationException
                        {
                            ValidationResults = new SchValidationResults()
                            {
                                LedgerFilePath = tempFileName,
                                LedgerValidationResults = validationResult,
                                LedgerFileName = ledgerFileName
                            }
                        };
                    }
                }

                var zipName = SaveToTemp(tempFileName, ledgerFileName);
                // Recorded under "K" whatever DefterType is.
                tempZipDic.Add("K", zipName);

                return ledgerSignatureValue;
            }
            catch (SignatureResultException) { throw; }
            catch (NException) { throw; }
            catch (Exception ex)
            {
                LogMethodError(nameof(CreateKebirXmlAndSign), ex);
                throw;
            }
        }

        /// <summary>
        /// Builds the report approval file from the ledger model and the grouped account totals,
        /// then signs, validates and packages it under "DR".
        /// </summary>
        public void CreateDefterRaporBeratXml(DorlevelDefter dorlevelDefter, List<GroupedAccountInfo> groupedAccountInfos, string certificateSerial)
        {
            try
            {
                var service = new DefterRaporBeratXmlService(dorlevelDefter, groupedAccountInfos);
                var xDoc = service.CreateDefterRaporBeratXml();
                XmlDocument xmldoc = xDoc.ToXmlDocument();
                xDoc = null;
                GC.Collect();
                var tempFileName = GetTempFileName();
                using (XmlTextWriter wr = new XmlTextWriter(tempFileName, Encoding.UTF8))
                {
                    wr.Formatting = Formatting.None;
                    xmldoc.Save(wr);
                }
                xmldoc = null;
                GC.Collect();
                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    // Signed with the fixed code "DR", not a code derived from the ledger type.
                    SignEdefterXml(tempFileName, "DR");
                }
                var batchId = string.IsNullOrEmpty(dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId) ? string.Empty : string.Format("-{0}", dorlevelDefter.Xbrl.AccountingEntries.EntryHeaders.First().BatchId);
                // The part field is fixed at "000000" because this file is not split into parts;
                // year, month and batch suffix follow the other files.
                var ledgerFileName = string.Format(Constants.FileNameFormat,
                                                        dorlevelDefter.Xbrl.Context.Identifier,
                                                        dorlevelDefter.YearCode,
                                                        dorlevelDefter.MonthCode,
                                                        "DR",
                                                        "000000",
                                                        batchId
                                                        );

                if (dorlevelDefter.SignLedgerType == SignLedgerTypeEnum.MukellefMusavir)
                {
                    var ledgerFileBytes = File.ReadAllBytes(tempFileName);

                    var schemaValidator = new SchemaValidator();
                    schemaValidator.Validate(ledgerFileBytes);

                    var schematronValidator = new SchematronValidator();
                    // The report approval has its own schematron rule set.
                    var approvalValidationResults = schematronValidator.ValidateDefterRaporBerat(ledgerFileBytes, ledgerFileName);

                    if (schemaValidator.Results.Any() || approvalValidationResults.Any())
                    {
                        var validationResult = new List<LedgerValidationResult>();
                        validationResult.AddRange(schemaValidator.Results);
                        validationResult.AddRange(approvalValidationResults);

                        // Reported through the Approval* fields, as for the other approval files.
                        throw new ValidationException
                        {
                            ValidationResults = new SchValidationResults()
                            {
                                ApprovalFilePath = tempFileName,
                                ApprovalValidationResults = validationResult,
                                ApprovalFileName = ledgerFileName
                            }
                        };
                    }
                }
                var zipName = SaveToTemp(tempFileName, ledgerFileName);
                tempZipDic.Add("DR", zipName);
            }
            catch (SignatureResultException) { throw; }
            catch (NException) { throw; }
            catch (Exception ex)
            {
                LogMethodError(nameof(CreateDefterRaporBeratXml), ex);
                throw;
            }
        }

        /// <summary>
        /// Maps a ledger type to its file code, adding a "B" suffix for approval files:
        /// YevmiyeDefter gives "Y" or "YB", BuyukDefter "K" or "KB", EnvanterDefter "E" or "EB".
        /// Any other value gives an empty string.
        /// </summary>
        private string GetIdByLedgerType(DefterTypeEnum type, bool ledgerIsApproval)
        {
            switch (type)
            {
                case DefterTypeEnum.YevmiyeDefter:
                    return ledgerIsApproval ? "YB" : "Y";
                case DefterTypeEnum.BuyukDefter:
                    return ledgerIsApproval ? "KB" : "K";
                case DefterTypeEnum.EnvanterDefter:
                    return ledgerIsApproval ? "EB" : "E";
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
