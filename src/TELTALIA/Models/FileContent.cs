using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A file kept in the app's files folder (synchronized with the file storage).
    /// </summary>
    public class FileContent
    {
        public Guid Id { get; set; }
        /// <summary>Original file name; its extension is the stored file's.</summary>
        public string Name { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
