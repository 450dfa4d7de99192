namespace TELTALIA.Models.Queryable
{
    // Row of the view RecievedFileBrowse.
    public class RecievedFileBrowse : RecievedFile
    {
        public int is_downloaded { get; set; }
        public string directory_path { get; set; }
    }
}
