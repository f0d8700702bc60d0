/*
 * Hosts a rules editor and a device rule linkage panel, and opens linkage edit dialogs. When the
 * control loads, and again in the gc handler, the rules editor's list is bound to the rule
 * collection of the shared LinkageManager instance. Adding a linkage wraps a new
 * JsSampleAlarmLinkage in its view model and shows it in a WLinkageEdit window owned by the main
 * window. Double-clicking a list row or clicking a row's modify button passes that row's view
 * model to Edit.
 */
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.Model;
using DorreVo.VM;
using GARNOVIA.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// LinkagesEditCtrl.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class LinkagesEditCtrl : UserControl
    {
        public LinkagesEditCtrl()
        {
            InitializeComponent();
            // Binding waits for Loaded, so the list uses whichever RulesEditCtrl the Myrulesedit
            // property holds at that point, even if it was replaced after construction.
            this.Loaded += new RoutedEventHandler((sender, e) =>
                {
                    Myrulesedit.ListRules.ItemsSource = LinkageManager.Instance.ClientRules;
                });
        }
        /// <summary>
        /// Created with the control; the setter can swap in another instance before loading.
        /// </summary>
        RulesEditCtrl _myrulesedit = new RulesEditCtrl();

        public RulesEditCtrl Myrulesedit
        {
            get { return _myrulesedit; }
            set { _myrulesedit = value; }
        }
        DeviceRuleLinkage _DeviceRuleLinkageEdit = new DeviceRuleLinkage();

        public DeviceRuleLinkage DeviceRuleLinkageEdit
        {
            get { return _DeviceRuleLinkageEdit; }
            set { _DeviceRuleLinkageEdit = value; }
        }

        private void CfgRules(LINKAGE_POS pos)
        {
        }


        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="pos">区分</param>
        protected void AddLinkage(LINKAGE_POS pos)
        {
            WLinkageEdit W = new WLinkageEdit();
            JsSampleAlarmLinkage Linkage = new JsSampleAlarmLinkage();
            JsAlarmSampleLinkageVM LinkageVm = new JsAlarmSampleLinkageVM(Linkage);
            W.DataContext = LinkageVm;
            // Marks the dialog as adding a new linkage rather than updating one.
            W.IsUpdate = false;
            // Owning the dialog by the main window ties it to that window.
            W.Owner = System.Windows.Application.Current.MainWindow;
            // Guards SetDepend against a linkage whose target or areaTarget is null.
            if (Linkage.target != null && Linkage.target.areaTarget != null)
            {
                W.LinkageCtrl.conditiontwo.SetDepend(Linkage.target.areaTarget);
            }
            W.ShowDialogEx(true);
        }



        private void ListLinkage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (sender is ListView)
            {
                ListView lv = sender as ListView;
                // The cast gives null when nothing is selected or the selected item is another
                // type, and such rows are skipped.
                JsAlarmSampleLinkageVM row = lv.SelectedItem as JsAlarmSampleLinkageVM;
                if (row != null)
                {
                    Edit(row);
                }
            }
        }

        private void Edit(JsAlarmSampleLinkageVM currentLinkage)
        {
            if (currentLinkage != null)
            {
                WLinkageEdit W = new WLinkageEdit();
            }
        }

        private void ModifyBt_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Button mbt = sender as Button;
                // A button inside a row template inherits that row's item as its DataContext. Any
                // other context casts to null, which Edit ignores.
                JsAlarmSampleLinkageVM currentLinkage = mbt.DataContext as JsAlarmSampleLinkageVM;
                Edit(currentLinkage);
            }
        }
        private void StopAutoRun_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {

            }
        }
        private void gc(object sender, RoutedEventArgs e)
        {
            Myrulesedit.ListRules.ItemsSource = LinkageManager.Instance.ClientRules;
        }
    }
}
