using System;

namespace Bralerio.Shared.DataAccess
{
    public static class DBLibrary
    {
        /// <summary>
        /// Returns the value, or for null or DBNull the default given, else the type's empty
        /// value: 0, "" or false.
        /// </summary>
        public static object IsNull(object value, Type type, object defaultValue = null)
        {
            if (value != null && value != DBNull.Value)
            {
                return value;
            }
            if (defaultValue != null)
            {
                return defaultValue;
            }
            return type == typeof(string) ? "" : Activator.CreateInstance(type);
        }
    }
}
