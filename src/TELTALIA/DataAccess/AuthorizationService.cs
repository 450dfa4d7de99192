using System;
using System.Text;
using BestHTTP;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Sends a request as the signed-in user: HTTP Basic authorization with the e-mail and the (hashed) password that
    /// the user settings keep, and the application version header. Without them nothing is sent: authorization fails.
    /// </summary>
    public class AuthorizationService : IAuthorizationService
    {
        private readonly IUSerSettings _userSettings;
        private readonly IHCVApplication _application;

        public AuthorizationService(IUSerSettings userSettings, IHCVApplication application)
        {
            _userSettings = userSettings;
            _application = application;
        }

        public void AuthorizeAndSendRequest(HTTPRequest originalRequest, Action<AuthorizationResult> onAuthorizationFailed)
        {
            if (string.IsNullOrEmpty(_userSettings.Email) || string.IsNullOrEmpty(_userSettings.Password))
            {
                onAuthorizationFailed?.Invoke(new AuthorizationResult { StatusCode = 401, Message = "No user is signed in." });
                return;
            }

            var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(_userSettings.Email + ":" + _userSettings.Password));
            originalRequest.SetHeader("Authorization", "Basic " + credentials);
            originalRequest.SetHeader(Const.ApplicationVersionHeaderName, _application.ApplicationVersion);
            originalRequest.Send();
        }
    }
}
