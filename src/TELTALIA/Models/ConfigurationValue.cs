namespace TELTALIA.Models
{
    /// <summary>
    /// A cached value of the remote app configuration.
    /// </summary>
    public class ConfigurationValue
    {
        /// <summary>
        /// Key identifies the entry; the value is held as raw text.
        /// </summary>
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
