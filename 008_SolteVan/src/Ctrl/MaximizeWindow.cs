/*
 * A window that opens maximized around a given element and title, and raises WindowClosed after
 * the base close handling has run.
 */
using System;
using System.Windows;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 最大化显示一个控件的窗口
    /// </summary>
    public class MaximizeWindow : Window
    {
        /// <summary>
        /// 窗口已关闭
        /// </summary>
        public event EventHandler WindowClosed;

        public MaximizeWindow(UIElement content, string title)
        {
            this.Content = content;
            this.Title = title;
            this.WindowState = WindowState.Maximized;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            WindowClosed?.Invoke(this, e);
        }
    }
}
