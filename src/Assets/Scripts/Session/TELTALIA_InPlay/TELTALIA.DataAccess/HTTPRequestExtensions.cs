/*
 * Implements Azure Storage Shared Key authorization for BestHTTP requests. AddMsDateAndVersion
 * stamps the request time and service version. AuthorizeHeader then builds the canonical string to
 * sign from the method, a fixed list of standard headers, the x-ms- headers and the resource path,
 * signs it with HMAC-SHA256 and adds the Authorization header. Headers added after AuthorizeHeader
 * are not covered by the signature.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BestHTTP;
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public static class HTTPRequestExtensions
    {
        /// <summary>
        /// These are the standard headers, in the order the Shared Key string to sign requires.
        /// Each one contributes one line, which is empty when the header is absent.
        /// </summary>
        private static List<string> headerOrder = new List<string>
        {
            "Content-Encoding",
            "Content-Language",
            "Content-Length",
            "Content-MD5",
            "Content-Type",
            "Date",
            "If-Modified-Since",
            "If-Match",
            "If-None-Match",
            "If-Unmodified-Since",
            "Range"
        };

        public static HTTPRequest AddContentLenth(this HTTPRequest request, string filePath)
        {
            request.AddHeader("Content-Length", new FileInfo(filePath).Length.ToString());
            return request;
        }

        public static HTTPRequest AddMsDateAndVersion(this HTTPRequest request)
        {
            // The "R" format gives the RFC 1123 GMT form that Azure expects. The time is taken at
            // this call, not when the request is sent.
            request.AddHeader("x-ms-date", DateTime.UtcNow.ToString("R"));
            request.AddHeader("x-ms-version", "2017-04-17");
            return request;
        }

        public static HTTPRequest AuthorizeHeader(this HTTPRequest request, byte[] azureAccessKey, string azureAccount)
        {
            string stringToSign = GetStringToSign(request, azureAccount);
            string signature = Sign(azureAccessKey, stringToSign);

            request.AddHeader("Authorization", "SharedKey " + azureAccount + ":" + signature);
            return request;
        }

        private static string GetStringToSign(HTTPRequest request, string azureAccount)
        {
            var builder = new StringBuilder();

            builder.Append(GetMethod(request) + "\n");
            foreach (var headerKey in headerOrder)
            {
                var value = request.GetFirstHeaderValue(headerKey);
                builder.Append((value == null ? "" : value.ToString()) + "\n");
            }

            var canonicalizedHeaderList = new List<Tuple<string, string>>();
            // Only headers whose name starts with exactly the lowercase "x-ms-" prefix are
            // collected. Each must have exactly one value, or Single throws.
            request.EnumerateHeaders((key, value) =>
            {
                if (key.StartsWith("x-ms-"))
                {
                    canonicalizedHeaderList.Add(new Tuple<string, string>(key, value.Single()));
                }
            });
            // The x-ms- headers are sorted by name, lowercased and written as "name:value" lines,
            // so x-ms-date comes before "x-ms-version:2017-04-17".
            builder.Append(string.Join("\n",
                    canonicalizedHeaderList.OrderBy(x => x.Item1)
                        .Select(x => x.Item1.ToLower() + ":" + x.Item2))
                + "\n");


            // The canonical resource is the account name followed by the request path and query. A
            // request for ".../photos/a.png" on account "acct" ends the string with
            // "/acct/photos/a.png".
            builder.Append("/" + azureAccount + request.Uri.PathAndQuery);

            return builder.ToString();
        }

        private static string GetMethod(HTTPRequest request)
        {
            switch (request.MethodType)
            {
                case HTTPMethods.Get: return "GET";
                case HTTPMethods.Delete: return "DELETE";
                case HTTPMethods.Put: return "PUT";
                case HTTPMethods.Post: return "POST";
            }

            // Any other method, such as HEAD, cannot be signed and throws.
            throw new NotImplementedException();
        }

        public static string Sign(byte[] key, string stringToSign)
        {
            // The key is the Base64-decoded account key. The UTF-8 bytes of the string are hashed,
            // and the result is returned as Base64 for the "SharedKey account:signature" header.
            var hmac = new HMACSHA256();
            hmac.Key = key;
            return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(stringToSign)));
        }
    }
}
