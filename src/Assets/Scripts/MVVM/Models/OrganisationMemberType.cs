using UnityEngine;

namespace TELTALIA.Models
{
    /// <summary>
    /// Admin is 0, so an unset member type reads as Admin, the widest role listed.
    /// </summary>
    public enum OrganisationMemberType
    {
        /// <summary>
        /// Can admin organisation. Can create packages and can upload them.
        /// </summary>
        Admin = 0,
        /// <summary>
        /// Can upload created packages to the cloud.
        /// </summary>
        ContentManager = 1,
        /// <summary>
        /// Can create packages but cant upload them to the cloud.
        /// </summary>
        ContentProvider = 2,
        /// <summary>
        /// Is memeber of organisation. Can download pakcages, cant create them.
        /// </summary>
        Member = 3
    }
}
