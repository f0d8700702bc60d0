/*
 * Shows alarm configuration for a monitored device and its measurements and saves edits back.
 * Device settings go to AlarmManager.EditDeviceConfig, and measurement settings go to
 * ParamCtrl.Ctrl as "setAlarmMeteCfg" with four key/value pairs. GetMetesConfig runs from the
 * refresh button or a grid double-click; it stores the selected measurement in AlarmMete and binds
 * its alarm option to grpMonitorMetesAlarmConfig. SaveMeteConfig_Click reads both of these, so a
 * measurement must be loaded before it is saved. Results are shown in modal MsgDialogs owned by
 * the main window.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using SolteVan.Windows;
using GARNOVIA.Common;
using PelvaTro.Interface;
using FenroRen.ObjM.Model;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.JsObj;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using FenroRen.Template.Model;

namespace NorvoNix.UI
{
    /// <summary>
    /// DeviceInfoCtrl.xaml 的交互逻辑
    /// </summary>
        [System.ComponentModel.DesignTimeVisible(false)]
    public partial class DeviceInfoCtrl : UserControl, INavigationControl
    {
        /// <summary>
        /// Measurement whose alarm settings are being edited. GetMetesConfig assigns it from the
        /// dgAlarmMetes selection, and a load with no row selected sets it back to null.
        /// </summary>
        private VMObjBase<MeteInstance> AlarmMete;
        private bool _IsConstructionState = false;
        public bool IsConstructionState
        {
            get { return _IsConstructionState; }
            // Assigns only when the value differs and raises no change notification, so bindings
            // are not told about updates.
            set
            {
                if (_IsConstructionState != value)
                {
                    _IsConstructionState = value;
                }
            }
        }

        public DeviceInfoCtrl()
        {
            InitializeComponent();
            List<bool> list = new List<bool>();
            list.Add(true);
            list.Add(false);
        }

        
        
        private void grdDeviceList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            VMObjBase<ObjMonitored> objValue = grdDeviceList.SelectedItem as VMObjBase<ObjMonitored>;
        }

        /// <summary>
        /// Returns the grid's selected row as a measurement view model, or null when nothing is
        /// selected or the row is of another type.
        /// </summary>
        private VMObjBase<MeteInstance> GetMeteInstance(DataGrid dataGrid)
        {
            return dataGrid.SelectedItem as VMObjBase<MeteInstance>;
        }


        public void Clear()
        {
        }

        public void OnNavigateChanged()
        {
            
        }

        public void SetCurrentVM(ObjMonitoredVM objVM)
        {
        }

        /// <summary>
        /// Sends the configuration bound to grpMonitorDeviceAlarmConfig as a one-element list, the
        /// shape EditDeviceConfig takes. If that DataContext is not a JsAlarmDeviceConfig, the cast
        /// gives null and the list holds a single null entry.
        /// </summary>
        private void SaveDeviceConfig_Click(object sender, RoutedEventArgs e)
        {
            JsAlarmDeviceConfig config = grpMonitorDeviceAlarmConfig.DataContext as JsAlarmDeviceConfig;
            List<JsAlarmDeviceConfig> liConfig = new List<JsAlarmDeviceConfig>();
            liConfig.Add(config);
            string ret = AlarmManager.Instance.EditDeviceConfig(liConfig);

            // Only the exact, case-sensitive string "Success" counts as success; any other reply,
            // including null, shows the LNG_CustomKey502 warning.
            if (ret == "Success")
            {
                MsgDialog notice = new MsgDialog()
                {
                    MsgBoxImage = MessageBoxImage.Asterisk,
                    Message = IsFitLanguageService.GetString("LNG_CustomKey501"),
                    Owner = Application.Current.MainWindow
                };
                notice.ShowDialog();
            }
            else
            {
                MsgDialog notice = new MsgDialog()
                {
                    MsgBoxImage = MessageBoxImage.Exclamation,
                    Message = IsFitLanguageService.GetString("LNG_CustomKey502"),
                    Owner = Application.Current.MainWindow
                };
                notice.ShowDialog();
            }
           
            return;
        }

        private void RefreshDeviceConfig_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Saves measurement alarm settings by one of two paths, each sending the same four keys in
        /// the same order. With no JsAlarmMeteConfig bound, the values come straight from the input
        /// controls; otherwise they come from the bound object. Success shows LNG_CustomKey501 and
        /// failure shows LNG_CustomKey505.
        /// </summary>
        private void SaveMeteConfig_Click(object sender, RoutedEventArgs e)
        {
            JsAlarmMeteConfig config = grpMonitorMetesAlarmConfig.DataContext as JsAlarmMeteConfig;
            if (config == null)
            {
                List<KeyValue> IsValueItem = new List<KeyValue>();

                // Text is sent as typed, with no parsing or range check: "30" in tbAlarmDelay goes
                // out as "30", and an empty box goes out as an empty string.
                IsValueItem.Add(new KeyValue("alarmDelay", tbAlarmDelay.Text));
                // Sends the level chosen in the combo, and "-1" when nothing is selected.
                IsValueItem.Add(new KeyValue("alarmLevel", levelChoose.SelectedItem != null ? levelChoose.SelectedItem.ToString() : "-1"));
                IsValueItem.Add(new KeyValue("highThreshold", tbHighTreshold.Text));
                IsValueItem.Add(new KeyValue("lowThreshold", tbLowThreshold.Text));

                bool ret = ParamCtrl.Ctrl(this.AlarmMete, "setAlarmMeteCfg", null, IsValueItem);
                if (ret == true)
                {
                    MsgDialog notice = new MsgDialog()
                    {
                        MsgBoxImage = MessageBoxImage.Asterisk,
                        Message = IsFitLanguageService.GetString("LNG_CustomKey501"),
                        Owner = Application.Current.MainWindow
                    };
                    notice.ShowDialog();
                }
                else
                {
                    MsgDialog notice = new MsgDialog()
                    {
                        MsgBoxImage = MessageBoxImage.Exclamation,
                        Message = IsFitLanguageService.GetString("LNG_CustomKey505"),
                        Owner = Application.Current.MainWindow
                    };
                    notice.ShowDialog();
                }
                
                // Returning here keeps the bound-object path below from sending a second save.
                return;
            }

            {
                // alarmDelay and alarmLevel are converted with ToString, while the two thresholds
                // are handed to KeyValue as they are on the config.
                List<KeyValue> IsValueItem = new List<KeyValue>();
                IsValueItem.Add(new KeyValue("alarmDelay", config.alarmDelay.ToString()));
                IsValueItem.Add(new KeyValue("alarmLevel", config.alarmLevel.ToString()));
                IsValueItem.Add(new KeyValue("highThreshold", config.highThreshold));
                IsValueItem.Add(new KeyValue("lowThreshold", config.lowThreshold));

                bool ret = ParamCtrl.Ctrl(this.AlarmMete, "setAlarmMeteCfg", null, IsValueItem);
                if (ret == true)
                {
                    MsgDialog notice = new MsgDialog()
                    {
                        MsgBoxImage = MessageBoxImage.Asterisk,
                        Message = IsFitLanguageService.GetString("LNG_CustomKey501"),
                        Owner = Application.Current.MainWindow
                    };
                    notice.ShowDialog();
                }
                else
                {
                    MsgDialog notice = new MsgDialog()
                    {
                        MsgBoxImage = MessageBoxImage.Exclamation,
                        Message = IsFitLanguageService.GetString("LNG_CustomKey505"),
                        Owner = Application.Current.MainWindow
                    };
                    notice.ShowDialog();
                }
            }
        }

        private void RefrshMeteConfig_Click(object sender, RoutedEventArgs e)
        {
            GetMetesConfig();
        }
        
        private void dgMonitoredMetes_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            GetMetesConfig();
        }

        /// <summary>
        /// Maps the station inputs onto a ConstSetParam. Combo index 0 gives constSts 1, and any
        /// other index, including -1 when nothing is selected, gives 0. A checked ClearAlarmRB
        /// gives alarmOption 0; unchecked or null gives 1.
        /// </summary>
        private void SaveStationConfig_Click(object sender, RoutedEventArgs e)
        {
            ConstSetParam param = new ConstSetParam();
            if (ConstructionStateChoose.SelectedIndex == 0)
            {
                param.constSts = 1;
            }
            else
            {
                param.constSts = 0;
            }

            if (ClearAlarmRB.IsChecked == true)
            {
                param.alarmOption = 0;
            }
            else
            {
                param.alarmOption = 1;
            }
        }

        private void RefreshStationConfig_Click(object sender, RoutedEventArgs e)
        {
            GetStationConfig();
        }

        private void GetStationConfig()
        {
        }

        /// <summary>
        /// Stores the selected row in AlarmMete and stops when there is none. It then enables the
        /// threshold panels where allowed, fills the name and id, binds the alarm option and
        /// refills the level list.
        /// </summary>
        private void GetMetesConfig()
        {
                
            this.AlarmMete = dgAlarmMetes.SelectedItem as VMObjBase<MeteInstance>;
            if (this.AlarmMete == null)
                return;
            // Threshold panels are enabled only for a measurement whose source logic measurement
            // has DataType INT_TYPE.
            if (string.IsNullOrEmpty(this.AlarmMete.Model.MeteTemplate.SourceMeteId) == false)
            {
                ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(this.AlarmMete.Model.Obj.Id);
                VMObjBase<MeteInstance> vm = obj.FindLogicMete(this.AlarmMete.Model.MeteTemplate.SourceMeteId);

                if (vm != null && vm.Model.MeteTemplate.DataType == DATATYPE.INT_TYPE)
                {
                    // Nothing here sets these panels back to disabled, so they keep their earlier
                    // state when a later measurement does not qualify.
                    spHighTreshold.IsEnabled = true;
                    spLowThreshold.IsEnabled = true;
                }
            }

            this.alarmName.Text = this.AlarmMete.Model.Name;
            this.metealarmId.Text = this.AlarmMete.Model.Id;
            // If the reply's option is not a JsAlarmMeteConfig, the DataContext ends up null, as
            // it does when the reply is null, and saving then reads the input controls.
            JsDataQueryEx resp = ObjCfgManager.Instance.RefreshAlarmOption(this.AlarmMete.Model.Obj.Id, this.AlarmMete.Model.Id, false);
            if (resp != null)
            {
                JsAlarmMeteConfig management = resp.option as JsAlarmMeteConfig;
                grpMonitorMetesAlarmConfig.DataContext = management;
            }
            else
            {
                grpMonitorMetesAlarmConfig.DataContext = null;
            }
            

            // Levels 1 to 5 are offered as ints, so on the input-control save path picking 3 sends
            // "3".
            List<int> list = new List<int>();
            list.Add(1);
            list.Add(2);
            list.Add(3);
            list.Add(4);
            list.Add(5);

            this.levelChoose.ItemsSource = list;
        }

        private void dgMonitoredMetes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            GetMetesConfig();
        }
    }
}
