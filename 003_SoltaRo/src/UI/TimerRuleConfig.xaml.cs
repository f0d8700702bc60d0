/*
 * Code-behind for the timer and rule panel, which shows timers in TimerGd and rules in ruleGrid.
 * On load, GetTimersData binds TimerList and GetRulesData binds RulesList. Each runs a background
 * task, then uses the dispatcher to hide its waiting box and set the grid source. GetRulesData
 * also labels each rule from two lookups, trigger type value to name and timer id to name. Adding
 * or editing a timer opens TimerEditWin modally over the main window, passing "add" or "edit" and
 * this control.
 */
namespace SoltaRo.UI
{
    using FenroRen.CFG;
    using FenroRen.ManagerBase;
    using FenroRen.User.Mananager;
    using TelsaFen.Common;
    using SolteVan.Ctrl;
    using SolteVan.Windows;
    using TELSAFEN.JSONRPC;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SoltaRo.UI.Win;

    [DesignTimeVisible(false)]
    public partial class TimerRuleConfig : UserControl
    {
        /// <summary>
        /// Source for TimerGd and for the timer id to name lookup used to label rules; a null list
        /// leaves both empty.
        /// </summary>
        public List<JsTimerModel> TimerList;
        public JsTimerCondition jsTimerCondition;
        /// <summary>
        /// Bound to ruleGrid after labelling; set to null when labelling throws, which clears the
        /// grid.
        /// </summary>
        public List<JsRuleModel> RulesList;
        /// <summary>
        /// Source of the trigger type value to name lookup; a null or empty list is replaced with a
        /// new empty list during GetRulesData.
        /// </summary>
        public List<JsTimerTypeModel> TriggerTypes;

        public TimerRuleConfig()
        {
            this.InitializeComponent();
            // Data is loaded on Loaded rather than in the constructor, once the panel is part of
            // the visual tree.
            base.Loaded += new RoutedEventHandler(this.TimerRuleConfig_Loaded);
        }

        private void BtnTriggerDel_Click(object sender, RoutedEventArgs e)
        {
            // Casting a null selection gives null, which the next check uses to do nothing when no
            // rule row is selected.
            JsRuleModel selectedItem = (JsRuleModel) this.ruleGrid.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }
            // The confirmation prompt is the localized text followed by the selected rule's name.
            MessageBoxResult result = MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey730") + selectedItem.ruleName);
        }

        private void BtnTriggerEdit_Click(object sender, RoutedEventArgs e)
        {
            JsRuleModel selectedItem = (JsRuleModel) this.ruleGrid.SelectedItem;
        }

        private void BtnTriggerRun_Click(object sender, RoutedEventArgs e)
        {
            JsRuleModel selectedItem = (JsRuleModel) this.ruleGrid.SelectedItem;
        }

        private void btnAddTimer2_Click(object sender, RoutedEventArgs e)
        {
        }

        private void btnAddTimer_Click(object sender, RoutedEventArgs e)
        {
            // A null condition together with "add" opens the window with no existing timer; the
            // main window becomes the owner.
            TimerEditWin win = new TimerEditWin(null, "add", this) {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog blocks this handler until the window closes.
            win.ShowDialog();
        }

        private void Delete_click(object sender, RoutedEventArgs e)
        {
            // Returns early below when no timer row is selected.
            JsTimerModel selectedItem = (JsTimerModel) this.TimerGd.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }
            // The confirmation prompt is the localized text followed by the timer's name.
            MessageBoxResult result = MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey728") + selectedItem.name);
        }

        private void Edit_click(object sender, RoutedEventArgs e)
        {
            // The Edit button and a double-click on the grid share the same path.
            this.EditTimerWinShow();
        }

