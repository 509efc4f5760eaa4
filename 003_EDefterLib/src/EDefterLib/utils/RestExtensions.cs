/*
 * Turns a RestSharp request into a curl command line, in this order: the HTTP method, the full URL
 * from client.BuildUri, each header parameter, the first body parameter as --data, and each file
 * as a -F form field. Double quotes inside header values, body text and file content types are
 * escaped with a backslash. No other characters are escaped.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using RestSharp;

namespace EDefterLib.utils
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public static class RestExtensions
    {
        public static string ToCurlCommand(this RestRequest request, RestClient client)
        {
            var curl = new StringBuilder("curl");
            
            // Add method
            curl.Append(string.Format(" -X {0}", request.Method.ToString().ToUpperInvariant()));
            
            // Build the URL
            var uri = client.BuildUri(request).ToString();
            curl.Append(string.Format(" \"{0}\"", uri));
            
            // Add headers
            bool hasContentType = false;
            // Header names are written unescaped. A Content-Type header with any casing stops the
            // JSON default from being added below.
            foreach (var header in request.Parameters.Where(p => p.Type == ParameterType.HttpHeader))
            {
                var value = header.Value?.ToString().Replace("\"", "\\\"");
                curl.Append(string.Format(" -H \"{0}: {1}\"", header.Name, value));
                if (header.Name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    hasContentType = true;
                }
            }

            // POST/PUT/PATCH body (if available via request parameters)
            var body = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.RequestBody);
            // When a body exists and no Content-Type header was given, application/json is
            // assumed. For example, a body {"a":1} becomes --data "{\"a\":1}".
            if (body != null && body.Value != null)
            {
                var bodyValue = body.Value.ToString().Replace("\"", "\\\"");
                if (!hasContentType)
                {
                    curl.Append(" -H \"Content-Type: application/json\"");
                }
                curl.Append(string.Format(" --data \"{0}\"", bodyValue));
            }

            // Add files (if any)
            if (request.Files != null && request.Files.Count > 0)
            {
                // Each file is written as name=@path;type=contentType. The path falls back to
                // "file" and the content type to application/octet-stream.
                foreach (var file in request.Files)
                {
                    var path = file.FileName ?? "file";
                    var fileContentType = (file.ContentType ?? "application/octet-stream").Replace("\"", "\\\"");
                    curl.Append(string.Format(" -F \"{0}=@{1};type={2}\"", file.Name, path, fileContentType));
                }
            }

            return curl.ToString();
        }
    }
}
