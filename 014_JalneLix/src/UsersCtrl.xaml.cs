/*
 * Code-behind for a WPF user control whose hyperlinks edit, reset the password of, or delete a
 * user. Each click handler takes the UsersVM from the DataContext and the clicked Hyperlink's Tag,
 * then hands the Tag to the matching view-model method.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace JalneLix
{
    /// <summary>
    /// UsersCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UsersCtrl : UserControl
    {
        public UsersCtrl()
        {
            // Builds the elements declared in the XAML, including the hyperlinks whose Click
            // events reach the handlers below.
            InitializeComponent();            
        }

        /// <summary>
        /// 修改用户
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var usersVM = this.DataContext as UsersVM;
            var hyperLink = e.Source as Hyperlink;
            // The call is skipped when the Tag is null or the DataContext is not a UsersVM, so an
            // unbound link does nothing.
            if (hyperLink.Tag != null && usersVM != null)
            {
                usersVM.EditUser(hyperLink.Tag);
            }

        }

        /// <summary>
        /// 重置密码
        /// </summary>
        private void ResetPassword_Click(object sender, RoutedEventArgs e)
        {
            var usersVM = this.DataContext as UsersVM;
            var hyperLink = e.Source as Hyperlink;
            if (hyperLink.Tag != null && usersVM != null)
            {
                // The Tag is passed to the view model unchanged.
                usersVM.ResetPassword(hyperLink.Tag);
            }
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        private void UserDelete_Click(object sender, RoutedEventArgs e)
        {
            var usersVM = this.DataContext as UsersVM;
            var hyperLink = e.Source as Hyperlink;
            if (hyperLink.Tag != null && usersVM != null)
            {
                usersVM.DeleteUser(hyperLink.Tag);
            }
        }
    }
}
