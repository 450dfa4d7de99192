/*
 * Builds AuthorizationResponseData from the authorization answer by parsing it with JObject and
 * casting each field directly.
 */
using System;
using System.Linq;
using GALLANIX;
using Newtonsoft.Json.Linq;

namespace TELTALIA.Models.Mappers
{
    /// <summary>
    /// Reads the answer of /app/sc/3/authorize: {userId, accountConfirmed, permission, appVersion, debugMode,
    /// organisations: [{organisationId, organisationName, memberType}], expirationDate (unix seconds or null)}.
    /// Enum values come as upper-case words joined by '_' (CONTENT_MANAGEMENT, COACH, CONTENT_MANAGER).
    /// </summary>
    public static class AuthorizationResponseDataMapper
    {
        public static AuthorizationResponseData FromJson(string json)
        {
            // A missing or mistyped userId, accountConfirmed or debugMode makes its explicit cast
            // throw; organisations must be present, as Select runs on it.
            var token = JObject.Parse(json);
            // Both a missing key and a JSON null give a null ExpirationDate.
            var expirationDate = token["expirationDate"];
            return new AuthorizationResponseData
            {
                UserId = (int)token["userId"],
                AccountConfirmed = (bool)token["accountConfirmed"],
                Permission = parse<UserPermission>(token["permission"]),
                AppVersion = parse<ApplicationType>(token["appVersion"]),
                DebugMode = (int)token["debugMode"],
                Organisations = token["organisations"].Select(o => new MemberInOrganisation
                {
                    OrganisationUid = (int)o["organisationId"],
                    OrganisationName = (string)o["organisationName"],
                    MemberType = parse<OrganisationMemberType>(o["memberType"])
                }).ToList(),
                ExpirationDate = expirationDate == null || expirationDate.Type == JTokenType.Null ? (DateTime?)null : DateTimeHelper.FromUnixTimeStampToUtcTime((long)expirationDate)
            };
        }

        private static T parse<T>(JToken value)
        {
            // Underscores are removed and case is ignored: CONTENT_MANAGER becomes CONTENTMANAGER
            // and parses to a member named ContentManager. An unknown word makes Enum.Parse throw
            // ArgumentException.
            return (T)Enum.Parse(typeof(T), ((string)value).Replace("_", ""), true);
        }
    }
}
