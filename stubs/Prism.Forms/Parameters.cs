// Stands in for Prism: the key/value parameters of navigation and dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Null for a missing key.
        /// </summary>
        public object this[string key] => _values.TryGetValue(key, out object value) ? value : null;

        /// <summary>
        /// A key added again takes the later value.
        /// </summary>
        public void Add(string key, object value)
        {
            _values[key] = value;
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        /// <summary>
        /// default(T) for a missing key; a value of another type is converted.
        /// </summary>
        public T GetValue<T>(string key)
        {
            TryGetValue(key, out T value);
            return value;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            value = default;
            if (!_values.TryGetValue(key, out object raw))
            {
                return false;
            }
            if (raw is T typed)
            {
                value = typed;
            }
            else if (raw != null)
            {
                value = (T)Convert.ChangeType(raw, Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T), CultureInfo.InvariantCulture);
            }
            return true;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
