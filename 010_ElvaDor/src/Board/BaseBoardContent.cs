/*
 * Base control for a board tile tied to one meter instance, which subclasses extend by supplying
 * CtrlName and MeteType. Assigning MeteInstance also makes it the DataContext, so bindings in
 * derived views follow the assigned instance. Left mouse presses are raised again as OnClicked
 * with this control as sender. GetMeteAlarm finds the monitored object that owns the meter and
 * keeps only that meter's alarms.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using ElvaDor.ConstDef;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ElvaDor.Board
{
    [DesignTimeVisible(false)]
    public partial class BaseBoardContent : UserControl
    {
        private VMObjBase<MeteInstance> meteInstance;
        private BoardSizeEnm sizeEnm;

        public event EventHandler OnClicked;

        public virtual string CtrlName { get; }

        public virtual METETYPE MeteType { get; }

        public VMObjBase<FenroRen.ObjM.Model.MeteInstance> MeteInstance
        {
            get
            {
                return this.meteInstance;
            }
            set
            {
                // The comparison is by reference, so DataContext is reassigned only when a
                // different instance object is set.
                if ((object)this.meteInstance != (object)value)
                {
                    this.meteInstance = value;
                    this.DataContext = this.meteInstance;
                }
            }
        }

        public DataChannel DataChannel { get; set; }

        public BoardSizeEnm SizeEnm
        {
            get
            {
                return this.sizeEnm;
            }
            set
            {
                this.sizeEnm = value;
            }
        }

        public BaseBoardContent()
        {
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.BaseBoardContent_MouseLeftButtonDown);
        }

        private void BaseBoardContent_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.OnClicked != null)
            {
                // The mouse arguments are passed on as plain EventArgs, and the sender is this
                // control rather than the original event source.
                this.OnClicked((object)this, (EventArgs)e);
            }
        }

        public static bool IsBeginAlarm(string alarmValue)
        {
            // Matches "BEGIN" in any letter case, or exactly "1". For example, "begin" gives true,
            // while "0", " 1" and null give false.
            return "BEGIN".Equals(alarmValue, StringComparison.OrdinalIgnoreCase) || "1".Equals(alarmValue);
        }

        protected List<FenroRen.Alarm.VM.AlarmVM> GetMeteAlarm()
        {
            List<FenroRen.Alarm.VM.AlarmVM> list = new List<FenroRen.Alarm.VM.AlarmVM>();
            if (this.MeteInstance != null)
            {
                // The lookup uses the Id of the object that owns the meter, not the meter's own
                // Id.
                FenroRen.ObjM.VM.ObjMonitoredVM objMonitoredVm = ObjCfgManager.Instance.FindWorthObj(this.MeteInstance.Model.Obj.Id);
                if (objMonitoredVm != null)
                {
                    list = objMonitoredVm.GetAllAlarms();
                    // If GetAllAlarms returns null, list stays null and the method returns null
                    // rather than an empty list.
                    if (list != null)
                        list = (
                            from alarm in list
                            where alarm.MeteVM.Model.Id == this.MeteInstance.Model.Id
                            select alarm).ToList<FenroRen.Alarm.VM.AlarmVM>();
                }
            }
            // An empty list comes back when no meter instance is set or when no monitored object
            // is found.
            return list;
        }
    }
}
