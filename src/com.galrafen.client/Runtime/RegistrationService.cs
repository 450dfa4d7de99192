/*
 * Calls the server's account endpoints: registering users, checking credentials for a device,
 * unregistering a device, and changing or resetting a password. Each method builds its JSON body
 * by hand, escaping user text with ToJsonString, posts it, and maps the HTTP status code of the
 * reply to an error value of that operation's enum. UnregisterDevice, VerifyCredentials and
 * ChangePassword go through the authorization service, whose failure callback calls onFail
 * directly, so onFail must not be null for these three. RegisterUser and ForgotPassword send their
 * requests directly. In every method a null response, meaning no reply arrived, is reported as an
 * error.
 */
using System;
using BestHTTP;
using TELTALIA.Models;
using TELTALIA.Models.Mappers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TELTALIA.DataAccess
{
    public class RegistrationService
    {
        private IAuthorizationService _authorizationService;
        private GALLANIX.Logging.ILogger _logger;
        private string _serverUrl;
        /// <summary>
        /// Public and mutable. UnregisterDevice, ChangePassword and ForgotPassword build their URLs
        /// from it, so changing it moves those three endpoints, while RegisterUser and
        /// VerifyCredentials use fixed paths.
        /// </summary>
        public string registrationPath = "/sc/2";
        public string APIUrl => _serverUrl + registrationPath;

        public RegistrationService(IAuthorizationService authorizationService, IHCVApplication application, GALLANIX.Logging.ILogger logger)
        {
            _authorizationService = authorizationService;
            _logger = logger;
            // The server URL is copied once here, so later changes to application.ServerURL do not
            // reach this instance.
            _serverUrl = application.ServerURL;
        }
        
        public void UnregisterDevice(string deviceId, RuntimePlatform platform, Action onSuccess, Action<UnregisterDeviceError, string> onFail)
        {
            // The operating system name comes from the fixed uppercase strings of
            // GetRuntimePlatform and is inserted without escaping. The device id goes through
            // ToJsonString.
            string json = "{\"deviceId\":" + ToJsonString(deviceId) + ",\n" +
                          "\"operatingSystem\":\"" + GetRuntimePlatform(platform) + "\"}";

            // With the default registrationPath, the URL is the server URL followed by
            // "/app/sc/2/unregister/device".
            var request = new HTTPRequest(new Uri(_serverUrl + "/app" + registrationPath + "/unregister/device"), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(UnregisterDeviceError.NoInternetConnection, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    UnregisterDeviceError error = UnregisterDeviceError.UnknownError;
                    // Only 404 is told apart, as an unknown device. Every other failure code
                    // becomes UnknownError.
                    if (resp.StatusCode == 404)
                        error = UnregisterDeviceError.NoSuchDevice;

                    onFail?.Invoke(error, resp.Message);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(json);

            _authorizationService.AuthorizeAndSendRequest(request, result =>
            {
                // A failure reported by the authorization service is passed on as UnknownError
                // with its message.
                onFail.Invoke(UnregisterDeviceError.UnknownError, result.Message);
            });
        }

        public void RegisterUser(string email, string password, ApplicationType applicationType,
            Action<int> onSuccess, Action<UserRegistrationError> onFail)
        {
            string json = "{\n" +
                      "\"email\":" + ToJsonString(email) + ",\n" +
                      "\"password\":" + ToJsonString(password) + "\n" +
                      "}";
         
            string resource;
            // Any application type other than Player or Coach throws before a request is created,
            // so no callback runs.
            if (applicationType == ApplicationType.Player)
                resource = "/sc/3/register/user";
            else if (applicationType == ApplicationType.Coach)
                resource = "/sc/3/register/coach";
            else
                throw new ApplicationException($"Application type {applicationType} is not supported.");

            var request = new HTTPRequest(new Uri(_serverUrl + resource), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(UserRegistrationError.UnknownError);
                    return;
                }

                if (resp.IsSuccess)
                {
                    var respJson = JToken.Parse(resp.DataAsText);
                    // The reply body must be JSON with a numeric "userId", and that id is handed
                    // to onSuccess.
                    onSuccess?.Invoke((int)respJson["userId"]);
                }
                else
                {
                    UserRegistrationError error;

                    // 400 is read as an invalid email and 409 as an existing account. Everything
                    // else is UnknownError.
                    switch (resp.StatusCode)
                    {
                        case 400: error = UserRegistrationError.InvalidEmail; break;
                        case 409: error = UserRegistrationError.UserAlreadyExists; break;
                        default:  error = UserRegistrationError.UnknownError;     break;
                    }

                    onFail?.Invoke(error);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(json);
            // Registration is sent without the authorization service.
            request.Send();
        }

        public void VerifyCredentials(string email, string password, string deviceId, RuntimePlatform platform, bool validateDevices,
            Action<AuthorizationResponseData> onSuccess, Action<AuthorizationUserError> onFail)
        {
            // validateDevices is sent as the quoted string "True" or "False", as produced by
            // bool.ToString, not as a JSON boolean.
            string json =
                       "{\n" +
                       "\"deviceId\":" + ToJsonString(deviceId) + ",\n" +
                       "\"operatingSystem\":\"" + GetRuntimePlatform(platform) + "\",\n" +
                       "\"email\":" + ToJsonString(email) + ",\n" +
                       "\"validateDevices\":\"" + validateDevices.ToString() + "\",\n" +
                       "\"password\":" + ToJsonString(password) + "\n" +
                       "}";

            string url = _serverUrl + "/app/sc/3/authorize";
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    // Only the URL and status code are logged. The request body with the password
                    // is not logged.
                    _logger.Log("Response from " + url  + " is null");
                    onFail?.Invoke(AuthorizationUserError.UnknownError);

                    return;
                }
                
                _logger.Log("Response from " + url + ": " + resp.StatusCode);

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke(AuthorizationResponseDataMapper.FromJson(resp.DataAsText));
                }
                else
                {
                    // The checks run in sequence, each replacing UnknownError for its own code:
                    // 400 is a wrong password, 406 means the application is already in use, 409 a
                    // device already registered and 417 an expired account. 404 means an unknown
                    // email only when the message contains both "User with email" and "does not
                    // exists"; otherwise it stays UnknownError.
                    AuthorizationUserError error = AuthorizationUserError.UnknownError;
                    if (resp.StatusCode == 400)
                        error = AuthorizationUserError.InvalidPassword;
                    if (resp.StatusCode == 404 && resp.Message.Contains("User with email") && resp.Message.Contains("does not exists"))
                        error = AuthorizationUserError.InvalidEmail;
                    if (resp.StatusCode == 406)
                        error = AuthorizationUserError.ApplicationAlreadyInUse;
                    if (resp.StatusCode == 409)
                        error = AuthorizationUserError.DeviceAlreadyRegistered;
                    if (resp.StatusCode == 417)
                        error = AuthorizationUserError.AccountExpired;

                    onFail?.Invoke(error);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(json);

            _authorizationService.AuthorizeAndSendRequest(request, result =>
            {
                // Failures from the authorization service are mapped more coarsely. Only 400 and
                // the same 404 message are told apart, and every other case becomes UnknownError.
                if (result.StatusCode == 400)
                {
                    onFail.Invoke(AuthorizationUserError.InvalidPassword);
                }
                else if (result.StatusCode == 404 && result.Message.Contains("User with email") && result.Message.Contains("does not exists"))
                {
                    onFail.Invoke(AuthorizationUserError.InvalidEmail);
                }
                else
                {
                    onFail.Invoke(AuthorizationUserError.UnknownError);
                }
            });
        }

        public void ChangePassword(string email, string password, string newPassword,
            Action<string> onSuccess, Action<ChangePasswordError> onFail)
        {
            string json = "{\n" +
                          "\"email\":" + ToJsonString(email) + ",\n" +
                          "\"password\":" + ToJsonString(password) + ",\n" +
                          "\"newPassword\":" + ToJsonString(newPassword) + "\n" +
                          "}";
            // With the default registrationPath, the URL ends in "/app/sc/2/change/password".
            var request = new HTTPRequest(new Uri(_serverUrl + "/app" + registrationPath + "/change/password"), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(ChangePasswordError.UnknownError);
                    return;
                }

                if (resp.IsSuccess)
                {
                    // The raw response text is passed to onSuccess without parsing.
                    onSuccess?.Invoke(resp.DataAsText);
                }
                else
                {
                    ChangePasswordError error;

                    // 400 means the current password was rejected, and 404 means an unknown user.
                    switch (resp.StatusCode)
                    {
                        case 400: error = ChangePasswordError.InvalidPassword; break;
                        case 404: error = ChangePasswordError.UserDoesNotExists; break;
                        default:  error = ChangePasswordError.UnknownError;     break;
                    }

                    onFail?.Invoke(error);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(json);

            _authorizationService.AuthorizeAndSendRequest(request, result =>
            {
                // Any failure from the authorization service becomes UnknownError, whatever its
                // status.
                onFail.Invoke(ChangePasswordError.UnknownError);
            });
        }

        public void ForgotPassword(string email, Action<string> onSuccess, Action<ForgotPasswordError> onFail)
        {
            string json = "{\n" +
                          "\"email\":" + ToJsonString(email) + "\n" +
                          "}";
            // This URL has no "/app" segment, so with the default path it is the server URL
            // followed by "/sc/2/forgot/password".
            var request = new HTTPRequest(new Uri(_serverUrl + registrationPath + "/forgot/password"), HTTPMethods.Post, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(ForgotPasswordError.UnknownError);
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke(resp.DataAsText);
                }
                else
                {
                    ForgotPasswordError error;

                    if (resp.StatusCode == 404)
                        error = ForgotPasswordError.UserDoesNotExists;
                    else
                        error = ForgotPasswordError.UnknownError;

                    onFail?.Invoke(error);
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = System.Text.Encoding.UTF8.GetBytes(json);
            // Sent directly, without the authorization service.
            request.Send();
        }

        private static string ToJsonString(string value)
        {
            // JsonConvert.ToString returns the value quoted and escaped as a JSON string literal,
            // so a"b becomes "a\"b" with its surrounding quotes. A null value is sent as the empty
            // string "".
            return JsonConvert.ToString(value ?? string.Empty);
        }

        private static string GetRuntimePlatform(RuntimePlatform platform)
        {
            // Every platform not listed, including the Android and Linux players and the Linux
            // editor, is reported as "ANDROID". The macOS and Windows editors report the same
            // names as their players.
            switch (platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return "IOS";
                case RuntimePlatform.OSXPlayer:
                    return "MAC";
                //player on windows OS
                case RuntimePlatform.WindowsPlayer:
                    return "WINDOWS";
                case RuntimePlatform.OSXEditor:
                    return "MAC";
                case RuntimePlatform.WindowsEditor:
                    return "WINDOWS";
                default:
                    return "ANDROID";    
            }
        }
    }
}
