/*
 * Shows the alarm master-slave rules held by AlarmFilterManager in a list and turns its buttons
 * and double-click into add, edit, delete, start, stop and auto/manual requests to that manager.
 * Add and edit open AlarmMSEditWindow after clearing the tick on every entry of
 * AlarmViewManager.Instance.PEAlarmTypes. Edits work on a clone, and only an accepted dialog is
 * saved. Every action except add uses the list's selected item and does nothing when none is
 * selected.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using FenroRen.Alarm.Manager;
using SolteVan.Windows;
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM.Manager;

namespace LanmeRix.Ctrl.AlarmMasterSlave
{
  /// <summary>
  /// AlarmMasterSlaveCtrl.xaml 的交互逻辑
  /// </summary>
  public partial class AlarmMasterSlaveCtrl : UserControl
  {
    public AlarmMasterSlaveCtrl()
    {
      InitializeComponent();
      this.ListAlarmMasterSlaveFilter.DataContext = AlarmFilterManager.Instance.AlarmMasterSlaveRules;
    }

    /// <summary>
    /// Reached from both the Edit button and a double-click; the dialog is opened in edit mode with
    /// a clone whose NotCheck is true and whose autoRun sets the run type.
    /// </summary>
    private void EditRule()
    {
      foreach (AlarmTypeTree tree in AlarmViewManager.Instance.PEAlarmTypes)
      {
        tree.IsChecked = false;
      }
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        AlarmMSEditWindow dlg = new AlarmMSEditWindow(true);
        var vm = selectRule.clone();
        vm.NotCheck = true;
        dlg.DataContext = vm;
        dlg.SetRunType(vm.Model.autoRun);
        if (dlg.ShowDialog() == true)
        {
          var dataContext = dlg.DataContext as JsAlarmMasterSlaveRuleVM;
          // The slave list is forced to an empty list before saving, whatever the dialog left in
          // it.
          if (dataContext.Model.listSlaves == null)
            dataContext.Model.listSlaves = new List<JsSlave>();
          dataContext.Model.listSlaves.Clear();
          AlarmFilterManager.Instance.SaveMasterSlaveRuleSvr(dataContext);
        }
      }
    }

    private void Add_Click(object sender, RoutedEventArgs e)
    {
      foreach (AlarmTypeTree tree in AlarmViewManager.Instance.PEAlarmTypes)
      {
        tree.IsChecked = false;
      }
      AlarmMSEditWindow dlg = new AlarmMSEditWindow(false);

      // A new rule starts with autoRun 1 and NotCheck false, and the dialog is given run type 1 to
      // match.
      dlg.DataContext = new JsAlarmMasterSlaveRuleVM(new JsAlarmMasterSlaveRule { autoRun = 1 }) { NotCheck = false };
      dlg.SetRunType(1);

      if (dlg.ShowDialog() == true)
      {
        var dataContext = dlg.DataContext as JsAlarmMasterSlaveRuleVM;
        if (dataContext.Model.listSlaves == null)
          dataContext.Model.listSlaves = new List<JsSlave>();
        dataContext.Model.listSlaves.Clear();
        // Unlike an edit, which saves the view model, an add passes only the rule model to the
        // manager.
        AlarmFilterManager.Instance.AddMasterSlaveRuleSvr(dataContext.Model);
      }
    }

    private void Edit_Click(object sender, RoutedEventArgs e)
    {
      EditRule();
    }

    private void DelMasterSlave_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        AlarmFilterManager.Instance.DeleteAlarmMasterSlaveFilter(selectRule.Model);
      }
    }

    private void StartMasterSlaveFilter_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        // The listed view model's state is changed by property name before the manager is asked to
        // run the rule; stopping below follows the same pattern.
        selectRule.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.BEGIN);
        AlarmFilterManager.Instance.RunMasterSlave(selectRule.Model);
      }
    }

    private void StopMasterSlaveFilter_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        selectRule.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.STOP);
        AlarmFilterManager.Instance.StopMasterSlave(selectRule.Model);
      }
    }

    private void Auto_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        // Auto writes autoRun 0 onto the listed view model itself, and a clone of it is then
        // saved.
        selectRule.TrySetPropertyByName("autoRun", 0);
        var vm = selectRule.clone();
        AlarmFilterManager.Instance.SaveMasterSlaveRuleSvr(vm);
      }
    }

    private void Man_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      JsAlarmMasterSlaveRuleVM selectRule = this.ListAlarmMasterSlaveFilter.SelectedItem as JsAlarmMasterSlaveRuleVM;
      if (selectRule != null)
      {
        // Manual writes autoRun 1 in the same way before a clone is saved.
        selectRule.TrySetPropertyByName("autoRun", 1);
        var vm = selectRule.clone();
        AlarmFilterManager.Instance.SaveMasterSlaveRuleSvr(vm);
      }
    }

    private void ListMasterSlaveAlarmFilter_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      EditRule();
    }
  }
}
