/*
 * Acts as a WCF client over net.tcp for the SSO service, reading the service host from the machine
 * registry and mapping call failures into error responses. GetEndPointAddress supplies the address
 * and CreateChannel builds a channel with very large message and reader quotas. Each public
 * operation passes one delegate for success and one for errors to the inherited Call. Both
 * delegates write to a local response, which the method then returns. ContractDateExpired and
 * CheckLedgerFileVersion turn GetLicense and GetLedgerFileVersion results into booleans, and any
 * failure along the way counts as expired or outdated.
 */
using log4net;
using Microsoft.Win32;
using Dorlevel.Framework.Service.Client;
using Dorlevel.Framework.SsoService.SsoContracts.DTO;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Interfaces;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using Dorlevel.Framework.Utils.Extensions;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using EDefterLib.db;
using EDefterLib.Properties;
using EDefterLib.utils;

namespace EDefterLib.Service
{
    [ComVisible(false)]
    public class SsoClient : NWcfClientConnectBase<ISsoServiceImpl, SsoClient>
    {
        protected override string GetClientConnAddrKey() => string.Empty;

        protected override string Msg_EndPointNotFoundException() => "Sso servis parametresi bulunamadı";

        protected override string Msg_ServiceClosing() => "SSO servis bağlantısı kapatılıyor...";

        protected override string Msg_ServiceClosed() => "SSO servis bağlantısı kapatıldı.";

        protected override string Msg_ServiceFaulted() => "SSO servis bağlantısında hata..";

        protected override string GetEndPointAddress()
        {
            // When the per-user VirtualStore copy of the Dorlevel key can be opened for writing,
            // it is deleted before the machine-wide key is read.
            RegistryKey wsk = Registry.CurrentUser.OpenSubKey(@"HKEY_CURRENT_USER\Software\Classes\VirtualStore\MACHINE\SOFTWARE\Wow6432Node\Dorlevel", true);
            if (wsk != null)
                Registry.CurrentUser.DeleteSubKey(@"HKEY_CURRENT_USER\Software\Classes\VirtualStore\MACHINE\SOFTWARE\Wow6432Node\Dorlevel");

            // Open the 64-bit view on 64-bit Windows so that a 32-bit process reads the real
            // Software\Dorlevel key rather than its Wow6432Node copy.
            RegistryKey lmk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Default);
            // The key name is the product version plus ".0"; for example, version "5" reads
            // Software\Dorlevel\5.0.
            RegistryKey wsKey = lmk.OpenSubKey($@"Software\Dorlevel\{ConnectionParams.TemelSetProductVersion}.0");
            // A missing version key gives an empty address instead of an exception. A present key
            // without an "Sso" value throws.
            if (wsKey != null)
            {
                object value = wsKey.GetValue("Sso");
                if (value == null)
                {
                    throw new Exception(Msg_EndPointNotFoundException());
                }
                return $"net.tcp://{value}";
            }

            return string.Empty;
        }

        protected override ISsoServiceImpl CreateChannel(string addr, TimeSpan? operationTimeout)
        {
            // ReceiveTimeout is set to TimeSpan.MaxValue so an idle channel is not dropped by the
            // receive timeout. The size limits at int.MaxValue let large license or settings
            // replies through.
            var b = new NetTcpBinding(WcfSecurityMode())
            {
                ReceiveTimeout = TimeSpan.MaxValue,
                MaxBufferPoolSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                PortSharingEnabled = true
            };
            var readerQuotas = new System.Xml.XmlDictionaryReaderQuotas()
            {
                MaxStringContentLength = int.MaxValue,
                MaxArrayLength = int.MaxValue,
                MaxBytesPerRead = int.MaxValue,
                MaxDepth = int.MaxValue,
                MaxNameTableCharCount = int.MaxValue
            };

            // The reader quotas are assigned through reflection. Every limit is at int.MaxValue,
            // so long strings, arrays or deep XML in replies are not rejected by the default
            // quotas.
            b.GetType().GetProperty("ReaderQuotas").SetValue(b, readerQuotas, null);

            var cf = new ChannelFactory<ISsoServiceImpl>(b, new EndpointAddress(addr));
            ISsoServiceImpl cl = cf.CreateChannel();
            // The channel's OperationTimeout is overwritten only when operationTimeout passes
            // Assigned(). Otherwise the binding's default timeout applies.
            if (operationTimeout.Assigned())
                ((IContextChannel)cl).OperationTimeout = operationTimeout.Value;
            return cl;
        }

