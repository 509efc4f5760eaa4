/*
 * Validates parsed e-ledger (defter) files before upload, and splits ledger or inventory data into
 * parts by date and journal-number range. Validation compares a ledger against its approval file
 * and the configured tax identifier. It then uses ConnectionParams to build an NEdefter key and
 * queries existing records to block duplicate uploads. Grouping seeds a DefterGroup list from
 * already processed PartDate entries. It then calls a processing step repeatedly until no part is
 * NotProcessed; the inventory step mutates the shared partDates list by adding split-off parts and
 * shrinking the remaining one. Other members pass calls to _repo, logging failures and rethrowing
 * them as NException.
 */
using EDefterLib.db;
using EDefterLib.DataModel;
using EDefterLib.utils;
using EDefterLib.Exceptions;
using EDefterLib.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EDefterLib.Service
{
    public partial class DefterService : IDefterService
    {
        /// <summary>
        /// Returns a list of Error results; an empty list means the upload may proceed. Ledgers of
        /// type DefterRaporBerat take a separate path that ignores approval. Every other case,
        /// including a null ledger, requires both files and compares their header fields. Failures
        /// in the early checks return at once with a single entry. The field comparisons add one
        /// entry per mismatch.
        /// </summary>
        public List<LedgerValidationResult> ValidateToBeUploadedLedgers(ParsedLedger ledger, ParsedLedger approval, string identifier)
        {
            var result = new List<LedgerValidationResult>();
            try
            {
                // Report-approval path: this needs only the ledger. Instead of a second file, it
                // checks that the yevmiye (Tip 0) and kebir (Tip 1) records for the same year and
                // month already exist with approvals.
                if (ledger != null && ledger.DefterType == Enums.LedgerTypeEnum.DefterRaporBerat)
                {
                    if (ledger == null)
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Eksik Dosya Seçimi",
                            Message =
                               "Defter raporu beratı dosyası seçilmelidir.",
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                        return result;
                    }
                    else if (!ledger.Identifier.Equals(identifier))
                    {
                        // string.Equals here is ordinal and case-sensitive, unlike the
                        // invariant-culture, ignore-case comparisons used later. A null Identifier
                        // throws NullReferenceException, which the catch block turns into
                        // NException.
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği ve VKN/TCKN kontrolü",
                            Message =
                              string.Format("Tanımlı Vergi no/TC Kimlik no Defter raporu berat dosyası içerisinde belirtilen değerden farklıdır Defter raporu beratı:{0} Tanım:{1}",
                          ledger.Identifier, identifier),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                        return result;
                    }

              
                    // This writes back into the caller's ledger object, so a null BranchNo becomes
                    // empty even after this method returns.
                    if (string.IsNullOrEmpty(ledger.BranchNo))
                    {
                        ledger.BranchNo = string.Empty;
                    }

                    // In this path nothing has been added to result at this point, because each
                    // earlier error returns. The database lookup therefore always runs once the
                    // identifier matches.
                    if (!result.Any())
                    {
                        // Key for the existing-record lookup: year and month come from the
                        // ledger's codes through ToInt. The company is the database name for SQL
                        // connections and the user name otherwise. Business and branch codes come
                        // from ConnectionParams.
                        var ned = new NEdefter
                        {
                            YilKodu = ledger.YearCode.ToInt(),
                            AyKodu = ledger.MonthCode.ToInt(),
                            Sirket = ConnectionParams.DbType == DbTypeEnum.Sql
                            ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                            IsletmeKodu = ConnectionParams.IsletmeKodu,
                            SubeKodu = ConnectionParams.SubeKodu
                        };

                        // When the lookup returns null, the else branch returns the still-empty
                        // result, so the upload is allowed.
                        var defterRows = FetchDefterRows(ned);
                        if (defterRows != null)
                        {
                            // When no rows exist at all, the Tip 0/1 checks are skipped and the
                            // Tip 2 filter below is also empty, so the method returns an empty
                            // result.
                            if (defterRows.Any())
                            {
                                // Yevmiye rows (Tip 0) must exist before a report approval can be
                                // uploaded. Missing rows and missing approvals each add an error,
                                // and checking continues.
                                var ydefterRows = defterRows.Where(t => t.Tip == 0);
                                if (!ydefterRows.Any())
                                {
                                    result.Add(new LedgerValidationResult
                                    {
                                        Location = "Defter kontrolü",
                                        Message =
                                          string.Format("Yüklenmek istenilen defter raporu beratına konu olan yevmiye defteri kaydı bulunmamaktadır. Önce ilgili defterleri yükleyiniz.",
                                     ledger.Part),
                                        Result = ValidationResultEnum.Error,
                                        ValidatorType = ValidatorTypeEnum.Schematron
                                    });
                                }
                                else
                                {
                                  // A row counts as lacking an approval when BeratXml is null or
                                  // has zero length. One such row is enough to add the error.
                                  bool hasEMBerat = ydefterRows.Any(t => t.BeratXml == null || t.BeratXml.Length == 0);
                                    if (hasEMBerat)
                                    {
                                        result.Add(new LedgerValidationResult
                                        {
                                            Location = "Defter kontrolü",
                                            Message =
                                              string.Format("Yüklenmek istenilen defter raporu beratına konu olan yevmiye defterine ait berat kaydı bulunmamaktadır. Önce ilgili beratları yükleyiniz.",
                                          ledger.Part),
                                            Result = ValidationResultEnum.Error,
                                            ValidatorType = ValidatorTypeEnum.Schematron
                                        });
                                    }
                                }

                                // Same two checks for kebir rows (Tip 1). These errors accumulate
                                // together with the yevmiye ones, so up to two errors can be
                                // present before the duplicate check.
                                var kdefterRows = defterRows.Where(t => t.Tip == 1);
                                if (!kdefterRows.Any())
                                {
                                    result.Add(new LedgerValidationResult
                                    {
                                        Location = "Defter kontrolü",
                                        Message =
                                          string.Format("Yüklenmek istenilen defter raporu beratına konu olan kebir defteri kaydı bulunmamaktadır. Önce ilgili defterleri yükleyiniz.",
                                     ledger.Part),
                                        Result = ValidationResultEnum.Error,
                                        ValidatorType = ValidatorTypeEnum.Schematron
                                    });
                                }
                                else
                                {
                                    bool hasKBerat = kdefterRows.Any(t => t.BeratXml == null || t.BeratXml.Length == 0);
                                    if (hasKBerat)
                                    {
                                        result.Add(new LedgerValidationResult
                                        {
                                            Location = "Defter kontrolü",
                                            Message =
                                              string.Format("Yüklenmek istenilen defter raporu beratına konu olan kebir defterine ait berat kaydı bulunmamaktadır. Önce ilgili beratları yükleyiniz.",
                                          ledger.Part),
                                            Result = ValidationResultEnum.Error,
                                            ValidatorType = ValidatorTypeEnum.Schematron
                                        });
                                    }
                                }
                            }

                            // Only Tip 2 rows (existing report approvals) matter for the duplicate
                            // check. If there are none, the method returns whatever yevmiye/kebir
                            // errors were collected above.
                            defterRows = defterRows.Where(t => t.Tip == 2).ToList();

                            if (!defterRows.Any())
                            {
                                return result;
                            }
                            else if (ledger.Part != 0)
                            {
                                // A non-zero Part conflicts only with a stored row of the same
                                // part. For example, uploading part 2 when parts 1 and 3 exist
                                // passes, but uploading it when part 2 exists fails.
                                if (defterRows.Any(t => t.Part == ledger.Part))
                                {
                                    result.Add(new LedgerValidationResult
                                    {
                                        Location = "Var olan defter kontrolü",
                                        Message =
                                          string.Format("Yüklenmek istenilen defter raporu beratına ait bir kayıt mevcuttur. Yükleme yapamazsınız.",
                                     ledger.Part),
                                        Result = ValidationResultEnum.Error,
                                        ValidatorType = ValidatorTypeEnum.Schematron
                                    });
                                }

                                return result;
                            }
                            else
                            {
                                // Part 0 is treated as a whole, unsplit file, so any existing Tip
                                // 2 row for the period blocks the upload.
                                result.Add(new LedgerValidationResult
                                {
                                    Location = "1,1",
                                    Message =
                                      "Yüklenmek istenilen defter raporu beratına ait bir kayıt mevcuttur. Yükleme yapamazsınız.",
                                    Result = ValidationResultEnum.Error,
                                    ValidatorType = ValidatorTypeEnum.Schematron
                                });
                                return result;
                            }
                        }
                        else
                        {
                            return result;
                        }


                    }
                    else
                    {
                        return result;
                    }
                }


                // General path for all other ledger types. A null ledger also reaches this point,
                // because the report branch requires a non-null ledger.
                if ((ledger == null || approval == null))
                {
                    result.Add(new LedgerValidationResult
                    {
                        Location = "Eksik Dosya Seçimi",
                        Message =
                           "Defter ve berat dosyaları seçilmelidir.",
                        Result = ValidationResultEnum.Error,
                        ValidatorType = ValidatorTypeEnum.Schematron
                    });
                    return result;
                }
                else if (!ledger.Identifier.Equals(identifier))
                {
                    // This is an ordinal, case-sensitive match of the ledger's identifier against
                    // the configured one. A mismatch stops validation before any ledger/approval
                    // comparison.
                    result.Add(new LedgerValidationResult
                    {
                        Location = "Defter içeriği ve VKN/TCKN kontrolü",
                        Message =
                          string.Format("Tanımlı Vergi no/TC Kimlik no Defter dosyası içerisinde belirtilen değerden farklıdır Defter:{0} Tanım:{1}",
                      ledger.Identifier, identifier),
                        Result = ValidationResultEnum.Error,
                        ValidatorType = ValidatorTypeEnum.Schematron
                    });
                    return result;
                }
                else if (approval.Identifier.Equals(identifier))
                {

                    // From here on, every header field of the ledger is compared with the
                    // approval. Each mismatch adds its own entry instead of returning, so the
                    // caller sees all differences at once.
                    if (!ledger.Identifier.Equals(approval.Identifier,
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği ve VKN/TCKN kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının vergi numaraları uyuşmamaktadır. Defter:{0} Berat:{1}",
                          ledger.Identifier, approval.Identifier),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }


                    // These string comparisons ignore case under the invariant culture. A null
                    // value on the ledger side throws and ends in NException. A null on the
                    // approval side only counts as a mismatch.
                    if (!ledger.UniqueId.Equals(approval.UniqueId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği Id kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının Id değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.UniqueId, approval.UniqueId),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.MonthCode.Equals(approval.MonthCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği ay kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının ay kodu değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.MonthCode, approval.MonthCode),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.YearCode.Equals(approval.YearCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği yıl kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının yıl kodu değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.YearCode, approval.YearCode),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.PeriodCoverStart.Equals(approval.PeriodCoverStart, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği dönem kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının dönem başlangıç değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.PeriodCoverStart, approval.PeriodCoverStart),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.PeriodCoverEnd.Equals(approval.PeriodCoverEnd, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği dönem kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının dönem bitiş değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.PeriodCoverEnd, approval.PeriodCoverEnd),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.FiscalYearStart.Equals(approval.FiscalYearStart, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği mali yıl kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının mali yıl başlangıç değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.FiscalYearStart, approval.FiscalYearStart),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.FiscalYearEnd.Equals(approval.FiscalYearEnd, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği mali yıl kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının mali yıl bitiş değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.FiscalYearEnd, approval.FiscalYearEnd),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    if (!ledger.SignatureValue.Equals(approval.SignatureValue, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği imza kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının imza değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.SignatureValue, approval.SignatureValue),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    // Part is compared numerically with no normalisation. Both files must name the
                    // same part number, including 0 for an unsplit ledger.
                    if (ledger.Part != approval.Part)
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği parça kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının parça değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                            ledger.Part, approval.Part),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    // Null branch numbers are normalised to empty on both objects so that null and
                    // "" compare equal below. This also changes the caller's objects.
                    if (string.IsNullOrEmpty(ledger.BranchNo))
                    {
                        ledger.BranchNo = string.Empty;
                    }

                    if (string.IsNullOrEmpty(approval.BranchNo))
                    {
                        approval.BranchNo = string.Empty;
                    }

                    if (!ledger.BranchNo.Equals(approval.BranchNo, StringComparison.InvariantCultureIgnoreCase))
                    {
                        result.Add(new LedgerValidationResult
                        {
                            Location = "Defter içeriği şube kontrolü",
                            Message =
                              string.Format("Defter ve berat dosyalarının şube değerleri uyuşmamaktadır. Defter:{0} Berat:{1}",
                          ledger.BranchNo, approval.BranchNo),
                            Result = ValidationResultEnum.Error,
                            ValidatorType = ValidatorTypeEnum.Schematron
                        });
                    }

                    // The database is consulted only when the two files agree on every field.
                    // Otherwise the collected mismatches are returned without a query.
                    if (!result.Any())
                    {
                        // Same lookup key as the report path: period from the ledger codes,
                        // company and unit codes from ConnectionParams.
                        var ned = new NEdefter
                        {
                            YilKodu = ledger.YearCode.ToInt(),
                            AyKodu = ledger.MonthCode.ToInt(),
                            Sirket = ConnectionParams.DbType == DbTypeEnum.Sql
                            ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                            IsletmeKodu = ConnectionParams.IsletmeKodu,
                            SubeKodu = ConnectionParams.SubeKodu
                        };

                        // Unlike the report path, this uses CheckForExistingDefters. The rows are
                        // narrowed to the ledger's own type by casting DefterType to the integer
                        // stored in Tip.
                        var defterRows = CheckForExistingDefters(ned);
                        if (defterRows != null)
                        {
                            defterRows = defterRows.Where(t => t.Tip == (int)ledger.DefterType).ToList();

                            if (!defterRows.Any())
                            {
                                return result;
                            }
                            else if (ledger.Part != 0)
                            {
                                // Only an existing row with the same non-zero part number blocks
                                // the upload. Other parts of the same period and type may coexist.
                                if (defterRows.Any(t => t.Part == ledger.Part))
                                {
                                    result.Add(new LedgerValidationResult
                                    {
                                        Location = "Var olan defter kontrolü",
                                        Message =
                                          string.Format("Yüklenmek istenilen defter ve berat parçasına ait bir kayıt mevcuttur. Yükleme yapamazsınız. Parça numarası:{0}",
                                     ledger.Part),
                                        Result = ValidationResultEnum.Error,
                                        ValidatorType = ValidatorTypeEnum.Schematron
                                    });
                                }

                                return result;
                            }
                            else
                            {
                                // Part 0 means the file covers the whole period. Any stored row of
                                // this type for the period is therefore a conflict.
                                result.Add(new LedgerValidationResult
                                {
                                    Location = "1,1",
                                    Message =
                                      "Yüklenmek istenilen defter ve berat dosyasına ait bir kayıt mevcuttur. Yükleme yapamazsınız",
                                    Result = ValidationResultEnum.Error,
                                    ValidatorType = ValidatorTypeEnum.Schematron
                                });
                                return result;
                            }
                        }
                        else
                        {
                            return result;
                        }


                    }
                    else
                    {
                        return result;
                    }
                }
                else
                {
                    // Reached when the ledger identifier matches the configured one but the
                    // approval's does not. This is a single error, and no field comparisons are
                    // made.
                    result.Add(new LedgerValidationResult
                    {
                        Location = "1,1",
                        Message =
                              string.Format("Tanımlı Vergi no/TC Kimlik no Berat dosyası içerisinde belirtilen değerden farklıdır Defter:{0} Tanım:{1}",
                          approval.Identifier, identifier),
                        Result = ValidationResultEnum.Error,
                        ValidatorType = ValidatorTypeEnum.Schematron
                    });
                    return result;
                }
            }
            catch (Exception e)
            {
                // Every failure inside validation is logged with its original exception. The
                // caller then gets an NException carrying only a fixed message, so the log is
                // where the cause can be found.
                LogMethodError(nameof(ValidateToBeUploadedLedgers), e);
                throw new NException("Defter validasyon işlemi sırasında bir hata oluştu");
            }
        }

        /// <summary>
        /// Thin wrapper over the repository insert. Any repository exception is logged and replaced
        /// by an NException with a generic save-error message.
        /// </summary>
        public void InsertEdefterDataManuel(List<NEdefter> defterList)
        {
            try
            {
                _repo.InsertEdefterDataManuel(defterList);
            }
            catch (Exception e)
            {
                LogMethodError(nameof(InsertEdefterDataManuel), e);
                throw new NException("Defter kayıt işlemi sırasında bir hata oluştu");
            }
        }

        /// <summary>
        /// Returns the repository's answer unchanged. Failures surface as an NException whose
        /// message is the method name as an error code.
        /// </summary>
        public bool CheckMuhMasHasRecords(int month, int year)
        {
            try
            {
                return _repo.CheckMuhMasHasRecords(month, year);
            }
            catch (Exception e)
            {
                LogMethodError(nameof(CheckMuhMasHasRecords), e);
                throw new NException("HataKodu:CheckMuhMasHasRecords");
            }
        }

        /// <summary>
        /// Returns DefterGroup entries in creation order. Parts already processed come first, then
        /// the groups produced while the remaining parts are processed. The partDates list is
        /// changed in place by the processing step.
        /// </summary>
        public List<DefterGroup> GroupDefterData(List<GroupedData> data, List<PartDate> partDates) //grouplanmış veriler
        {
            var list = new List<DefterGroup>();

            // Parts already marked as processed are copied as they are; their Count is left at its
            // default. They also become the "last" group that later steps use to close date gaps.
            var processed = partDates.Where(t => t.PartStatus != PartStatusEnum.NotProcessed);
            if (processed.Any())
            {
                foreach (var p in processed)
                {
                    list.Add(new DefterGroup
                    {
                        StartDate = p.StartDate,
                        EndDate = p.EndDate,
                        StartYevNo = p.StartYevNo,
                        EndYevNo = p.EndYevNo
                    });
                }
            };

            // The loop ends only when no part is NotProcessed. It therefore depends on each
            // ProcessGroup call marking parts processed or otherwise changing their status.
            while (partDates.Any(t => t.PartStatus == PartStatusEnum.NotProcessed))
            {
                ProcessGroup(data, partDates, list);
            }

            return list;
        }

        /// <summary>
        /// Same seeding and loop as GroupDefterData, but drives ProcessEnvanterGroup. That step
        /// handles zero-journal inventory parts and splits parts whose data exceeds the row limit.
        /// </summary>
        public List<DefterGroup> GroupEnvanterData(List<GroupedData> data, List<PartDate> partDates) //grouplanmış veriler
        {
            var list = new List<DefterGroup>();

            var processed = partDates.Where(t => t.PartStatus != PartStatusEnum.NotProcessed);
            if (processed.Any())
            {
                foreach (var p in processed)
                {
                    list.Add(new DefterGroup
                    {
                        StartDate = p.StartDate,
                        EndDate = p.EndDate,
                        StartYevNo = p.StartYevNo,
                        EndYevNo = p.EndYevNo
                    });
                }
            };

            // Each ProcessEnvanterGroup call either processes the pending parts or performs one
            // split and returns. Splits add new NotProcessed parts, so this loop runs until every
            // split part has been accepted.
            while (partDates.Any(t => t.PartStatus == PartStatusEnum.NotProcessed))
            {
                ProcessEnvanterGroup(data, partDates, list);

            }

            return list;
        }



        /// <summary>
        /// Processes pending parts in order. A part whose matching data totals at most 100000
        /// becomes a group. A larger part is cut in two: the front piece is added to partDates as a
        /// new pending part, and the original part is shortened to start after it. The method then
        /// returns so the caller re-sorts.
        /// </summary>
        void ProcessEnvanterGroup(List<GroupedData> data, List<PartDate> partDates, List<DefterGroup> list) //partlara bölüyor
        {
            // The pending parts are copied with ToList, so adding to partDates during a split does
            // not disturb this foreach. Sorting by start date, then by start journal number, makes
            // a split-off piece come before the part it was cut from on the next call.
            var orderedModel = partDates.Where(t => t.PartStatus == PartStatusEnum.NotProcessed).OrderBy(t => t.StartDate).ThenBy(t => t.StartYevNo).ToList();
            foreach (var ordered in orderedModel)
            {
                //begin with handling special case
                if (ordered.StartYevNo == 0 && ordered.EndYevNo == 0) //envanter
                {
                    // Zero-to-zero journal ranges are taken as they are, with Count 0 and their
                    // own StartDate. No data is counted, and the date is not aligned to the
                    // previous group.
                    ordered.PartStatus = PartStatusEnum.Processed;
                    list.Add(new DefterGroup
                    {
                        StartDate = ordered.StartDate,
                        EndDate = ordered.EndDate,
                        Count = 0,
                        StartYevNo = 0,
                        EndYevNo = 0
                    });

                    continue;
                }

                // The most recent group, whether seeded or newly added, is used to make the next
                // group start right after it.
                var last = list.Any() ? list.Last() : null;

                // A data row belongs to the part only when both its date and its journal number
                // fall inside the part's inclusive ranges.
                var grouped = data.Where(t => t.GroupDate >= ordered.StartDate && t.GroupDate <= ordered.EndDate && t.YevNo >= ordered.StartYevNo && t.YevNo <= ordered.EndYevNo);
                var sum = grouped.Sum(t => t.GroupCount);

                // 100000 is the row limit per part. A part covering a single journal number cannot
                // be split further, so it is accepted even when its count exceeds the limit.
                if (sum <= 100000 || ordered.StartYevNo == ordered.EndYevNo)
                {
                    ordered.PartStatus = PartStatusEnum.Processed;
                    // The start is pulled back to close gaps. For example, if the last group ends
                    // on the 10th and this part starts on the 15th, the gap is 5 days (more than
                    // 1), so the group starts on the 11th. A part starting on the 11th keeps its
                    // own date.
                    list.Add(new DefterGroup
                    {
                        StartDate = last == null ? ordered.StartDate : ordered.StartDate.Subtract(last.EndDate).Days > 1 ? last.EndDate.AddDays(1) : ordered.StartDate,
                        EndDate = ordered.EndDate,
                        Count = sum,
                        StartYevNo = ordered.StartYevNo,
                        EndYevNo = ordered.EndYevNo
                    });

                    continue;
                }

                // These are captured and updated by the TakeWhile lambda. After ToList runs, they
                // hold the running total and the journal number of the last row examined.
                var sum2 = 0;
                var checkYevNo = 0;
                // TakeWhile follows the order of data as passed in. It also evaluates the
                // predicate on the first row that pushes the total over 100000, so checkYevNo ends
                // on that overflowing row's journal number.
                var grouped2 = data.Where(x => x.GroupDate >= ordered.StartDate && x.GroupDate <= ordered.EndDate && x.YevNo >= ordered.StartYevNo && x.YevNo <= ordered.EndYevNo).TakeWhile(x =>
                {
                    sum2 += x.GroupCount;
                    checkYevNo = x.YevNo;
                    return sum2 <= 100000;
                }).ToList();

                // If no row of the range is taken, the first row alone exceeds the limit, and the
                // split-off part ends at that row's journal number instead.
                if (grouped2.Any() || checkYevNo != 0)
                {
                    // When some rows were taken, the cut moves back one journal number so the
                    // front piece excludes the overflowing row. For example, with counts of 30000
                    // per number from 1: numbers 1–3 total 90000, 4 overflows, and checkYevNo
                    // becomes 3.
                    if (grouped2.Any())
                    {
                        checkYevNo -= 1;
                    }
                    // The front piece ends on the date of the first data row carrying the cut
                    // journal number. First throws if no row has that number.
                    var endDate = data.First(t => t.YevNo == checkYevNo).GroupDate;
                    // The front piece covers the original start, aligned to the last group like
                    // above, through the cut number. It is left NotProcessed so it is checked
                    // again against the limit on the next call.
                    partDates.Add(new PartDate
                    {
                        StartDate = last == null ? ordered.StartDate : ordered.StartDate.Subtract(last.EndDate).Days > 1 ? last.EndDate.AddDays(1) : ordered.StartDate,
                        EndDate = endDate,
                        PartStatus = PartStatusEnum.NotProcessed,
                        StartYevNo = ordered.StartYevNo,
                        EndYevNo = checkYevNo
                    });

                    // The part being split is found by its unchanged end date and end journal
                    // number. It is then shortened to begin at the number after the cut, and its
                    // start date is taken from that row. In the example it becomes 4 through the
                    // original end.
                    var newParent = partDates.First(t => t.EndDate == ordered.EndDate && t.EndYevNo == ordered.EndYevNo);
                    newParent.StartYevNo = checkYevNo + 1;
                    newParent.StartDate = data.First(t => t.YevNo == checkYevNo + 1).GroupDate;
                    // Only one split is made per call. GroupEnvanterData calls again, so the new
                    // front piece (1–3, total 90000) is accepted first and the remainder is split
                    // again if needed.
                    return;
                }
            }
        }


        /// <summary>
        /// Passes the deletion to the repository with no try/catch, so unlike the wrappers above,
        /// any repository exception reaches the caller unchanged.
        /// </summary>
        public void DeleteDefterByInckeyno(int inckeyno)
        {
            _repo.DeleteDefterByInckeyno(inckeyno);
        }
    }
}
