// Stand-in for the shell host: a text that depends on the resource language.

namespace ICSharpCode.Core.Presentation
{
    public abstract class LanguageDependentExtension
    {
        protected LanguageDependentExtension()
        {
            this.UsesAccessors = true;
        }

        /// <summary>
        /// The text in the current language.
        /// </summary>
        public abstract string Value { get; }

        /// <summary>
        /// Whether '&amp;' in the text marks an access key (turned into WPF's '_'); true by default.
        /// </summary>
        public bool UsesAccessors { get; set; }
    }
}
