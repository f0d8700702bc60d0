/*
 * Shows standard message boxes from any thread. Each public method picks the buttons and icon and
 * calls Show. Show builds a closure that parents the box to the current active window when there
 * is one, and runs that closure on the application's dispatcher thread.
 */
using System;
using System.Windows;
using TELSAFEN.JSONRPC;
using TelsaFen.Common;

namespace SolteVan.Windows
{
    /// <summary>
    /// 消息框：在界面线程上以当前活动窗口为父窗口显示，可从任何线程调用
    /// </summary>
    public static class MsgBox
    {
        public static void Information(string message)
        {
            Show(message, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        public static void Warning(string message)
        {
            Show(message, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        public static void Error(string message)
        {
            Show(message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 显示错误并记录异常
        /// </summary>
        public static void Error(string message, Exception ex)
        {
            LogHelper.Exception(message, ex);
            // The log gets the bare message and the exception, while the user sees the message
            // with the exception text on a second line.
            Show(message + Environment.NewLine + ex.Message, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// 显示服务端返回的错误信息
        /// </summary>
        public static void Error(SendError error)
        {
            Error(error.ErrMessage);
        }

        public static MessageBoxResult Question(string message)
        {
            return Show(message, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        private static MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage image)
        {
            Func<MessageBoxResult> show = () =>
            {
                Window owner = ControlExtend.GetCurrentActiveWindow();
                return owner == null
                    ? MessageBox.Show(message, string.Empty, button, image)
                    : MessageBox.Show(owner, message, string.Empty, button, image);
            };
            // With no Application there is no dispatcher to marshal to, so the box is shown on the
            // calling thread.
            if (Application.Current == null || Application.Current.Dispatcher.CheckAccess())
            {
                return show();
            }
            // Invoke blocks the calling thread until the box closes, so Question can return the
            // user's choice to a background caller.
            return Application.Current.Dispatcher.Invoke(show);
        }
    }
}
