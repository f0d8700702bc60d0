/*
 * A button for one entry in the switch-user list. It binds to the given user object to show
 * "UserName (IpAddress)". On click it raises its own UserClick event with this item as both sender
 * and Source.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 切换用户列表中的一项：显示用户名与服务器地址，单击发出 UserClick（Source 为本项）
    /// </summary>
    public class LoginUserItem : Button
    {
        public event RoutedEventHandler UserClick;

        public LoginUserItem(LoginUserInfo user)
        {
            // Setting DataContext to the user lets the relative paths in the MultiBinding read
            // UserName and IpAddress from it.
            this.DataContext = user;
            MultiBinding text = new MultiBinding { StringFormat = "{0} ({1})" };
            text.Bindings.Add(new Binding("UserName"));
            text.Bindings.Add(new Binding("IpAddress"));
            TextBlock tbkUser = new TextBlock();
            tbkUser.SetBinding(TextBlock.TextProperty, text);
            this.Content = tbkUser;
        }

        protected override void OnClick()
        {
            base.OnClick();
            // UserClick is a plain CLR event, raised after the normal Click; its args reuse
            // ClickEvent as their RoutedEvent.
            UserClick?.Invoke(this, new RoutedEventArgs(ClickEvent, this));
        }
    }
}
