/*
 * States reported by the progress callback of IShareService.DownloadAndImportRecievedFile.
 */
namespace TELTALIA.DataAccess
{
    public enum ImportingRecievedFileStatus
    {
        InProgress,
        Succesfull,
        Error
    }
}
