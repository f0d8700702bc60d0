// Stand-in for the shell host: the languages the program can be shown in.

using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ICSharpCode.SharpDevelop
{
    public static class LanguageService
    {
        private static readonly ReadOnlyCollection<Language> languages = new List<Language>
        {
            new Language("English", "en"),
            new Language("Chinese", "zh"),
        }.AsReadOnly();

        public static IList<Language> Languages
        {
            get { return languages; }
        }

        /// <summary>
        /// The language with the code, or English when there is none.
        /// </summary>
        public static Language GetLanguage(string code)
        {
            foreach (Language language in languages)
            {
                if (language.Code == code)
                {
                    return language;
                }
            }
            return languages[0];
        }
    }
}
