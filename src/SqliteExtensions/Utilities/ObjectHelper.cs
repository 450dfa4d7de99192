using System.Reflection;

namespace SqliteExtensions.Utilities
{
    public static class ObjectHelper
    {
        /// <summary>
        /// A new object of the same type holding the same field values (a shallow copy).
        /// </summary>
        public static object CreateCopyOfShallowObject(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            var method = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return method.Invoke(obj, null);
        }
    }
}
