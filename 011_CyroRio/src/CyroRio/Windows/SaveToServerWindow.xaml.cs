/*
 * Dialog that lists DataSourceCache.Stations in a combo box for the user to choose from. OK stores
 * the chosen item's Id in SelectObjId and closes with DialogResult true. With nothing chosen it
 * shows a message and stays open. Cancel closes with false.
 */
using FenroRen.Cache;
using FenroRen.ObjM;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using CyroRio.Model;
using System.Windows;
using System.Windows.Controls;

namespace CyroRio.Windows
{
    /// <summary>
    /// SaveToServerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SaveToServerWindow : IsFitWindow
    {
        /// <summary>
        /// Stays null unless OK succeeded, so callers should read it only after a true dialog
        /// result.
        /// </summary>
        public string SelectObjId;

        public SaveToServerWindow()
        {
            InitializeComponent();
            ObjSelectCob.ItemsSource = DataSourceCache.Stations;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // The as cast yields null when nothing is selected, which leads to the message branch.
            DataTreeItem stationVM = ObjSelectCob.SelectedItem as DataTreeItem;
            if (stationVM != null)
            {
                SelectObjId = stationVM.Id;
                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show("请选择设备");
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
