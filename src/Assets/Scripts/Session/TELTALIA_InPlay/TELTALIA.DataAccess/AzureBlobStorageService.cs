/*
 * Uploads, downloads and deletes blobs in an Azure Blob Storage account over HTTP, signing each
 * request with the account's Shared Key. Every method builds the blob URL from GetUrl plus an
 * optional folder path and creates a BestHTTP request. It then calls AddMsDateAndVersion before
 * AuthorizeHeader and only then sends, because the signature covers the x-ms- headers and the
 * standard headers present at signing time. Results come back only through the onSuccess and
 * onFail callbacks.
 */
using System;
using System.IO;
using BestHTTP;

namespace TELTALIA.DataAccess
{
    public class AzureBlobStorageService
    {
        private string azureAccount;
        private byte[] azureAccessKey;

        public AzureBlobStorageService(string azureAccount, string azureAccessKey)
        {
            this.azureAccount = azureAccount;
            // Convert.FromBase64String throws FormatException here if the access key is not valid
            // Base64, so a bad key fails at construction rather than on the first request.
            this.azureAccessKey = Convert.FromBase64String(azureAccessKey);
        }

        public void GetFile(Action onSuccess, Action<int, string> onFail, string destinationPath,
            string resourcePath, string fileName)
        {
            // resourcePath must not be null. "photos" and "a.png" give "photos/a.png", while ""
            // and "a.png" give just "a.png".
            string url = resourcePath.Length > 0 ? resourcePath + "/" + fileName : fileName;

            var request = HTTPUtilities.CreateDownloadFileRequestFromUrl(
                GetUrl() + url,
                destinationPath,
                (file) => { onSuccess?.Invoke(); },
                onFail,
                null);
            request.MethodType = HTTPMethods.Get;
            request.AddMsDateAndVersion().AuthorizeHeader(azureAccessKey, azureAccount).Send();
        }

        public void DeleteFile(Action onSuccess, Action<int, string> onFail, string resourcePath, string fileName)
        {
            string url = resourcePath.Length > 0 ? resourcePath + "/" + fileName : fileName;

            new HTTPRequest(new Uri(GetUrl() + url), HTTPMethods.Delete, (req, resp) =>
                {
                    if (resp == null)
                    {
                        // A null response means no reply arrived at all, and it is reported with
                        // status 0.
                        onFail?.Invoke(0, "No internet connection.");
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
                })
            {
                MethodType = HTTPMethods.Delete
            }.AddMsDateAndVersion().AuthorizeHeader(azureAccessKey, azureAccount).Send();
        }

        public void PutFile(Action onSuccess, Action<int, string> onFail, string fullFilePath,
            string resourcePath, string fileName, string contentType)
        {
            string url = resourcePath.Length > 0 ? resourcePath + "/" + fileName : fileName;

            var request = HTTPUtilities.CreateUploadFileRequestFromUrl(
                GetUrl() + url,
                fullFilePath,
                onSuccess,
                onFail,
                null);
            request.MethodType = HTTPMethods.Put;
            // Content-Length, Content-Type and both x-ms-blob headers are added before signing, so
            // they are part of the string to sign. The length is read from the file on disk at
            // this moment. Put Blob needs x-ms-blob-type BlockBlob, and the disposition header
            // stores the file name so that downloads are offered under that name.
            request.AddHeader("Content-Length", new FileInfo(fullFilePath).Length.ToString());
            request.AddHeader("Content-Type", contentType);
            request.AddHeader("x-ms-blob-content-disposition", $"attachment; filename=\"{fileName}\"");
            request.AddHeader("x-ms-blob-type", "BlockBlob");
            request.AddMsDateAndVersion().AuthorizeHeader(azureAccessKey, azureAccount).Send();
        }

        public string GetUrl()
        {
            return (Environment.GetEnvironmentVariable("TELTALIA_BLOB_URL") ?? "https://" + azureAccount + ".blob.core.windows.net") + "/";
        }
    }
}
