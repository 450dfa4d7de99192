/*
 * Wraps the server's shop, article, organisation and store-purchase endpoints in callback-based
 * BestHTTP requests. Each public method builds its URL from application.ServerURL and creates an
 * HTTPRequest whose completion lambda follows one pattern: a null response goes to onFail, a
 * non-success response goes to onFail with its status and message, and a success body is parsed
 * with Newtonsoft JSON through the private jToken converters. Most requests go out through
 * authorizationService.AuthorizeAndSendRequest, and the result handed to its second callback is
 * forwarded to onFail. GetDrillStoreArticles is the one request sent directly. Outgoing bodies are
 * UTF-8 JSON with a Content-Type header, and the upload and package download can be aborted
 * through a CancelationToken.
 */
using BestHTTP;
using GALLANIX;
using TELTALIA.Helpers;
using TELTALIA.Models;
using Newtonsoft.Json.Linq;
using OneOf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Zenject;

namespace TELTALIA.DataAccess
{
    /// <summary>
    /// Holds no state of its own beyond the injected collaborators, so separate calls do not share
    /// anything and may run at the same time.
    /// </summary>
    public class ShopService
    {
        private readonly IAuthorizationService authorizationService;
		private readonly ISceneRepository sceneRepository;
		/// <summary>
		/// Used only for UserId in GetAvailableDrillStoreArticles; the other methods take user or
		/// organisation ids as arguments.
		/// </summary>
		private readonly IUSerSettings userSettings;
        private readonly IHCVApplication application;
        private readonly GALLANIX.Logging.ILogger logger;

        /// <summary>
        /// Only stores the dependencies. ServerURL and TemporaryFolderPath are read at each call,
        /// so a changed server address or temp folder takes effect on the next request.
        /// </summary>
        public ShopService(IAuthorizationService authorizationService, ISceneRepository sceneRepository, IHCVApplication application, GALLANIX.Logging.ILogger logger, IUSerSettings userSettings)
        {
            this.authorizationService = authorizationService;

            this.sceneRepository = sceneRepository;
            this.application = application;
            this.logger = logger;
            this.userSettings = userSettings;
        }

