namespace TELTALIA.DataAccess
{
    /// <summary>Why IAuthorizationService could not authorize a request: the server's status code and message.</summary>
    public class AuthorizationResult
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }
    }
}
