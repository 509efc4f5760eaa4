/*
 * Checks whether a monthly ledger may be created and then starts it, and also works out running
 * line numbers and builds inventory header rows. The create-button handler first stores the chosen
 * year and month in the shared SelectedYear and SelectedMonth fields. It then runs a fixed chain
 * of checks on the subscription, version, date, service, accountant record, currency, existing
 * ledgers, records, timestamp, certificate and account detail. Any failing check shows a message
 * box and returns, so nothing is started. Only when every check passes does it lock the buttons,
 * start the elapsed-time timer and call backgroundWorker.RunWorkerAsync. CalculateLastLineNumber
 * reads SelectedYear and SelectedMonth to set LastLineNumber and LastLineNumberEnvanter, and
 * PrepareEnvanterDefterData copies the accountant header record onto inventory rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.utils;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using EDefterLib.DataModel;
using EDefterLib.Service;
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using EDefterLib;
using EDefterLib.Enums;
using EDefterLib.Exceptions;

namespace EDefterForms
{
    public partial class EDefterForm : Form
    {
        /// <summary>
        /// Each failing check below shows a message and returns, so their order decides which
        /// message the user sees first. SelectedMonth and SelectedYear are stored before any check
        /// because later checks read them as fields.
        /// </summary>
        private void EdefterOlusturBtnClick(object sender, EventArgs e)
        {
            GC.Collect();
            var item = yilCmb.SelectedItem as EDefterLib.utils.ComboItem;

            SelectedMonth = ayCmb.SelectedValue.ToInt();
            SelectedYear = item.Value.ToInt();

            bool sessionExpired;
            // ContractDateExpired reports through sessionExpired which expiry applies, and that
            // choice picks the subscription or the contract message.
            if (SsoClient.Instance().ContractDateExpired(out sessionExpired))
            {
                var resource = sessionExpired ? Properties.Resources.SubscriptionDateExpired : Properties.Resources.ContractDateExpired;
                MessageBox.Show(resource, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // A true result only warns: OK goes on and Cancel stops the handler.
            if (SsoClient.Instance().CheckLedgerFileVersion("9.0.23.0"))
            {
                var result = MessageBox.Show(Properties.Resources.CheckLedgerFileVersionWarning,
                    Properties.Resources.Warning,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Cancel) return;
            }

            // A true result from CheckDateValidity blocks creation, and the message shows the
            // current system year and month next to the selected ones.
            if (CheckDateValidity(SelectedMonth, SelectedYear))
            {
                // Both months are shown in full, whatever the digit count of the current month.
                var dateMessage = string.Format(Properties.Resources.SystemDateNotValid,
                    DateTime.Now.Date.Year.ToString().Substring(0, 4),
                    DateTime.Now.Date.Month.ToString(),
                    SelectedYear.ToString().Substring(0, 4), SelectedMonth.ToString());
                MessageBox.Show(dateMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // An Error result from the SSO version query stops here and shows the service's own
            // message.
            var checkSsoService = SsoClient.Instance().GetSsoVersion();
            if (checkSsoService.ResultCode == ResultCodes.Error)
            {
                MessageBox.Show(checkSsoService.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The accountant record is needed by the identity, currency, account-detail and
            // sign-type steps that follow, so a null result ends the handler.
            var bformMas = Service.GetBFormMas();

            if (bformMas == null)
            {
                MessageBox.Show(Properties.Resources.AccountantInfoNotFound, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (!Service.CheckDistinctBFormBranch())
            {
                MessageBox.Show(Properties.Resources.HasNullAndNotNullBranches, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // The identity sent is TCKIMLIK when it is present and IDENTIFIER otherwise; the
            // service query under sign type 1 makes the same choice.
            var message = SsoClient.Instance().CheckModuleDetail(string.IsNullOrEmpty(bformMas.TCKIMLIK) ? bformMas.IDENTIFIER : bformMas.TCKIMLIK);
            if (message.ResultCode == ResultCodes.Error)
            {
                MessageBox.Show(message.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // This empty check must stay before the next block, which calls Equals on CURRENCYCODE
            // and would throw on a null code if it got there.
            if (chkCurrency.Checked && string.IsNullOrEmpty(bformMas.CURRENCYCODE))
            {
                MessageBox.Show(Properties.Resources.CurrencyShouldBeExistsWhenCurrencyChecked, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // With currency enabled, a code other than TRY asks for confirmation. The comparison
            // ignores case, so "try" counts as TRY and is not asked about.
            if (chkCurrency.Checked && !bformMas.CURRENCYCODE.Equals("TRY", StringComparison.InvariantCultureIgnoreCase))
            {
                var result = MessageBox.Show(string.Format(Properties.Resources.LedgerCurrencyAreYouSureToContinue, bformMas.CURRENCYCODE),
                    Properties.Resources.Warning,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                if (result == DialogResult.Cancel) return;
            }

            if (HasNotApprovedPreviousMonth())
            {
                MessageBox.Show(Properties.Resources.NotApprovedLedgersExistsFromPreviousMonth
                    , Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string message1;
            // HasEmptyInterval supplies its own error text through message1, and that text is
            // shown as is.
            if (HasEmptyInterval(out message1))
            {
                MessageBox.Show(message1, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Sirket is the database name when DbType is 0 and the user name otherwise;
            // CalculateLastLineNumber uses the same rule.
            var existingDefters = Service.CheckForExistingDefters(new NEdefter
            {
                YilKodu = item.Value.ToInt(),
                AyKodu = ayCmb.SelectedValue.ToInt(),
                Sirket = ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            });

            // A null result skips all handling of existing ledgers and goes straight on to the
            // branch and record checks.
            if (existingDefters != null)
            {
                // Approved ledgers for the period block creation again, and so do sent ones whose
                // ServisDurumKodu is still 0. Both cases reuse the FilesExistsWithStatusApproved
                // text with a different status name.
                if (existingDefters.Any(t => t.Durum == DurumEnum.Approved.ValueToInt()))
                {
                    MessageBox.Show(string.Format(Properties.Resources.FilesExistsWithStatusApproved, DurumEnum.Approved.ValueToString()), Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (existingDefters.Any(t => t.Durum == DurumEnum.FileSend.ValueToInt() && t.ServisDurumKodu == 0))
                {
                    MessageBox.Show(string.Format(Properties.Resources.FilesExistsWithStatusApproved, DurumEnum.FileSend.ValueToString()),
                        Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                var firstDurum = existingDefters.First().Durum;
                // Durum is stored as an int, and Enum.Parse accepts its decimal string, so the
                // value maps to the DurumEnum member with that number. It is used only in the
                // confirmation text.
                var durum = (DurumEnum)Enum.Parse(typeof(DurumEnum), firstDurum.ToString());
                // When any existing row has a nonzero Part and Tip 0, grouped data for the period
                // is fetched in a background worker and passed to ProcessGroupedData with the
                // selected year.
                if (existingDefters.Any(t => t.Part != 0 && t.Tip == 0))
                {
                    CreateBackgroundWorker<List<GroupedData>>(() => GetGroupData(new NEdefter
                    {
                        YilKodu = item.Value.ToInt(),
                        AyKodu = ayCmb.SelectedValue.ToInt(),
                        Sirket = ConnectionParams.DatabaseName,
                        IsletmeKodu = ConnectionParams.IsletmeKodu,
                        SubeKodu = ConnectionParams.SubeKodu
                    }), t => ProcessGroupedData(t, item.Value.ToInt()), Properties.Resources.GettingGroupInfo);
                }

                // When PartialPartCount is 0, PartDates is reset to an empty list and the user
                // must confirm going on over files in the status shown.
                if (PartialPartCount == 0)
                {
                    PartDates = new List<PartDate>();
                    var result = MessageBox.Show(string.Format(Properties.Resources.FilesExistWithStatus, durum.ValueToString()),
                        Properties.Resources.Warning,
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    if (result == DialogResult.Cancel) return;
                }
            }

            // When the checkbox is hidden, ConnectionParams.SubelerDahilMi keeps whatever value it
            // already had.
            if (chkSubelerDahil.Visible)
            {
                ConnectionParams.SubelerDahilMi = chkSubelerDahil.Checked ? 1 : 0;
            }

            // A false result stops creation, with the message that no ledger can be created for
            // the whole month.
            if (!Service.CheckMuhMasHasRecords(SelectedMonth, SelectedYear))
            {

                MessageBox.Show(Properties.Resources.CantCreateLedgerForWholeMonth,
                        Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string timeStampInfoMessage;

            // TimeStampRequired returning true blocks creation and shows its out message as an
            // error.
            if (Service.TimeStampRequired(SelectedMonth, SelectedYear, out timeStampInfoMessage))
            {
                MessageBox.Show(timeStampInfoMessage,
                        Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Sign type 1 skips the certificate check below and runs the service query further
            // down instead; every other value runs the certificate check.
            var signType = SignTypeCmb.SelectedValue.ToInt();

            if (signType != 1)
            {
                DateTime dateEndValidity;
                // When the certificate check fails, a current time past dateEndValidity is an
                // error that stops creation. An earlier time only warns and lets creation go on.
                if (!Service.CheckCertificateExpireDate(out dateEndValidity))
                {

                    if (DateTime.Now > dateEndValidity)
                    {
                        MessageBox.Show(
                            string.Format(Properties.Resources.CertificateExpired,
                                dateEndValidity.ToString("dd.MM.yyyy HH:mm:ss")), Properties.Resources.Error,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }

                    MessageBox.Show(
                        string.Format(Properties.Resources.CertificateGoingToExpire,
                            dateEndValidity.ToString("dd.MM.yyyy HH:mm:ss")), Properties.Resources.Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }

            // A true result blocks creation, with the HasNullResYevNo message.
            if (Service.CheckMuhMasResYevNoExists(SelectedMonth, SelectedYear))
            {
                MessageBox.Show(Properties.Resources.HasNullResYevNo, Properties.Resources.Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            CheckAccountDetailType(bformMas);

            // The handler ends silently, with no message, when ConnectionParams.AccountDetailType
            // is still NotSet after CheckAccountDetailType has run.
            if (ConnectionParams.AccountDetailType == AccountDetailType.NotSet) return;

            if (signType == 1)
            {
                var response = Service.QueryJalrilioIfCanUseKeepingEbookService(string.IsNullOrEmpty(bformMas.TCKIMLIK) ? bformMas.IDENTIFIER : bformMas.TCKIMLIK);

                if (response.ResultCode == ResultCodes.Error)
                {
                    MessageBox.Show(response.ResultMessage, Properties.Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Disabling both buttons before RunWorkerAsync keeps a second click from starting the
            // worker while it is busy, because RunWorkerAsync throws when the worker is already
            // running.
            edefterOlusturBtn.Enabled = false;
            btnInterval.Enabled = false;

            progressInfoBox.Visible = true;
            progressBar.Style = ProgressBarStyle.Marquee;
            progressLbl.Text = string.Empty;

            lblTimer.Visible = true;
            lblPart.Visible = true;

            // Elapsed time is reset to zero for each run before opTimer starts.
            _currentElapsedTime = TimeSpan.Zero;
            opTimer.Start();

            backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Sets LastLineNumber and LastLineNumberEnvanter from ledgers already created in the
        /// fiscal year running from mas.FISCALYEARSTART to mas.FISCALYEAREND. Both fall back to 0
        /// when no ledger qualifies.
        /// </summary>
        private void CalculateLastLineNumber(DefterData mas)
        {
            var previousDefters = Service.GetCreatedDeftersInFiscal(new NEdefter
            {
                YilKodu = SelectedYear,
                AyKodu = -1,
                Tip = 0,
                Sirket = ConnectionParams.DbType == 0 ? ConnectionParams.DatabaseName : ConnectionParams.UserName,
                IsletmeKodu = ConnectionParams.IsletmeKodu,
                SubeKodu = ConnectionParams.SubeKodu
            },
            mas.FISCALYEARSTART.Year, mas.FISCALYEAREND.Year,
            mas.FISCALYEARSTART.Month, mas.FISCALYEAREND.Month);

            // Sorting by year, then month, then part lets Last() below pick the highest part of
            // the latest month.
            var previousDefterInfo = previousDefters.OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);
            if (!previousDefterInfo.Any())
            {
                LastLineNumber = 0;
                LastLineNumberEnvanter = 0;
            }
            else
            {
                // Year and month are packed into one comparable number. Month 3 of year Y becomes
                // Y*100+3, so December of the year before, (Y-1)*100+12, is smaller and kept,
                // while month 4 of Y is larger and dropped. Ledgers after the selected month are
                // therefore ignored.
                int yearMonthValue = SelectedYear * 100 + SelectedMonth;
                var filteredDefters = previousDefterInfo.Where(t => t.YilKodu * 100 + t.AyKodu <= yearMonthValue).OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);
                // The inventory counter looks only at rows with Tip 3, so its value can come from
                // an earlier month than the one behind LastLineNumber.
                var filteredEnvanterDefters = previousDefterInfo.Where(t => t.Tip == 3 && t.YilKodu * 100 + t.AyKodu <= yearMonthValue)
                    .OrderBy(t => t.YilKodu).ThenBy(t => t.AyKodu).ThenBy(t => t.Part);

                if (filteredDefters.Any())
                {
                    var lastMonthDefter = filteredDefters.Last();
                    // The general counter continues from the last qualifying ledger of any type.
                    LastLineNumber = lastMonthDefter.LastLineNumber;
                }
                else
                {
                    LastLineNumber = 0;
                }

                if (filteredEnvanterDefters.Any())
                {
                    var lastMonthDefter = filteredEnvanterDefters.Last();
                    LastLineNumberEnvanter = lastMonthDefter.LastLineNumberEnvanter;
                }
                else
                {
                    LastLineNumberEnvanter = 0;
                }
            }
        }

        /// <summary>
        /// Clears the grid selection on every tab change; switching to tab 0 also clears and hides
        /// the summary group.
        /// </summary>
        private void EDefterTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            edefterGridView.ClearSelection();
            if (eDefterTabControl.SelectedIndex == 0)
            {
                ClearSummary();
                grpSummary.Visible = false;
            }
        }

        /// <summary>
        /// Returns a list that is never null and always has at least one row. Only the first row
        /// receives the accountant and company header fields, currency settings and sign type;
        /// other rows keep the values loaded by GetDefterEnvanterData.
        /// </summary>
        private List<DefterData> PrepareEnvanterDefterData(DateTime startDate, DateTime endDate, string fistip,
            DefterData bformMas, int signType, bool currencySupport)
        {
            List<DefterData> envanterSourceData = null;

            envanterSourceData = Service.GetDefterEnvanterData(startDate, endDate, fistip);

            // With no inventory data, a single header-only row built from bformMas is added so
            // that callers always have a first row.
            if (envanterSourceData == null || !envanterSourceData.Any())
            {
                if (envanterSourceData == null) envanterSourceData = new List<DefterData>();
                // ACCOUNTANTNAME puts OnyTipiAck and the name together with a space and then
                // trims, so an empty OnyTipiAck with name "X" gives "X" rather than " X".
                envanterSourceData.Add(new DefterData
                {
                    ABUILDINGNUMBER = bformMas.ABUILDINGNUMBER,
                    ACCOUNTANTNAME = string.Format("{0} {1}", bformMas.OnyTipiAck, bformMas.ACCOUNTANTNAME).Trim(),
                    ACITY = bformMas.ACITY,
                    ACONTACTPHONE = bformMas.ACONTACTPHONE,
                    ACOUNTRY = bformMas.ACOUNTRY,
                    AEMAIL = bformMas.AEMAIL,
                    AFAXNUMBER = bformMas.AFAXNUMBER,
                    APOSTAL = bformMas.APOSTAL,
                    ASTREET = bformMas.ASTREET,
                    ASTREET2 = bformMas.ASTREET2,
                    AWEB = bformMas.AWEB,
                    BUSINESSDESC = bformMas.BUSINESSDESC,
                    ENTITYEMAIL = bformMas.ENTITYEMAIL,
                    ENTITYPHONENUMBER = bformMas.ENTITYPHONENUMBER,
                    ENTITYFAXNUMBER = bformMas.ENTITYFAXNUMBER,
                    ENTITYWEBSITE = bformMas.ENTITYWEBSITE,
                    FISCALYEAREND = bformMas.FISCALYEAREND,
                    FISCALYEARSTART = bformMas.FISCALYEARSTART,
                    HSVSACIKLAMA = bformMas.HSVSACIKLAMA,
                    HSVSCESIDI = bformMas.HSVSCESIDI,
                    HSVSNUMARASI = bformMas.HSVSNUMARASI,
                    HSVSTARIHI = bformMas.HSVSTARIHI,
                    IDENTIFIER = bformMas.IDENTIFIER,
                    TCKIMLIK = bformMas.TCKIMLIK,
                    OADDRESSCITY = bformMas.OADDRESSCITY,
                    OADDRESSCOUNTRY = bformMas.OADDRESSCOUNTRY,
                    OADDRESSPOSTAL = bformMas.OADDRESSPOSTAL,
                    OADDRESSSTREET = bformMas.OADDRESSSTREET,
                    OADDRESSSTREET2 = bformMas.OADDRESSSTREET2,
                    OBUILDINGNUMBER = bformMas.OBUILDINGNUMBER,
                    OIDENTIFIER = bformMas.OIDENTIFIER,
                    EDEFTERSUBE_KODU = bformMas.EDEFTERSUBE_KODU,
                    EDEFTERSUBEUNVAN = bformMas.EDEFTERSUBEUNVAN,
                    MASCURRENCYCODE = bformMas.CURRENCYCODE,
                    ALISFATDOVKUR = bformMas.ALISFATDOVKUR,
                    SATISFATDOVKUR = bformMas.SATISFATDOVKUR,
                    DIGERDOVKUR = bformMas.DIGERDOVKUR,
                    IncludeCurrency = currencySupport,
                    EDEFTERMUHURLEMETIP = signType
                });
            }

            // The header values overwrite whatever the service loaded into the first row, so that
            // row always shows the current accountant record.
            if (envanterSourceData != null && envanterSourceData.Any())
            {
                envanterSourceData[0].ABUILDINGNUMBER = bformMas.ABUILDINGNUMBER;
                envanterSourceData[0].ACCOUNTANTNAME = string.Format("{0} {1}", bformMas.OnyTipiAck, bformMas.ACCOUNTANTNAME).Trim();
                envanterSourceData[0].ACITY = bformMas.ACITY;
                envanterSourceData[0].ACONTACTPHONE = bformMas.ACONTACTPHONE;
                envanterSourceData[0].ACOUNTRY = bformMas.ACOUNTRY;
                envanterSourceData[0].AEMAIL = bformMas.AEMAIL;
                envanterSourceData[0].AFAXNUMBER = bformMas.AFAXNUMBER;
                envanterSourceData[0].APOSTAL = bformMas.APOSTAL;
                envanterSourceData[0].ASTREET = bformMas.ASTREET;
                envanterSourceData[0].ASTREET2 = bformMas.ASTREET2;
                envanterSourceData[0].AWEB = bformMas.AWEB;
                envanterSourceData[0].BUSINESSDESC = bformMas.BUSINESSDESC;
                envanterSourceData[0].ENTITYEMAIL = bformMas.ENTITYEMAIL;
                envanterSourceData[0].ENTITYPHONENUMBER = bformMas.ENTITYPHONENUMBER;
                envanterSourceData[0].ENTITYFAXNUMBER = bformMas.ENTITYFAXNUMBER;
                envanterSourceData[0].ENTITYWEBSITE = bformMas.ENTITYWEBSITE;
                envanterSourceData[0].FISCALYEAREND = bformMas.FISCALYEAREND;
                envanterSourceData[0].FISCALYEARSTART = bformMas.FISCALYEARSTART;
                envanterSourceData[0].HSVSACIKLAMA = bformMas.HSVSACIKLAMA;
                envanterSourceData[0].HSVSCESIDI = bformMas.HSVSCESIDI;
                envanterSourceData[0].HSVSNUMARASI = bformMas.HSVSNUMARASI;
                envanterSourceData[0].HSVSTARIHI = bformMas.HSVSTARIHI;
                envanterSourceData[0].IDENTIFIER = bformMas.IDENTIFIER;
                envanterSourceData[0].TCKIMLIK = bformMas.TCKIMLIK;
                envanterSourceData[0].OADDRESSCITY = bformMas.OADDRESSCITY;
                envanterSourceData[0].OADDRESSCOUNTRY = bformMas.OADDRESSCOUNTRY;
                envanterSourceData[0].OADDRESSPOSTAL = bformMas.OADDRESSPOSTAL;
                envanterSourceData[0].OADDRESSSTREET = bformMas.OADDRESSSTREET;
                envanterSourceData[0].OADDRESSSTREET2 = bformMas.OADDRESSSTREET2;
                envanterSourceData[0].OBUILDINGNUMBER = bformMas.OBUILDINGNUMBER;
                envanterSourceData[0].OIDENTIFIER = bformMas.OIDENTIFIER;
                envanterSourceData[0].EDEFTERSUBE_KODU = bformMas.EDEFTERSUBE_KODU;
                envanterSourceData[0].EDEFTERSUBEUNVAN = bformMas.EDEFTERSUBEUNVAN;
                // The record's CURRENCYCODE is stored under MASCURRENCYCODE, next to the three
                // exchange-rate fields.
                envanterSourceData[0].MASCURRENCYCODE = bformMas.CURRENCYCODE;
                envanterSourceData[0].ALISFATDOVKUR = bformMas.ALISFATDOVKUR;
                envanterSourceData[0].SATISFATDOVKUR = bformMas.SATISFATDOVKUR;
                envanterSourceData[0].DIGERDOVKUR = bformMas.DIGERDOVKUR;
                // The IncludeCurrency and EDEFTERMUHURLEMETIP arguments are set on the first row
                // only.
                envanterSourceData[0].IncludeCurrency = currencySupport;
                envanterSourceData[0].EDEFTERMUHURLEMETIP = signType;
            }

            return envanterSourceData;
        }
    }
}
