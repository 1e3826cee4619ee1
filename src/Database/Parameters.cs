using System;
using System.Collections;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Name/value pairs of a statement; a name may be written with or without its @ or : prefix.
    /// </summary>
    public class Parameters : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Names ignore case, so Id and id are one entry, and a later Add replaces the earlier
        /// value.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, object value)
        {
            // "@ParentId", ":ParentId" and "ParentId" all store as ParentId.
            values[name.TrimStart('@', ':')] = value;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
