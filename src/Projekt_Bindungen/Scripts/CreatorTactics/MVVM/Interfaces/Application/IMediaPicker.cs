/*
 * Picker sources: Library or Camera; Library is zero and the default.
 */
namespace GALLANIX.MVVM
{
    public enum MediaType
    {
        Library, Camera
    }
}
