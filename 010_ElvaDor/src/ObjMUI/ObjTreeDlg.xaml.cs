/*
 * Dialog that shows the tree of monitored objects from ObjCfgManager.Instance.ObjWorthViews and
 * returns the user's choice. Obj reads the tree's current selection, so callers read it after the
 * dialog closes. A double-click closes the dialog with DialogResult true, but only when the
 * selected item is an ObjMonitoredVM.
 */
using FenroRen.Cache;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using SolteVan.Ctrl;
using ElvaDor.Model;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvaDor.ObjMUI
{
    /// <summary>
    /// ObjTree.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ObjTreeDlg : IsFitWindow
    {
        public ObjTreeDlg()
        {
            InitializeComponent();

            tvObjs.ItemsSource = ObjCfgManager.Instance.ObjWorthViews;
        }

        public FenroRen.ObjM.VM.ObjMonitoredVM Obj
        {
            get
            {
                // This is null when nothing is selected or the selected node is not an
                // ObjMonitoredVM.
                return tvObjs.SelectedItem as FenroRen.ObjM.VM.ObjMonitoredVM;
            }
        }

        private void tvObjs_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click on any other kind of node leaves the dialog open.
            if (tvObjs.SelectedItem is FenroRen.ObjM.VM.ObjMonitoredVM)
            {
                this.DialogResult = true;
            }
        }
    }
}
