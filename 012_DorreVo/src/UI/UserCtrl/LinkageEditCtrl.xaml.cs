/*
 * Edits one alarm-sample linkage whose view model, a JsAlarmSampleLinkageVM, comes in through
 * DataContext. Three radio buttons choose how the linkage targets objects. Each writes the
 * areaTarget and objTarget types on the view model's Model and shows or hides the two condition
 * panels, conditionone and conditiontwo. The rule button opens a modal WRulesEdit on the same
 * DataContext and then refreshes the rule combo box. CheckError pushes that combo box's items
 * binding back to its source.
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
    /// LinkageEditCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class LinkageEditCtrl : UserControl
    {
        public LinkageEditCtrl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_Checked(object sender, RoutedEventArgs e)
        {

        }

         

        /// <summary>
        /// Writes the rule combo box's current ItemsSource value back to the bound view model. The
        /// result is always true, so a caller cannot use it to reject input.
        /// </summary>
        public bool CheckError()
        {
            RuleCombobox.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateSource();

            return true;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {

        }

        private void RuleCombobox_Drop(object sender, DragEventArgs e)
        {

        }

        private void RuleCombobox_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void EditRuleButton_Click(object sender, RoutedEventArgs e)
        {

            JsAlarmSampleLinkageVM dataVM = this.DataContext as JsAlarmSampleLinkageVM;
            LINKAGE_POS pos = LINKAGE_POS.CLIENT;

            if (dataVM != null)
            {
            }

            // The rules dialog gets the CLIENT position and this control's own DataContext, so its
            // edits act on the same view model this control shows.
            WRulesEdit ulesEdit = new WRulesEdit(pos);

            ulesEdit.DataContext = this.DataContext;
            ulesEdit.Owner = Application.Current.MainWindow;
            // ShowDialogEx blocks until the dialog closes. The combo box's IsEnabled binding is
            // then re-read so it matches whatever the dialog left in the shared view model.
            bool? result = ulesEdit.ShowDialogEx(true);

            this.RuleCombobox.GetBindingExpression(ItemsControl.IsEnabledProperty).UpdateTarget();


            if (result ?? false)
            {
                if(dataVM!=null)
                {
                }
            }
        }

        private void RadioButtonSingle_Click(object sender, RoutedEventArgs e)
        {
          
           
            this.conditionone.Visibility = Visibility.Collapsed;
            this.conditiontwo.Visibility = Visibility.Visible;

            // DataContext must be a JsAlarmSampleLinkageVM whose Model has target, areaTarget and
            // objTarget set, or the next line throws. Single mode targets all areas with area id
            // -1 and one object by id.
            JsAlarmSampleLinkageVM dataVM = this.DataContext as JsAlarmSampleLinkageVM;
            dataVM.Model.target.areaTarget.type = OBJ_TARGET_TYPE.TO_ALL;
            dataVM.Model.target.areaTarget.id = -1;

            dataVM.Model.target.objTarget.type = OBJ_TARGET_TYPE.TO_ID;
            this.conditiontwo.HideCondition();
        }


        private void RadioButtonMulti_Click(object sender, RoutedEventArgs e)
        {
            


            this.conditionone.Visibility = Visibility.Visible;
            this.conditiontwo.Visibility = Visibility.Visible;

            // Unlike single mode, the area id is not reset here, and both targets become TO_ALL.
            JsAlarmSampleLinkageVM dataVM = this.DataContext as JsAlarmSampleLinkageVM;
            dataVM.Model.target.areaTarget.type = OBJ_TARGET_TYPE.TO_ALL;
            dataVM.Model.target.objTarget.type = OBJ_TARGET_TYPE.TO_ALL;

            this.conditiontwo.ShowCondition();
        }


        private void RadioButtonAll_Click(object sender, RoutedEventArgs e)
        {
            this.conditionone.Visibility = Visibility.Collapsed;
            this.conditiontwo.Visibility = Visibility.Collapsed;

            

           
            // The targets are set exactly as in multi mode. Only the panel visibility differs
            // between the two modes.
            JsAlarmSampleLinkageVM dataVM = this.DataContext as JsAlarmSampleLinkageVM;

            dataVM.Model.target.areaTarget.type = OBJ_TARGET_TYPE.TO_ALL;
            dataVM.Model.target.objTarget.type = OBJ_TARGET_TYPE.TO_ALL;
            this.conditiontwo.ShowCondition();
        }
    }
}
