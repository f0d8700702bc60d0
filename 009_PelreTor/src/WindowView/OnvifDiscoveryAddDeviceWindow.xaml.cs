/*
 * Creates devices found by ONVIF discovery as gateway objects, each with numbered channel
 * children. Btn_Add_Click first looks up stored cameras with the same IPs and asks whether to go
 * on. It then builds a fixed gateway template, validates the data view and calls saveObject with
 * OnvifEncoderToDB. saveObject stops device login retry and creates the devices one by one inside
 * a ProgressBox worker, reporting each success through NofityDeleteAddedDeviceEvent. Every exit
 * path of the worker closes the progress box and restarts login retry; a full run, a cancel or an
 * exception also log in again and close this window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using SolteVan.Ctrl;
using SolteVan.Windows;
using FenroRen.Template.Model;
using FenroRen.ObjM.Manager;
using PelreTor.Manager;
using TelsaFen.Common;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;

namespace PelreTor.WindowView
{
    /// <summary>
    /// OnvifDiscoveryAddDeviceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OnvifDiscoveryAddDeviceWindow : IsFitWindow
    {
      
        public delegate void NofityDeleteAddedDevice(OnvifEncoder encoder);

        /// <summary>
        /// Invoked from the progress worker with each encoder whose gateway was added; when it is
        /// null, no one is notified.
        /// </summary>
        public NofityDeleteAddedDevice NofityDeleteAddedDeviceEvent;
      
        /// <summary>
        /// Devices to create, set or filled from outside through OnvifEncoderToDB; Btn_Add_Click
        /// does nothing while the list is empty.
        /// </summary>
        private List<OnvifEncoder> m_OnvifEncoderToDB = new List<OnvifEncoder>();

        /// <summary>
        /// Static, so it is fetched from ConfigManager once, when the type is first initialised.
        /// </summary>
        private static ObjTemplate onviftemplate = ConfigManager.Instance.GetTemplateById("d6e15ff9-1266-4239-88cf-76d7fddf7a7d");
       
        /// <summary>
        /// Set by the cancel callback or by an exception; the worker checks it at the top of each
        /// device.
        /// </summary>
        private bool createDevBreakFlag = false;
        /// <summary>
        /// Receives the id of each object that AddMonitored creates; channel adds overwrite it, so
        /// the gateway id is copied out first.
        /// </summary>
        private string tmp_outdevid = "-1";

        /// <summary>
        /// Holds the gateway relation of the device currently being created; channel monitored
        /// names are built from it.
        /// </summary>
        private ObjRelation createDevObjRela = null;   

        public OnvifDiscoveryAddDeviceWindow()
        {
            InitializeComponent();         
        }
 
        public List<OnvifEncoder> OnvifEncoderToDB
        {
            get
            {               
                return m_OnvifEncoderToDB;
            }
            set
            {
                m_OnvifEncoderToDB = value;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
        }

        private void winclose(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Btn_Add_Click(object sender, RoutedEventArgs e)
        {
            //检查是否有重复设备
            if (OnvifEncoderToDB.Count > 0)
            {
                string strIP = string.Empty;
                foreach (var editmodle in OnvifEncoderToDB)
                {
                    if (editmodle == null)
                    {
                        continue;
                    }
                    strIP += ",'" + (editmodle.ip ?? string.Empty).Replace("'", "''") + "'";
                }
                List<GateWayExUUID> lstCameras = null;
                if (!string.IsNullOrEmpty(strIP))
                {
                    strIP = strIP.Substring(1);
                    // The lookup below writes into this variable through out; when that leaves it
                    // empty, the duplicate check is skipped and lstCameras stays null.
                    string strSQLStatement = "select 1 ret";//暂时为了兼容所有DB
                    FenroRen.User.Mananger.SqlManager.Instance.SQLdefineCache.TryGetValue("GetCameraByIpBat", out strSQLStatement);
                    if (!string.IsNullOrEmpty(strSQLStatement))
                    {
                        // The quoted IP list is passed as the first format argument of the cached
                        // statement.
                        strSQLStatement = string.Format(strSQLStatement, strIP);
                        lstCameras = FenroRen.ManagerBase.SqliteOper.Instance.GetLstFromDB<GateWayExUUID>(strSQLStatement);
                    }
                }
                if (lstCameras != null)
                {
                    string result = string.Empty;
                    foreach (var item in lstCameras)
                    {
                        result += " " + item.ip + " (" + item.name + "),";
                    }
                    if (!string.IsNullOrEmpty(result))
                    {
                        // Any answer but Yes leaves without creating anything.
                        if (MsgBox.Question("Ip: " + result + " 己存在，是否继续添加？") != MessageBoxResult.Yes)
                        {
                            return;
                        }
                    }
                }

                OnvifDiscoveryDeviceExtend DeviceExtend = ctrlOnvifDiscoveryDataView.DeviceExtendInfo;
                // Works on the clone() result, so the template set next is attached to it and not
                // to the view's DeviceExtendInfo.
                var DeviceExtend2 = DeviceExtend.clone();

                // Fixed gateway template; saveObject later replaces its Id with each encoder's
                // StrType and sets Type again.
                var config = new ObjTemplate();
                {
                    config.Catalog = "DOMECAMERA";
                    config.Id = "WJA_NVR";
                    config.Name = "MSIP_IPC";
                    config.SdkConnectType = "4100";
                    config.Type = TEMPLATETYPE.GATEWAY;
                }

                DeviceExtend2.DeviceTemplate = config;

                if (DeviceExtend2 == null)
                {
                    return;
                }

                // Nothing is saved unless the data view's own validation passes, and this check
                // runs only after the duplicate prompt.
                if (!ctrlOnvifDiscoveryDataView.CheckValidate())
                {
                    return;
                }

                saveObject(DeviceExtend2.DeviceTemplate, m_OnvifEncoderToDB, DeviceExtend2);
            }
        }

        //添加到对象库，执行添加操作执行
        public void saveObject(FenroRen.Template.Model.ObjTemplate templateinfo, List<OnvifEncoder> OnvifEncoderToDB, OnvifDiscoveryDeviceExtend DeviceExtend)
        {
            // A null list returns before login retry is stopped, so nothing needs to be restored.
            if (OnvifEncoderToDB == null)
            {
                return;
            }
 
            {
                //停止更新设备状态
                FenroRen.ObjM.Manager.ObjCfgManager.Instance.StopdevLoginRetry();
                
                //创建进度
                int totalDevCnt = OnvifEncoderToDB.Count;
                // TotalValue is the device count; the bar advances by one per gateway added, and
                // CurrentValue is reported on failure as the number created.
                var progressInfo = new ProgressInfo()
                {
                    Title = IsFitLanguageService.GetString("LNG_SaveDevice"),
                    Message = IsFitLanguageService.GetString("LNG_SaveDeviceWaiting"),
               
                    TotalValue = totalDevCnt
                };

                // The first lambda runs as the progress worker; the second is the cancel callback,
                // which only raises createDevBreakFlag, so a cancel takes effect before the next
                // device, not in the middle of one.
                ProgressBox.Show(progressInfo, //进度框
                    obj => //这个是线程
                    {
                        // Reset at the start of each run so that a flag left from an earlier run
                        // does not stop this one.
                        createDevBreakFlag = false; //创建设备中止标志
                       
                        // i runs from 1 so the last device is detected by i == totalDevCnt; the
                        // list itself is read at i - 1.
                        for (int i = 1; i <= totalDevCnt; i++)
                        {
                            try
                            {
                                if (createDevBreakFlag)
                                {
                                    break;
                                }

                                //创建设备
                                OnvifEncoder editmodle = OnvifEncoderToDB[i - 1];
                                // The same template object is reused for every device and only its
                                // Id is changed. The channel loop below uses its own template, so
                                // each device starts from the shared template.
                                templateinfo.Id = editmodle.StrType;
                                templateinfo.Type = TEMPLATETYPE.GATEWAY;

                                // The gateway is placed under DeviceExtend.ParentId, and the
                                // encoder's Name is copied into the display name, the monitored
                                // name and Monitored.Name.
                                createDevObjRela = new ObjRelation(templateinfo,
                                                                  ConfigManager.Instance.CurrentViewName,
                                                                  DeviceExtend.ParentId,
                                                                  null);
                                createDevObjRela.BasicProperty.ParentId = DeviceExtend.ParentId;
                                createDevObjRela.ParentId = DeviceExtend.ParentId;
                                createDevObjRela.BasicProperty.MonitoredName = editmodle.Name;
                                createDevObjRela.DisplayName = editmodle.Name;
                                createDevObjRela.Monitored.Name = editmodle.Name;

                                createDevObjRela.GatewayProperty.ip = editmodle.ip;
                                // Every device gets its own port.
                                createDevObjRela.GatewayProperty.port = editmodle.port;
                                createDevObjRela.GatewayProperty.userName = DeviceExtend.userName;
                                // A null or empty password is stored as an empty string; all
                                // devices share the user name and password from DeviceExtend.
                                createDevObjRela.GatewayProperty.pswd = String.IsNullOrEmpty(DeviceExtend.pswd) ? "" : DeviceExtend.pswd;
                                createDevObjRela.GatewayProperty.uuid = editmodle.UUID;

                                // The gateway is added with index 1; its new id comes back in
                                // tmp_outdevid and its error, if any, in tmpErr, which alone
                                // decides whether the device counts as added.
                                var tmpErr = ConfigManager.Instance.AddMonitored(createDevObjRela, 1, out tmp_outdevid);

                                //添加NVR通道
                                if (editmodle.Channelcnt > 0)
                                {
                                    // Copied before the channel loop because each channel's
                                    // AddMonitored call overwrites tmp_outdevid.
                                    string gatewayid = tmp_outdevid;
                                    for (int j = 1; j <= editmodle.Channelcnt; j++)
                                    {
                                        var subobjRela = new ObjRelation(new ObjTemplate()
                                        {
                                            Id = "NVRCHANNEL",
                                            Type = TEMPLATETYPE.MODULE,
                                            Catalog = "CHANNEL"
                                        },
                                                ConfigManager.Instance.CurrentViewName,
                                                gatewayid.ToString(),
                                                null);

                                        #region 通道结点基本信息赋值

                                        // Channels are numbered from 1: a gateway named Cam with
                                        // Channelcnt 2 gets children named 1 and 2, with monitored
                                        // names Cam_CHN_1 and Cam_CHN_2.
                                        subobjRela.Monitored.Name = j.ToString(); //通道序号，用于调取sdk;
                                        subobjRela.Monitored.BusinessId = j.ToString(); //sdkChannel通道序号

                                        subobjRela.BasicProperty.BusinessId = null;
                                        subobjRela.BasicProperty.ManufacturerId = null;

                                        subobjRela.BasicProperty.MonitoredName = createDevObjRela.BasicProperty.MonitoredName + "_CHN_" + j.ToString();

                                        subobjRela.Property.Add(new JsRouterEx
                                        {
                                            gatewayId = gatewayid, //父设备ID 
                                            GatewayName = "0",
                                            parentIdInGateway = gatewayid.ToString(),
                                            param = "10"//父设备channel
                                        });

                                        // A channel without a ConnectorProperty is logged and
                                        // skipped; the remaining channels are still added.
                                        if (subobjRela.ConnectorProperty == null)
                                        {
                                            LogHelper.Info(this, "ConnectorProperty null.............");
                                            continue;
                                        }

                                        #endregion
                                        // Each channel passes its number j as the index to
                                        // AddMonitored.
                                        var tmpchnErr = ConfigManager.Instance.AddMonitored(subobjRela, j, out tmp_outdevid);

                                    }
                                }

                                //更新变量关系
                                ConfigManager.Instance.RefreshRelation();

                                // Relations were refreshed above even when the gateway add failed;
                                // only at this point is tmpErr checked.
                                if (tmpErr == null)
                                {
                                    //进度更新，UI线程
                                    progressInfo.IncreaseProgress(1);

                                    //删除结果列表中表示成功添加的IP
                                    if (NofityDeleteAddedDeviceEvent != null)
                                    {
                                        NofityDeleteAddedDeviceEvent(editmodle);
                                    }
                                }
                                else
                                {
                                    // On the first failed device the box is closed, login retry is
                                    // restarted and the worker returns.
                                    ProgressBox.Completed(); //要主动关闭
                                    // Unlike the success and cancel paths, no devLogin call is
                                    // made here and this window is not closed.
                                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.devLoginRetry();
                                    MsgBox.Error(IsFitLanguageService.GetString("LNG_AddFialed") +
                                        tmpErr.ErrMessage + "," + progressInfo.CurrentValue + " Created!");

                                    return;
                                }
                                // After the last device the box is closed and, after a 200 ms
                                // pause, a first login runs and retry restarts before the window
                                // closes on the UI thread.
                                if (i == totalDevCnt)
                                {
                                    //进度关闭，UI线程
                                    ProgressBox.Completed();

                                    Thread.Sleep(200);
                                    //devloginrety设置,创建登陆更新线程;
                                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.devLogin(); //首次登陆
                                    FenroRen.ObjM.Manager.ObjCfgManager.Instance.devLoginRetry();

                                    Dispatcher.Invoke(new Action(
                                       () =>
                                       {
                                           this.Close();
                                       }));
                                }



                            }
                            catch (Exception ex)
                            {
                                // An exception stops the loop and takes the cancel path, which
                                // closes the progress box and restarts login retry.
                                MsgBox.Error(IsFitLanguageService.GetString("LNG_AddFialed"), ex);
                                createDevBreakFlag = true;
                                break;
                            }


                        }

                        // Reached after a cancel or an exception; it repeats the completion steps,
                        // and devices created before the stop are not removed here.
                        if (createDevBreakFlag)
                        {
                            //进度关闭，UI线程
                            ProgressBox.Completed();

                            Thread.Sleep(200);
                            //devloginrety设置,创建登陆更新线程;
                            FenroRen.ObjM.Manager.ObjCfgManager.Instance.devLogin(); //首次登陆
                            FenroRen.ObjM.Manager.ObjCfgManager.Instance.devLoginRetry();

                            Dispatcher.Invoke(new Action(() =>
                                                         this.Close()
                                ));

                        }
                    },
                    //中断操作
                    () =>
                    {
                        createDevBreakFlag = true;
                    });
            }
        }

       
    }
}
