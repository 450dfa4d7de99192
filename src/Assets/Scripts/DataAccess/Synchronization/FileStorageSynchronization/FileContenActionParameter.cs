/*
 * Names one file action: the content id, a file name giving the extension, and a numeric
 * ActionType code.
 */
using SqliteExtensions.Synchronization;

namespace TELTALIA.DataAccess.AsyncActionProviders
{
    public class FileContenActionParameter
    {
        public string FileContentId { get; set; }
        public int ActionType { get; set; }
        public string FileName { get; set; }
    }
}
