/*
 * Edits one master/slave alarm rule in a dialog that works on a JsAlarmMasterSlaveRuleVM held in
 * the window's DataContext and created empty when none is there. Init binds the condition,
 * station, device and template pickers. Selecting a template lists its PICK measurement points as
 * master candidates, and selecting one copies its name and id into the rule. Confirm requires a
 * selected device under the DEVICE condition and a name not already used when adding. It then
 * closes with true only if the rule reports no error, and finally stores the run mode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using SolteVan.Ctrl;
using SolteVan.Windows;

using TelsaFen.Common;


using FenroRen.Template.Model;
using FenroRen.Template.Manager;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.Cache;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;

namespace LanmeRix.Ctrl.AlarmMasterSlave
{
    /// <summary>
    /// AlarmMSEditWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmMSEditWindow : IsFitWindow
    {
        /// <summary>
        /// Init runs before IsUpdate is stored, so it cannot rely on it. In update mode the name
        /// box is disabled, keeping an edited rule's name fixed, and btnConfirm_Click skips the
        /// duplicate-name check.
        /// </summary>
        public AlarmMSEditWindow(bool isUpdate)
        {
            InitializeComponent();
            Init();
            if (!isUpdate)
            {
                tbName.IsEnabled = true;
            }
            else
            {
                tbName.IsEnabled = false;
            }
            this.IsUpdate = isUpdate;

        }

        /// <summary>
        /// Backing value for IsUpdate. It is false until the constructor assigns it.
        /// </summary>
        private bool _isUpdate = false;

        /// <summary>
        /// 是否更新
        /// </summary>
        public bool IsUpdate
        {
            get { return _isUpdate; }
            set { _isUpdate = value; }
        }


        /// <summary>
        /// Reads DataContext on each access. If it is not a JsAlarmMasterSlaveRuleVM, a new one
        /// around an empty rule replaces it, so a rule to be edited must already be in DataContext.
        /// </summary>
        private JsAlarmMasterSlaveRuleVM objMasterSlave
        {
            get
            {
                var objMS = this.DataContext as JsAlarmMasterSlaveRuleVM;
                if (objMS != null)
                {
                    return objMS;
                }
                else
                {
                    this.DataContext = new JsAlarmMasterSlaveRuleVM(new JsAlarmMasterSlaveRule());
                    return this.DataContext as JsAlarmMasterSlaveRuleVM;
                }
            }
        }


        /// <summary>
        /// The condition picker shows the custom names of ALARM_MASTERSLAVE_CONDITION. The station,
        /// device and template pickers share cached collections, and the window opens in manual run
        /// mode.
        /// </summary>
        private void Init()
        {
            cbUseType.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(ALARM_MASTERSLAVE_CONDITION));

            cbSelectStation.ItemsSource = DataSourceCache.Stations;
            cbSelectDevice.ItemsSource = DataSourceCache.Devices;

            cbMasterTemplate.ItemsSource = TemplatesManager.Instance.Items;


            this.SetRunType(1);

        }

        /// <summary>
        /// 设置运行类型
        /// </summary>
        /// <param name="autoRun"></param>
        public void SetRunType(int autoRun)
        {
            // Only 1 means manual, and any other value means auto: SetRunType(1) checks rbManRun,
            // while SetRunType(0) or SetRunType(2) checks rbAutoRun. btnConfirm_Click turns the
            // buttons back into 1 or 0.
            if (autoRun == 1)
            {
                rbManRun.IsChecked = true;
                rbAutoRun.IsChecked = false;
            }
            else
            {
                rbManRun.IsChecked = false;
                rbAutoRun.IsChecked = true;
            }
        }

        /// <summary>
        /// Each check either shows a message and returns or falls through to the next, so the run
        /// mode is stored only when no early return happened.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
          
            // The master text is stored even without a selection, in which case MasterId keeps its
            // previous value.
            this.objMasterSlave.Model.MasterName = this.cbMaster.Text;
            if (this.cbMaster.SelectedItem != null)
            {
                this.objMasterSlave.Model.MasterId = (this.cbMaster.SelectedItem as Mete).Id;
            }

            // Only the DEVICE condition needs a device, and the device must be selected.
            if (this.objMasterSlave.Model.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
            {
                DataTreeItem objSlaveSelected = this.cbSelectDevice.SelectedItem as DataTreeItem;

                // Any selected item passes here, whatever template its device uses.
                if (objSlaveSelected == null)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_PleaseDeviceFilter"));
                    return;
                }
            }

            
            // In add mode the name is compared by exact, case-sensitive equality with each rule in
            // AlarmFilterManager, and the first match stops the confirm.
            if (!this.IsUpdate)
            {
                foreach (var item in AlarmFilterManager.Instance.AlarmMasterSlaveRules)
                {
                    if (item.Model.Name == this.objMasterSlave.Model.Name)
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_NameAlreadyeExists"));
                        return;
                    }
                }
            }
            else
            { 
                //修改
            }

            // The rule's own Error text decides the outcome. When it is empty the dialog closes
            // with true, and otherwise the text is shown and the dialog remains.
            if (string.IsNullOrEmpty(this.objMasterSlave.Error))
            {
                this.DialogResult = true;
            }
            else
            {
                MsgBox.Error(this.objMasterSlave.Error);
            }

            // Runs even when an Error message was just shown. The IsChecked == true test treats a
            // null state like auto, so the stored value is 0.
            if (this.rbManRun.IsChecked == true)
            {
                this.objMasterSlave.Model.autoRun = 1;
            }
            else
            {
                this.objMasterSlave.Model.autoRun = 0;
            }

        }



        private void treeAlarmTypeNode_click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sets MasterName, and MasterId only when an item is selected, through name-based setters,
        /// then raises a change notification for MasterId.
        /// </summary>
        private void cbMaster_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.objMasterSlave.TrySetPropertyByName("MasterName", this.cbMaster.Text);
            if (this.cbMaster.SelectedItem != null)
            {
                this.objMasterSlave.TrySetPropertyByName("MasterId", (this.cbMaster.SelectedItem as Mete).Id);
            }
            this.objMasterSlave.Notify("MasterId");
        }

        private void cbMasterTemplate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only collected (PICK) measurement points from all of the template's properties can be chosen
            // as master. A template with no properties gives an empty list, and no template clears
            // the list.
            ObjTemplate objTemp = this.cbMasterTemplate.SelectedItem as ObjTemplate;
            // For example, a template whose two properties hold four points, one of them PICK,
            // offers exactly that one point.
            if (objTemp != null)
            {
                List<Mete> ltMete = new List<Mete>();
                if (objTemp.Properties != null && objTemp.Properties.Count > 0)
                {
                    foreach (ObjProperty item in objTemp.Properties)
                    {
                        if (item.Metes != null && item.Metes.Count > 0)
                        {
                            foreach (Mete meta in item.Metes)
                            {
                                if (meta.MeteType == METETYPE.PICK)
                                {
                                    ltMete.Add(meta);
                                }
                            }
                        }
                    }
                }
                // Replacing ItemsSource drops any master selected from the previous template.
                this.cbMaster.ItemsSource = ltMete;
            }
            else this.cbMaster.ItemsSource = null;
        }

    }
}
