/*
 * Marker type for navigation requests; it declares no members.
 */
namespace NoesisExtensions.Navigation
{
    public interface INavigateRequest
    {
    }
}
