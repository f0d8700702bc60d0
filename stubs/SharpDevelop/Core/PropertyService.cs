// Stand-in for the shell host: the program's settings, read from Properties.xml beside the program:
//
//   <Properties>
//     <Property key="LoginIpAddress" value="127.0.0.1"/>
//   </Properties>
//
// A missing file or key gives the caller's default.

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace ICSharpCode.Core
{
    public static class PropertyService
    {
        private const string FileName = "Properties.xml";

        private static readonly object loadLock = new object();
        private static Dictionary<string, string> properties;

        /// <summary>
        /// The value of key, or an empty string when the settings file does not have it.
        /// </summary>
        public static string Get(string key)
        {
            return Get(key, string.Empty);
        }

        /// <summary>
        /// The value of key converted to T, or defaultValue when the settings file does not have it
        /// or its text does not convert to T.
        /// </summary>
        public static T Get<T>(string key, T defaultValue)
        {
            string text;
            if (!Properties.TryGetValue(key, out text))
            {
                return defaultValue;
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)text;
            }
            try
            {
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
            }
            catch (Exception ex)
            {
                LoggingService.Warn(string.Format("Property {0}: '{1}' is not a {2} ({3})", key, text, typeof(T).Name, ex.Message));
                return defaultValue;
            }
        }

        private static Dictionary<string, string> Properties
        {
            get
            {
                lock (loadLock)
                {
                    if (properties == null)
                    {
                        properties = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName));
                    }
                    return properties;
                }
            }
        }

        private static Dictionary<string, string> Load(string fileName)
        {
            Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.Ordinal);
            if (!File.Exists(fileName))
            {
                return result;
            }
            foreach (XElement element in XDocument.Load(fileName).Root.Elements("Property"))
            {
                string key = (string)element.Attribute("key");
                if (!string.IsNullOrEmpty(key))
                {
                    result[key] = (string)element.Attribute("value") ?? string.Empty;
                }
            }
            return result;
        }
    }
}
