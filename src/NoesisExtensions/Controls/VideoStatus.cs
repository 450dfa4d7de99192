/*
 * Load state of a video: no URL set, preparing, or prepared.
 */
namespace NoesisExtensions.Controls
{
    public enum VideoStatus
    {
        UrlNotSet,
        Preparing,
        Prepared
    }
}
