namespace TELTALIA.Models.Serialization
{
    // Row of a query returning a single column named value (e.g. SELECT COUNT(*) as value ...).
    public class PrimitiveQueryable<T>
    {
        public T value { get; set; }
    }
}
