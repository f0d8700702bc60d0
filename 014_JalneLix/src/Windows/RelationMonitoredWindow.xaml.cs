/*
 * Dialog listing monitored objects with checkboxes for one user group. Both public constructors
 * reduce to a group id, so opening it for a user shows that user's group. Loading fills
 * relateMonitoreds for the list, and confirm saves them for the same group only when
 * ChkMonitoredIsEnable is true.
 */
using System.Collections.Generic;
using System.Windows;
using FenroRen.User.jsObj;
using JalneLix.Manager;
using JalneLix.Model;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TELSAFEN.JSONRPC;

namespace JalneLix.Windows
{
    /// <summary>
    /// 用户组关联的监控对象：勾选后保存；为用户打开时显示其所在组的（不可改）
    /// </summary>
    public partial class RelationMonitoredWindow : IsFitWindow
    {
        private readonly int groupId;
        private List<ObjRelateMonitored> relateMonitoreds;

        public RelationMonitoredWindow(JsUserGroup userGroup)
            : this(userGroup.groupId)
        {
        }

        public RelationMonitoredWindow(JsUserInfomation userInfo)
            : this(userInfo.groupId)
        {
        }

        private RelationMonitoredWindow(int groupId)
        {
            // Set before InitializeComponent so the property is already true when the XAML is
            // built.
            this.ChkMonitoredIsEnable = true;
            InitializeComponent();
            this.groupId = groupId;
            SendError sendError = RelationManager.GetRelateMonitoreds(groupId, out this.relateMonitoreds);
            if (sendError != null)
            {
                MsgBox.Error(sendError);
            }
            lstMonitored.ItemsSource = this.relateMonitoreds;
        }

        /// <summary>
        /// 各对象的勾选框是否可用（须在窗口显示前设置）；不可用时确定只关闭窗口
        /// </summary>
        public bool ChkMonitoredIsEnable { get; set; }

        private void chkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            foreach (ObjRelateMonitored item in this.relateMonitoreds)
            {
                // An indeterminate (null) select-all box counts as unchecked, so every row is
                // cleared.
                item.IsChecked = chkSelectAll.IsChecked == true;
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (this.ChkMonitoredIsEnable)
            {
                SendError sendError = RelationManager.SaveRelateMonitoreds(this.groupId, this.relateMonitoreds);
                if (sendError != null)
                {
                    MsgBox.Error(sendError);
                    return;
                }
            }
            // Reached after a successful save or when editing is disabled; a save error returns
            // above and leaves the dialog open.
            DialogResult = true;
        }
    }
}
