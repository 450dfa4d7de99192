namespace TELTALIA.Models
{
    /// <summary>
    /// Plain data holder; its Id is an int, unlike Level's Guid.
    /// </summary>
    public class Author
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Biography { get; set; }
    }
}
