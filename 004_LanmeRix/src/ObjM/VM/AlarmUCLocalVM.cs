/*
 * Feeds a local alarm grid: device alarm events from AlarmManager are routed to
 * LocalAlarmViewManager, and each LocalDeviceAlarmBinding that manager sends back is inserted at
 * the top of ListAlarmBinding, the ItemsSource of the grid this object owns. Inserts run on the
 * grid's dispatcher and the list keeps at most 100 rows, newest first. dispose detaches only the
 * NotifyAlarmToInterFace handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using FenroRen.Alarm.Manager;
using LanmeRix.ObjM.Manager;
using LanmeRix.Ctrl.AlarmView;
using GARNOVIA.Common;
using LanmeRix.ObjM.Model;
using System.Windows;

namespace LanmeRix.ObjM.VM
{
    public class AlarmUCLocalVM : INotifyPropertyChanged
    {

        #region 属性定义
        ObservableCollection<LocalDeviceAlarmBinding> _listAlarmBinding = new ObservableCollection<LocalDeviceAlarmBinding>();
        public ObservableCollection<LocalDeviceAlarmBinding> ListAlarmBinding
        {
            get { return _listAlarmBinding; }
            set
            {
                _listAlarmBinding = value;
                Notify("ListAlarmBinding");
            }
        }
        AlarmDataUCLocal alarmDataUCLocalGrid = new AlarmDataUCLocal();
        public AlarmDataUCLocal AlarmDataUCLocalGrid
        {
            get { return alarmDataUCLocalGrid; }
            set { alarmDataUCLocalGrid = value; }
        }
        #endregion
        
        public AlarmUCLocalVM()
        {
            // Removing before adding keeps a single DealDeviceAlarm subscription when several
            // instances are built, because delegates to the same method on the same singleton
            // compare equal.
            AlarmManager.Instance.DeviceAlarmEvent -= new AlarmManager.AlarmEventCallBack(LocalAlarmViewManager.Instance.DealDeviceAlarm);
            AlarmManager.Instance.DeviceAlarmEvent += new AlarmManager.AlarmEventCallBack(LocalAlarmViewManager.Instance.DealDeviceAlarm);
            // Each instance adds its own handler, which stays attached until dispose is called.
            LocalAlarmViewManager.Instance.NotifyAlarmToInterFace += new EventHandler(Instance_NotifyAlarmToInterFace);
            
            // The grid is bound to the collection present now; replacing ListAlarmBinding later
            // does not reassign ItemsSource.
            this.AlarmDataUCLocalGrid.alarmDataGrid1.ItemsSource = this.ListAlarmBinding;
        }
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        /// <summary>
        /// 报警类型对象更新
        /// 通知层处理(AlarmForm 显示/界面闪烁)
        /// </summary>
        void Instance_NotifyAlarmToInterFace(object sender, EventArgs e)
        {
            // Senders of any other type, or null, are ignored, and the event arguments are not
            // used.
            if (sender != null)
            {
                if (sender is LocalDeviceAlarmBinding)
                {
                    LocalDeviceAlarmBinding devalarm = sender as LocalDeviceAlarmBinding;
                    // The insert is queued on the grid's dispatcher with BeginInvoke so the bound
                    // collection is changed on the UI thread without blocking the caller.
                    AlarmDataUCLocalGrid.Dispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            this.ListAlarmBinding.Insert(0, devalarm);
                            // With 100 rows, a new alarm makes 101 and the oldest, last row is
                            // removed, bringing the count back to 100.
                            if (this.ListAlarmBinding.Count > 100)
                            {
                                this.ListAlarmBinding.Remove(this.ListAlarmBinding.LastOrDefault());
                            }
                        }
                        )
                        );
                }   
            }
        }
        public void dispose()
        {
            // A new delegate for the same handler method compares equal to the one added in the
            // constructor, so it removes that one; the DeviceAlarmEvent subscription is left in
            // place.
            LocalAlarmViewManager.Instance.NotifyAlarmToInterFace -= new EventHandler(Instance_NotifyAlarmToInterFace);
        }

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
