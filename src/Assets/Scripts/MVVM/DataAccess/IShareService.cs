/*
 * Declares callback-based file sharing in which every operation reports through delegates rather
 * than return values, and each onFail receives an int and a string. ReserveSpace hands a long to
 * its onSuccess, and UploadFileToReservedSpace takes a long spaceId along with the stream and a
 * progress callback of two longs. SendMessage takes a long file id and returns two string arrays
 * on success. DownloadAndImportRecievedFile instead reports every stage through a single progress
 * callback carrying an ImportingRecievedFileStatus.
 */
using TELTALIA.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace TELTALIA.DataAccess
{
    public interface IShareService
    {
        void ReserveSpace(Action<long> onSuccess, Action<int, string> onFail);
        void UploadFileToReservedSpace(long spaceId, Stream stream,
            Action onSuccess, Action<int, string> onFail, Action<long, long> onProgress);
        void SendMessage(string message, string[] emails,
            int userId, string userEmail, string fileName, RecievedFileType fileTYpe, long fileId, Action<string[], string[]> onSuccess, Action<int, string> onFail);
        void GetRecievedMessages(int userId, long? fromServerFileId, Action<IEnumerable<RecievedFile>> onSuccess, Action<int, string> onFail);
        void DownloadFile(long fileId, string filePath,
            Action<string> onSuccess, Action<int, string> onFail, Action<int, int> onProgress);
        void DownloadAndImportRecievedFile(Guid recievedFileId, Action<ImportingRecievedFileStatus, string, string, object> progress);
    }
}
