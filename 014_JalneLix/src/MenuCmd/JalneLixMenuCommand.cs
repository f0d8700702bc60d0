/*
 * Base for this part's menu commands: Run opens one view per command type, reusing an open one,
 * and the same object reports itself as a permission class. Subclasses supply the title, the
 * control names under permission control and the content control; JalneLixViewContent records the
 * command type so Run can find the view again.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using IsFitDomain.Interface;

namespace JalneLix
{
    /// <summary>
    /// 本部分菜单命令的共同部分：打开界面的视图（已打开则切换过去），并给出权限信息；
    /// 界面按命令的类全名控制按钮权限，UINames 为界面交给权限控制的控件名
    /// </summary>
    public abstract class JalneLixMenuCommand : AbstractMenuCommand, IPermissionControlInfo
    {
        /// <summary>
        /// 视图标题，也是类的显示名
        /// </summary>
        protected abstract string Title { get; }

        public abstract List<string> UINames { get; }

        public string AssemblyName
        {
            // A fixed name, so every subclass is grouped under one assembly when permission
            // classes are collected.
            get { return "JalneLix.dll"; }
        }

        public string AssemblyDisplayName
        {
            get { return string.Format("用户权限({0})", this.AssemblyName); }
        }

        public string ClassName
        {
            // The runtime type's full name, so each subclass reports its own class, e.g.
            // JalneLix.CompanyViewMenuCommand.
            get { return this.GetType().FullName; }
        }

        public string ClassDisplayName
        {
            // E.g. 公司管理(JalneLix.CompanyViewMenuCommand) for the company command.
            get { return string.Format("{0}({1})", this.Title, this.ClassName); }
        }

        public override void Run()
        {
            // Views are matched by the exact command type, so a subclass of another command gets
            // its own view.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                JalneLixViewContent view = content as JalneLixViewContent;
                if (view != null && view.CommandType == this.GetType())
                {
                    content.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            // CreateControl is called only when no matching view is open, so Run builds at most
            // one control per open view.
            WorkbenchSingleton.Workbench.ShowView(new JalneLixViewContent(this.GetType(), this.Title, this.CreateControl()));
        }

        /// <summary>
        /// 视图中显示的界面
        /// </summary>
        protected abstract object CreateControl();
    }

    /// <summary>
    /// 本部分菜单命令打开的视图
    /// </summary>
    public class JalneLixViewContent : AbstractViewContent
    {
        private readonly object control;

        public JalneLixViewContent(System.Type commandType, string title, object control)
        {
            this.CommandType = commandType;
            this.control = control;
            this.SetLocalizedTitle(title);
        }

        /// <summary>
        /// 打开它的命令类型
        /// </summary>
        public System.Type CommandType { get; private set; }

        public override object Control
        {
            get { return this.control; }
        }
    }
}
