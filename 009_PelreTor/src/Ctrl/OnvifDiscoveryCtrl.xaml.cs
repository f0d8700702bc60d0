/*
 * Lists camera and recorder devices found on the local network by broadcasting a UDP search from a
 * chosen local address and collecting the replies. The constructor loads the local addresses,
 * selects the last one and queues a search. btnSearch_Click replaces any previous wja_search with
 * a new one bound to that address, and wja_search parses each reply and raises updateEvent from
 * its socket callback. UpdateDiscoveryList moves onto the UI thread, asks ConfigManager whether
 * the device is already monitored, and appends and re-sorts the list. The Add button passes the
 * selected devices to a modal window, which removes them from the list as they are stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Threading;
using PelreTor.Model.JsObjEx;
using System.Net;
using PelreTor.Manager;
using PelreTor.WindowView;
using TelsaFen.Common;
using System.Runtime.InteropServices;
using System.Net.Sockets;
using Encoding = System.Text.Encoding;
using SolteVan.Windows;
using SolteVan.Ctrl;
using System.Threading;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// OnvifDiscoveryCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class OnvifDiscoveryCtrl : UserControl, INotifyPropertyChanged
    {
        // socket通信
        public wja_search search;
        private WaitingBox waitingBox;
        private System.Timers.Timer timer = new System.Timers.Timer();
        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        public void Notify(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Local addresses from ConfigManager that the user searches from; the constructor selects
        /// the last one in cbxIP.
        /// </summary>
        private List<IPAddress> _IPcb = new List<IPAddress>();
        public List<IPAddress> IPcb
        {
            get { return _IPcb; }
            set
            {
                _IPcb = value;
                Notify("IPcb");
            }
        }
        /// <summary>
        /// Raised by the Add and Cancel buttons so a host can react; btnAddEvent fires before the
        /// selection is checked.
        /// </summary>
        public event EventHandler btnCancelEvent;
        public event EventHandler btnAddEvent;

        private ObservableCollection<OnvifEncoder> m_OnvifEncoderItems = new ObservableCollection<OnvifEncoder>();

        /// <summary>
        /// The setter replaces the instance and raises Notify, which UpdateDiscoveryList relies on
        /// because it swaps in a freshly sorted collection after every addition.
        /// </summary>
        public ObservableCollection<OnvifEncoder> OnvifEncoderItems
        {
            get
            {
                return m_OnvifEncoderItems;
            }
            set
            {
                m_OnvifEncoderItems = value;
                Notify("OnvifEncoderItems");
            }
        }

        /// <summary>
        /// Callback for both wja_search and AutoScanCore, called on a socket thread; a call with
        /// ifexists true does nothing. The duplicate check runs on the caller's thread, while the
        /// insertion is queued asynchronously onto the UI thread.
        /// </summary>
        public void UpdateDiscoveryList(OnvifEncoder encoder, bool ifexists)
        {
            if (!ifexists)
            {
                if (OnvifEncoderItems.Contains(encoder))
                {
                    return;
                }
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Numbers follow arrival order, e.g. the third device received gets 3; the
                    // sort below does not renumber them.
                    encoder.seq = OnvifEncoderItems.Count + 1;
                    // IsAdded is filled in before insertion so the sort below can group by it.
                    CheckIsOnvifEncoderAdded(encoder);
                    OnvifEncoderItems.Add(encoder);
                    // OrderBy on a bool puts false before true, so devices not yet added come
                    // first; the sort is stable, so each group keeps arrival order.
                    this.OnvifEncoderItems = new ObservableCollection<OnvifEncoder>(OnvifEncoderItems.OrderBy(item => item.IsAdded));
                }));
            }
        }

        /// <summary>
        /// 检查是否已添加
        /// </summary>
        /// <param name="ed"></param>
        /// <returns></returns>
        OnvifEncoder CheckIsOnvifEncoderAdded(OnvifEncoder ed)
        {
            if (ed == null)
            {
                return ed;
            }
            //这里已经改成了按ip判断
            GateWayExUUID gwUUID = new GateWayExUUID() { objId = 0, uuid = ed.UUID, exist = 0,ip = ed.ip, name = ed.ip };
            List<GateWayExUUID> gwUUIDs = new List<GateWayExUUID>() { gwUUID };
            List<GateWayExUUID> rgwUUIDs = ConfigManager.Instance.GetMonitoredGatewayByIpBat(gwUUIDs);
            if (rgwUUIDs != null)
            {
                GateWayExUUID entity = rgwUUIDs.FirstOrDefault();
                if (entity != null)
                {
                    ed.IsAdded = entity.exist == 1 ? true : false;

                    ed.IsAddedDescr = entity.objId != 0 ? "(" + IsFitLanguageService.GetString("LNG_AddedDeviceName") + entity.name + ")" : "";
                }
            }

            return ed;
        }

        /// <summary>
        /// Subscribed by the add window so stored devices leave the list; Invoke is synchronous, so
        /// the removal has finished when this returns.
        /// </summary>
        public void DeleteDiscoveryList(OnvifEncoder encoder)
        {
            if (OnvifEncoderItems.Contains(encoder))
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    OnvifEncoderItems.Remove(encoder);
                }));
            }
        }
        /// <summary>
        /// Alternative scan through AutoScanCore on the given address; its results use the same
        /// list callback, and its finish event re-enables the search button. Setup exceptions are
        /// shown in a message box.
        /// </summary>
        public void DeviceAutoDiscoverFunc(IPAddress ipAddress1)
        {
            try
            {
                AutoScanCore scanner = new AutoScanCore() { SelectIPAddress = ipAddress1 };
                scanner.updateEvent += UpdateDiscoveryList;
                scanner.onvifDeviceFinished += OnvifFinishExecFunction;
                scanner.BeginScan();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        AutoScanCore auto = null;
        
        #endregion

        public OnvifDiscoveryCtrl()
        {
            // Filled before InitializeComponent so the combo box has addresses when the selection
            // is set just below.
            IPcb = ConfigManager.Instance.GetLocalAddressFunc();
            InitializeComponent();
            cbxIP.SelectedItem = IPcb.LastOrDefault();
            // Queued so the first search runs after construction, when the dispatcher next
            // processes work.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                btnSearch_Click(null,null);
            }));
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
        }

        private void tkdg_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            //给行号赋值
            e.Row.Header = e.Row.GetIndex() + 1;
        }
        #region 事件Function
        private void chkCheckAll_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            if (chk != null)
            {
                // SetCheckState skips rows already added, so select-all only affects new devices.
                SetCheckState(chk.IsChecked.Value);
            }
        }

        /// <summary>
        /// Collects every selected device, shows a tip when none is selected, asks for
        /// confirmation, then opens the add window modally over the main window.
        /// </summary>
        private void Btn_Add_Click(object sender, RoutedEventArgs e)
        {
            if (btnAddEvent != null)
            {
                //注意：这个btnAddEvent应该是主窗体发生btnAddEvent事件
                btnAddEvent(sender, e);
            }

            var hasSelected = false;
            List<OnvifEncoder> onvifIps = new List<OnvifEncoder>();
            foreach (var encoder in OnvifEncoderItems)
            {
                if (encoder.IsSelected)
                {
                    hasSelected = true;
                    onvifIps.Add(encoder);
                }
            }
            //没有选中任何设备，弹出对话框提示
            if (!hasSelected)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectAddedDevices"));
                return;
            }


            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmAddDevice")) != MessageBoxResult.Yes)
            {
                return;
            }
            OnvifDiscoveryAddDeviceWindow win = new OnvifDiscoveryAddDeviceWindow();
            // Lets the window remove each device from this list once it has been stored.
            win.NofityDeleteAddedDeviceEvent += DeleteDiscoveryList;
            win.OnvifEncoderToDB.AddRange(onvifIps);
            win.Owner = System.Windows.Application.Current.MainWindow;
            win.ShowDialog();
        }

        /// <summary>
        /// Only forwards the click to a host subscribed to btnCancelEvent.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            if (btnCancelEvent != null)
            {
                btnCancelEvent(sender, e);
            }
        }

        //搜索
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // A search needs a selected local address; otherwise the user is prompted, the combo
            // gets focus and the button is re-enabled.
            IPAddress ip = cbxIP.SelectedItem as IPAddress;
            if (ip == null)
            {
                UIExtend.Tips(cbxIP, IsFitLanguageService.GetString("LNG_SelectNetWorkDevice"));
                cbxIP.Focus();
                btnSearch.IsEnabled = true;
                return;
            }

            // Queued on the UI thread: the list and the select-all box are reset, and the previous
            // search is closed so its handler and socket are released before a new socket binds
            // the same port.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                chkCheckAll.IsChecked = false;
                OnvifEncoderItems.Clear();
                //搜索成功后生成gateway的列表
                try
                {
                    if (search != null)
                    {
                        search.Close();
                        search = null;
                    }
                    // Binds the selected local address on port 6001; replies are received on this
                    // socket.
                    search = new wja_search(ip, 6001);
                    search.updateEvent += UpdateDiscoveryList;
                    search.search();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    btnSearch.IsEnabled = true;
                    return;
                }
            }));
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// Rows already added are skipped, so select-all never selects them.
        /// </summary>
        public void SetCheckState(bool isChecked)
        {
            foreach (var encoder in OnvifEncoderItems)
            {
                if (!encoder.IsAdded)
                    encoder.IsSelected = isChecked;
            }
        }

        /// <summary>
        /// Raised from the scanner's thread, so the UI changes are invoked on the dispatcher;
        /// waitingBox is removed only if it is present.
        /// </summary>
        private void OnvifFinishExecFunction(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                btnSearch.IsEnabled = true;
                if (gridDeviceList.Children.Contains(waitingBox))
                {
                    gridDeviceList.Children.Remove(waitingBox);
                }
            }));
        }

        /// <summary>
        /// 释放引用
        /// </summary>
        public void Disposed()
        {
            // The handler on auto is detached and the current search is closed here. The search
            // socket is released by wja_search.Close().
            if (auto != null)
            {
                auto.updateEvent -= UpdateDiscoveryList;
            }
            if (search != null)
            {
                search.Close();
                search = null;
            }
        }
    }
    /// <summary>
    /// UDP discovery client. The constructor binds a socket to the given local endpoint, and search
    /// broadcasts a command and starts an asynchronous receive. ReceiveCallback re-arms the
    /// receive, validates each reply and raises updateEvent. Close drops the handler and the
    /// socket.
    /// </summary>
    public class wja_search
    {
        #region 0> 参 数 定 义
        /// <summary>
        /// Same signature as OnvifDiscoveryCtrl.UpdateDiscoveryList, so that method can be assigned
        /// directly.
        /// </summary>
        public delegate void UpdateDiscoveryList(OnvifEncoder encoder, bool ifexists);
        /// <summary>
        /// Byte layout of the reply that follows the 20-byte header; with default sequential
        /// marshaling it occupies 144 bytes. Changing any field or array size shifts INETCONFIG and
        /// breaks the 204-byte length check in ReceiveCallback.
        /// </summary>
        private struct PRODUCTINFO_V2
        {
            public ushort vender_id;        //  vender ID value	
            public ushort device_id;        // Device ID
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] device_name;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] _username;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
            public byte[] _password;
            public short device_type;   // VD_DEVICE_TYPE_IPC, VD_DEVICE_TYPE_DVR, VD_DEVICE_TYPE_DECODER, VD_DEVICE_TYPE_DVS, ...
            public short product_id;        // Product ID
            public short product_version;   // Product Version
            public short mac_high;          // MAC address (Upper 16bit)
            public int mac_low;         // MAC address (Lower 32bit)
            public int random_id;       // 

            public short chn_num;       // Support channel Number
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 42)]
            public byte[] reserved;
        } ;

        /// <summary>
        /// Follows PRODUCTINFO_V2 in the reply and marshals to 40 bytes; only CServer_port is read.
        /// PtrToStructure copies bytes without byte-order conversion.
        /// </summary>
        private struct INETCONFIG
        {
            public int netConfigurated;
            public int ip_addr;
            public int inet_mask;
            public int gateway;
            public int major_dns;
            public int minor_dns;
            public short CServer_port;
            public short AV_port;
            public short HTTP_port;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Reserved;
            public long SerialNumber;
        }
        
        /// <summary>
        /// Compared numerically with device_type; only DVR, IPC and IPC_AI replies are turned into
        /// list entries.
        /// </summary>
        private enum VD_DEVICE_TYPE
        {
            VD_DEVICE_TYPE_IPC = 0,
            VD_DEVICE_TYPE_DVR = 1,
            VD_DEVICE_TYPE_DECODER = 2,
            VD_DEVICE_TYPE_DVS = 3,

            VD_DEVICE_TYPE_IPC_AI = 5,

            VD_DEVICE_TYPE_MAX,
        };
        #endregion

        #region 1> 成 员 参 数
        /// <summary>
        /// Invoked on the receive callback thread.
        /// </summary>
        public UpdateDiscoveryList updateEvent = null;
        private UdpClient socket;
        public UdpClient Socket
        {
            get { return this.socket; }
            protected set { this.socket = value; }
        }
        /// <summary>
        /// Addresses already seen in the current search; cleared by search and filled by
        /// ReceiveCallback.
        /// </summary>
        public List<string> search_ip_list = new List<string>();
        #endregion
        public wja_search(IPAddress ip, int port)
        {
            this.Socket = new UdpClient();
            Socket.Ttl = 10;
            Socket.MulticastLoopback = false;
            // ReuseAddress is set before Bind so this socket can share the port, and it is handed
            // to the UdpClient through Client.
            Socket scoket1 = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            System.Net.IPEndPoint ipEnd = new System.Net.IPEndPoint(IPAddress.Any, 6001);
            scoket1.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.ReuseAddress, 1);
            scoket1.Bind(new IPEndPoint(ip, port));
            Socket.Client = scoket1;
            // 4096 bytes is more than the 204-byte reply the callback accepts.
            Socket.Client.ReceiveBufferSize = 4096;
            Socket.Client.SendBufferSize = 4096;
            Socket.Client.Ttl = 10;
            Socket.Client.MulticastLoopback = false;
        }
        /// <summary>
        /// Clears the seen-address list, then sends the command from a temporary socket to the
        /// broadcast address on port 6000 and closes that socket. Replies are read on the bound
        /// socket; a failure to start receiving is ignored.
        /// </summary>
        public void search()
        {
            search_ip_list.Clear();
            //搜索
            Socket scoket = new Socket(System.Net.Sockets.AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            System.Net.IPEndPoint ipEnd = new System.Net.IPEndPoint(IPAddress.Broadcast, 6000);
            scoket.SetSocketOption(System.Net.Sockets.SocketOptionLevel.Socket, System.Net.Sockets.SocketOptionName.Broadcast, 1);
            string cmd = "VISIONDIGI.SEARCH.V2";
            byte[] sendBytes = Encoding.Default.GetBytes(cmd);
            scoket.SendTo(sendBytes, ipEnd);
            scoket.Close();
            if (Socket != null)
            {
                try
                {
                    Socket.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// 把数组后面的0都去掉
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public byte[] bytesTrimEnd(byte[] bytes)
        {
            List<byte> bytesList = bytes.ToList();
            for (int i = bytes.Length - 1; i >= 0; i--)
            {
                if (bytes[i] == 0)
                {
                    bytesList.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
            return bytesList.ToArray();
        }

        /// <summary>
        /// Copies the first SizeOf(T) bytes into unmanaged memory and marshals them into T, which
        /// copies the arrays into managed memory before the buffer is freed. Input shorter than T
        /// gives a default struct with null arrays.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes) where T : struct
        {
            T result = new T();
            int size = Marshal.SizeOf(result);
            if (size > bytes.Length)
                return new T();

            IntPtr structPtr = Marshal.AllocHGlobal(size);
            Marshal.Copy(bytes, 0, structPtr, size);
            object obj = Marshal.PtrToStructure(structPtr, result.GetType());
            Marshal.FreeHGlobal(structPtr);
            return (T)obj;
        }

        /// <summary>
        /// Ends the pending receive and immediately starts the next one, so later replies are still
        /// read when this one is rejected. Any exception is swallowed.
        /// </summary>
        private void ReceiveCallback(IAsyncResult result)
        {
            try
            {
                if (Socket != null && Socket.Client != null)
                {
                    IPEndPoint ipend = null;    //用于引用接受对方的IP地址
                    byte[] str_ip = Socket.EndReceive(result, ref ipend);//接收回应
                    //继续获取下一个请求
                    this.Socket.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                    OnvifEncoder encoder = new OnvifEncoder();
                    var address = ipend.ToString();
                    string[] address1 = address.Split(':');
                    encoder.ip = address1[0];
                    // The address is recorded before the packet is validated, so only its first
                    // packet in a search is considered.
                    if (search_ip_list.Contains(encoder.ip))
                    {
                        return;
                    }
                    search_ip_list.Add(encoder.ip);

                    // 20 header bytes plus 144 for PRODUCTINFO_V2 plus 40 for INETCONFIG gives
                    // 204.
                    if (str_ip.Length != 204)
                    {
                        return;
                    }
                    // After trailing zeros are trimmed, the header must equal the command that
                    // search sent.
                    string head = Encoding.UTF8.GetString(bytesTrimEnd(str_ip.Skip(0).Take(20).ToArray()));//头部
                    if (  0!=String.Compare(head, "VISIONDIGI.SEARCH.V2"))
                    {
                        return;
                    }
                    
                    //去掉包头之后依次是PRODUCTINFO_V2和INETCONFIG结构体
                    int structSize0 = Marshal.SizeOf(typeof(PRODUCTINFO_V2));
                    int structSize1 = Marshal.SizeOf(typeof(INETCONFIG));

                    
                    byte[] body = str_ip.Skip(20).Take(structSize0).ToArray();

                    byte[] body1 = str_ip.Skip(20+ structSize0).Take(structSize1).ToArray();

                    PRODUCTINFO_V2 info = BytesToStruct<PRODUCTINFO_V2>(body);
                    INETCONFIG inet= BytesToStruct<INETCONFIG>(body1);
                    // The short is widened with its sign, so a port above 32767 becomes negative.
                    encoder.port = (int)inet.CServer_port;
                    // Recorders carry their channel count and cameras get 0. uuid is set to the IP
                    // to match the IP-keyed check in CheckIsOnvifEncoderAdded, and seq is
                    // overwritten when the device is listed.
                    if (info.device_type == (short)VD_DEVICE_TYPE.VD_DEVICE_TYPE_DVR)
                    {
                        encoder.Channelcnt = info.chn_num;
                        encoder.seq = 0;
                        encoder.StrType = "WJA_NVR";
                        encoder.Name = Encoding.UTF8.GetString(bytesTrimEnd(info.device_name));
                        encoder.uuid = encoder.ip ;
                        updateEvent(encoder, false);
                    }
                    else if (info.device_type == (short)VD_DEVICE_TYPE.VD_DEVICE_TYPE_IPC || info.device_type == (short)VD_DEVICE_TYPE.VD_DEVICE_TYPE_IPC_AI)
                    {
                        encoder.Channelcnt = 0;
                        encoder.seq = 0;
                        encoder.StrType = "WJA_IPC";
                        encoder.Name = Encoding.UTF8.GetString(bytesTrimEnd(info.device_name));
                        encoder.uuid = encoder.ip ;
                        updateEvent(encoder, false);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception)
            {

            }

        }
        /// <summary>
        /// Removes the handler, then closes the UdpClient; the pending receive then ends with an
        /// exception that ReceiveCallback swallows.
        /// </summary>
        public void Close()
        {
            if (updateEvent != null)
            {
                updateEvent -= updateEvent;
                updateEvent = null;
            }
            if (Socket != null)
            {
                Socket.Close();
            }
        }
       
    }
}
