using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json;

namespace EDefterLib.DataModel.Cloud
{
    [ComVisible(false)]
    public class JalriLioTokenRequest
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    [ComVisible(false)]
    public class JalriLioTokenResponse
    {
        public string Token { get; set; }
    }

    [ComVisible(false)]
    public class GetOrganizationStatusRequest
    {
        public string AccountName { get; set; }
        public string Identifier { get; set; }
    }

    [ComVisible(false)]
    public class GetOrganizationStatusResponse
    {
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
    }

    /// <summary>The IDM answer to a client-credentials token request.</summary>
    [ComVisible(false)]
    public class IdmTokenResponse
    {
        /// <summary>
        /// These are the snake_case field names of the token answer on the wire.
        /// </summary>
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        /// <summary>
        /// In seconds, and 0 when absent. GetIdmToken takes 60 off this before caching.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
    }

    /// <summary>The answer of the sealing service to an uploaded ledger package: its document id (cid).</summary>
    [ComVisible(false)]
    public class EbookDysSendLedgerResponse
    {
        [JsonProperty("cid")]
        public string Cid { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }

    [ComVisible(false)]
    public class EbookDysQueryStatusResponse
    {
        /// <summary>
        /// Nullable so that an absent field reads as null, not 0.
        /// </summary>
        [JsonProperty("packageStatusCode")]
        public int? PackageStatusCode { get; set; }

        [JsonProperty("statusCode")]
        public int? StatusCode { get; set; }

        [JsonProperty("packageStatus")]
        public string PackageStatus { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Null when the answer has no such field.
        /// </summary>
        [JsonProperty("packageStatusMessages")]
        public IEnumerable<string> PackageStatusMessages { get; set; }
    }
}
