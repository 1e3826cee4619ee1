/*
 * Keeps request headers in an AsyncLocal dictionary, so a value the host sets flows into later
 * code and awaited calls of the same flow without being passed along. SetHeader copies the
 * dictionary before changing it, so flows that already captured the old one keep seeing it.
 */
using System.Collections.Generic;
using System.Threading;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Headers of the current request (e.g. the logged-on user), set by the host.
    /// </summary>
    public static class ContextHeader
    {
        private static readonly AsyncLocal<Dictionary<string, object>> headers = new AsyncLocal<Dictionary<string, object>>();

        public static T GetHeader<T>(string key)
        {
            Dictionary<string, object> current = headers.Value;
            object value;
            // A missing key, a null value or no headers at all gives default(T); a value of
            // another type makes the cast throw.
            if (current == null || !current.TryGetValue(key, out value) || value == null)
                return default(T);
            return (T)value;
        }

        public static void SetHeader(string key, object value)
        {
            Dictionary<string, object> current = headers.Value == null
                ? new Dictionary<string, object>()
                : new Dictionary<string, object>(headers.Value);
            current[key] = value;
            headers.Value = current;
        }
    }
}
