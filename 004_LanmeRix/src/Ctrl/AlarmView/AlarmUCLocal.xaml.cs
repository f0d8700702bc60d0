/*
 * Displays local alarms bound to a private AlarmUCLocalVM that the control creates and owns.
 * Dispose forwards to the view model's dispose.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using FenroRen.ObjM.VM;

using LanmeRix.ObjM.VM;

namespace LanmeRix.Ctrl.AlarmView
{
    /// <summary>
    /// 本地告警
    /// </summary>
    public partial class AlarmUCLocal : UserControl
    {
        public AlarmUCLocal()
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        /// <summary>
        /// One view model per control instance, created before the constructor body assigns it as
        /// DataContext.
        /// </summary>
        private AlarmUCLocalVM vm = new AlarmUCLocalVM();


        private void alarmDataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
          
        }

        public void Dispose()
        {
            vm.dispose();
        }



    }
}
