using System;
using EDefterLib.db;
using EDefterLib.Enums;
using EDefterLib.utils;
using RestSharp;

namespace EDefterLib.Client
{
    /// <summary>
    /// Base of the REST clients: one RestClient on the service's base URL, and every call logged through the
    /// repository (TBLRESTCALLLOG).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class RestBaseClient
    {
        protected readonly RestClient _client;
        private readonly IEDefterRepository _repo;

        protected RestBaseClient(string baseUrl, IEDefterRepository repo)
        {
            _client = new RestClient(baseUrl);
            _repo = repo;
        }

        public string AgentName => "EDefterLib/" + GetType().Assembly.GetName().Version;

        /// <summary>
        /// Runs the request and writes one log row for it. Success means a 2xx answer.
        /// </summary>
        protected RestServiceCallResult ExecuteAndLog(RestRequest request, RestLogTypeEnum logType, string requestBody, int year = 0, int month = 0)
            => ExecuteAndLog(_client, request, logType, requestBody, year, month);

        /// <summary>
        /// Takes an explicit client so calls to another host, such as the IDM token endpoint, get
        /// the same result and log row.
        /// </summary>
        protected RestServiceCallResult ExecuteAndLog(RestClient client, RestRequest request, RestLogTypeEnum logType, string requestBody, int year, int month)
        {
            // RestSharp reports transport failures in the response instead of throwing. Those
            // calls are logged too, with IsSuccessful false.
            var response = client.Execute(request);
            var result = new RestServiceCallResult
            {
                Success = response.IsSuccessful,
                ResponseStr = response.Content,
                RawBytes = response.RawBytes
            };

            // Written for every call, success or not. ErrorStr is null on success; otherwise it
            // holds the transport error, or the status code and description such as "500 Internal
            // Server Error". If the insert throws, the caller gets that exception and not the
            // result.
            _repo.InsertRestLog(new RestCallLog
            {
                YearCode = year,
                MonthCode = month,
                LogType = logType,
                CallDate = DateTime.Now,
                RequestUrl = client.BuildUri(request).ToString(),
                RequestCurl = request.ToCurlCommand(client),
                RequestJson = requestBody,
                ResponseJson = response.Content,
                Success = result.Success,
                ErrorStr = result.Success ? null : response.ErrorMessage ?? $"{(int)response.StatusCode} {response.StatusDescription}"
            });
            return result;
        }
    }

    /// <summary>
    /// ResponseStr and RawBytes hold the same body as text and as bytes; package downloads read
    /// RawBytes.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestServiceCallResult
    {
        public bool Success { get; set; }
        public string ResponseStr { get; set; }
        public byte[] RawBytes { get; set; }
    }

    /// <summary>
    /// YearCode and MonthCode are 0 when the call was made without a period.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class RestCallLog
    {
        public int MonthCode { get; set; }
        public int YearCode { get; set; }
        public RestLogTypeEnum LogType { get; set; }
        public DateTime CallDate { get; set; }
        public string RequestUrl { get; set; }
        public string RequestCurl { get; set; }
        public string RequestJson { get; set; }
        public string ResponseJson { get; set; }
        public bool Success { get; set; }
        public string ErrorStr { get; set; }
    }
}
