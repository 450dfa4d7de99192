/*
 * Builds BestHTTP requests that either stream a response into a file or send a file as the request
 * body, and wires the caller's success, failure and progress callbacks to them. Each factory opens
 * its FileStream as soon as it is called and captures it in the completion callback, which
 * disposes it. Running byte counts live in locals captured by the OnStreamingData handler. The
 * request is returned unsent, so the caller must send it, and the stream stays open until
 * completion. A failure reports the response status and message, or code 0 when there is no
 * response.
 */
using System;
using System.IO;
using BestHTTP;
using UnityEngine;

namespace TELTALIA
{
	public class HTTPUtilities
	{
		public static HTTPRequest CreateDownloadFileRequestFromUrl(string url, string destinationPath, Action<string> onSuccess, Action<string> onFail, Action<int, int> onProgress)
		{
			// Adapts the message-only failure callback to the (code, message) overload by dropping
			// the status code; a null onFail is tolerated.
			return HTTPUtilities.CreateDownloadFileRequestFromUrl(url, destinationPath, onSuccess, delegate(int code, string message)
			{
                Action<string> action = onFail;
				if (action != null)
				{
					action(message);
				}
			}, onProgress);
		}

		public static HTTPRequest CreateDownloadFileRequestFromUrl(string url, string destinationPath, Action<string> onSuccess, Action<int, string> onFail, Action<int, int> onProgress)
		{
			// FileMode.Create creates or truncates the destination as soon as the request is
			// built, even if it is never sent.
			FileStream fs = new FileStream(destinationPath, FileMode.Create);
            HTTPRequest downloadFileRequest = new HTTPRequest(new Uri(url), delegate(HTTPRequest req, HTTPResponse resp)
			{
				if (fs != null)
				{
					fs.Dispose();
				}
				// Success needs both the Finished state and a success status; any other state
				// falls through to the failure branch.
				bool flag = HTTPRequestStates.Finished == req.State;
				if (flag && resp.IsSuccess)
				{
					Action<string> action = onSuccess;
					if (action != null)
					{
						action(destinationPath);
					}
				}
				else
				{
					// Removes the partial file so that a failed download leaves nothing at the
					// destination.
					if (File.Exists(destinationPath))
					{
                        File.Delete(destinationPath);
					}
					// resp is null when no response arrived, so code 0 with a fixed message is
					// reported instead of a status.
					bool flag2 = resp != null;
					if (flag2)
					{
						Action<int, string> action2 = onFail;
						if (action2 != null)
						{
							action2(resp.StatusCode, resp.Message);
						}
					}
					else
					{
						Action<int, string> action3 = onFail;
						if (action3 != null)
						{
							action3(0, "No internet connection.");
						}
					}
				}
			});
            // Asking for identity encoding keeps the streamed fragments equal to the bytes that
            // are written to disk.
            downloadFileRequest.SetHeader("Accept-Encoding", "identity");
            // Fragments of up to 1,048,576 bytes are delivered to OnStreamingData.
            downloadFileRequest.StreamFragmentSize = 1024 * 1024;
            downloadFileRequest.DisableCache = true;
			// fileSize stays 0 until the first fragment, then holds the parsed File-Size header,
			// or -1 when that header is absent or unparsable, so it is read only once.
			long fileSize = 0L;
			long totalDownloaded = 0L;
            downloadFileRequest.OnStreamingData += delegate(HTTPRequest req, HTTPResponse resp, byte[] dataFragment, int dataFragmentLength)
			{
				bool flag = resp != null && resp.IsSuccess;
				if (flag)
				{
					bool flag2 = fileSize == 0L;
					if (flag2)
					{
						bool flag3 = !resp.HasHeader("File-Size");
						if (flag3)
						{
							fileSize = -1L;
						}
						else
						{
							bool flag4 = !long.TryParse(resp.GetFirstHeaderValue("File-Size"), out fileSize);
							if (flag4)
							{
								fileSize = -1L;
							}
						}
					}
					totalDownloaded += (long)dataFragmentLength;
					bool flag5 = fileSize > 0L;
					if (flag5)
					{
						Action<int, int> action = onProgress;
						if (action != null)
						{
							// With File-Size 5000000 and two full fragments received, this reports
							// (2097152, 5000000).
							action((int)totalDownloaded, (int)fileSize);
						}
					}
					else
					{
						Action<int, int> action2 = onProgress;
						if (action2 != null)
						{
							// When the size is unknown, the current fragment length is reported as
							// both values, e.g. (1048576, 1048576).
							action2(dataFragmentLength, dataFragmentLength);
						}
					}
					fs.Write(dataFragment, 0, dataFragmentLength);
				}
				return true;
			};
			return downloadFileRequest;
		}

		public static HTTPRequest CreateUploadFileRequestFromUrl(string url, string filePath, Action onSuccess, Action<int, string> onFail, Action<int, int> onProgress)
		{
			// FileMode.Open throws if filePath does not exist; the stream becomes the request body
			// below.
			FileStream fs = new FileStream(filePath, FileMode.Open);
            HTTPRequest uploadFileRequest = new HTTPRequest(new Uri(url), delegate(HTTPRequest req, HTTPResponse resp)
			{
				if (fs != null)
				{
					fs.Dispose();
				}
				bool flag = HTTPRequestStates.Finished == req.State && resp.IsSuccess;
				if (flag)
				{
					Action action = onSuccess;
					if (action != null)
					{
						action();
					}
				}
                else
				{
					bool flag2 = resp != null;
					if (flag2)
					{
						Action<int, string> action2 = onFail;
						if (action2 != null)
						{
							action2(resp.StatusCode, resp.Message);
						}
					}
					else
					{
						Action<int, string> action3 = onFail;
						if (action3 != null)
						{
							action3(0, "No internet connection.");
						}
					}
				}
			})
			{
				UploadStream = fs,
                StreamFragmentSize = 1024 * 1024,
                DisableCache = true
			};
            uploadFileRequest.SetHeader("Accept-Encoding", "identity");
			// Length is read once, before sending, and is used as the total in every progress
			// report.
			long fileSize = fs.Length;
			long totalUploaded = 0L;
            uploadFileRequest.OnStreamingData += delegate(HTTPRequest req, HTTPResponse resp, byte[] dataFragment, int dataFragmentLength)
			{
				bool flag = resp != null && resp.IsSuccess;
				if (flag)
				{
					// totalUploaded grows by the length of each successful streamed response
					// fragment and is reported against fileSize.
					totalUploaded += (long)dataFragmentLength;
					Action<int, int> action = onProgress;
					if (action != null)
					{
						action((int)totalUploaded, (int)fileSize);
					}
				}
				return true;
			};
            return uploadFileRequest;
		}
	}
}
