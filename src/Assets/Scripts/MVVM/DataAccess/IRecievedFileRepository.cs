/*
 * Declares persistence for RecievedFile records: adding in bulk, listings ordered by sent time,
 * the latest entry, lookup by Guid, and attaching or removing a downloaded package archive, where
 * attaching returns a string.
 */
using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IRecievedFileRepository
    {
        RecievedFile GetLastRecieved();
        IEnumerable<RecievedFile> GetAllNotDeletedBySentTimeDescending();
        IEnumerable<RecievedFile> GetAllDownloadedPackageBySentTime();
        void AddRange(IEnumerable<RecievedFile> files);
        void Update(RecievedFile file);
        void Remove(RecievedFile file);
        RecievedFile GetById(Guid id);
        string AddDownoadedPackage(RecievedFile recievedFile, string archiveFilePath);
        void RemoveDownoadedPackage(RecievedFile recievedFile);
    }
}
