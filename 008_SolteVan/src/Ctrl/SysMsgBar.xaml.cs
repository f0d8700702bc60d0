/*
 * A status-bar user control that shows several things: a rotating alarm line, a system message
 * line that hides itself after a countdown, a server-connection icon with a hover popup, and an
 * optional toolbar built from the addin tree. System messages arrive through the InsertSystemMsg
 * event and are split by type: Message goes to the message line, and anything else goes to the
 * connection indicator. Alarms are pushed in from outside through OnAlarmChanged. The alarm and
 * message lists are guarded by objLocker, and the UI is updated through a dispatcher. BeforeLogin
 * resets the shown text and both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using FenroRen.Alarm.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.User.Mananager;

using TelsaFen.Common;
using TelsaFen.Thread;
using SolteVan.Helper;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// SysMsgBar.xaml 的交互逻辑
    /// </summary>
    public partial class SysMsgBar : UserControl
    {
        /// <summary>
        /// The pixel step used for each mouse-wheel notch and for each step of ScrollMsg.
        /// </summary>
        private const int scrollLineHeight = 17;
        /// <summary>
        /// The toolbar is built only when the addin tree contains a node at this path.
        /// </summary>
        private const string VideoAddinPath = "SharpDevelop/BelviLiaTool/Addin";
        private static SysMsgBar instance;
        public static SysMsgBar Instance
        {
            get
            {
                // Created on first read. The constructor is public, so other instances can also
                // exist, and each one subscribes to InsertSystemMsg on its own.
                if (instance == null)
                {
                    instance = new SysMsgBar();
                }
                return instance;
            }
        }
        DispatcherTimer timer;
        private ToolBar toolbar;
        public string AlarmViewClassName { get; set; }
        public string AlarmViewMethodName { get; set; }
        public SysMsgBar()
        {
            InitializeComponent();
            this.StartTimer();
            SystemMsg.InsertSystemMsg += new SystemMsg.SystemMsgHandler(SystemMsg_InsertSystemMsg);
            this.Loaded += new RoutedEventHandler(SysMsgBar_Loaded);
        }
        void SysMsgBar_Loaded(object sender, RoutedEventArgs e)
        {
            // The toolbar is created in the Loaded handler and placed inside the VideoToolBar
            // panel. It gets the "DefualtToolBar" style through a resource reference, so the style
            // can change at run time.
            if (AddInTree.ExistsTreeNode(VideoAddinPath))
            {

                toolbar = ToolBarService.CreateToolBar(VideoToolBar, this, VideoAddinPath);
                toolbar.SetResourceReference(FrameworkElement.StyleProperty, "DefualtToolBar");
                toolbar.VerticalAlignment = VerticalAlignment.Center;
                VideoToolBar.Children.Add(toolbar);
            }

        }
        /// <summary>
        /// Every message type other than Message is treated as a connection change.
        /// </summary>
        void SystemMsg_InsertSystemMsg(object sender, SystemMsgEventArgs args)
        {
            // Every message type other than Message is treated as a server connection change.
            if (args.MsgType == SystemMsgType.Message)
            {
                this.OnSystemMsgComing(args);
            }
            else
            {
                this.OnServerConnectChanged(args);
            }
        }

        private void btnShowAlarm_Click(object sender, RoutedEventArgs e)
        {
            // Navigation happens only when a view class name is set. The method name is passed as
            // it is, even when it is null.
            if (string.IsNullOrEmpty(this.AlarmViewClassName) == false)
            {
                UINavigater.NavigateTo(this.AlarmViewClassName, this.AlarmViewMethodName);
            }
        }

        StackPanel spSystemMsg;
        /// <summary>
        /// Each wheel event moves the offset by exactly one line, whatever the size of Delta. For
        /// example, a Delta of -120 at offset 34 gives 51. Handled is set even when no ScrollViewer
        /// is found, so the wheel never reaches a parent.
        /// </summary>
        private void RichTextBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            RichTextBox rtBox = sender as RichTextBox;
            if (rtBox != null)
            {
                ScrollViewer svUser = VisualDependency.FindVisualChildren<ScrollViewer>(rtBox);
                if (svUser != null)
                {
                    if (e.Delta < 0)
                    {
                        svUser.ScrollToVerticalOffset(svUser.VerticalOffset + scrollLineHeight);
                    }
                    else
                    {
                        svUser.ScrollToVerticalOffset(svUser.VerticalOffset - scrollLineHeight);
                    }
                }
            }
            e.Handled = true;
        }

        private void imState_MouseEnter(object sender, MouseEventArgs e)
        {

            // A popup that is flagged open but is not visible is first closed and made visible.
            // The next step then opens it again and displays it.
            if (pppState.IsOpen && pppState.Visibility != Visibility.Visible)
            {
                pppState.IsOpen = false;
                pppState.Visibility = Visibility.Visible;
            }
            if (!pppState.IsOpen)
            {
                pppState.IsOpen = true;
            }
        }

        private void imState_MouseLeave(object sender, MouseEventArgs e)
        {
            if (pppState.IsOpen)
            {
                pppState.IsOpen = false;
            }
        }

        #region 报警信息
        int newAlarmMsgPause = 0;
        /// <summary>
        /// Starts one minute in the past so that the first alarm passes the 100 ms throttle in
        /// AddAlarmMsg.
        /// </summary>
        private DateTime lastAlarmInsertTime = DateTime.Now.AddMinutes(-1);
        private List<JsAlarm> lstAlarms = new List<JsAlarm>();
        private List<SystemMsgEventArgs> lstSystemMsgs = new List<SystemMsgEventArgs>();
        /// <summary>
        /// END alarms, and BEGIN alarms whose state is "closed", are removed. BEGIN alarms whose
        /// state is "alarm" are added. Any other combination, or a null alarm, is ignored.
        /// </summary>
        public void OnAlarmChanged(int alarmCount, JsAlarm currentAlarm)
        {
            if (currentAlarm != null)
            {
                if (currentAlarm.AlarmFlag == "END" || (currentAlarm.AlarmFlag == "BEGIN" && currentAlarm.State.currentState == "closed"))
                {
                    this.RemoveAlarmMsg(alarmCount, currentAlarm);
                }
                else if (currentAlarm.AlarmFlag == "BEGIN" && currentAlarm.State.currentState == "alarm")
                {
                    this.AddAlarmMsg(alarmCount, currentAlarm);
                }
            }
        }

        private void StartTimer()
        {
        }
        private void Timer_Tick(object sender, EventArgs e)
        {
            // The text is cleared only when no alarms are held, so a held alarm keeps its text
            // between rotations.
            if (this.lstAlarms.Count > 0)
            {
                return;
            }
            else
            {
                //如果无报警消息 则将系统消息文本框设置为空，减少页面FLASH
                this.tbkSystemAlarm.Text = "";
            }
        }

        /// <summary>
        /// 加入报警信息
        /// </summary>
        /// <remarks>
        /// 系统是支持任意情况控制报警在系统消息区的显示的，但是由于目前需求单个报警点默认单个报警在系统消息也给控制起来
        /// </remarks>
        private void AddAlarmMsg(int alarmCount, JsAlarm currentAlarm)
        {
            // An alarm whose SerialNo is already in the list is ignored, so repeated BEGIN events
            // do not add it twice.
            JsAlarm alarm = this.lstAlarms.Find(
                item =>
                    item.SerialNo == currentAlarm.SerialNo);
            if (alarm != null)
            {
                return;
            }

            DateTime now = DateTime.Now;
            List<JsAlarm> deleteAlarms = null;
            // An alarm that arrives within 100 ms of the previous insert is not stored at all.
            if ((now- this.lastAlarmInsertTime).TotalMilliseconds> 100)
            {
                // 当产生的报警大于20时，通过序列号的排序来报警只保存最近的10报警，之前游标产生的报警将被丢弃
                if (this.lstAlarms.Count >= 20)
                {
                    deleteAlarms = new List<JsAlarm>();
                    lock (this.objLocker)
                    {
                        // The list is sorted by SerialNo and the lowest serials are dropped until
                        // 10 remain. For example, 20 held alarms lose their 10 lowest, and the new
                        // alarm then makes 11.
                        this.lstAlarms =
                            this.lstAlarms.OrderBy(item => item.SerialNo).ToList();
                        while (this.lstAlarms.Count > 10)
                        {
                            deleteAlarms.Add(this.lstAlarms[0]);
                            this.lstAlarms.RemoveAt(0);
                        }
                    }
                }
                this.lastAlarmInsertTime = now;
                lock (this.objLocker)
                {
                    this.lstAlarms.Add(currentAlarm);
                }
                // Each insert shows the alarm at the head of the rotation, not necessarily the new
                // one. For example, the list [A,B] plus C shows A and leaves [B,C,A].
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ShowAlarmMsg();
                }));
                return;
            }
        }
        /// <summary>
        /// 报警消息
        /// </summary>
        private void ShowAlarmMsg()
        {
            // Nothing changes when the list is empty, so the text from the last shown alarm stays
            // on screen.
            JsAlarm alarm = this.GetAlarm();
            if (alarm != null)
            {
                this.tbkSystemAlarm.Text = GetAlarmMsg(alarm);
                tbkSystemAlarm.ToolTip = tbkSystemAlarm.Text;
                this.tbkSystemAlarm.Foreground = this.GetAlarmLevelColorBrush(alarm.AlarmLevel);
            }
        }
        /// <summary>
        /// 获取并移动报警 将当前报警移到最后，取到下次循环用。
        /// </summary>
        /// <returns></returns>
        private JsAlarm GetAlarm()
        {
            JsAlarm alarm = null;
            // The head of the list is moved to the tail under the lock, so repeated calls cycle
            // through all held alarms in order.
            lock (this.objLocker)
            {
                if (this.lstAlarms.Count > 0)
                {
                    alarm = this.lstAlarms[0];
                    this.lstAlarms.RemoveAt(0);
                    this.lstAlarms.Add(alarm);
                }
            }
            return alarm;
        }
        /// <summary>
        /// 获取报警信息
        /// </summary>
        /// <param name="currentAlarm"></param>
        /// <returns></returns>
        private string GetAlarmMsg(JsAlarm currentAlarm)
        {
            string areaName = currentAlarm.AreaName;
            ObjCfgManager mgr = ObjCfgManager.Instance;
            // The object found by stationId supplies the area name. When no object is found, the
            // alarm's own AreaName is kept.
            var obj = mgr.FindWorthObj(currentAlarm.stationId.ToString());
            if (obj != null)
            {
                areaName = obj.Name;
            }
            // Fills a localised format string with four values: the time as MM-dd HH:mm:ss, the
            // area, the device name and the MeteName. Convert.ToDateTime throws if AlarmTime
            // cannot be parsed.
            return string.Format(IsFitLanguageService.GetString("LNG_CustomKey135"),
                Convert.ToDateTime(currentAlarm.AlarmTime).ToString("MM-dd HH:mm:ss"),
                areaName, currentAlarm.DeviceName, currentAlarm.MeteName);
        }

        private void RemoveAlarmMsg(int alarmCount, JsAlarm currentAlarm)
        {
            // The alarm is removed by SerialNo. An unknown serial leaves the list unchanged.
            lock (this.objLocker)
            {
                JsAlarm alarm = this.lstAlarms.Find(
                    item =>
                        item.SerialNo == currentAlarm.SerialNo);
                if (alarm != null)
                {
                    this.lstAlarms.Remove(alarm);
                }
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The text is cleared only once the list is empty. Otherwise the current text
                // stays until another alarm is shown.
                if (this.lstAlarms.Count == 0)
                {
                    this.tbkSystemAlarm.Text = string.Empty;
                }

            }));
        }

        private SolidColorBrush GetAlarmLevelColorBrush(int alarmLevel)
        {
            // Levels 1 to 4 map to red, orange, yellow and blue. Any other value, including 0 or a
            // negative number, gets sky blue.
            switch (alarmLevel)
            {
                case 1:
                    return new SolidColorBrush(Colors.Red);
                case 2:
                    return new SolidColorBrush(Colors.Orange);
                case 3:
                    return new SolidColorBrush(Colors.Yellow);
                case 4:
                    return new SolidColorBrush(Colors.Blue);
                default:
                    return new SolidColorBrush(Colors.SkyBlue);
            }
        }

        #endregion 报警

        #region public实现部分

        public void BeforeLogin()
        {
            this.tbkSystemAlarm.Text = string.Empty;
            this.ctrlSystemMsg.Content = null;
            this.lstAlarms.Clear();
            this.lstSystemMsgs.Clear();
        }

        public void AfterLogin()
        {
        }

        #endregion public实现部分



        #region 系统消息
        /// <summary>
        /// Guards lstAlarms and lstSystemMsgs, which are read and rotated from more than one
        /// thread.
        /// </summary>
        object objLocker = new object();
        private void OnSystemMsgComing(SystemMsgEventArgs args)
        {
            // BeginInvoke queues the display on the control's dispatcher, so the event raiser does
            // not wait for the UI.
            Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ShowSystemMsg(args);
                }));
        }

        private void ShowSystemMsg(SystemMsgEventArgs args)
        {
            if (args != null)
            {
                this.ctrlSystemMsg.Content = GetMsgLineElement(args);
            }
        }

        private SystemMsgEventArgs GetSystemMsg()
        {
            // Works the same way as GetAlarm: it takes the head message, moves it to the tail
            // under the lock, and returns null when the list is empty.
            SystemMsgEventArgs msgArgs = null;
            lock (this.objLocker)
            {
                if (this.lstSystemMsgs.Count > 0)
                {
                    msgArgs = this.lstSystemMsgs[0];
                    this.lstSystemMsgs.RemoveAt(0);
                    this.lstSystemMsgs.Add(msgArgs);
                }
            }
            return msgArgs;
        }

        private FrameworkElement GetMsgLineElement(SystemMsgEventArgs args)
        {
            // A single StackPanel is created once and reused. Its children are cleared for each
            // message, so only the latest message is shown.
            if (this.spSystemMsg == null)
            {
                this.spSystemMsg = new StackPanel();
                this.spSystemMsg.Orientation = Orientation.Horizontal;
                this.spSystemMsg.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            }
            this.spSystemMsg.Children.Clear();
            Image imgState = new Image();
            // Error and Waring levels get their own icons. Every other level gets the prompt icon.
            if (args.MsgLevel == MsgLevel.Error)
            {
                imgState.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/Error.png"));
            }
            else if (args.MsgLevel == MsgLevel.Waring)
            {
                imgState.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/Warning_32.png"));
            }
            else
            {
                imgState.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/Prompt.png"));
            }

            imgState.Height = 14;
            imgState.Width = 14;

            TextBlock tbkMsg = new TextBlock();
            tbkMsg.Text = args.Msg;
            tbkMsg.Foreground = Brushes.Orange;
            tbkMsg.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            tbkMsg.ToolTip = args.Msg;
            tbkMsg.Margin = new Thickness(3, 1, 3, 1);

            this.spSystemMsg.Children.Add(imgState);
            this.spSystemMsg.Children.Add(tbkMsg);
            if (this.spSystemMsg.Visibility != Visibility.Visible)
            {
                this.spSystemMsg.Visibility = Visibility.Visible;
            }

            // Registers a countdown of 4000 on the panel. When the remaining time reaches zero or
            // less, the callback collapses the panel through the dispatcher.
            TimerRegister.RegisterCountDownTimer(spSystemMsg, (timer) =>
            {
                if (timer.CountDownRemainTime <= 0)
                {
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.spSystemMsg.Visibility = Visibility.Collapsed;
                    }));
                }
            }, 4000);

            return spSystemMsg;
        }

        private void ScrollMsg(RichTextBox rtBox)
        {
            // Scrolls up and down like a ping-pong ball. Tag "0" means moving down and "1" means
            // moving up. The top edge sets "0", and the bottom edge (within 1 px of
            // ScrollableHeight) sets "1". For example, with ScrollableHeight 51 the offset goes 0,
            // 17, 34, 51, then back to 34. Invoke blocks the caller until the step has run.
            this.Dispatcher.Invoke(new Action(() =>
            {
                ScrollViewer svMsg = VisualDependency.FindVisualChildren<ScrollViewer>(rtBox);
                if (svMsg != null)
                {
                    svMsg.CanContentScroll = true;
                    if (svMsg.VerticalOffset <= 0)
                    {
                        svMsg.Tag = "0";
                        //滚动一行
                        svMsg.ScrollToVerticalOffset(svMsg.VerticalOffset + scrollLineHeight);
                    }
                    else if (svMsg.VerticalOffset >= svMsg.ScrollableHeight - 1)
                    {
                        svMsg.Tag = "1";
                        //滚动一行
                        svMsg.ScrollToVerticalOffset(svMsg.VerticalOffset - scrollLineHeight);
                    }
                    else if (svMsg.Tag != null && svMsg.Tag.ToString() == "0")
                    {
                        //滚动一行
                        svMsg.ScrollToVerticalOffset(svMsg.VerticalOffset + scrollLineHeight);
                    }
                    else if (svMsg.Tag != null && svMsg.Tag.ToString() == "1")
                    {
                        //滚动一行
                        svMsg.ScrollToVerticalOffset(svMsg.VerticalOffset - scrollLineHeight);
                    }
                    svMsg.InvalidateArrange();
                    svMsg.InvalidateMeasure();
                }
            }));
        }

        #endregion


        private void OnServerConnectChanged(SystemMsgEventArgs args)
        {
            Action<SystemMsgEventArgs> action = new Action<SystemMsgEventArgs>((args1) =>
            {
                if (args1.IsConnectServer)
                {
                    imState.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/server_connect_online.png"));
                    // When connected, the text is filled with the server IP, the port, the user
                    // name and a newline, and uses the skin's foreground brush. When disconnected,
                    // it shows a fixed localised text in red.
                    this.tbkStateMsg.Text = string.Format(IsFitLanguageService.GetString("LNG_CustomKey136"),
                        UserManager.Instance.SERVER_IP
                        , UserManager.Instance.SERVER_PORT
                        , UserManager.Instance.UserName
                        , Environment.NewLine);
                    this.tbkStateMsg.Foreground = GarnoViaAppSkin.ForegroundBrush;
                }
                else
                {
                    imState.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/server_connect_offline.png"));
                    this.tbkStateMsg.Text = IsFitLanguageService.GetString("LNG_CustomKey137");
                    this.tbkStateMsg.Foreground = System.Windows.Media.Brushes.Red;
                }
            });
            // Runs at once on the UI thread. From any other thread, it waits on a synchronous
            // Invoke.
            if (this.Dispatcher.CheckAccess())
            {
                action(args);
            }
            else
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    action(args);
                }));
            }
        }

        #region 测试代码

        private void btnTest_Click(object sender, RoutedEventArgs e)
        {
            // Builds a Message-type event, so it takes the same path as real system messages. The
            // level cycles 1, 2, 3 and then back to 1.
            SystemMsgEventArgs args = new SystemMsgEventArgs { MsgType = SystemMsgType.Message, MsgLevel = (MsgLevel)this.msgLevel, Msg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff") + TelsaFen.Common.IsFitLanguageService.GetString("LNG_DisconnectionAlarm") };
            this.OnSystemMsgComing(args);
            this.msgLevel++;
            if (this.msgLevel > 3)
            {
                this.msgLevel = 1;
            }
        }
        int msgLevel = 1;
        int alarmNo = 1;
        #endregion


    }
    /// <summary>
    /// A plain holder for a tool's thumbnail, text, class name and command. No behaviour is
    /// attached to it here.
    /// </summary>
    public class CustomTool
    {
        public ImageSource Thumb { get; set; }

        public string Text { get; set; }

        public string ClassName { get; set; }

        public ICSharpCode.Core.ICommand Command { get; set; }
    }
}
