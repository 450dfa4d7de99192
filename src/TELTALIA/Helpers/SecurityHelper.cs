using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TELTALIA.Helpers
{
    public static class SecurityHelper
    {
        /// <summary>
        /// The password as it leaves the device: SHA-256 of its UTF-8 bytes, as lower-case hex.
        /// </summary>
        public static string EncryptPasswordAsString(string password)
        {
            using (var sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(x => x.ToString("x2")));
            }
        }
    }
}
