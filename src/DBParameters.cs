using System.Collections.Generic;

namespace Bralerio.Shared
{
    /// <summary>
    /// Named values that a caller hands to a DAL call, in the order they were added.
    /// </summary>
    public class DBParameters
    {
        private List<DBParameter> items = new List<DBParameter>();

        public int Count
        {
            get { return items.Count; }
        }

        public void Add(string name, object value)
        {
            items.Add(new DBParameter(name, value));
        }

        public DBParameter Item(int index)
        {
            return items[index];
        }

        public DBParameter Item(string name)
        {
            return items.Find(item => item.Name == name);
        }
    }
}
