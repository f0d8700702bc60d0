/*
 * Code-behind for a window that edits a linkage view model taken from its DataContext.
 * Function-bar keys F1 and F2 call the OK and Cancel handlers, so key presses and buttons follow
 * one path. OK reads the view model's Error text and shows it in an error box when it is not
 * blank. Cancel ends the window with a false DialogResult.
 */
using SolteVan;
using SolteVan.Windows;
using DorreVo.VM;
using System;
using System.Windows.Controls;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// WLinkageEdit.xaml 的交互逻辑
    /// </summary>
    public partial class WLinkageEdit
    {
        public WLinkageEdit()
        {
            InitializeComponent();
            // Both handlers are called with null sender and args here, so neither may rely on
            // those arguments.
            this.funcBar.F1_Action = () => OK_Click(null, null);
            this.funcBar.F2_Action = () => Cancel_Click(null, null);
        }

        /// <summary>
        /// 是否更新
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// 声音联动
        /// </summary>
        public JsAlarmSampleLinkageVM Linkage
        {
            // This is null when DataContext is unset or of another type, so DataContext must be
            // set before OK runs.
            get { return this.DataContext as JsAlarmSampleLinkageVM; }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Null, empty or whitespace-only Error counts as valid input; any other text is shown
            // to the user.
            var err = Linkage.Error;
            if (string.IsNullOrWhiteSpace(err))
            {
            }
            else
            {
                MsgBox.Error(err);
            }
        }

        /// <summary>
        /// 联动窗体的验证事件
        /// </summary>
        /// <param name="sender">触发验证控件</param>
        /// <param name="e">验证事件e</param>
        private void ItemError(object sender, ValidationErrorEventArgs e)
        {
            var err = LinkageCtrl.CheckError();
            if (e.Action == ValidationErrorEventAction.Added)
            {

            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        private void Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // In WPF, setting DialogResult closes a window opened with ShowDialog and returns
            // false to the caller.
            this.DialogResult = false;
        }

        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}
