/*
 * Lists linkages and lets the user add one or open one for editing. Adding builds a fresh
 * JsSampleAlarmLinkage, wraps it in a JsAlarmSampleLinkageVM and shows it in a modal WLinkageEdit
 * owned by the main window. The local and server add helpers and the add button reach the same
 * AddLinkage, passing CLIENT or SERVER. Double-clicking a row or pressing a row's modify button
 * both send that row's view model to Edit. The refresh button asks the LinkageManager singleton to
 * reload server linkages.
 */
using GARNOVIA.Common;
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.VM;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorreVo.UI.UserCtrl
{
    [DesignTimeVisible(false)]
    /// <summary>
    /// LinkagesServerEditCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class LinkagesServerEditCtrl : UserControl
    {
        public LinkagesServerEditCtrl()
        {
            InitializeComponent();
        }

        private void CfgServerRules()
        {
            CfgRules(LINKAGE_POS.SERVER);
        }

        private void CfgRules(LINKAGE_POS pos)
        {
           
        }

        protected void AddLocalLinkage()
        {
            AddLinkage(LINKAGE_POS.CLIENT);
        }

        protected void AddServerLinkage()
        {
            AddLinkage(LINKAGE_POS.SERVER);
        }

        protected void AddLinkage(LINKAGE_POS pos)
        {
            WLinkageEdit wled = new WLinkageEdit();
            JsSampleAlarmLinkage linageNew = new JsSampleAlarmLinkage();
            JsAlarmSampleLinkageVM vm = new JsAlarmSampleLinkageVM(linageNew);
            wled.DataContext = vm;
            wled.IsUpdate = false;
            wled.Owner = Application.Current.MainWindow;
            // SetDepend on the dialog's second condition panel runs only when the new linkage
            // already has a target with an areaTarget. A model built without them skips this step.
            if (linageNew.target != null && linageNew.target.areaTarget != null)
            {
                wled.LinkageCtrl.conditiontwo.SetDepend(linageNew.target.areaTarget);
            }

            // The dialog result is discarded, so nothing in this control is refreshed after it
            // closes.
            wled.ShowDialogEx(true);
           
        }

        //双击
        private void ListLinkage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a ListView sender is handled, and only when its selected item is a
            // JsAlarmSampleLinkageVM. A double-click with nothing selected does nothing.
            if (sender is ListView)
            {
                ListView listView = sender as ListView;
                JsAlarmSampleLinkageVM dataVM = listView.SelectedItem as JsAlarmSampleLinkageVM;
                if (dataVM != null)
                {
                    Edit(dataVM);
                }
            }
        }

       
        private void btAdd_Click(object sender, RoutedEventArgs e)
        {
            AddLinkage(LINKAGE_POS.SERVER);
        }

        private void btRule_Click(object sender, RoutedEventArgs e)
        {
            CfgRules(LINKAGE_POS.SERVER);
        }

        private void btRefresh_Click(object sender, RoutedEventArgs e)
        {
            LinkageManager.Instance.RefreshServerLinkages();
        }

        //修改
        private void Edit(JsAlarmSampleLinkageVM currentLinkage)
        {
            if (currentLinkage == null) return;
        }

        /// <summary>
        /// The button sits inside a list row, so its inherited DataContext is that row's view
        /// model. Edit returns at once if the cast gives null.
        /// </summary>
        private void ModifyBt_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                var bt = sender as Button;
                var dataVm = bt.DataContext as JsAlarmSampleLinkageVM;
                Edit(dataVm);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
        }
    }
}
