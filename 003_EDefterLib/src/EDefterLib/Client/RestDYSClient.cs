using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EDefterLib.DataModel;
using EDefterLib.DataModel.Cloud;
using EDefterLib.db;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.utils;
using RestSharp;

namespace EDefterLib.Client
{
    /// <summary>
    /// Client of the cloud sealing service (DYS): uploads ledger packages, queries their status and downloads the
    /// sealed or GIB-approved packages. Calls carry a bearer token from the IDM service (client credentials),
    /// reused until shortly before it expires.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestDYSClient : RestBaseClient
    {
        private readonly RestClient _idmClient;
        private readonly TBLEIMZAREG _reg;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private string _token;
        private DateTime _tokenExpireTime;

        public RestDYSClient(string baseUrl, IEDefterRepository repo, TBLEIMZAREG reg, string clientId, string clientSecret, string idmUrl) : base(baseUrl, repo)
        {
            _reg = reg;
            _clientId = clientId;
            _clientSecret = clientSecret;
            _client.UserAgent = AgentName;
            _idmClient = new RestClient(idmUrl) { UserAgent = AgentName };
            // This sets the protocol for the whole process, not only this client, and it replaces
            // any protocols enabled before.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
        }

        private string GetIdmToken(int year, int month)
        {
            // The cached token is reused while the expiry time is still ahead. An empty token
            // always leads to a new request.
            if (!string.IsNullOrEmpty(_token) && DateTime.Now < _tokenExpireTime)
                return _token;

            var r = new RestRequest("connect/token", Method.POST);
            r.AddParameter("grant_type", "client_credentials");
            r.AddParameter("client_id", _clientId);
            r.AddParameter("client_secret", _clientSecret);
            // The logged body leaves out client_secret.
            var result = ExecuteAndLog(_idmClient, r, RestLogTypeEnum.JalriLioIdmAuthentication, $"grant_type=client_credentials&client_id={_clientId}", year, month);
            if (!result.Success)
                throw new Exception("DYS token alınamadı. Detay : " + result.ResponseStr);

            var token = JsonSerializerHelper.Deserialize<IdmTokenResponse>(result.ResponseStr);
            // With no access_token in the answer, _token is null. The header is then just "Bearer
            // ", and the next call asks for a token again.
            _token = token?.AccessToken;
            // Expiry is moved 60 seconds early so a token is not sent right as it lapses. With
            // expires_in 3600 it is reused for 3540 s. With 60 or less, or a missing value, it is
            // 0, so every call fetches a new token.
            _tokenExpireTime = DateTime.Now.AddSeconds(Math.Max((token?.ExpiresIn ?? 0) - 60, 0));
            return _token;
        }

        private RestRequest Authorized(string resource, Method method, int year, int month)
        {
            var r = new RestRequest(resource, method);
            // The token is fetched here, before the request is built further. A token failure
            // throws before the call itself is made or logged.
            r.AddHeader("Authorization", $"Bearer {GetIdmToken(year, month)}");
            return r;
        }

        public EbookDysQueryStatusResponse QueryDYSEbookStatus(string documentId, int year, int month)
        {
            var r = Authorized("api/ebook/{documentId}/status", Method.GET, year, month);
            r.AddUrlSegment("documentId", documentId);
            var result = ExecuteAndLog(r, RestLogTypeEnum.QueryDYSEbookStatus, null, year, month);
            if (!result.Success)
                throw new Exception("DYS defter durumu sorgulanamadı. Detay : " + result.ResponseStr);
            // If deserializing gives null, an empty object with all fields null is returned.
            return JsonSerializerHelper.Deserialize<EbookDysQueryStatusResponse>(result.ResponseStr) ?? new EbookDysQueryStatusResponse();
        }

        /// <summary>packageType is "GIBAPPROVAL" or "SIGNED"; null when the service gives nothing.</summary>
        public byte[] DownloadDYSEbook(string documentId, int year, int month, string packageType)
        {
            var r = Authorized("api/ebook/{documentId}/package", Method.GET, year, month);
            r.AddUrlSegment("documentId", documentId);
            r.AddQueryParameter("packageType", packageType);
            var result = ExecuteAndLog(r, RestLogTypeEnum.DownloadDYSEbook, null, year, month);
            // Unlike the other calls, a failure returns null instead of throwing. The error is
            // only in the log row.
            return result.Success ? result.RawBytes : null;
        }

        /// <summary>kind is "YEVMIYE" or "ENVANTER".</summary>
        public EbookDysSendLedgerResponse UploadZip(string zipPath, List<NEdefter> rows, DefterData bFormMas, string kind)
        {
            // First() throws on an empty list. The year and month for the whole upload come from
            // the first row only.
            var first = rows.First();
            // TCKIMLIK is sent when it is set; otherwise IDENTIFIER is sent.
            var vkn = string.IsNullOrEmpty(bFormMas.TCKIMLIK) ? bFormMas.IDENTIFIER : bFormMas.TCKIMLIK;
            var r = Authorized("api/ebook/upload", Method.POST, first.YilKodu, first.AyKodu);
            // Forces multipart so the text fields travel as form parts beside the file.
            r.AlwaysMultipartFormData = true;
            r.AddParameter("identifier", vkn);
            // Sent as an empty string when there is no registry row.
            r.AddParameter("accountName", _reg?.INTEGRATOR_USER ?? string.Empty);
            r.AddParameter("year", first.YilKodu);
            r.AddParameter("month", first.AyKodu);
            r.AddParameter("kind", kind);
            r.AddFile("file", zipPath, "application/zip");
            // The logged body names the file, not its content, and leaves out accountName.
            var requestBody = $"identifier={vkn}&year={first.YilKodu}&month={first.AyKodu}&kind={kind}&file={Path.GetFileName(zipPath)}";
            var result = ExecuteAndLog(r, RestLogTypeEnum.SendEbookDYS, requestBody, first.YilKodu, first.AyKodu);
            if (!result.Success)
                throw new Exception("DYS sistemine gönderilemedi. Detay : " + result.ResponseStr);
            return JsonSerializerHelper.Deserialize<EbookDysSendLedgerResponse>(result.ResponseStr);
        }
    }
}
