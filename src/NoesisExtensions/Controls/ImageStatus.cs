/*
 * Lists the states an image can be in while loading from a URL.
 */
namespace NoesisExtensions.Controls
{
    public enum ImageStatus
    {
        UrlNotSet,
        Loading,
        Loaded,
        Failed
    }
}
