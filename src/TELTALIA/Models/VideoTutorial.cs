/*
 * A video tutorial described by title, text, the addresses of its video, thumbnail and subtitles,
 * and tags.
 */
namespace TELTALIA.Models
{
    public class VideoTutorial
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string VideoUrl { get; set; }
        public string ThumbnailUrl { get; set; }
        public string SubtitleUrl { get; set; }
        public string[] Tags { get; set; }
    }
}
