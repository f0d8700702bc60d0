/*
 * A dialog for creating or editing one linkage rule. The user ticks the alarm types that trigger
 * the rule in a checkable tree, gives the rule a name, and sets up its actions in the embedded
 * ActionEditCtrl. On load, the dialog fetches the alarm type tree and then either prepares an
 * empty action list (NEW) or re-checks the stored alarm types and shows the stored actions
 * (UPDATE). On OK, it gathers the checked nodes and checks the inputs, then saves through
 * LinkageManager inside a progress box. When the save succeeds, it raises sendbackDataEvent with
 * the rebuilt rule list and closes with DialogResult true.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorreVo.Model;
using System.ComponentModel;
using System.Speech.Synthesis;
using SolteVan.Windows;
using FenroRen.Cache;
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.VM;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using SolteVan.Ctrl;

using FenroRen.Alarm.Manager;




namespace DorreVo.UI.UserCtrl
{
    public partial class WRuleEditor : IsFitWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal UPDATE_MODE _Mode;

        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        public WRuleEditor(UPDATE_MODE mode, LinkageRuleVM LinRuleVM)
        {
            _Mode = mode;
            curLinkageRuleVM = LinRuleVM;
            InitializeComponent();
            funcBar.F1_Action = () => OKClick(null, null);
            funcBar.F2_Action = () => CancleClick(null, null);

            // The tree is loaded here, and the restore has to run after it because it sets
            // IsChecked on the nodes of this freshly fetched list. For a mode other than NEW or
            // UPDATE, only the tree is loaded.
            this.Loaded += delegate(object sender, RoutedEventArgs e)
            {
                AlarmTypesTree= AlarmManager.Instance.GetAlarmTypes();
                if (mode == UPDATE_MODE.NEW)
                {
                    ActionEditCtrl.setListActionContent();
                }
                else if (mode == UPDATE_MODE.UPDATE)
                {
                    ForEditRestoreDataSource();
                }
            };
        }

        /// <summary>
        /// RefleshRuleData raises this event with an
        /// ObservableCollection&lt;LinkageRuleVMBinding&gt; that holds every saved rule.
        /// </summary>
        public delegate void sendMessageBack(object sender, object data);
        public event sendMessageBack sendbackDataEvent;

        List<DataTreeItem> _AlarmTypesTree = new List<DataTreeItem>();
        public List<DataTreeItem> AlarmTypesTree
        {
            get { return _AlarmTypesTree; }
            set
            {
                _AlarmTypesTree = value;
                Notify("AlarmTypesTree");
            }
        }
        //UI上用户新增或修改的规则
        LinkageRuleVM _curLinkageRuleVM = new LinkageRuleVM();
        public LinkageRuleVM curLinkageRuleVM
        {
            get { return _curLinkageRuleVM; }
            set
            {
                _curLinkageRuleVM = value;
                Notify("curLinkageRuleVM");
            }
        }

        /// <summary>
        /// SaveRule clears and refills this list on each save. The same list instance then becomes
        /// the new rule's ConditionAlarmTypes.
        /// </summary>
        List<DataTreeItem> _selectedAlarmTypes=new List<DataTreeItem>();
        public List<DataTreeItem> SelectedAlarmTypes
        {
            get { return _selectedAlarmTypes; }
            set
            {
                _selectedAlarmTypes = value;
            }
        }

        private void OKClick(object sender, RoutedEventArgs e)
        {
            SaveRule();
        }

        /// <summary>
        /// Check state is restored by matching Ids. Each stored alarm type starts a walk over the
        /// whole tree. The stored action list is assigned itself, so edits in ActionEditCtrl change
        /// the rule's own list.
        /// </summary>
        public void ForEditRestoreDataSource()
        {
            if (curLinkageRuleVM != null)
            {
                if (curLinkageRuleVM.ConditionAlarmTypes != null)
                {
                    foreach (DataTreeItem alarmtype in curLinkageRuleVM.ConditionAlarmTypes)
                    {
                        UpdateDeviceIsChecked(AlarmTypesTree, alarmtype.Id, true);
                    }
                }
                if (curLinkageRuleVM.CfgActionRules != null)
                {
                    ActionEditCtrl.Actions = curLinkageRuleVM.CfgActionRules;
                    ActionEditCtrl.ListAction.ItemsSource = ActionEditCtrl.Actions;
                }
            }
        }

        /// <summary>
        /// This is a recursive depth-first walk. It sets the flag on every node whose Id matches,
        /// not only the first one, and it keeps descending below a match.
        /// </summary>
        private void UpdateDeviceIsChecked(List<DataTreeItem> treeItems, string deviceId,bool ischeck=false)
        {
            foreach (DataTreeItem treeModel in treeItems)
            {
                if (treeModel.Id == deviceId)
                {
                    treeModel.IsChecked = ischeck;
                }
                if (treeModel.Children == null)
                  continue;
                UpdateDeviceIsChecked(treeModel.Children, deviceId,ischeck);
            }
        }

        /// <summary>
        /// 保存规则
        /// </summary>
        public void SaveRule()
        {
            //获取选择的触发条件
            SelectedAlarmTypes.Clear();
            // This collects ticked nodes at any depth. Ticking both a parent and its child adds
            // both.
            AddList(AlarmTypesTree);

            // If nothing is ticked, the save stops and focus moves to the tree, so the user can
            // fix the selection and press OK again.
            if (SelectedAlarmTypes.Count<=0)
            {
                UIExtend.Tips("请选择触发告警条件");
                treeAlarmType.Focus();
                return;
            }
              
            // A new view model is built for the save, so curLinkageRuleVM itself is only read
            // here.
            LinkageRuleVM lnkVm = new LinkageRuleVM();
            lnkVm.ConditionAlarmTypes = this.SelectedAlarmTypes;
            if (string.IsNullOrEmpty(curLinkageRuleVM.RuleName))
            {
                UIExtend.Tips("请指定规则名称");
                txtRuleName.Focus();
                return;
            }
            lnkVm.RuleName = curLinkageRuleVM.RuleName;
            // CheckActionRule shows its own tip, so this method only has to return.
            if (!CheckActionRule())
                return;
            lnkVm.RuleId = curLinkageRuleVM.RuleId;
            lnkVm.CfgActionRules = this.ActionEditCtrl.Actions;
            
            ProgressInfo info = new ProgressInfo()
            {
                Title = "保存配置",
                Message = "正在保存配置，请稍等",
                TotalValue = 0,
            };
            // The UI updates are wrapped in Dispatcher.Invoke so they run on the window's thread,
            // whatever thread runs this callback.
            ProgressBox.Show(info, (pInfo) =>
            {
                string result = LinkageManager.Instance.AddRuleNew(lnkVm);
                var allrules = LinkageManager.Instance.GetAllRules();
                // A result of "-1" means the refresh is skipped and the dialog stays open. Any
                // other result is used as the rule id when fetching that rule's device link
                // commands.
                if (result != "-1")
                {
                    var lstDeviceLinkModel = LinkageManager.Instance.GetDeviceLinkModelsCmdByLinkageRuleId(result);
                    this.Dispatcher.Invoke(new System.Action(delegate()
                    {
                        RefleshRuleData(allrules);
                        LinkageManager.Instance.RefleshDeviceLinkages(lstDeviceLinkModel);
                        this.DialogResult = true;
                    }));
                }
            });
        }

        private void CancleClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Each non-null rule is copied into a LinkageRuleVMBinding with fresh lists. Because
        /// AddRange throws ArgumentNullException on null, every such rule needs non-null
        /// ConditionAlarmTypes and CfgActionRules. Null entries are skipped. A null allrules raises
        /// no event at all.
        /// </summary>
        public void RefleshRuleData(List<LinkageRuleVM> allrules)
        {
            ObservableCollection<LinkageRuleVMBinding> tmpRuleVMOC = new ObservableCollection<LinkageRuleVMBinding>();

            if (allrules != null)
            {
                foreach (var r in allrules)
                {
                    if (r != null)
                    {
                        List<DataTreeItem> dtlst = new List<DataTreeItem>();
                        dtlst.AddRange(r.ConditionAlarmTypes);
                        List<JsAction> tmpAction = new List<JsAction>();
                        tmpAction.AddRange(r.CfgActionRules);
                        LinkageRuleVMBinding lnk = new LinkageRuleVMBinding()
                        {
                            RuleId = r.RuleId,
                            RuleName = r.RuleName,
                            ConditionAlarmTypes = dtlst,
                            CfgActionRules = tmpAction
                        };
                        tmpRuleVMOC.Add(lnk);
                    }
                }
                if (this.sendbackDataEvent != null)
                {
                    this.sendbackDataEvent(this, tmpRuleVMOC);
                }
            }
        }

        /// <summary>
        /// The node bound to the clicked checkbox is handed to
        /// DataSourceCache.SetAssociatedCheckState together with false.
        /// </summary>
        private void treeNode_click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                DataTreeItem treemodel = cb.DataContext as DataTreeItem;
                    DataSourceCache.SetAssociatedCheckState(treemodel,false);
            }
        }

        /// <summary>
        /// This is a depth-first walk that appends each ticked node. The Contains check keeps a
        /// node from being added twice if it is reached again.
        /// </summary>
        private void AddList(List<DataTreeItem> treeItems)
        {
            foreach (DataTreeItem treeModel in treeItems)
            {
                    if (treeModel.IsChecked)
                    {
                        if (!SelectedAlarmTypes.Contains(treeModel))
                        {
                                SelectedAlarmTypes.Add(treeModel);
                        }
                    }
                if (treeModel.Children == null)
                    continue;
                AddList(treeModel.Children);
            }
        }

        /// <summary>
        /// Only actions that are ticked and non-null are checked. The check stops at the first
        /// failure. For example, a ticked action named other than SoundAlert or SpeechAction with
        /// an empty LinkdevicesName shows a tip naming its discribe, focuses the action list and
        /// returns false. SoundAlert and SpeechAction need no linked devices.
        /// </summary>
        public bool CheckActionRule()
        {
            if (ActionEditCtrl.Actions == null)
            {
                UIExtend.Tips("未配置规则");
                return false;
            }
            foreach (JsAction JsAct in ActionEditCtrl.Actions)
            {
                if (JsAct == null)
                    continue;
                if (JsAct.IsChecked)
                {
                    if (JsAct.name != "SoundAlert" && JsAct.name != "SpeechAction")
                    {
                        if (string.IsNullOrEmpty(JsAct.LinkdevicesName))
                        {
                            UIExtend.Tips("请配置 \"" + JsAct.discribe + "\" 的参数");
                            ActionEditCtrl.ListAction.Focus();
                            return false;
                        }

                    }
                }
            }
            return true;
        }
    }
}
