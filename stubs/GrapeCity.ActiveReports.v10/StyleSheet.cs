// Stand-in for the style sheet rules of GrapeCity ActiveReports (namespace DDCssLib): a named CSS
// rule, optionally based on another rule.
namespace DDCssLib
{
    public class StyleSheetRule
    {
        public StyleSheetRule(string cssText, string name)
        {
            CssText = cssText;
            Name = name;
        }

        public StyleSheetRule(string cssText, string name, string baseName) : this(cssText, name)
        {
            BaseName = baseName;
        }

        public string CssText { get; }

        public string Name { get; }

        public string BaseName { get; }
    }
}
