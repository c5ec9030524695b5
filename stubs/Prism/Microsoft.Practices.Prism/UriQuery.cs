// Replacement for Prism 4.1's Microsoft.Practices.Prism.UriQuery: the name/value pairs of a
// navigation Uri's query string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Practices.Prism
{
    public class UriQuery : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> entries = new List<KeyValuePair<string, string>>();

        public UriQuery()
        {
        }

        /// <summary>
        /// Reads "a=1&amp;b=2" (a leading '?' is allowed); names and values are unescaped.
        /// </summary>
        public UriQuery(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                return;
            }

            if (query.StartsWith("?", StringComparison.Ordinal))
            {
                query = query.Substring(1);
            }

            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                if (index < 0)
                {
                    this.Add(Uri.UnescapeDataString(pair), string.Empty);
                }
                else
                {
                    this.Add(Uri.UnescapeDataString(pair.Substring(0, index)), Uri.UnescapeDataString(pair.Substring(index + 1)));
                }
            }
        }

        /// <summary>
        /// The value of the first entry of that name, or null when there is none.
        /// </summary>
        public string this[string key]
        {
            get
            {
                foreach (var entry in this.entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                    {
                        return entry.Value;
                    }
                }

                return null;
            }
        }

        public void Add(string key, string value)
        {
            this.entries.Add(new KeyValuePair<string, string>(key, value));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return this.entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// "?a=1&amp;b=2" with names and values escaped, or an empty string when there are no
        /// entries, so it can be appended to a view name. A null value is written as empty.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var entry in this.entries)
            {
                builder.Append(builder.Length == 0 ? '?' : '&');
                builder.Append(Uri.EscapeDataString(entry.Key));
                builder.Append('=');
                builder.Append(Uri.EscapeDataString(entry.Value ?? string.Empty));
            }

            return builder.ToString();
        }
    }
}
