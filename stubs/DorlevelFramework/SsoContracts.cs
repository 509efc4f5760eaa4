// Stand-in for the maker's SSO (licence and contract) service contracts,
// Dorlevel.Framework.SsoService.SsoContracts.*: only the types and members SsoClient, RestOrganizationClient,
// DefterService and the forms use. The service itself is not rebuilt; NWcfClientConnectBase reports it unreachable.
using System;
using System.ServiceModel;
using Dorlevel.Framework.SsoService.SsoContracts.DTO;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;
using Dorlevel.Framework.SsoService.SsoContracts.Response;

namespace Dorlevel.Framework.SsoService.SsoContracts.Enums
{
    public enum ResultCodes
    {
        Success = 0,
        Error = 1
    }
}

namespace Dorlevel.Framework.SsoService.SsoContracts.DTO
{
    [Serializable]
    public class LogoLicenseResult
    {
        public DateTime ContractExpireDate { get; set; }
        public DateTime SubscriptionExpireDate { get; set; }
    }

    [Serializable]
    public class LogoLicenseSummary
    {
        public LogoLicenseResult LogoLicenseResult { get; set; }
    }

    [Serializable]
    public class LicenseSummary
    {
        public string Version { get; set; }
        public LogoLicenseSummary LogoLicenseSummary { get; set; }
    }

    [Serializable]
    public class ProxySettings
    {
        public string ProxyAddress { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    [Serializable]
    public class ServiceSettings
    {
        public ProxySettings ProxySettings { get; set; }
    }
}

namespace Dorlevel.Framework.SsoService.SsoContracts.Response
{
    [Serializable]
    public class BaseResponse
    {
        public ResultCodes ResultCode { get; set; }
        public string ResultMessage { get; set; }
    }

    [Serializable]
    public class GetLicensesResponse : BaseResponse
    {
        public LicenseSummary[] LicenseSummaries { get; set; }
    }

    [Serializable]
    public class GetServiceSettingsResponse : BaseResponse
    {
        public ServiceSettings ServiceSettings { get; set; }
    }

    [Serializable]
    public class CheckVersionResponse : BaseResponse
    {
        public string Version { get; set; }
    }

    [Serializable]
    public class GetContractExpireDateResponse : BaseResponse
    {
        public bool IsExpired { get; set; }
    }
}

namespace Dorlevel.Framework.SsoService.SsoContracts.Interfaces
{
    [ServiceContract]
    public interface ISsoServiceImpl
    {
        [OperationContract]
        BaseResponse CheckModuleDetail(int firmNr, int moduleNr, string vno);

        [OperationContract]
        string GetSsoVersion();

        [OperationContract]
        GetLicensesResponse GetLicences(string firmNr);

        [OperationContract]
        GetServiceSettingsResponse GetServiceConfiguration();

        [OperationContract]
        CheckVersionResponse GetLedgerFileVersion();
    }
}
