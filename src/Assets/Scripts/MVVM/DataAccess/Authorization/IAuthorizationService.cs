/*
 * Declares sending an HTTPRequest, with failure reported through an AuthorizationResult callback.
 */
using BestHTTP;
using System;

namespace TELTALIA.DataAccess
{
    public interface IAuthorizationService
    {
        void AuthorizeAndSendRequest(HTTPRequest originalRequest, Action<AuthorizationResult> onAuthorizationFailed);
    }
}
