// Stand-in for the shell host: the tab that shows a view content.

namespace ICSharpCode.SharpDevelop.Gui
{
    public interface IWorkbenchWindow
    {
        /// <summary>
        /// Brings the tab to the front.
        /// </summary>
        void SelectWindow();

        /// <summary>
        /// Removes the tab and disposes its view content. The stand-in never asks the user before
        /// closing, so force changes nothing.
        /// </summary>
        void CloseWindow(bool force);
    }
}
