/*
 * Declares a parameterless, void delegate type in the GALLANIX namespace.
 */
namespace GALLANIX
{
    public delegate void CancelationCompletedEventHnadler();
}
