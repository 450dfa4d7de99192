/*
 * A queued action: its id, the type it is for, and its data.
 */
using System;

namespace SqliteExtensions.Synchronization
{
    public class AsyncAction
    {
        public long Id { get; set; }
        public Type ActionType { get; set; }
        public object Data { get; set; }
    }
}
