// Stand-in for the shell host: expands "${res:Key}" in titles and labels.

using System;
using System.Text;

namespace ICSharpCode.Core
{
    public static class StringParser
    {
        private const string ResourcePrefix = "${res:";

        /// <summary>
        /// text with each "${res:Key}" replaced by the resource string Key.
        /// </summary>
        public static string Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            StringBuilder result = new StringBuilder();
            int position = 0;
            while (true)
            {
                int start = text.IndexOf(ResourcePrefix, position, StringComparison.Ordinal);
                int end = start < 0 ? -1 : text.IndexOf('}', start);
                if (end < 0)
                {
                    break;
                }
                result.Append(text, position, start - position);
                result.Append(ResourceService.GetString(text.Substring(start + ResourcePrefix.Length, end - start - ResourcePrefix.Length)));
                position = end + 1;
            }
            result.Append(text, position, text.Length - position);
            return result.ToString();
        }

        /// <summary>
        /// A label whose access key is marked with '&amp;' turned into WPF's form ('_'); a plain
        /// '_' is doubled so that it shows.
        /// </summary>
        internal static string ConvertAccessors(string label)
        {
            return label == null ? null : label.Replace("_", "__").Replace("&", "_");
        }
    }
}
