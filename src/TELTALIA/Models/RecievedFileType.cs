/*
 * The kinds of file a received message can carry: three media kinds or a package.
 */
namespace TELTALIA.Models
{
    public enum RecievedFileType
    {
        Animation,
        Picture,
        Video,
        Package
    }
}
