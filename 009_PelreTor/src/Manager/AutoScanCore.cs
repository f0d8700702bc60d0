/*
 * Runs an ONVIF discovery probe bound to a chosen local IP address and turns each probe reply into
 * an OnvifEncoder added to a shared device list. BeginScan clears the list, disposes any previous
 * Discovery and starts a new one. Each Discovered reply goes to a thread-pool worker that parses
 * the reply's service addresses and scopes. DiscoveryFinished, or a failure to start, raises
 * onvifDeviceFinished. Workers may add devices at the same time, so reads and writes of deviceList
 * lock on the list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Net;
using Discover_Devices;
using System.Net.Sockets;
using TelsaFen.Common;
using ICSharpCode.Core;
using PelreTor.Model.JsObjEx;
using IsFitDomain.Interface;

namespace PelreTor.Manager
{
    public class AutoScanCore
    {
        public event EventHandler DeviceFinishedEvent;
        public event EventHandler onvifDeviceFinished;
        /// <summary>
        /// Shared by every worker thread and cleared at the start of each scan, so callers should
        /// lock on it before enumerating while a scan is running.
        /// </summary>
        public IList<JsGatewayInfoEx> deviceList = new List<JsGatewayInfoEx>();
        private IPAddress m_IPAddress = null;
        private Discovery discovery = null;
        public delegate void UpdateDeviceList(OnvifEncoder encoder, bool isNew);
        /// <summary>
        /// Invoked on a thread-pool thread once per device added to deviceList, so handlers do not
        /// run on the thread that called BeginScan.
        /// </summary>
        public UpdateDeviceList updateEvent;

        public IPAddress SelectIPAddress
        {
            set
            {
                // Read only when OnvifDevicesFind creates the Discovery, so setting it mid-scan
                // affects only the next BeginScan.
                m_IPAddress = value;
            }
        }

        public void BeginScan()
        {
            OnvifDevicesFind();
        }

        /// <summary>
        /// Peforms onvif device discovery discovery.
        /// </summary>
        private void OnvifDevicesFind()
        {
            try
            {
                deviceList.Clear();
                // Disposing the previous Discovery before replacing it keeps a second scan from
                // leaving the earlier listener running.
                if (discovery != null) { discovery.Dispose(); }
                //使用指定的IP地址绑定启动监听，避免在多个IP地址的电脑上出现冲突
                discovery = new Discovery(m_IPAddress);
                discovery.Discovered += discovery_Discovered;
                discovery.DiscoveryFinished += discovery_DiscoveryFinished;
                discovery.Probe();

            }
            catch (Exception ex)
            {
                // If setup or Probe throws, onvifDeviceFinished is still raised so listeners
                // waiting for the scan to end are not left waiting, and the handlers are detached
                // from the partly set up Discovery.
                LoggingService.Error(ex);
                if (onvifDeviceFinished != null)
                    onvifDeviceFinished(this, null);
                if (discovery != null)
                {
                    discovery.Discovered -= discovery_Discovered;
                    discovery.DiscoveryFinished -= discovery_DiscoveryFinished;
                }
                LogHelper.Error("OnvifDevicesFind", ex.Message+"，3702端口被占用");
            }
        }

        /// <summary>
        /// This event will tell the client that a discovered device has been found.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void discovery_Discovered(object sender, DiscoveryMessageEventArgs e)
        {
            LogHelper.Info(this, "discovery_Discovered");
            ObjPara para = new ObjPara(this, e);
            // The reply is handled off the discovery callback thread; ObjPara carries both the
            // instance and the args because QueueUserWorkItem passes a single state object.
            ThreadPool.QueueUserWorkItem(new WaitCallback(ThreadMethod1), para);
        }

        public void AddDevice(DiscoveryMessageEventArgs e)
        {
            // One probe reply can describe several devices, so each entry becomes its own
            // OnvifEncoder.
            List<DeviceDiscoveryData> listed = DiscoveryUtils.GetDevices(e.Message.ToSoapMessage<ProbeMatchesType>(), e.Sender);
            LogHelper.Info(this, "AddDevice..");
            for (int i = 0; i < listed.Count; i++)
            {
                DeviceDiscoveryData device = listed[i];
                OnvifEncoder jsEncoder = new OnvifEncoder();                 
                jsEncoder.UUID = device.UUID;
                jsEncoder.ip = device.EndPointAddress;
                // Port 80 stays the default unless some service address yields an explicit port;
                // the first address that parses wins.
                jsEncoder.port = 80;
                List<string> serviceAddress = device.ServiceAddresses;
                if (serviceAddress != null)
                {
                    foreach (string str in serviceAddress)
                    {
                        int port = GetOnvifServicePort(str);
                        if (port != -1)
                        {
                            jsEncoder.port = port;
                            break;
                        }
                    }
                }

                // A trailing space is appended so the last scope in the string also ends in the
                // separator, because GetProperty returns empty when no separator follows the key's
                // value.
                string s = device.Scopes + " ";
                jsEncoder.OnvfiScopes = s;

                string name = @"onvif://www.onvif.org/name/";
                string nameValue = GetProperty(name, s, ' ');
                string hardware = @"onvif://www.onvif.org/hardware/";
                string hardwareValue = GetProperty(hardware, s, ' ');
                string type = @"onvif://www.onvif.org/type/";
                string typeValue = GetProperty(type, s, ' ');
                jsEncoder.Name = device.EndPointAddress;
                jsEncoder.StrType = typeValue;
                jsEncoder.Hardware = hardwareValue;
                jsEncoder.IsSelected = false;
                // Devices whose ip is already in deviceList are skipped, so a device answering
                // more than once is added only once per scan.
                if (!CheckExist(jsEncoder))
                {
                    bool ifexists = IsOnvifEncoderExist(jsEncoder);
                    LogHelper.Info(this, "AddDevice, ip = " + jsEncoder.ip + ", ifexists = " + ifexists);
                    if (!ifexists)
                    {                            
                        if (!string.IsNullOrEmpty(jsEncoder.OnvfiScopes))
                        {
                            // The match is case-insensitive, because the scopes are upper-cased
                            // first; such devices are dropped before being added or reported.
                            if (jsEncoder.OnvfiScopes.ToUpper().Contains("NVR"))//水机编码器
                            {
                                continue;
                            }
                            lock (deviceList)
                            {
                                LogHelper.Info(this, "deviceList.Add..");
                                deviceList.Add(jsEncoder);
                            }
                            if (updateEvent != null)
                            {
                                updateEvent(jsEncoder, ifexists);
                            } 
                        }
                      
                    }
                }
            }
        }

        private static void ThreadMethod1(object o)
        {
            LogHelper.Info("ThreadMethod1...", "");
            // ThreadMethod1 is static, so the instance to work on comes from the ObjPara; any
            // other state object is ignored.
            ObjPara objPara = o as ObjPara;
            if (objPara != null && objPara.Auto != null)
                objPara.Auto.AddDevice(objPara.Args);
        }

        private string GetProperty(string keystr, string datatext, char splitstr)
        {
            string propertyValueStr = string.Empty;
            string sTemp = string.Empty;
            string sKey = keystr;
            string sData = datatext;
            if (sData.Contains(sKey))
            {
                int startIndex = sData.IndexOf(sKey);
                sTemp = sData.Substring(startIndex + keystr.Length);
                if (sTemp.Contains(splitstr.ToString()))
                {
                    string[] sTempSplt = sTemp.Split(splitstr);
                    if (sTempSplt.Length > 0)
                        propertyValueStr = sTempSplt[0];
                }               
            }
            return propertyValueStr;        
        }

        /// <summary>
        /// 从OnvifServer的快速连接URI（如http://192.168.1.100:80/onvif/device_service）中解析出端口号
        /// </summary>
        /// <param name="serviceStr">Onvif Server的快速连接URI</param>
        /// <returns>端口号，如果未找到，则为-1，</returns>
        internal int GetOnvifServicePort(string serviceStr)
        {
            int port = -1;

            string s2 = serviceStr;
            if (s2.Contains(":"))
            {
                string s2Temp = s2;
                string[] s2Split = s2Temp.Split(new char[] { ':' });
                // A third part exists only when the URI carries an explicit port after the host.
                if (s2Split.Length > 2)
                {
                    string portTemp = s2Split[2];
                    if (portTemp.Contains("/"))
                    {
                        string portTemp1 = portTemp;
                        string[] portSplt = portTemp1.Split(new char[] { '/' });
                        if (portSplt.Length > 0)
                        {
                            if (int.TryParse(portSplt[0], out port))
                                port = int.Parse(portSplt[0]);
                        }
                    }
                }
            }
            return port;
        }

        private bool CheckExist(OnvifEncoder le)
        {
            // Takes the same lock that AddDevice uses for Add, so the scan does not see the list
            // while another worker is modifying it.
            lock (deviceList)
            {
                foreach (JsGatewayInfoEx info in deviceList)
                {
                    if (le.ip == info.ip)
                    {
                        ICSharpCode.Core.LoggingService.Debug("Find Same IP:" + info.ip);
                        return true;
                    }
                }
            }
            return false;
        }

        private void discovery_DiscoveryFinished(object sender, EventArgs e)
        {
            LogHelper.Info(this, "discovery_DiscoveryFinished");
            if (onvifDeviceFinished != null)
            {
                onvifDeviceFinished(this, null);
            }
            // Handlers are detached once the probe ends, so a later BeginScan, which attaches them
            // to a new Discovery, does not receive events from this one.
            discovery.Discovered -= discovery_Discovered;
            discovery.DiscoveryFinished -= discovery_DiscoveryFinished;
        }

        private bool IsOnvifEncoderExist(OnvifEncoder le)
        {
            // Returns false, so in AddDevice only CheckExist filters duplicates and updateEvent
            // receives isNew as false.
            return false;
        }
        private string IPStringToID(string ip)
        {
            return ip.Replace(".", "");
        }

        public void Dispose()
        { }

        /// <summary>
        /// Pairs the scanner instance with the discovery arguments for the thread-pool callback.
        /// </summary>
        public class ObjPara
        {
            public ObjPara(AutoScanCore auto, DiscoveryMessageEventArgs e)
            {
                Auto = auto;
                Args = e;
            }

            private AutoScanCore mArgsCB;

            public AutoScanCore Auto
            {
                get { return mArgsCB; }
                set { mArgsCB = value; }
            }

            private DiscoveryMessageEventArgs mArgsE;

            public DiscoveryMessageEventArgs Args
            {
                get { return mArgsE; }
                set { mArgsE = value; }
            }

        }
    }


}
