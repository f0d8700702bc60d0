// Stand-in for the shell host: one language the program can be shown in.

namespace ICSharpCode.SharpDevelop
{
    public class Language
    {
        internal Language(string name, string code)
        {
            this.Name = name;
            this.Code = code;
        }

        /// <summary>
        /// The language's name as the program's language setting spells it ("English", "Chinese").
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The code that ResourceService.Language takes ("en", "zh").
        /// </summary>
        public string Code { get; private set; }
    }
}
