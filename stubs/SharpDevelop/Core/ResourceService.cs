// Stand-in for the shell host: the current resource language and the resource strings that
// "${res:Key}" texts name.

using System.Windows;

namespace ICSharpCode.Core
{
    public static class ResourceService
    {
        private static string language = "zh";

        /// <summary>
        /// The language code of the host's texts ("zh", "en"); the program starts in Chinese.
        /// </summary>
        public static string Language
        {
            get { return language; }
            set { language = value; }
        }

        /// <summary>
        /// The string resource key from the application's resources (the parts' language
        /// dictionaries), or the key itself when there is none.
        /// </summary>
        internal static string GetString(string key)
        {
            Application application = Application.Current;
            string value = application != null ? application.TryFindResource(key) as string : null;
            return value ?? key;
        }
    }
}
