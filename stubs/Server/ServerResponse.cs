// Replacement of the TELTALIA app server: what a handler answers.
using System.Text;
using Newtonsoft.Json;

namespace TELTALIA.Server
{
    public class ServerResponse
    {
        public int StatusCode { get; set; } = 200;
        public string StatusDescription { get; set; }
        public string ContentType { get; set; } = "application/json";
        public byte[] Body { get; set; } = new byte[0];

        public static ServerResponse Json(object value)
        {
            return new ServerResponse { Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)) };
        }

        /// <summary>The message goes in the body and in the status line, where clients read it as the response message.</summary>
        public static ServerResponse Error(int statusCode, string message)
        {
            return new ServerResponse { StatusCode = statusCode, StatusDescription = message, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes(message) };
        }
    }
}
