// Stand-in for BestHTTP (HTTP client not available here): the states a request goes through.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        TimedOut
    }
}