	    /// <summary>
	    /// Any failure counts as expired: a service error, no license summaries, missing license
	    /// details or a past date. The helper below returns IsExpired as false on success, so the
	    /// result is true exactly when its ResultCode is Error.
	    /// </summary>
	    public bool ContractDateExpired(out bool isSubscription)
	    {
		    var response = GetContractExpireDate(out isSubscription);
			if (response.ResultCode == ResultCodes.Error || response.IsExpired)
				return true;
		    return false;
	    }
	    
	    /// <summary>
	    /// Only the first license summary is examined. isSubscription starts false and becomes true
	    /// only when the subscription branch is taken, even if that branch then reports an error.
	    /// </summary>
	    private GetContractExpireDateResponse GetContractExpireDate(out bool isSubscription)
		{
			isSubscription = false;
		    var getLicenceResponse = GetLicense();
			if (getLicenceResponse.ResultCode == ResultCodes.Error)
				return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };
		    if (!getLicenceResponse.LicenseSummaries.Any())
				return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };

		    if (getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary == null)
				return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };
		    if (getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary.LogoLicenseResult == null)
				return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };

			// The license is treated as a subscription when its SubscriptionExpireDate differs
			// from both default dates in Constants. Otherwise ContractExpireDate decides.
			if (getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary.LogoLicenseResult.SubscriptionExpireDate.Date != Constants.DefaultExpireDate.Date &&
				getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary.LogoLicenseResult.SubscriptionExpireDate.Date != Constants.DefaultSubscriptionDate.Date)
			{
				isSubscription = true;
				// Only the date parts are compared, so a date equal to today is still valid. A
				// date of yesterday returns Error.
				if (getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary.LogoLicenseResult.SubscriptionExpireDate.Date < DateTime.Now.Date)
					return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };
			}
			else
			{
				if (getLicenceResponse.LicenseSummaries[0].LogoLicenseSummary.LogoLicenseResult.ContractExpireDate.Date < DateTime.Now.Date)
					return new GetContractExpireDateResponse { ResultCode = ResultCodes.Error };
			}

			return new GetContractExpireDateResponse { ResultCode = ResultCodes.Success, IsExpired = false };
		}

		public BaseResponse CheckModuleDetail(string vno)
        {
            BaseResponse response = null;
            Call(proxy =>
                {
                    // When the service reports Error, its original message is logged before being
                    // replaced with the resource text formatted with vno.
                    response = proxy.CheckModuleDetail(0, 92, vno);
                    if (response.ResultCode == ResultCodes.Error)
                    {
						Log.Error(response.ResultMessage);
                        response.ResultMessage = string.Format(Resources.UndefinedVknError, vno);
                    }
                }, error =>
                {
                    switch (error)
                    {
                        // ActionNotSupportedException derives from CommunicationException, so this
                        // case must stay before the CommunicationException case or it would never
                        // be reached.
                        case ActionNotSupportedException _:
                            response = new BaseResponse
                            {
                                ResultCode = ResultCodes.Error,
                                ResultMessage = Resources.UsingOlderSsoVersion
                            };
                            break;
                        case CommunicationException _:
                        // Also matches wrapper exceptions whose InnerException is a
                        // CommunicationException, so they get the same Disconnect treatment.
                        case Exception _ when error.InnerException != null && error.InnerException is CommunicationException:
                            // Disconnect runs only for communication failures. The default case
                            // below builds the same message but keeps the connection.
                            Disconnect();
                            response = new BaseResponse
                            {
                                ResultCode = ResultCodes.Error,
                                ResultMessage = string.Format(Resources.ProblemOnConnectingSso, error.Message)
                            };
                            break;
                        default:
                            response = new BaseResponse
                            {
                                ResultCode = ResultCodes.Error,
                                ResultMessage = string.Format(Resources.ProblemOnConnectingSso, error.Message)
                            };
                            break;
                    }
                });
            return response;
        }

        public BaseResponse GetSsoVersion()
        {
            string version = string.Empty;
            BaseResponse response = null;
            Call(proxy =>
            {
	            // The returned version string stays in this method. A Success result only means
	            // the remote operation completed.
	            version = proxy.GetSsoVersion();
	            response = new BaseResponse { ResultCode = ResultCodes.Success };
            }, error =>
            {
                switch (error)
                {
                    // An ActionNotSupportedException here is reported with the UsingSsoVersion10
                    // resource message instead of the generic connection message.
                    case ActionNotSupportedException _:
                        response = new BaseResponse
                        {
                            ResultCode = ResultCodes.Error,
                            ResultMessage = Resources.UsingSsoVersion10
                        };
						break;
                    case CommunicationException _:
                    case Exception _ when error.InnerException != null && error.InnerException is CommunicationException:
						Disconnect();
                        response = new BaseResponse
                        {
                            ResultCode = ResultCodes.Error,
                            ResultMessage = string.Format(Resources.ProblemOnConnectingSso, error.Message)
                        };
						break;
                    default:
                        response = new BaseResponse { ResultCode = ResultCodes.Error, ResultMessage = string.Format(Resources.ProblemOnConnectingSso, error.Message) };
						break;
                }
            });
            return response;
        }

        public GetLicensesResponse GetLicense()
        {
            GetLicensesResponse response = null;
            // GetLicences is called with the fixed argument "0". Any exception becomes an Error
            // response that carries the exception's message.
            Call(proxy => { response = proxy.GetLicences("0"); },
                error =>
                {
                    response = new GetLicensesResponse { ResultCode = ResultCodes.Error, ResultMessage = error.Message};
                });
            return response;
        }

        public GetServiceSettingsResponse GetServiceSettings()
        {
            GetServiceSettingsResponse response = null;
            // Exceptions become an Error response with the exception message. Unlike
            // CheckModuleDetail, there is no Disconnect and no special mapping by exception type.
            Call(proxy => { response = proxy.GetServiceConfiguration(); },
                error =>
                {
                    response = new GetServiceSettingsResponse { ResultCode = ResultCodes.Error, ResultMessage = error.Message };
                });
            return response;
        }
        /// <summary>
        /// The shared static logger is used by CheckModuleDetail to record the service's original
        /// error message.
        /// </summary>
        private static readonly ILog Log = Logger.GetLogger(typeof(SsoClient));

		/// <summary>
		/// Returns true when the local version is older than the SSO service's version, or when
		/// that version cannot be obtained.
		/// </summary>
		public bool CheckLedgerFileVersion(string currentVersion)
		{
			var response = GetLedgerFileVersion(currentVersion);
			if (response.ResultCode == ResultCodes.Error)
				return true;

			return false;
		}

		private CheckVersionResponse GetLedgerFileVersion(string currentVersion)
		{
			var getSsoVersionResponse = GetLedgerFileVersion();
			// A null result from the fetch is treated the same as an error or an empty version.
			if (getSsoVersionResponse == null)
				return new CheckVersionResponse { ResultCode = ResultCodes.Error };
			if (getSsoVersionResponse.ResultCode == ResultCodes.Error)
				return new CheckVersionResponse { ResultCode = ResultCodes.Error };
			if (string.IsNullOrEmpty(getSsoVersionResponse.Version))
				return new CheckVersionResponse { ResultCode = ResultCodes.Error };

			// Versions are compared numerically by component, so "1.2.0" against "1.10.0" gives 2
			// < 10 and an Error result. A malformed string makes the Version constructor throw,
			// and nothing here catches it.
			var myVersion = new Version(currentVersion);
			var ssoVersion = new Version(getSsoVersionResponse.Version);
			if (myVersion < ssoVersion)
			{
				return new CheckVersionResponse { ResultCode = ResultCodes.Error, Version = getSsoVersionResponse.Version };
			}

			return new CheckVersionResponse { ResultCode = ResultCodes.Success, Version = getSsoVersionResponse.Version };
		}

		/// <summary>
		/// This overload fetches the raw ledger file version from the service. Exceptions become an
		/// Error response that carries the exception message.
		/// </summary>
		public CheckVersionResponse GetLedgerFileVersion()
		{
			CheckVersionResponse response = null;
			Call(proxy =>
				{
					response = proxy.GetLedgerFileVersion();
				},
				error =>
				{
					response = new CheckVersionResponse { ResultCode = ResultCodes.Error, ResultMessage = error.Message };
				});
			return response;
		}
	}
}
