// Stand-in for the shell host: tool bars built from the add-in tree.

using System.Windows;
using System.Windows.Controls;

namespace ICSharpCode.Core.Presentation
{
    public static class ToolBarService
    {
        /// <summary>
        /// A tool bar with one button per command registered at addInTreePath (label as its text);
        /// clicking a button runs its command, whose Owner is owner. The stand-in has no keyboard
        /// shortcuts, so nothing is bound on inputBindingOwner.
        /// </summary>
        public static ToolBar CreateToolBar(UIElement inputBindingOwner, object owner, string addInTreePath)
        {
            ToolBar toolBar = new ToolBar();
            foreach (AddInItem item in AddInTree.GetItems(addInTreePath))
            {
                if (string.IsNullOrEmpty(item.ClassName))
                {
                    continue;
                }
                ICommand command = item.CreateObject() as ICommand;
                if (command == null)
                {
                    LoggingService.Warn(string.Format("{0} at {1} is not a command", item.ClassName, addInTreePath));
                    continue;
                }
                command.Owner = owner;
                Button button = new Button();
                button.Content = StringParser.Parse(item.Label);
                button.Click += delegate { command.Run(); };
                toolBar.Items.Add(button);
            }
            return toolBar;
        }
    }
}
