using TELTALIA.Models;

namespace TELTALIA.Helpers
{
    public static class RecievedFileHelper
    {
        /// <summary>
        /// Server id of the file, null when there is no file (nothing recieved yet).
        /// </summary>
        public static long? NullOrServerFileId(this RecievedFile recievedFile)
        {
            return recievedFile == null ? (long?)null : recievedFile.ServerFileId;
        }
    }
}
