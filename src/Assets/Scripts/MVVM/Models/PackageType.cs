using UnityEngine;

namespace TELTALIA.Models
{
    /// <summary>
    /// Group is 0, the default; the downloadable and received kinds follow Single.
    /// </summary>
    public enum PackageType
    {
        Group,
        Single,
        /// <summary>
        /// Group that is available for download (present on server). 
        /// Not recieved, but pubished.
        /// </summary>
        DownlodableGroup,
        /// <summary>
        /// Package that is available for download (present on server). 
        /// Not recieved, but pubished.
        /// </summary>
        DownlodablePackage,
        /// <summary>
        /// Recieved via share service.
        /// </summary>
        RecievedGroup
    }
}
