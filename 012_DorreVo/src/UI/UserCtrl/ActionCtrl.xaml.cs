/*
 * Shows a list of actions bound through ItemsSource, shows the function bar's F2 button only while
 * an action is selected, and removes the selected action from the bound collection itself. The
 * control's Tag holds its linkage position.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DorreVo.jsObj;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// ActionCtrl.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ActionCtrl : UserControl
    {
        public ActionCtrl()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// A null Tag gives false. Any other Tag must be a LINKAGE_POS, or the cast throws.
        /// </summary>
        internal bool IsServer
        {
            get
            {
                if (this.Tag != null)
                {
                    LINKAGE_POS pos = (LINKAGE_POS) this.Tag;
                    return pos == LINKAGE_POS.SERVER;
                }
                else
                    return false;
            }
        }

        private void SetButtonVisible()
        {
            funcBar.F2_Visibility = ListAction.SelectedItem == null ? Visibility.Collapsed : Visibility.Visible;
        }
        

        internal void Add()
        {
        }

        private void Delete()
        {
            if (ListAction.SelectedItem != null)
            {
                // Removal goes to the bound source, not to Items. If the source is not an IList,
                // nothing is removed.
                IList actions = ListAction.ItemsSource as IList;
                if (actions != null)
                {
                    if (ListAction.SelectedItem != null)
                    {
                        actions.Remove(ListAction.SelectedItem);
                        // The list is refreshed because a plain list raises no change
                        // notifications.
                        ListAction.Items.Refresh();
                    }
                }
            }
        }

        internal List<JsAction> Actions
        {
            // Gives null when the source is not a List<JsAction>.
            get { return ListAction.ItemsSource as List<JsAction>; }
        }

        private void OnParamCfg(object sender, RoutedEventArgs e)
        {
        }

        private bool FilterByCondition(object item)
        {
            JsParam info = (JsParam)item;
            // Keeps only parameters whose isMust is set. Items that are not JsParam make the cast
            // throw.
            if (!info.isMust)
            {
                return false;
            }

            return true;
        }

        private void ListAction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetButtonVisible();
        }
    }
}
