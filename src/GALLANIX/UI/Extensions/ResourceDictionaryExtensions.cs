using Noesis;

namespace GALLANIX.UI.Extensions
{
    public static class ResourceDictionaryExtensions
    {
        /// <summary>Sets the resource under the key, adding it when it isn't there yet.</summary>
        public static void AddOrUpdate(this ResourceDictionary dictionary, object key, object value)
        {
            dictionary[key] = value;
        }
    }
}
