namespace TELTALIA.Models
{
    /// <summary>
    /// A background colour of the app, channels from 0 to 1.
    /// </summary>
    public class AppBackgroundColor
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
    }
}
