/*
 * Software keyboard kinds; Default is zero, so unset values mean Default.
 */
namespace GALLANIX.NoesisExtensions
{
    public enum SoftwareKeyboardType
    {
        Default, Url, Email
    }
}
