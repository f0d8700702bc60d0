/*
 * A user control whose code-behind only loads its XAML layout, with no data context set and no
 * handlers wired here.
 */
using System.Windows;
using System.Windows.Controls;
using GARNOVIA.Common;
using SolteVan.Ctrl;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using JalneLix.Model;
using SolteVan.Windows;
using TelsaFen.Common;

namespace JalneLix
{
    /// <summary>
    /// UserGroupsCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UserGroupsCtrl : UserControl
    {
        #region 构造方法与初始化
        /// <summary>
        /// 构造方法
        /// </summary>
        public UserGroupsCtrl()
        {
            InitializeComponent();
        }
        #endregion
    }
}
