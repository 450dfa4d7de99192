using System;
using System.Collections.Generic;

namespace SqliteExtensions.Synchronization
{
    /// <summary>
    /// Creates actions (T holds their parameters) from the synchronized logs and executes them after the synchronization.
    /// </summary>
    public interface IAsyncActionProvider<T>
    {
        void Execute(T parameters, Action<AsyncActionResult, object> onFinish);
        List<T> ProcessIncomingLogs(LogRepository incomingLogrepository);
        List<T> ProcessOutgoingLogs(LogRepository outgoingLogrepository);
    }
}