        /// <summary>
        /// Zips the scene into a temporary archive, then POSTs that file as the raw request body.
        /// On success the body must be a plain integer, which is passed to onSuccess as the new
        /// version number.
        /// </summary>
        public void UploadScene(Scene scene, int userId, int? organisationUid, CancelationToken cancelationToken, Action<int> onSuccess, Action<int, string> onFail, Action<long, long> onProgress)
        {
            // A null organisationUid interpolates as an empty string, giving a path segment like
            // "organisation//user/5".
            var url = $"{application.ServerURL}/app/organisation/{organisationUid}/user/{userId}/scene/upload";
            // Runs synchronously before any request exists, so a slow archive step blocks the
            // caller and nothing is sent until the zip is written.
            var archiveZipPath = ArchiveHelper.GenerateArchiveForScene(scene, userId, sceneRepository, application.TemporaryFolderPath);

            var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, resp) =>
            {
                // A null response in the BestHTTP callback means no response arrived. It is
                // reported as status 503 so callers can treat it like a server-unavailable error.
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    if (onSuccess != null)
                    {
                        // For example, a body of "7" gives onSuccess(7). A body such as "v7" or a
                        // JSON object fails the parse and is reported through onFail. When
                        // onSuccess is null, the body is not examined at all.
                        if (int.TryParse(resp.DataAsText, out var versionNumber))
                        {
                            onSuccess(versionNumber);
                        }
                        else
                        {
                            if (onFail != null)
                            {
                                // The status code passed here is the success code of the response,
                                // so callers cannot tell a format problem from a server error by
                                // status alone.
                                onFail(resp.StatusCode, "The response is in the wrong format");
                            }
                        }
                    }


                }
                else
                {
                    logger.LogWarning($"There was an error on {url}. The error is: {resp.Message}");
                    if (onFail != null)
                    {
                        onFail(resp.StatusCode, resp.Message);
                    }
                }
            });

            request.MethodType = HTTPMethods.Post;
            request.DisableCache = true;
            // The file is streamed from disk rather than loaded into memory, so the archive at
            // archiveZipPath must still exist when the request starts uploading.
            request.UploadStream = new FileStream(archiveZipPath, FileMode.Open);
            
            request.OnUploadProgress += (HTTPRequest myRequest, long uploaded, long total) =>
            {
                if (onProgress != null)
                {
                    onProgress(uploaded, total);
                }
            };
            
            // The request is handed off here; the lambda receives the authorization result and
            // reports its status and message through onFail.
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail(result.StatusCode, result.Message);
            });

            // Registered after sending. When cancellation fires, the request is aborted first, and
            // the token is then told cancellation finished through the supplied callback.
            cancelationToken.Register(cancelationCompleted =>
            {
                request.Abort();
                cancelationCompleted();
            });
        }

        /// <summary>
        /// Fetches the public shop list with a GET sent straight through request.Send, so no
        /// authorization step is applied, unlike the other list calls.
        /// </summary>
        public void GetDrillStoreArticles(Action<IEnumerable<Article>> onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/articles/shop"), (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    // Filled incrementally. If parsing throws part-way, for example on the third
                    // of five entries, the two articles already converted are still passed to
                    // onSuccess after the error is logged.
                    List<Article> result = new List<Article>();
                    try
                    {
                        var articleJArray = JArray.Parse(resp.DataAsText);

                        foreach (JToken token in articleJArray)
                        {
                            result.Add(jTokenToArticle(token));
                        }

                    }
                    catch (Exception exception)
                    {
                        logger.LogException(exception);
                        logger.LogError($"Error parsing data: {resp.DataAsText}");
                    }


                    // Called even when the body could not be parsed, so an empty list can mean
                    // either "no articles" or "unparseable response"; only the log tells them
                    // apart.
                    onSuccess?.Invoke(result);
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            // The HTTPRequest constructor without a method argument defaults to GET in BestHTTP.
            request.Send();
        }

        /// <summary>
        /// Chooses between two shop routes by application type, and passes the current user's id
        /// from userSettings as a query parameter.
        /// </summary>
        public void GetAvailableDrillStoreArticles(ApplicationType applicationType, Action<IEnumerable<Article>> onSuccess, Action<int, string> onFail)
        {
            string url = null;
            // Only Coach uses the base shop route; every other ApplicationType value, not just a
            // player type, gets the "/player" route.
            if (applicationType == ApplicationType.Coach)
            {
                url = $"{this.application.ServerURL}/app/articles/shop?user={this.userSettings.UserId.ToString()}";
            }
            else
            {
                url = $"{this.application.ServerURL}/app/articles/shop/player?user={this.userSettings.UserId.ToString()}";
            }

            
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    List<Article> result = new List<Article>();
                    try
                    {
                        var articleJArray = JArray.Parse(resp.DataAsText);

                        foreach (JToken token in articleJArray)
                        {
                            result.Add(jTokenToArticle(token));
                        }

                    }
                    catch (Exception exception)
                    {
                        logger.LogException(exception);
                        logger.LogError($"Error parsing data: {resp.DataAsText}");
                    }


                    onSuccess?.Invoke(result);
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            // Same parsing and partial-result behaviour as GetDrillStoreArticles, but sent through
            // the authorization service.
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Returns the organisation's articles as a mixed list in which each entry is either a
        /// single Article or an ArticleGroup, as decided by jTokenToArticleOrArticleGroup.
        /// </summary>
        public void GetAvailableArticlesInOrganisation(int organisationId, Action<IEnumerable<OneOf<Article, ArticleGroup>>> onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/organisation/{organisationId}/articles-grouped"), HTTPMethods.Get, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke(503, "No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    var result = new List<OneOf<Article, ArticleGroup>>();
                    try
                    {
                        var articleJArray = JArray.Parse(resp.DataAsText);

                        foreach (JToken token in articleJArray)
                        {
                            // An entry with an unknown "type" throws inside the converter. The
                            // catch below stops the loop there, and the entries converted so far
                            // are passed to onSuccess.
                            result.Add(jTokenToArticleOrArticleGroup(token));
                        }

                    }
                    catch (Exception exception)
                    {
                        logger.LogException(exception);
                        logger.LogError($"Error parsing data: {resp.DataAsText}");
                    }


                    // For a body of [SINGLE entry, GROUP entry holding 2 articles], onSuccess
                    // receives two items: an Article, then an ArticleGroup whose two articles
                    // carry the group's Uid as GroupId.
                    onSuccess?.Invoke(result);
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Downloads an article's package file into the temporary folder. The success, failure and
        /// progress callbacks are wired up by HTTPUtilities, and this method adds authorization and
        /// cancellation.
        /// </summary>
        public void DownloadPackage(Article article, CancelationToken cancelationToken, Action<string> onSuccess, Action<int, string> onFail, Action<int, int> onProgress)
        {
            // The random file name keeps concurrent or repeated downloads of the same article from
            // writing to the same file.
            var destinationFilePath = application.TemporaryFolderPath + "/downloadedArticle" + Path.GetRandomFileName();

            var request = HTTPUtilities.CreateDownloadFileRequestFromUrl($"{application.ServerURL}/app/teltalia/1/shop/package/download/{article.Uid.ToString()}", destinationFilePath, onSuccess, onFail, onProgress);

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });

            // Same abort-then-confirm cancellation pattern as UploadScene.
            cancelationToken.Register(cancelationCompleted =>
            {
                request.Abort();
                cancelationCompleted();
            });
        }

        /// <summary>
        /// Creates a new article with a PUT of {"organisationId", "name"} and returns the server's
        /// article parsed by jTokenToArticle.
        /// </summary>
        public void CreatePackage(int organisationId, string name, Action<Article> onSuccess, Action<string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/article/create"), (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke("No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    Debug.Log($"Response from server: {resp.DataAsText}");
                    var token = JToken.Parse(resp.DataAsText);
                    var result = jTokenToArticle(token);
                    // Overwrites whatever organisationId the server echoed with the id the caller
                    // passed in.
                    result.OrganisationUid = organisationId;

                    onSuccess?.Invoke(result);
                }
                else
                {
                    Debug.Log($"Error from server {resp.Message}");
                    onFail?.Invoke(resp.Message);
                }
            });

            // Set after construction because the constructor used above takes no method argument.
            request.MethodType = HTTPMethods.Put;
            request.AddHeader("Content-Type", "application/json");

            var jObject = new JObject();
            jObject.Add("organisationId", organisationId);
            jObject.Add("name", name);
            request.RawData = Encoding.UTF8.GetBytes(jObject.ToString());

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.Message);
            });

        }

        /// <summary>
        /// Posts the package to the same endpoint as UpdatePackage, but with an empty scene list
        /// and the groupId field set. The response carries "epochSecond", which is converted to a
        /// UTC DateTime for onSuccess.
        /// </summary>
        public void AddArticleToGroup(Package package, Article article, int groupId, Action<DateTime> onSuccess, Action<string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/article"), (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke("No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    Debug.Log($"Response from server: {resp.DataAsText}");

                    // The body must be a JSON object with an integral "epochSecond". The value is
                    // passed to the helper, which converts it to the update time.
                    var t = JObject.Parse(resp.DataAsText);
                    var isoDateTime = (long)t["epochSecond"];
                    var result = GALLANIX.DateTimeHelper.FromUnixTimeStampToUtcTime(isoDateTime);
                    onSuccess?.Invoke(result);
                }
                else
                {
                    onFail?.Invoke(resp.Message);
                }

            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            // Passing an empty scene list means the "scenes" array in the body is empty rather
            // than missing.
            request.RawData = Encoding.UTF8.GetBytes(packageToJObject(package, article, new List<SceneInPackage>(), groupId).ToString());


            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.Message);
            });
        }

        /// <summary>
        /// Sends a Play Store purchase token and product ids to the server for completion. Success
        /// carries no data, only that the server accepted it.
        /// </summary>
        public void CompletePackagePurchaseForPlayStore(string purchaseToken, string appBundleName, string googlePlayArticleId, Action onSuccess, Action<int, string> onFail)
        {
            // Only logs whether the token is empty; the token itself is replaced by "<redacted>"
            // so it never reaches the log.
            Debug.Log($"PurchuasePackageFromPlayStore purchaseToken: {(string.IsNullOrEmpty(purchaseToken) ? "<empty>" : "<redacted>")}");
            Debug.Log($"PurchuasePackageFromPlayStore googlePlayArticleId: {googlePlayArticleId}");

            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/purchase/android/package"), (req, resp) =>
            {
                if (resp == null)
                {
                    // The exception, if any, is logged. The failure is then reported with status
                    // 0, not 503 as in the shop calls, so callers can tell these endpoints'
                    // connection failures apart.
                    if (req.Exception != null)
                    {
                        Debug.LogException(req.Exception);
                    }
                    onFail?.Invoke(0, "Error while trying to connect to server.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            // Indexer assignment is used here, so a null argument becomes a JSON null value
            // instead of being left out.
            var jObject = new JObject();
            jObject["purchaseToken"] = purchaseToken;
            jObject["appBundleName"] = appBundleName;
            jObject["googlePlayArticleId"] = googlePlayArticleId;

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = Encoding.UTF8.GetBytes(jObject.ToString());

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Same flow as CompletePackagePurchaseForPlayStore, posting to the subscription route with
        /// googlePlaySubscriptionId. Failure messages from the server are also logged.
        /// </summary>
        public void CompleteSubscriptionPurchaseForPlayStore(string purchaseToken, string appBundleName, string googlePlaySubscriptionId, Action onSuccess, Action<int, string> onFail)
        {
            Debug.Log($"PurchuasePackageFromPlayStore purchaseToken: {(string.IsNullOrEmpty(purchaseToken) ? "<empty>" : "<redacted>")}");
            Debug.Log($"PurchuasePackageFromPlayStore googlePlaySubscriptionId: {googlePlaySubscriptionId}");
            Debug.Log($"PurchuasePackageFromPlayStore appBundleName: {appBundleName}");

            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/purchase/android/subscription"), (req, resp) =>
            {
                if (resp == null)
                {
                    if (req.Exception != null)
                    {
                        Debug.LogException(req.Exception);
                    }
                    onFail?.Invoke(0, "Error while trying to connect to server.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {

                    Debug.Log($"CompleteSubscriptionPurchaseForPlayStore error: {resp.Message}");
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            var jObject = new JObject();
            jObject["purchaseToken"] = purchaseToken;
            jObject["appBundleName"] = appBundleName;
            jObject["googlePlaySubscriptionId"] = googlePlaySubscriptionId;

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = Encoding.UTF8.GetBytes(jObject.ToString());

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// iOS package purchase: posts the receipt data and article id to the server; null
        /// responses and failures follow the same status-0 rule as the Android purchase calls.
        /// </summary>
        public void CompletePackagePurchaseForAppleStore(string receiptData, string appleStoreArticleId, Action onSuccess, Action<int, string> onFail)
        {
            Debug.Log($"PurchuasePackageFromPlayStore purchaseToken: {(string.IsNullOrEmpty(receiptData) ? "<empty>" : "<redacted>")}");
            Debug.Log($"PurchuasePackageFromPlayStore googlePlayArticleId: {appleStoreArticleId}");

            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/purchase/ios/package"), (req, resp) =>
            {
                if (resp == null)
                {
                    if (req.Exception != null)
                    {
                        Debug.LogException(req.Exception);
                    }
                    onFail?.Invoke(0, "Error while trying to connect to server.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            var jObject = new JObject();
            jObject["receipt"] = receiptData;
            jObject["appleStoreArticleId"] = appleStoreArticleId;

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = Encoding.UTF8.GetBytes(jObject.ToString());

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// iOS subscription purchase: the body holds only the receipt, because no product id is
        /// sent for this route.
        /// </summary>
        public void CompleteSubscriptionPurchaseForAppleStore(string receiptData, Action onSuccess, Action<int, string> onFail)
        {
            Debug.Log($"PurchuasePackageFromPlayStore purchaseToken: {(string.IsNullOrEmpty(receiptData) ? "<empty>" : "<redacted>")}");

            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/purchase/ios/subscription"), (req, resp) =>
            {
                if (resp == null)
                {
                    if (req.Exception != null)
                    {
                        Debug.LogException(req.Exception);
                    }
                    onFail?.Invoke(0, "Error while trying to connect to server.");
                    return;
                }

                if (resp.IsSuccess)
                {
                    onSuccess?.Invoke();
                }
                else
                {
                    Debug.Log($"CompleteSubscriptionPurchaseForAppleStore error:{resp.Message}");
                    onFail?.Invoke(resp.StatusCode, resp.Message);
                }
            });

            var jObject = new JObject();
            jObject["receipt"] = receiptData;

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            request.RawData = Encoding.UTF8.GetBytes(jObject.ToString());

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }


        /// <summary>
        /// Posts the package metadata and its scene list to the article endpoint and returns the
        /// server's update time from "epochSecond", parsed as in AddArticleToGroup.
        /// </summary>
        public void UpdatePackage(Package package, Article article, IEnumerable<SceneInPackage> scenes, Action<DateTime> onSuccess, Action<string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/article"), (req, resp) =>
            {
                if (resp == null)
                {
                    onFail?.Invoke("No internet connection.");
                    return;
                }

                if (resp.IsSuccess)
                {

                    Debug.Log($"Response from server: {resp.DataAsText}");

                    var t = JObject.Parse(resp.DataAsText);
                    var isoDateTime = (long)t["epochSecond"];
                    var result = GALLANIX.DateTimeHelper.FromUnixTimeStampToUtcTime(isoDateTime);
                    onSuccess?.Invoke(result);
                }
                else
                {
                    onFail?.Invoke(resp.Message);
                }

            });

            request.MethodType = HTTPMethods.Post;
            request.AddHeader("Content-Type", "application/json");
            // No groupId is passed, so the body contains no "groupId" key at all.
            request.RawData = Encoding.UTF8.GetBytes(packageToJObject(package, article, scenes).ToString());


            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.Message);
            });
        }

        /// <summary>
        /// Downloads a scene archive to a random temporary path. Unlike DownloadPackage, it takes
        /// no cancellation token, and onFail here receives only a message.
        /// </summary>
        public void DownloadScene(long sceneUid, Action<string> onSuccess, Action<string> onFail, Action<int, int> onProgress)
        {
            var destinationFilePath = application.TemporaryFolderPath + "/downloadedScene" + Path.GetRandomFileName();

            var request = HTTPUtilities.CreateDownloadFileRequestFromUrl($"{application.ServerURL}/app/teltalia/1/shop/scene/download/{sceneUid.ToString()}", destinationFilePath, onSuccess, onFail, onProgress);
            // Applies BestHTTP's timeout to the streamed download as well.
            request.EnableTimoutForStreaming = true;
            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.Message);
            });
        }

        /// <summary>
        /// Lists the organisations of the given user. Each organisation gets an icon URL built from
        /// its id rather than read from the response.
        /// </summary>
        public void GetOrganistaionForUser(int userId, Action<IEnumerable<Organisation>> onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/organisations?user={userId.ToString()}"), HTTPMethods.Get, (req, resp) =>
            {
                if (resp == null)
                {
                    if (onFail != null)
                    {
                        onFail(503, "No internet connection.");
                    }
                    return;
                }

                if (resp.IsSuccess)
                {
                    var result = new List<Organisation>();
                    // The body text is copied once, and that copy is both parsed and logged on
                    // error.
                    var text = string.Copy(resp.DataAsText);
                    try
                    {
                        // If the body is valid JSON but not an array, the cast gives null and the
                        // foreach throws. The catch then logs it, and an empty list is passed to
                        // onSuccess.
                        var jsonArray = JToken.Parse(text) as JArray;
                        foreach (var element in jsonArray)
                        {
                            result.Add(jTokenToOrganisation(element));
                        }
                    }
                    catch (Exception exception)
                    {
                        logger.LogException(exception);
                        logger.LogError($"Error parsing data: {text}");
                        logger.LogError($"The property DataAsText is: {resp.DataAsText}");
                    }

                    if (onSuccess != null)
                    {
                        onSuccess(result);
                        // Returns early after success; when onSuccess is null, the lambda simply
                        // falls through and finishes.
                        return;
                    }
                }
                else
                {
                    Debug.Log(resp.Message);
                    if (onFail != null)
                    {
                        onFail(resp.StatusCode, resp.Message);
                    }
                }
            });

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }

        /// <summary>
        /// Fetches tag names for an organisation. The body must be an array of objects, each with a
        /// "name" field.
        /// </summary>
        public void GetTagsInOrganisation(int organisationId, Action<IEnumerable<string>> onSuccess, Action<int, string> onFail)
        {
            var request = new HTTPRequest(new Uri($"{application.ServerURL}/app/tags/{organisationId.ToString()}"), HTTPMethods.Get, (req, resp) =>
            {
                if (resp == null)
                {
                    onFail.Invoke(503, "No internet connection.");
                    return;
                }

                if (!resp.IsSuccess)
                {
                    onFail.Invoke(resp.StatusCode, resp.Message);
                    return;
                }

                var jsonArray = JArray.Parse(resp.DataAsText);
                // The projection is lazy: names are read only when the caller enumerates the
                // result, and again on each enumeration. An element without "name" therefore
                // throws in the caller, not here.
                onSuccess(jsonArray.Select(x => x["name"].ToString()));             
            });

            authorizationService.AuthorizeAndSendRequest(request, (result) =>
            {
                onFail.Invoke(result.StatusCode, result.Message);
            });
        }


        /// <summary>
        /// Maps one article JSON object onto a new Article with a fresh Author. Fields cast to
        /// non-nullable types (id, organisationId, file counts, author id, productionReady) must be
        /// present, or the cast throws and the exception reaches whichever caller invoked the
        /// converter.
        /// </summary>
        private Article jTokenToArticle(JToken token)
        {
            var result = new Article();
            result.Author = new Author();

            result.Name = (string)token["name"];
            // "files" must be an object with integer "animations", "pictures" and "videos" counts,
            // and "levels" and "previews" must be arrays of strings.
            result.Uid = (long)token["id"];
            result.OrganisationUid = (int)token["organisationId"];
            result.Description = (string)token["description"];
            result.ThumbnailUrl = (string)token["thumbnail"];
            result.Levels = ((JArray)token["levels"]).Select(x => (string)x).ToArray();
            result.PreviewUrl = ((JArray)token["previews"]).Select(x => (string)x).ToArray();
            result.AnimationCount = (int)token["files"]["animations"];
            result.PictureCount = (int)token["files"]["pictures"];
            result.VideoCount = (int)token["files"]["videos"];
            result.FastSpringUrl = (string)token["fastSpringUrl"];
            result.GoogleId = (string)token["googleId"];
            result.AppleId = (string)token["appleId"];
            
            result.Author.Id = (int)token["author"]["id"];
            result.Author.Name = (string)token["author"]["name"];
            result.Author.Biography = (string)token["author"]["biography"];
            
            // A missing "created" or "updated" key falls back to 1 January 1970; present values
            // are Unix timestamps converted by the helper.
            if (token["created"] != null)
            {
                result.Created = GALLANIX.DateTimeHelper.FromUnixTimeStampToUtcTime((long)token["created"]);
            }
            else
            {
                result.Created = new DateTime(1970,1,1);
            }

            if (token["updated"] != null)
            {
                result.LastUpdated = GALLANIX.DateTimeHelper.FromUnixTimeStampToUtcTime((long)token["updated"]);
            }
            else
            {
                result.LastUpdated = new DateTime(1970, 1, 1);
            }
            
            

            // A JSON null price leaves Article.Price at whatever the Article type initialises it
            // to, so a free article and an unpriced one may look alike.
            if (token["price"].Type != JTokenType.Null)
            {
                result.Price = Convert.ToSingle(token["price"]);
            }
            
            result.Bought = Convert.ToBoolean(token["bought"]);
            
            result.ProductionReady = (bool)token["productionReady"];
            return result;
        }

        /// <summary>
        /// Returns either a single Article or a group, depending on the entry's "type" string; the
        /// match is case-sensitive, so "single" is treated as unknown.
        /// </summary>
        private OneOf<Article, ArticleGroup> jTokenToArticleOrArticleGroup(JToken token)
        {
            var type = (string)token["type"];
            switch (type)
            {
                case "SINGLE":
                    // A SINGLE entry still wraps its article in an "articles" array. Only element
                    // 0 is used, and any further elements are ignored.
                    return jTokenToArticle(((JArray)token["articles"])[0]);
                case "GROUP":
                    return jTokenToArticleGrouping(token);
            }

            // The message shows the entry's "name" field, not the unexpected type value.
            throw new ArgumentOutOfRangeException($"Not expected group type: {(string)token["name"]}");
        }

        /// <summary>
        /// Builds a group from "groupInfo" (id and name) and converts every element of "articles"
        /// with jTokenToArticle.
        /// </summary>
        private ArticleGroup jTokenToArticleGrouping(JToken token)
        {
            var articleGrouping = new ArticleGroup();


            articleGrouping.Uid = (int)token["groupInfo"]["id"];
            articleGrouping.Name = (string)token["groupInfo"]["name"];
            foreach (var articleToken in (JArray)token["articles"])
            {
                    
                var article = jTokenToArticle(articleToken);
                // Each article gets the group's Uid as GroupId, which the server JSON for the
                // article does not carry itself.
                article.GroupId = articleGrouping.Uid;
                articleGrouping.Articles.Add(article);
            }

            return articleGrouping;
        }

        /// <summary>
        /// Reads only name and id. The icon URL is derived from the id on a fixed host, so it
        /// changes whenever the id does.
        /// </summary>
        private Organisation jTokenToOrganisation(JToken token)
        {
            var result = new Organisation();
            result.Name = (string)token["name"];
            result.Uid = (int)token["id"];
            result.IconUrl = $"https://api.sample-store.example/shop/organisations/{result.Uid.ToString()}";

            return result;
        }

        /// <summary>
        /// Builds the request body shape {"article": {uid, name, description, keypoints, optional
        /// groupId, scenes: [{uid, minutes}], productionReady}}. Package metadata and the scenes
        /// come from the package, while productionReady comes from the Article.
        /// </summary>
        private JObject packageToJObject(Package package, Article article, IEnumerable<SceneInPackage> scenes, int? groupId = null)
        {
            var request = new JObject();
            var packageJson = new JObject();
            packageJson.Add("uid", package.Uid);
            packageJson.Add("name", package.Name);
            packageJson.Add("description", package.Description);
            packageJson.Add("keypoints", package.Keypoints);
            // The key is added only when a value is given, so AddArticleToGroup sends it and
            // UpdatePackage does not.
            if (groupId.HasValue)
            {
                packageJson.Add("groupId", groupId);
            }
            

            var sceneJsonArray = new JArray();
            foreach (var scene in scenes)
            {
                var sceneJson = new JObject();
                sceneJson.Add("uid", scene.Uid);
                sceneJson.Add("minutes", scene.Minutes);
                sceneJsonArray.Add(sceneJson);
            }

            packageJson.Add("scenes", sceneJsonArray);

            packageJson.Add("productionReady", article.ProductionReady);

            // The package object is nested under "article", so the server sees a single top-level
            // key.
            request.Add("article", packageJson);
            return request;
        }
    }
}
