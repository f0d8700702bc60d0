// Stand-in for the shell host: the base class of the parts' view contents.

using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public abstract class AbstractViewContent : IViewContent
    {
        public abstract object Control { get; }

        public string TitleName { get; private set; }

        public IWorkbenchWindow WorkbenchWindow { get; set; }

        /// <summary>
        /// Sets the title from text, with each "${res:Key}" replaced by its resource string.
        /// </summary>
        protected void SetLocalizedTitle(string text)
        {
            this.TitleName = StringParser.Parse(text);
        }

        /// <summary>
        /// Called when the tab is closed: the content is no longer in a workbench window.
        /// </summary>
        public virtual void Dispose()
        {
            this.WorkbenchWindow = null;
        }
    }
}
