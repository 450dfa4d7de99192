// Stand-in for BestHTTP (HTTP client not available here): the callback types of HTTPRequest.
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate bool OnStreamingDataDelegate(HTTPRequest request, HTTPResponse response, byte[] dataFragment, int dataFragmentLength);

    public delegate void OnUploadProgressDelegate(HTTPRequest request, long uploaded, long uploadLength);
}
