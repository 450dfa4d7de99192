using System;

namespace TELTALIA.Models
{
    /// <summary>
    /// A drill or package shared with the user (inbox message). Dates are unix seconds.
    /// </summary>
    public class RecievedFile
    {
        public Guid Id { get; set; }
        public long ServerFileId { get; set; }
        public string SentFromEmail { get; set; }
        public int SentFromId { get; set; }
        public string Message { get; set; }
        public string FileName { get; set; }
        public RecievedFileType FileType { get; set; }
        public long SentDate { get; set; }
        public long RecievedDate { get; set; }
        public long ExpirationDate { get; set; }
        public bool HasExpired { get; set; }
        /// <summary>The imported drill of a received drill.</summary>
        public Guid? SceneId { get; set; }
        public bool IsDownloaded { get; set; }
        /// <summary>Folder of a downloaded package, relative to the app data folder.</summary>
        public string RelativeDirectoryPath { get; set; }
    }
}
