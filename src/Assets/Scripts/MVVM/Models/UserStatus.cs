/*
 * SearchingForUser is zero, the state of an unset UserStatus.
 */
using UnityEngine;

namespace TELTALIA.Models
{
    public enum UserStatus
    {
        SearchingForUser,
        CanBeInvited,
        Invited,
        ExistingUser,
        InvalidEmail
    }
}
