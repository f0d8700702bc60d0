/*
 * A user control that loads its XAML layout and binds it to a new UsersVM, so each instance gets
 * its own view model.
 */
using System.Windows;
using System.Windows.Controls;
using SolteVan.Ctrl;
using GARNOVIA.Common;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using SolteVan.Windows;
using JalneLix.Model;

namespace JalneLix
{
    /// <summary>
    /// UserTabCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UserTabCtrl : UserControl
    {
        public UserTabCtrl()
        {
            this.InitializeComponent();

            UsersVM uVM = new UsersVM();
            this.DataContext = uVM;
        }
    }
}
