/*
 * A fixed-size window that shows a system icon, a wrapped message and an OK button, with an
 * optional check box that raises NotTipsClick when checked. The caller sets MsgBoxImage, Message
 * and IsShowNotTips before showing the window. The content is built once in OnSourceInitialized,
 * so changes to these properties after that point do not reach the window.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SolteVan.Windows
{
    /// <summary>
    /// 提示对话框：图标、消息、确定按钮，可带“不再提示”选项
    /// </summary>
    public class MsgDialog : Window
    {
        /// <summary>
        /// 用户勾选了“不再提示”
        /// </summary>
        public event EventHandler NotTipsClick;

        public MsgDialog()
        {
            // The window sizes itself to the content built later, and the text is capped at 400
            // wide, so a long message wraps instead of widening the window.
            this.SizeToContent = SizeToContent.WidthAndHeight;
            this.ResizeMode = ResizeMode.NoResize;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// 图标
        /// </summary>
        public MessageBoxImage MsgBoxImage { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 是否显示“不再提示”
        /// </summary>
        public bool IsShowNotTips { get; set; }

        /// <summary>
        /// 窗口显示前按已设置的属性生成内容
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            StackPanel message = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(12) };
            // GetIcon returns null for None or any unlisted value; no image is then added and the
            // text starts at the left margin.
            Icon icon = GetIcon(MsgBoxImage);
            if (icon != null)
            {
                // The system icon handle is converted to a WPF bitmap source and drawn at 32 by
                // 32.
                message.Children.Add(new System.Windows.Controls.Image
                {
                    Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                    Width = 32,
                    Height = 32,
                    Margin = new Thickness(0, 0, 12, 0)
                });
            }
            message.Children.Add(new TextBlock { Text = Message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, VerticalAlignment = VerticalAlignment.Center });

            DockPanel bottom = new DockPanel { Margin = new Thickness(12, 0, 12, 12), LastChildFill = false };
            if (IsShowNotTips)
            {
                CheckBox chkNotTips = new CheckBox { Content = "Do not show again", VerticalAlignment = VerticalAlignment.Center };
                // Raised only when the box becomes checked; unchecking it raises nothing.
                chkNotTips.Checked += (sender, e) => NotTipsClick?.Invoke(this, EventArgs.Empty);
                bottom.Children.Add(chkNotTips);
            }
            // IsDefault and IsCancel together let both Enter and Escape trigger this button, so
            // either key closes the dialog.
            Button btnOk = new Button { Content = "OK", MinWidth = 75, IsDefault = true, IsCancel = true };
            btnOk.Click += (sender, e) => Close();
            // With LastChildFill off, the right-docked button stays at the right edge and the
            // check box sits at the left.
            DockPanel.SetDock(btnOk, Dock.Right);
            bottom.Children.Add(btnOk);

            StackPanel content = new StackPanel();
            content.Children.Add(message);
            content.Children.Add(bottom);
            this.Content = content;
        }

        private static Icon GetIcon(MessageBoxImage image)
        {
            switch (image)
            {
                case MessageBoxImage.Error:
                    return SystemIcons.Error;
                case MessageBoxImage.Question:
                    return SystemIcons.Question;
                case MessageBoxImage.Warning:
                    return SystemIcons.Warning;
                case MessageBoxImage.Information:
                    return SystemIcons.Information;
                default:
                    return null;
            }
        }
    }
}
