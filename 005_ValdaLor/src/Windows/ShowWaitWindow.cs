/*
 * Modeless wait window for report generation. The open window is tracked in a static field so that
 * Stop and StartPage can reach it from any thread. Show closes any earlier window, shows the new
 * one and queues the work at background priority on its dispatcher. Stop clears the field before
 * closing, so the Closed handler can tell a programmatic close from the user's; only the user's
 * close calls cancel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SolteVan.Ctrl;
using TelsaFen.Common;

namespace ValdaLor.Windows
{
    /// <summary>
    /// 报表生成等待窗口：生成期间显示已加载页数，取消或关闭时停止生成
    /// </summary>
    public class ShowWaitWindow : IsFitWindow
    {
        /// <summary>
        /// The one open wait window; Stop and StartPage act on it from any thread.
        /// </summary>
        private static ShowWaitWindow current;

        private readonly TextBlock tbkLoadingText = new TextBlock() { Text = "正在加载报表", Margin = new Thickness(10) };
        private readonly Action cancel;
        private int pageCount;

        private ShowWaitWindow(Action cancel)
        {
            this.cancel = cancel;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Content = tbkLoadingText;
            Button btnCancel = new Button() { Content = "取消", Width = 75, Margin = new Thickness(5) };
            // The button only closes the window; the Closed handler then calls cancel.
            btnCancel.Click += (sender, e) => Close();
            this.BottomPanel.Add(btnCancel);
            this.Closed += ShowWaitWindow_Closed;
        }

        /// <summary>
        /// 显示等待窗口，窗口显示后在界面线程上生成报表
        /// </summary>
        /// <param name="work">生成报表</param>
        /// <param name="cancel">停止生成</param>
        public static void Show(Action work, Action cancel)
        {
            // Closing an earlier window through Stop does not call its cancel action.
            Stop();
            ShowWaitWindow window = new ShowWaitWindow(cancel);
            window.Owner = ControlExtend.GetCurrentActiveWindow();
            // Set before Show so that StartPage calls made during the queued work find this
            // window.
            current = window;
            window.Show();
            // Background priority lets the window render before the report is built.
            window.Dispatcher.BeginInvoke(work, DispatcherPriority.Background);
        }

        /// <summary>
        /// 开始生成新的一页
        /// </summary>
        public static void StartPage()
        {
            Invoke(window =>
            {
                // Example: the third call shows 3 as the loaded page count.
                window.pageCount++;
                window.tbkLoadingText.Text = string.Format("正在加载报表，已加载页数:{0}", window.pageCount);
            });
        }

        /// <summary>
        /// 报表生成结束，关闭等待窗口
        /// </summary>
        public static void Stop()
        {
            Invoke(window =>
            {
                current = null;
                window.Close();
            });
        }

        private static void Invoke(Action<ShowWaitWindow> action)
        {
            // Read once into a local so the action gets the same window even if the field changes
            // meanwhile. With no window open, the call does nothing.
            ShowWaitWindow window = current;
            if (window == null)
            {
                return;
            }
            if (window.Dispatcher.CheckAccess())
            {
                action(window);
            }
            else
            {
                // Invoke blocks the calling thread until the UI thread has run the action.
                window.Dispatcher.Invoke(new Action(() => action(window)));
            }
        }

        private void ShowWaitWindow_Closed(object sender, EventArgs e)
        {
            // Closed by the user (Stop clears current first): generation is stopped.
            if (current == this)
            {
                current = null;
                cancel?.Invoke();
            }
        }
    }
}