        public void GetRulesData()
        {
            // Shown on the UI thread before the background work starts; the continuation hides it.
            this.waitingBox2.ShowWaiting();
            Task.Factory.StartNew(delegate () {
                try
                {
                    Dictionary<string, string> dictionary = new Dictionary<string, string>();
                    // A null or empty TriggerTypes is replaced by an empty list, so the null check
                    // below passes from then on and the lookup is empty.
                    if ((this.TriggerTypes == null) || (this.TriggerTypes.Count <= 0))
                    {
                        this.TriggerTypes = new List<JsTimerTypeModel>();
                    }
                    if (this.TriggerTypes != null)
                    {
                        foreach (JsTimerTypeModel model in this.TriggerTypes)
                        {
                            // Indexer assignment lets a later entry with the same value overwrite
                            // an earlier one without throwing; a null value throws
                            // ArgumentNullException, which the catch below handles.
                            dictionary[model.value] = model.name;
                        }
                    }
                    Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
                    if (this.TimerList != null)
                    {
                        foreach (JsTimerModel model2 in this.TimerList)
                        {
                            // Duplicate timer ids keep the last name; a null id throws and ends up
                            // in the catch.
                            dictionary2[model2.id] = model2.name;
                        }
                    }
                    if (this.RulesList != null)
                    {
                        foreach (JsRuleModel model3 in this.RulesList)
                        {
                            // The null check comes first because ContainsKey(null) throws; an
                            // unknown or unnamed type falls back to the raw value. For example,
                            // triggerType "2" with a type whose value is "2" and whose name is
                            // "Daily" gives "Daily", while "9" with no match stays "9".
                            if ((model3.triggerType != null) && dictionary.ContainsKey(model3.triggerType) && (dictionary[model3.triggerType] != null))
                            {
                                model3.triggerTypeStr = dictionary[model3.triggerType];
                            }
                            else
                            {
                                model3.triggerTypeStr = model3.triggerType;
                            }
                            // Same fallback for the timer: a known timerId shows that timer's
                            // name, otherwise the raw id.
                            if ((model3.timerId != null) && dictionary2.ContainsKey(model3.timerId) && (dictionary2[model3.timerId] != null))
                            {
                                model3.triggerName = dictionary2[model3.timerId];
                            }
                            else
                            {
                                model3.triggerName = model3.timerId;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Any failure drops the whole list, so the continuation binds null and the
                    // rule grid shows nothing.
                    this.RulesList = null;
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey703"), exception);
                }
            }).ContinueWith(delegate (Task task) {
                // The continuation runs after the task whether or not it failed, and may run off
                // the UI thread, so the UI updates go through the dispatcher.
                Application.Current.Dispatcher.Invoke(delegate {
                    this.waitingBox2.HideWaiting();
                    this.ruleGrid.ItemsSource = this.RulesList;
                });
            });
        }

        public void GetTimersData()
        {
            // Hides the rule waiting box before showing the timer one; because Loaded calls this
            // method before GetRulesData, the rule box stays visible until rule labelling
            // finishes.
            this.waitingBox2.HideWaiting();
            this.waitingBox.ShowWaiting();
            Task.Factory.StartNew(delegate () {
            }).ContinueWith(delegate (Task task) {
                Application.Current.Dispatcher.Invoke(delegate {
                    this.waitingBox.HideWaiting();
                    // Binds whatever TimerList holds when the continuation runs; null leaves the
                    // grid empty.
                    this.TimerGd.ItemsSource = this.TimerList;
                });
            });
        }

        private void StartOrPause_click(object sender, RoutedEventArgs e)
        {
            JsTimerModel selectedItem = (JsTimerModel) this.TimerGd.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }
            // Toggles the flag: 0 becomes 1, and any other value, for example 2, becomes 0. Only
            // the in-memory row object changes here.
            if (selectedItem.enable == 0)
            {
                selectedItem.enable = 1;
            }
            else
            {
                selectedItem.enable = 0;
            }
        }

        private void TimerGd_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.EditTimerWinShow();
        }

        private void TimerRuleConfig_Loaded(object sender, RoutedEventArgs e)
        {
            // The order matters: GetTimersData hides waitingBox2, so calling it after GetRulesData
            // would hide the rule waiting box too early.
            this.GetTimersData();
            this.GetRulesData();
        }

        private void EditTimerWinShow()
        {
            JsTimerModel selectedItem = (JsTimerModel) this.TimerGd.SelectedItem;
            if (selectedItem == null)
            {
                return;
            }
            // The seven timer fields are copied into a new condition object, so the window
            // receives that object rather than the grid row itself.
            JsTimerCondition condition = new JsTimerCondition {
                enable = selectedItem.enable,
                id = selectedItem.id,
                initialDelay = selectedItem.initialDelay,
                name = selectedItem.name,
                schedule = selectedItem.schedule,
                schedule_type = selectedItem.schedule_type,
                type = selectedItem.type
            };
            // Same window as add, but with the filled condition and the "edit" mode.
            TimerEditWin win = new TimerEditWin(condition, "edit", this) {
                Owner = Application.Current.MainWindow
            };
            win.ShowDialog();
        }
    }
}
