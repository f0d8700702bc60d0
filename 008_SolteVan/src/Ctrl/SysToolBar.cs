/*
 * Creates one shared toolbar on first access. ToolBarService builds its content from the items
 * registered under the workbench toolbar path, and this control is passed as both of the first two
 * arguments.
 */
using System.Windows.Controls;
using ICSharpCode.Core.Presentation;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 系统工具栏：登录后放在主菜单下，每个注册在工作台工具栏路径上的命令一个按钮
    /// </summary>
    public class SysToolBar : ContentControl
    {
        private const string ToolBarPath = "/SharpDevelop/Workbench/ToolBar";

        private static SysToolBar instance;

        public static SysToolBar Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SysToolBar();
                }
                return instance;
            }
        }

        private SysToolBar()
        {
            this.Content = ToolBarService.CreateToolBar(this, this, ToolBarPath);
        }
    }
}
