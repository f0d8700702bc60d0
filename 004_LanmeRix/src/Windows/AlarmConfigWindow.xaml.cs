/*
 * A dialog that edits one alarm configuration held by its DataContext view model. Loading fills
 * the level picker, OK passes the view model's Model to the shared AlarmManager instance and
 * closes with a true result, and Cancel closes with false.
 */
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using SolteVan.Ctrl;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FenroRen.Alarm.Manager;

namespace LanmeRix.Windows
{
    /// <summary>
    /// AlarmConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmConfigWindow : IsFitWindow
    {
        public AlarmConfigWindow(string name="")
        {
            // meteName is assigned before InitializeComponent runs, so it already holds the passed
            // name (empty by default) while the XAML is built.
            meteName = name;
            InitializeComponent();
        }

        public string meteName { get; set; }
        #region UI事件

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OK_Click(object sender, RoutedEventArgs e)
        {
            JsAlarmMeteConfigVM pea = DataContext as JsAlarmMeteConfigVM;
            // The dialog result is set only after EditMeteAlarmConfig returns, so the window
            // closes only once the edit has been handed to the manager.
            AlarmManager.Instance.EditMeteAlarmConfig( pea.Model );
            this.DialogResult = true;
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The level choices are the integers 1 to 5 in ascending order, rebuilt and assigned
            // to levelChoose on each Loaded event.
            List<int> choose = new List<int>();
            choose.Add(1);
            choose.Add(2);
            choose.Add(3);
            choose.Add(4);
            choose.Add(5);
            levelChoose.ItemsSource = choose;
        }
        #endregion
    }
}
