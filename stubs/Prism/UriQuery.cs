// Stands in for Prism 4: Microsoft.Practices.Prism (UriQuery).
using System.Collections.Generic;

namespace Microsoft.Practices.Prism
{
    /// <summary>Named values passed to a view (the query part of a navigation target).</summary>
    public class UriQuery
    {
        private readonly List<KeyValuePair<string, string>> _entries = new List<KeyValuePair<string, string>>();

        public void Add(string name, string value)
        {
            _entries.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>The first value added under the name, or null.</summary>
        public string this[string name]
        {
            get
            {
                foreach (var entry in _entries)
                    if (entry.Key == name)
                        return entry.Value;
                return null;
            }
        }
    }
}
