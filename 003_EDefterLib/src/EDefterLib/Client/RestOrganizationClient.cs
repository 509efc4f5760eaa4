/*
 * REST client for an organisation service. It logs in with a client id and secret to get a bearer
 * token, then asks whether a taxpayer can use the e-ledger keeping service. The token is cached on
 * the instance and renewed by a new login once 50 minutes have passed by the local clock. Every
 * call goes through the base class's ExecuteAndLog, which records the request body under a log
 * type. A login failure throws, while a failed status query becomes an error BaseResponse.
 */
using System;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Web;
using RestSharp;
using EDefterLib.DataModel.Cloud;
using EDefterLib.Entity;
using EDefterLib.Enums;
using EDefterLib.utils;
using EDefterLib.db;
using Dorlevel.Framework.SsoService.SsoContracts.Response;
using Dorlevel.Framework.SsoService.SsoContracts.Enums;

namespace EDefterLib.Client
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestOrganizationClient : RestBaseClient
    {
        private readonly string _clientId;
        private readonly string _clientSecret;
        /// <summary>
        /// Cached bearer token. It is reused only while it is non-empty and the current time is
        /// before _tokenExpireTime.
        /// </summary>
        private string _token;
        private DateTime _tokenExpireTime;



        /// <summary>
        /// Both constructors set the user agent and switch the process-wide ServicePointManager
        /// protocol to TLS 1.2 only. That setting affects every later connection through
        /// ServicePointManager in the process, not just this client.
        /// </summary>
        public RestOrganizationClient(string baseUrl, IEDefterRepository repo, string clientId, string clientSecret) : base(baseUrl, repo)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _client.UserAgent = AgentName;

            // TLS 1.2 zorlamasını ekliyoruz
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        public RestOrganizationClient(string orgApiBaseUrl, IEDefterRepository repo, TBLEIMZAREG reg, string clientId, string clientSecret) : base(orgApiBaseUrl, repo)
        {
            _clientId = clientId;
            _clientSecret = clientSecret;
            _client.UserAgent = AgentName;

            // TLS 1.2 zorlamasını ekliyoruz
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Returns the cached token if it is still valid; otherwise it posts the credentials as
        /// JSON to the login endpoint. A token fetched at time T is reused until T+50 minutes. A
        /// null token in the response is stored together with a fresh expiry, so the next call logs
        /// in again because the string is empty.
        /// </summary>
        private string GetJalrilioToken()
        {
            if (!string.IsNullOrEmpty(_token) && DateTime.Now < _tokenExpireTime)
                return _token;

            var request = new JalriLioTokenRequest() { ClientId = _clientId, ClientSecret = _clientSecret };
            RestRequest r = new RestRequest("api/Authentication/Login", Method.POST);
            r.AddHeader("Content-Type", "application/json");
            var requestBodyStr = JsonSerializerHelper.Serialize(request);
            r.AddParameter("application/json", requestBodyStr, ParameterType.RequestBody);

            var result = this.ExecuteAndLog(r, RestLogTypeEnum.JalriLioAuthentication, requestBodyStr);
            if (!result.Success)
                throw new Exception("E-Logo token alınamadı. Detay : " + result.ResponseStr);

            var objResult = JsonSerializerHelper.Deserialize<JalriLioTokenResponse>(result.ResponseStr);
            _token = objResult?.Token;
            _tokenExpireTime = DateTime.Now.AddMinutes(50);

            return _token;
        }

        /// <summary>
        /// Reports Success only when the service answers with status code 0. A failed login throws
        /// from GetJalrilioToken, outside the try below, so it reaches the caller instead of
        /// becoming an error result.
        /// </summary>
        public BaseResponse CheckJalrilioIfCanUseKeepingEbookService(string user, string vno )
        {
            BaseResponse res = new BaseResponse();

            var request = new GetOrganizationStatusRequest() { AccountName = user, Identifier = vno };

            // Gets the token before the try block, so a thrown login failure passes straight
            // through to the caller.
            var token = GetJalrilioToken();
            if (string.IsNullOrEmpty(token))
            {
                res.ResultCode = ResultCodes.Error;
                res.ResultMessage = "Token alınamadı.";
                return res;
            }
            RestServiceCallResult result = null;
            RestRequest r = new RestRequest("/api/Organization/GetOrganizationStatus", Method.POST);
            r.AddHeader("Authorization", $"Bearer {token}");
            r.AddHeader("Content-Type", "application/json");
            try
            {
                var requestBodyStr = JsonSerializerHelper.Serialize(request);
                r.AddParameter("application/json", requestBodyStr, ParameterType.RequestBody);
                

                result = this.ExecuteAndLog(r, RestLogTypeEnum.JalrilioIfCanKeepConsentEbook, requestBodyStr);

                if (result.Success)
                {


                    var objResult = JsonSerializerHelper.Deserialize<GetOrganizationStatusResponse>(result.ResponseStr);
                    // A missing or unparseable response body counts as an error, and so does any
                    // non-zero status. The service's own description is used when there is one.
                    if (objResult != null && objResult.StatusCode == 0)
                    {
                        res.ResultCode = ResultCodes.Success;
                        res.ResultMessage = objResult.StatusDescription ?? "Başarılı.";
                    }
                    else
                    {
                        res.ResultCode = ResultCodes.Error;
                        res.ResultMessage = objResult?.StatusDescription ?? "Bilinmeyen hata.";
                    }
                }
                else
                {
                    res.ResultCode = ResultCodes.Error;
                    res.ResultMessage = "Servisten yanıt alınamadı.";
                    return res;

                }
            }
            catch (Exception ex)
            {
                // Covers failures in serialisation, the request itself or deserialisation, and
                // turns them into an error result that includes the exception message.
                res.ResultCode = ResultCodes.Error;
                res.ResultMessage = "jalriLio muvafakatname ve saklama hizmeti sorgulama servisinde hata oluştu. Detay : " + ex.Message;

            }
            return res;
        }
    }
}
