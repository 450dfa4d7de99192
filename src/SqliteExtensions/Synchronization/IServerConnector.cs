using System;

namespace SqliteExtensions.Synchronization
{
    public interface IServerConnector
    {
        /// <summary>Writes the server logs after lastEventId (all when Guid.Empty) into the incoming log repository.</summary>
        void GetLogs(Guid lastEventId, LogRepository incomingLogRepository, Action<GetLogsResponse> onSuccess, Action<GetLogsError, string> onFail);

        /// <summary>Sends the outgoing logs; the server accepts them only when lastEventId is its last log.</summary>
        void UploadLogs(Guid lastEventId, LogRepository outgoingLogRepository, Action onSuccess, Action<UploadLogsError, string> onFail);

        void HasChangesOnServer(Guid logId, Action<bool> onSuccess);
    }
}
