/*
 * A user control that lists linkage rules. Its function bar maps F1 to add, F2 to edit and F3 to
 * delete, with F2 and F3 hidden until a rule is selected. The constructor copies the manager's
 * rules into LinkageManager.Instance.ClientRules. Add and edit open a modal WRuleEditor whose
 * sendback event replaces the list's ItemsSource with the collection it returns. Delete asks for
 * confirmation and then runs inside a ProgressBox. It refuses when any device link still uses the
 * rule. Otherwise it deletes the rule, rebuilds binding objects from all rules on the UI thread
 * and feeds them through the same sendback handler.
 */
using DorreVo.Manager;
using DorreVo.VM;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DorreVo.jsObj;
using System.ComponentModel;
using FenroRen.Cache;
using TelsaFen.Common;
using SolteVan.Windows;
using DorreVo.Model;
using DorreVo.Model.ParamType;
namespace DorreVo.UI.UserCtrl
{
    [DesignTimeVisible(false)]
    public partial class RulesEditCtrl : UserControl
    {
        LINKAGE_POS _POS;
        public delegate void CloseDialogDelegate(object obj);
        public CloseDialogDelegate closeDialogDelegate;
        public RulesEditCtrl()
        {
            InitializeComponent();
            funcBar.F1_Action = AddRule;
            funcBar.F2_Action = EditRule;
            funcBar.F3_Action = DelRule;
            // ListRules_SelectionChanged shows these two buttons again once a rule is selected.
            funcBar.F2_Visibility = Visibility.Hidden;
            funcBar.F3_Visibility = Visibility.Hidden;
            List<LinkageRuleVMBinding> rules         = LinkageManager.Instance.GetRules();
            // When GetRules returns null, ClientRules keeps its previous contents. Otherwise its
            // contents are replaced.
            if (rules != null)
            {
                LinkageManager.Instance.ClientRules.Clear();
                LinkageManager.Instance.ClientRules.AddRange(rules);
            }
        }

        public void Init(LINKAGE_POS pos)
        {
            _POS = pos;
        }
        LinkageRuleVMBinding _CurrentRule;
        /// <summary>
        /// The selection handlers set this, and DelRule deletes the rule it holds.
        /// </summary>
        public LinkageRuleVMBinding CurrentRule { get { return _CurrentRule; } protected set { _CurrentRule = value; } }
        private void AddRule()
        {
            // A Tag such as "ClientRules" switches the position to CLIENT. The Contains test is
            // case-sensitive.
            if (Tag != null && !string.IsNullOrWhiteSpace( Tag.ToString()) && Tag.ToString().Contains("Client"))
                _POS = LINKAGE_POS.CLIENT;
            // A new rule starts from an empty LinkageRuleVM in NEW mode.
            WRuleEditor wEditor = new WRuleEditor(UPDATE_MODE.NEW, new LinkageRuleVM());
            wEditor.Width = 500; wEditor.Height = 350;
            // Owning the editor by the main window keeps it above that window. ShowDialog blocks
            // until the editor closes.
            wEditor.Owner = System.Windows.Application.Current.MainWindow;
            wEditor.sendbackDataEvent += new WRuleEditor.sendMessageBack(wEditor_sendbackDataEvent);
            wEditor.ShowDialog();
        }

        void wEditor_sendbackDataEvent(object sender, object data)
        {
            if (data != null)
            {
                // Only an ObservableCollection of LinkageRuleVMBinding replaces the list. Null or
                // any other data leaves it unchanged.
                if (data is ObservableCollection<LinkageRuleVMBinding>)
                {
                    ObservableCollection<LinkageRuleVMBinding> lrvm = data as ObservableCollection<LinkageRuleVMBinding>;
                    ListRules.ItemsSource = lrvm;
                }
            }
        }

