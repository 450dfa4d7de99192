// Stand-in for BestHTTP (HTTP client not available here): the request methods the app uses.
namespace BestHTTP
{
    /// <summary>
    /// Fewer members than BestHTTP's enum, which also has Head and Patch.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post,
        Put,
        Delete
    }
}
