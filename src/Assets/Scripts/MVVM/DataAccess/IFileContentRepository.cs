using TELTALIA.Models;
using System;
using System.Collections.Generic;

namespace TELTALIA.DataAccess
{
    public interface IFileContentRepository
    {
        /// <summary>
        /// Add file - file is moved to application folder. Path is modified by the method so it contains correct path to file.
        /// If file should have an id speciffied use Add(FileContent, string filePath).
        /// Use with care: 2 files can't share the same id.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        FileContent Add(string filePath);
        /// <summary>
        /// Add file - file is moved to application folder. Path is modified by the method so it contains correct path to file.
        /// If file should have an id speciffied use Add(FileContent, string filePath).
        /// Use with care: 2 files can't share the same id.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="additionalInfo"></param>
        /// <returns></returns>
        FileContent Add(string filePath, string additionalInfo);
        /// <summary>
        /// Add file with pecific id- file is moved to application folder. 
        /// Path is modified by the method so it contains correct path to file.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        void Add(FileContent file, string filePath);

        /// <summary>
        /// Removes by the id of the FileContent returned from Add or given to it.
        /// </summary>
        void Remove(Guid id);
        /// <summary>
        /// Resolves the stored location for an id; Add sets the path on the FileContent.
        /// </summary>
        string GetPath(Guid id);

        /// <summary>
        /// Matches the additionalInfo passed to Add(string, string); several files can share one
        /// value.
        /// </summary>
        IEnumerable<FileContent> GetByAdditionalInfo(string additionalInfo);
    }
}