        private void EditRule()
        {
            if (ListRules.SelectedItem is LinkageRuleVMBinding)
            {
                LinkageRuleVMBinding lrvm = ListRules.SelectedItem as LinkageRuleVMBinding;
                // The as-cast hands the editor the selected object itself rather than a copy, so
                // UPDATE mode works on that instance.
                LinkageRuleVM vm = lrvm as LinkageRuleVM;
                WRuleEditor wEditor = new WRuleEditor(UPDATE_MODE.UPDATE, vm);
                wEditor.Width = 500; wEditor.Height = 450;
                wEditor.sendbackDataEvent += new WRuleEditor.sendMessageBack(wEditor_sendbackDataEvent);
                wEditor.Owner = System.Windows.Application.Current.MainWindow;
                wEditor.ShowDialog();
            }
        }
        private void DelRule()
        {
            List<DeviceLinkModel> deviceModels;
            // When no rule has been selected, delete does nothing.
            if (CurrentRule != null)
            {
                MessageBoxResult result= SolteVan.Windows.MsgBox.Question(IsFitLanguageService.GetString("LNG_SureToDeleteThisRule"));
                if (result== System.Windows.MessageBoxResult.Yes)
                {
                    var pInfo         = new ProgressInfo()
                    {
                        Title      = IsFitLanguageService.GetString("LNG_DeleteRule"),
                        Message    = IsFitLanguageService.GetString("LNG_DeletingRule"),
                        TotalValue = 0,
                    };
                    // The list update is wrapped in Dispatcher.Invoke, so it runs on this
                    // control's thread whichever thread runs the lambda.
                    ProgressBox.Show(pInfo, (p) =>
                    {
                        deviceModels = LinkageManager.Instance.GetDeviceLinkModelsCmdByLinkageRuleId(CurrentRule.RuleId);
                        // Any device link that still references the rule blocks the deletion and
                        // shows a message instead.
                        DeviceLinkModel deviceLinkModel = deviceModels.FirstOrDefault();
                        if (deviceLinkModel != null)
                        {
                            MessageBox.Show(IsFitLanguageService.GetString("LNG_CannotDeletThisRule"));
                        }
                        else
                        {
                            // When deletion returns false, the list is left as it was and no
                            // message appears.
                            var b = LinkageManager.Instance.DelRuleByid(CurrentRule.RuleId);
                            if (b)
                            {
                                ObservableCollection<LinkageRuleVMBinding> LinkageRuleVMBind = new ObservableCollection<LinkageRuleVMBinding>();
                                var allrules = LinkageManager.Instance.GetAllRules();
                                if (allrules == null)
                                {
                                    // A null result from GetAllRules ends the lambda without
                                    // refreshing the list.
                                    return;
                                }
                                Dispatcher.Invoke(new System.Action(() =>
                                {
                                    foreach (var item in allrules)
                                    {
                                        if (item != null)
                                        {
                                            // Conditions and actions are copied into new lists, so
                                            // each binding holds its own list instances rather
                                            // than those of the returned rule.
                                            List<DataTreeItem> conditionAlarmTypes = new List<DataTreeItem>();
                                            conditionAlarmTypes.AddRange(item.ConditionAlarmTypes);
                                            List<JsAction> cfgActionRules = new List<JsAction>();
                                            cfgActionRules.AddRange(item.CfgActionRules);
                                            LinkageRuleVMBinding lrvmb = new LinkageRuleVMBinding()
                                            {
                                                RuleId = item.RuleId,
                                                RuleName = item.RuleName,
                                                ConditionAlarmTypes = conditionAlarmTypes,
                                                CfgActionRules = cfgActionRules,
                                            };
                                            LinkageRuleVMBind.Add(lrvmb);
                                        }
                                    }
                                    // The rebuilt collection goes through the editor callback,
                                    // which sets it as the list's ItemsSource.
                                    wEditor_sendbackDataEvent(null, LinkageRuleVMBind);
                                }));
                            }
                        }
                    });
                }

            }
        }


        private void ListRules_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if(ListRules.SelectedItem!=null)
            {
                // CurrentRule is set before editing. EditRule itself reads ListRules.SelectedItem.
                CurrentRule = ListRules.SelectedItem as LinkageRuleVMBinding;
                EditRule();
            }
        }

        private void ListRules_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(ListRules.SelectedItem!=null)
            {
                // Edit and delete are visible only while a rule is selected.
                funcBar.F2_Visibility = Visibility.Visible;
                funcBar.F3_Visibility = Visibility.Visible;
                CurrentRule = ListRules.SelectedItem as LinkageRuleVMBinding;
            }
            else
            {
                // CurrentRule is left holding the last rule when the selection clears.
                funcBar.F2_Visibility = Visibility.Hidden;
                funcBar.F3_Visibility = Visibility.Hidden;
            }
        }

       
    }
}
