// Stand-in for the shell host: a pad's place in the workbench's side area.

using System.Windows.Controls;

namespace ICSharpCode.SharpDevelop.Gui
{
    public sealed class PadDescriptor
    {
        internal PadDescriptor(AbstractPadContent padContent, TabItem tab)
        {
            this.PadContent = padContent;
            this.Tab = tab;
        }

        internal AbstractPadContent PadContent { get; private set; }

        internal TabItem Tab { get; private set; }
    }
}
