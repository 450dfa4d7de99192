/*
 * Log entry kinds; Info is zero, the default, and Assert comes last.
 */
using System;

namespace GALLANIX.Logging
{
    public enum LogType
    {
        Info,
        Warning,
        Error,
        Exception,
        Assert
    }
}
