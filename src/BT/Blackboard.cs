using System.Collections.Generic;

namespace BT
{
    /// <summary>
    /// Values the nodes of one tree share, by key. A missing key reads as null, or as the default
    /// of the asked type; a key may also hold null, and Remove is what takes it away.
    /// </summary>
    public class Blackboard
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string key]
        {
            get => Get(key);
            set => Set(key, value);
        }

        /// <summary>
        /// The value under key, or null when the key is absent.
        /// </summary>
        public object Get(string key)
        {
            values.TryGetValue(key, out object value);
            return value;
        }

        /// <summary>
        /// The value under key as T, or default(T) when the key is absent or holds null. The cast
        /// throws if the value is of another type.
        /// </summary>
        public T Get<T>(string key)
        {
            object value = Get(key);
            return value == null ? default : (T)value;
        }

        public void Set(string key, object value)
        {
            values[key] = value;
        }

        public void Remove(string key)
        {
            values.Remove(key);
        }
    }
}
