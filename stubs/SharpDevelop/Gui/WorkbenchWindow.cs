// Stand-in for the shell host: the tab of the workbench that shows one view content.

using System.Windows.Controls;

namespace ICSharpCode.SharpDevelop.Gui
{
    /// <summary>
    /// Wraps a view content in a tab; selecting and closing go to the DefaultWorkbench.
    /// </summary>
    internal sealed class WorkbenchWindow : IWorkbenchWindow
    {
        private readonly DefaultWorkbench workbench;

        internal WorkbenchWindow(DefaultWorkbench workbench, IViewContent viewContent)
        {
            this.workbench = workbench;
            this.ViewContent = viewContent;
            this.Tab = new TabItem();
            this.Tab.Header = viewContent.TitleName;
            this.Tab.Content = viewContent.Control;
        }

        internal IViewContent ViewContent { get; private set; }

        internal TabItem Tab { get; private set; }

        public void SelectWindow()
        {
            this.workbench.SelectWindow(this);
        }

        public void CloseWindow(bool force)
        {
            this.workbench.CloseWindow(this);
        }
    }
}
