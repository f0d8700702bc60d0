// Stand-in for the shell host: a text with "${res:Key}" parts, resolved in the current language.

namespace ICSharpCode.Core.Presentation
{
    public class StringParseExtension : LanguageDependentExtension
    {
        private readonly string text;

        public StringParseExtension(string text)
        {
            this.text = text;
        }

        public override string Value
        {
            get
            {
                string result = StringParser.Parse(this.text);
                return this.UsesAccessors ? StringParser.ConvertAccessors(result) : result;
            }
        }
    }
}
