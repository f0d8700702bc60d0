// Stand-in for the shell host: the base class of the parts' menu commands.

namespace ICSharpCode.Core
{
    /// <summary>
    /// A main menu command: the workbench creates one per menu item registered at
    /// /Workbench/MainMenu and calls Run when the item is clicked.
    /// </summary>
    public abstract class AbstractMenuCommand : ICommand
    {
        public virtual object Owner
        {
            get;
            set;
        }

        public abstract void Run();
    }
}
