/*
 * Turns raw device alarm callbacks into alarm records for the interface. DealDeviceAlarm maps the
 * SDK handle to a device id, checks the gateway, and finds the monitored object; for an NVR it
 * finds the sub-camera bound to the first flagged channel. A miss at any lookup drops the alarm,
 * and object or channel misses also log an error. The resolved DeviceAlarmLocal goes to
 * AlarmDatadeliver, which builds a LocalDeviceAlarmBinding and raises NotifyAlarmToInterFace.
 */
using System;
using System.Linq;
using LanmeRix.ObjM.Model;
using FenroRen;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Manager;
using GARNOVIA.Common;
using TelsaFen.Common;
using FenroRen.ObjM.JsObj;
using LanmeRix.ObjM.JsObj;
using LanmeRix.ObjM.VM;
using FenroRen.Alarm.Model;

namespace LanmeRix.ObjM.Manager
{
    public class LocalAlarmViewManager : ManagerRemote
    {
        private static LocalAlarmViewManager _Instance = new LocalAlarmViewManager();
       
        public static LocalAlarmViewManager Instance
        {
            get { return LocalAlarmViewManager._Instance; }
        }
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so timer_Tick runs off the
        /// UI thread.
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        ///  告警通知事件
        /// </summary>
        public event EventHandler NotifyAlarmToInterFace;

         public void InitFunc()
         {
             timer = new System.Timers.Timer();
             timer.Interval = 500;
             timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Tick);
             timer.Start();
         }

        private void timer_Tick(object sender, EventArgs e)
        {
            AlarmDatadeliver(null);
        }

        
        #region 处理设备告警信息

        public void DealDeviceAlarm(int DEVHANDLE, DEVICE_ALARMER_INFO pAlarmInfo, DEVICE_ALARM_COMM alarmDeviceInfo, string alarmType)
        {
            // A result of "-1" means the handle has no mapped device, and the alarm is dropped
            // without logging.
            string Devid = FenroRen.ObjM.Manager.ObjCfgManager.Instance.GetSdkIdMapId(DEVHANDLE);//得到设备的GatewayId
            LogHelper.Info("--------------", "dwChannelCount = " + alarmDeviceInfo.dwChannelCount + ", chn = " + alarmDeviceInfo.byChannel);
            if (Devid != "-1")
            {
                // FirstOrDefault over the dictionary pairs yields a default pair whose Value is
                // null when no key matches, so an unknown gateway drops the alarm silently.
                JsGatewayInfoForDevlogin gww = ObjCfgManager.Instance.GatewayInfoCache.Where(i => i.Key == Devid).FirstOrDefault().Value;
                if (gww != null)
                {
                    
                        DeviceAlarmLocal DA = new DeviceAlarmLocal();
                        DEVICE_ALARMER_INFO tem = pAlarmInfo;
                        DA.DEVHANDLE = DEVHANDLE;
                        DA.AlarmId = alarmType;
                        // Channel is the index of the first byChannel entry equal to 1, or 0 when
                        // there is none. Example: byChannel {0, 0, 1, 1} gives 2.
                        int j = 0;
                        for (int i = 0; i < alarmDeviceInfo.byChannel.Length; i++)
                        {
                            if (alarmDeviceInfo.byChannel[i] == 1)
                            {
                                j = i;
                                break;
                            }
                        }
                        DA.DeviceId = Devid;
                        DA.Channel = j;
                        FenroRen.ObjM.VM.ObjMonitoredVM omVM = null;
                        ObjCfgManager.Instance.ObjWorthCache.TryGetValue(DA.DeviceId, out omVM);
                        if (omVM != null)
                        {
                            // Catalog is compared upper-cased, so "nvr" also matches. An NVR alarm
                            // is reported against the camera routed to that channel rather than
                            // against the recorder.
                            if (omVM.Model.Template.Catalog.ToUpper() == "NVR" && j >= 0)
                            {
                                string realchannelSN = DA.DeviceId + "-" + j.ToString();

                                JsRouter jsNvrSubCamera = null;
                                // The router cache is locked while it is searched. A match needs
                                // the router's gateway id to equal the device id and its mapped
                                // SDK channel to equal the channel number as text.
                                lock (ObjCfgManager.Instance.JsRouterCache)
                                {
                                    jsNvrSubCamera = ObjCfgManager.Instance.JsRouterCache.Where(x => x.Value.gatewayId == DA.DeviceId && x.Value.mapSDK_channel == j.ToString()).FirstOrDefault().Value;
                                }
                                if (jsNvrSubCamera != null)
                                {
                                    FenroRen.ObjM.VM.ObjMonitoredVM omVMNVRName =  ObjCfgManager.Instance.FindWorthObj(jsNvrSubCamera.objId);
                                    if (omVMNVRName != null)
                                    {
                                        DA.ObjVm = omVMNVRName;
                                    }
                                    else
                                    {
                                        LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Nvr Channel Info" + DA.DeviceId + DA.Channel);
                                        return;
                                    }
                                }
                                else
                                {
                                    LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Nvr Channel Info" + DA.DeviceId + DA.Channel);
                                    return;
                                }
                            }
                            else
                            {
                                DA.ObjVm = omVM;
                            }
                            // For an NVR this is the sub-camera's name.
                            DA.DeviceName = DA.ObjVm.Name;
                        }
                        else
                        {
                            LogHelper.Error("Error：DealFaceAlarmHK:", "Can not get Device Info" + DA.DeviceId + DA.Channel);
                            return;
                        }
                           
                           //视图告警
                        AlarmDatadeliver(DA);

                           
                }
            }
        }
        #endregion

        #region 过滤数据，推送到响应的视图
        ///<summary>
        ///过滤数据，推送到响应的视图
        ///</summary>
        ///<param name="DA">设备信息</param>
        private void AlarmDatadeliver(DeviceAlarmLocal DA)
        {
             // Alarms without a resolved object are ignored.
             if (DA == null || DA.ObjVm == null)
             {
                 return;
             }

             LocalDeviceAlarmBinding alarmViewBin = new LocalDeviceAlarmBinding();
             // AreaName comes from the object's parent node, so the model must have a Parent.
             alarmViewBin.AreaName = DA.ObjVm.Model.Parent.Name;
             alarmViewBin.DeviceId = DA.DeviceId;
             alarmViewBin.DeviceName = DA.DeviceName;
             alarmViewBin.AlarmTypeId = DA.AlarmId;
             // The time is the local delivery time formatted as text, not a time reported by the
             // device, and every alarm gets level Two.
             alarmViewBin.AlarmTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
             alarmViewBin.AlarmLevel = (int)LanmeRix.ObjM.JsObj.ALARMLEVEL.Two;

                //无条件推送
                if (NotifyAlarmToInterFace != null)
                {
                    // The binding is passed as the sender with null event args, and every alarm
                    // that reaches this point is raised.
                    NotifyAlarmToInterFace(alarmViewBin, null);
                }

        }
        #endregion
    }
}
