// Stand-in for the shell host: the command that menus, tool bars and add-in items run.

namespace ICSharpCode.Core
{
    /// <summary>
    /// A command built from the add-in tree. Owner is the object that built it (the workbench for
    /// the main menu, the caller of AddInTree.BuildItems or ToolBarService.CreateToolBar).
    /// </summary>
    public interface ICommand
    {
        object Owner { get; set; }

        void Run();
    }
}
