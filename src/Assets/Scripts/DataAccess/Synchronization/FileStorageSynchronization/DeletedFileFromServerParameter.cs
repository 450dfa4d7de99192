/*
 * Identifies a local file by content id, plus a name supplying its extension.
 */
namespace TELTALIA.DataAccess.AsyncActionProviders
{
    public class DeletedFileFromServerParameter
    {
        public string FileContentId { get; set; }
        public string FileContentName { get; set; }
    }
}
