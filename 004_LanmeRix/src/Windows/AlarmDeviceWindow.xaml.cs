/*
 * A dialog that edits one device alarm configuration taken from its DataContext view model.
 * Loading offers true and false as state choices, OK sends the model to the shared AlarmManager
 * instance and closes with a true result, and Cancel closes with false.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SolteVan.Ctrl;
using FenroRen.Alarm.VM;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;

namespace LanmeRix.Windows
{
    /// <summary>
    /// AlarmDeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmDeviceWindow : IsFitWindow
    {
        public AlarmDeviceWindow()
        {
            InitializeComponent();
        }
        #region UI Event

        /// <summary>
        /// OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OK_Click(object sender, RoutedEventArgs e)
        {
            JsAlarmDeviceConfigVM pea = DataContext as JsAlarmDeviceConfigVM;
            // EditDeviceConfig takes a list, so the single model being edited is wrapped in a
            // one-element list.
            List<JsAlarmDeviceConfig> config = new List<JsAlarmDeviceConfig>();
            config.Add(pea.Model);
            string flag = AlarmManager.Instance.EditDeviceConfig( config );
            this.DialogResult = true;
        }
        /// <summary>
        /// Cancel按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // StateChoose gets exactly two items, true then false, reassigned on each Loaded
            // event.
            List<bool> choose = new List<bool>();
            choose.Add(true);
            choose.Add(false);
            StateChoose.ItemsSource = choose;
        }
       
        #endregion
    }
}
