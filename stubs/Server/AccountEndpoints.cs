// Replacement of the TELTALIA app server: accounts (RegistrationService), configuration, version, newsletter,
// invitations and existing users (ConfigurationService, UtilityService). Sign-in is a plain stand-in: it confirms
// registered accounts and never grants a paid, unexpired coach licence; a coach's licence has expired at registration.
// Mails (new password, invitation) are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TELTALIA.Server
{
    public class AccountEndpoints : IServerArea
    {
        private Accounts _accounts;

        // What ConfigurationService copies into Configuration (its coded values).
        private readonly Dictionary<string, string> _configuration = new Dictionary<string, string>
        {
            { "CoachVersionPrice", "129" },
            { "CoachLimitedConfiguration:MaxNumberOfCreatedDrills", "1" },
            { "CoachLimitedConfiguration:MaxNumberOfCreatedVideos", "1" },
            { "CoachLimitedConfiguration:MaxNumberOfCreatedPackages", "1" },
            { "CoachLimitedConfiguration:MaxNumberOfCreatedTeams", "2" }
        };

        public void Register(ServerRoutes routes)
        {
            _accounts = routes.Shared<Accounts>();
            routes.Add("POST", "/sc/3/register/{type}", register);
            routes.Add("POST", "/app/sc/3/authorize", authorize);
            routes.Add("POST", "/app/sc/2/change/password", changePassword);
            routes.Add("POST", "/sc/2/forgot/password", forgotPassword);
            routes.Add("POST", "/app/sc/2/unregister/device", unregisterDevice);
            routes.Add("POST", "/app/sc/2/existing-users", existingUsers);
            routes.Add("POST", "/app/sc/2/invite", invite);
            routes.Add("GET", "/app/user/newsletter", r => withAccount(r.User, a => ServerResponse.Json(a.Newsletter)));
            routes.Add("PUT", "/app/user/newsletter", r => withAccount(r.User, a => { a.Newsletter = true; return new ServerResponse(); }));
            routes.Add("GET", "/app/configuration", r => ServerResponse.Json(_configuration.Select(c => new JObject { { "key", c.Key }, { "value", c.Value } })));
            routes.Add("POST", "/teltalia/version/latest", r => ServerResponse.Json(new JObject { { "version", "1.0.0" }, { "buildNumber", 1 } }));
        }

        private ServerResponse register(ServerRequest request)
        {
            var body = JObject.Parse(request.Body);
            var email = (string)body["email"];
            if (string.IsNullOrEmpty(email) || !email.Contains("@") || (request.RouteValues["type"] != "user" && request.RouteValues["type"] != "coach"))
            {
                return ServerResponse.Error(400, "Invalid email");
            }
            if (_accounts.Find(email) != null)
            {
                return ServerResponse.Error(409, "User with email " + email + " already exists");
            }
            var account = _accounts.Add(email, (string)body["password"], request.RouteValues["type"] == "coach");
            return ServerResponse.Json(new JObject { { "userId", account.Id } });
        }

        private ServerResponse authorize(ServerRequest request)
        {
            var body = JObject.Parse(request.Body);
            return withCredentials(body, account =>
            {
                account.Devices.Add((string)body["deviceId"]);
                return ServerResponse.Json(new JObject
                {
                    { "userId", account.Id },
                    { "accountConfirmed", true },
                    { "permission", "NONE" },
                    { "appVersion", account.Coach ? "COACH" : "PLAYER" },
                    { "debugMode", 0 },
                    { "organisations", new JArray(account.Organisations.Select(o => new JObject { { "organisationId", o.Key }, { "organisationName", Accounts.OrganisationName(o.Key) }, { "memberType", o.Value } })) },
                    // never a paid, unexpired licence: a coach's has run out at registration
                    { "expirationDate", account.Coach ? (JToken)new DateTimeOffset(account.Registered).ToUnixTimeSeconds() : JValue.CreateNull() }
                });
            });
        }

        private ServerResponse changePassword(ServerRequest request)
        {
            var body = JObject.Parse(request.Body);
            return withCredentials(body, account =>
            {
                account.Password = (string)body["newPassword"];
                return ServerResponse.Json("Password changed");
            });
        }

        private ServerResponse forgotPassword(ServerRequest request)
        {
            return withAccount((string)JObject.Parse(request.Body)["email"], account =>
            {
                var password = Guid.NewGuid().ToString("N").Substring(0, 8);
                using (var sha = SHA256.Create())
                {
                    // hashed as the app hashes a password before sending it
                    account.Password = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(password)).Select(x => x.ToString("x2")));
                }
                Console.WriteLine("Mail to " + account.Email + ": your new TELTALIA password is " + password);
                return ServerResponse.Json("A new password was sent to " + account.Email);
            });
        }

        private ServerResponse unregisterDevice(ServerRequest request)
        {
            var deviceId = (string)JObject.Parse(request.Body)["deviceId"];
            return withAccount(request.User, account => account.Devices.Remove(deviceId) ? new ServerResponse() : ServerResponse.Error(404, "Device " + deviceId + " is not registered"));
        }

        private ServerResponse existingUsers(ServerRequest request)
        {
            var users = JObject.Parse(request.Body)["emails"].Select(e => _accounts.Find((string)e)).Where(a => a != null)
                .Select(a => new JObject { { "id", a.Id }, { "email", a.Email }, { "rightsLevel", a.Coach ? "PRO" : "PLAYER" } });
            return ServerResponse.Json(new JObject { { "users", new JArray(users) } });
        }

        private ServerResponse invite(ServerRequest request)
        {
            var email = (string)JObject.Parse(request.Body)["email"];
            Console.WriteLine("Mail to " + email + ": " + request.User + " invites you to TELTALIA");
            return new ServerResponse();
        }

        private ServerResponse withCredentials(JObject body, Func<Account, ServerResponse> handler)
        {
            return withAccount((string)body["email"], account => account.Password == (string)body["password"] ? handler(account) : ServerResponse.Error(400, "Invalid password"));
        }

        private ServerResponse withAccount(string email, Func<Account, ServerResponse> handler)
        {
            var account = _accounts.Find(email);
            return account == null ? ServerResponse.Error(404, "User with email " + email + " does not exists") : handler(account);
        }
    }
}
