// Stand-in for the shell host: a document shown in a tab of the workbench.

using System;

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IViewContent : IDisposable
    {
        /// <summary>
        /// What the tab shows.
        /// </summary>
        object Control { get; }

        /// <summary>
        /// The tab's title.
        /// </summary>
        string TitleName { get; }

        /// <summary>
        /// The tab that shows this content; null while it is not shown.
        /// </summary>
        IWorkbenchWindow WorkbenchWindow { get; set; }
    }
}
