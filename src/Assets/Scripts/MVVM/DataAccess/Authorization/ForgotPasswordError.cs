/*
 * Two explicit codes; no member has zero, the default value.
 */
namespace TELTALIA.DataAccess
{
    public enum ForgotPasswordError
    {
        UserDoesNotExists = 404,
        UnknownError = 405
    }
}
