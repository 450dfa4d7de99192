/*
 * Plain data holder for an organisation's uid, name and icon URL.
 */
namespace TELTALIA.Models
{
    public class Organisation
    {
        public int Uid { get; set; }
        public string Name { get; set; }
        public string IconUrl { get; set; }
    }
}
