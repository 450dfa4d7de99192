/*
 * Values are pinned explicitly; zero, the default, is Unknown.
 */
namespace TELTALIA.Models
{
    public enum NewsletterConfirmationState
    {
        Unknown = 0,
        NotAccepted = 1,
        Accepted = 2,
        Submitted = 3
    }
}
