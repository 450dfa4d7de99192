// Replacement of the TELTALIA app server: an account kept by the server (see AccountEndpoints).
using System;
using System.Collections.Generic;

namespace TELTALIA.Server
{
    public class Account
    {
        public int Id { get; set; }
        public string Email { get; set; }
        /// <summary>As the app sends it (already hashed on the device).</summary>
        public string Password { get; set; }
        public bool Coach { get; set; }
        public DateTime Registered { get; set; }
        public HashSet<string> Devices { get; } = new HashSet<string>();
        public bool Newsletter { get; set; }
        /// <summary>Organisation id → member type (ADMIN, CONTENT_MANAGER, CONTENT_PROVIDER, MEMBER); set by a test's own call (organisations are managed outside the app).</summary>
        public Dictionary<int, string> Organisations { get; } = new Dictionary<int, string>();
    }
}
