/*
 * Sends pan, tilt, zoom, focus and iris commands to a video device from a PTZ pad (ctrlPTZ). Init
 * attaches a PlayCtrl and enables the pad only when that channel is non-null. Each StartControl or
 * StopControl event from the pad is mapped to a DEVICE_PTZCOMMAND, with state 0 for start and 1
 * for stop. The command is then passed to LocalPlayManager.Instance.PTZControl with the device
 * handle and channel of the attached channel's videoObj. Double clicks on the control are
 * swallowed in the preview phase.
 */
using FenroRen;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// EasyVideoPTZCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class EasyVideoPTZCtrl : UserControl
    {
        public EasyVideoPTZCtrl()
        {
            InitializeComponent();
            // Handlers are attached once, in the constructor. Init only swaps the target channel,
            // so it can be called repeatedly without adding duplicate subscriptions.
            this.PreviewMouseDown += VideoPTZCtrl_PreviewMouseDown;
            ctrlPTZ.StartControl += CtrlPTZ_StartControl;
            ctrlPTZ.StopControl += CtrlPTZ_StopControl;
        }

        private PlayCtrl playctrl;
        /// <summary>
        /// Passing null disables the pad and clears playctrl, so any pad events still raised
        /// afterwards are ignored by both handlers.
        /// </summary>
        public void Init(PlayCtrl videoChannel)
        {

            if (videoChannel != null)
            {
                this.ctrlPTZ.IsEnabled = true;
            }
            else
            {
                this.ctrlPTZ.IsEnabled = false;
            }

            playctrl = videoChannel;
        }

        private void CtrlPTZ_StopControl(object sender, PTZControlEventArgs e)
        {
            if (playctrl != null)
            {
                // Stop reuses the type and speed carried by the event. The device therefore
                // receives the same command it was started with, now with state 1.
                ControlVideoDirection(e.ControlType, e.ControlSpeed, 1);
            }
        }

        private void CtrlPTZ_StartControl(object sender, PTZControlEventArgs e)
        {
            if (playctrl != null)
            {
                ControlVideoDirection(e.ControlType, e.ControlSpeed, 0);
            }
        }

        private void VideoPTZCtrl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking a double click handled in the tunnelling preview event means handlers that
            // don't ask for handled events never see it. This includes the pad's own MouseDown
            // handlers and the bubbling ones.
            if (e.ClickCount == 2)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 控制设备水平或垂直移动
        /// </summary>

        /// <param name="controlType"></param>
        /// <param name="speed"></param>
        /// <param name="state"></param>
        private void ControlVideoDirection(ControlType controlType, int speed, int state)
        {
            // A stop is the same command sent with state 1; control types that have no case here
            // send nothing.
            DEVICE_PTZCOMMAND ctrlType;
            // Diagonals, pan/tilt, zoom (Big is zoom in, Small is zoom out), focus and iris each
            // map to one device command. The speed from the event is not passed on to the device
            // call below.
            switch (controlType)
            {
                case ControlType.LeftUp:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_UP_LEFT;
                    break;
                case ControlType.RightUp:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_UP_RIGHT;
                    break;
                case ControlType.leftdown:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_DOWN_LEFT;
                    break;
                case ControlType.RightDown:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_DOWN_RIGHT;
                    break;
                case ControlType.Up:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_TILT_UP;
                    break;
                case ControlType.Down:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_TILT_DOWN;
                    break;
                case ControlType.Left:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_PAN_LEFT;
                    break;
                case ControlType.Right:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_PAN_RIGHT;
                    break;
                case ControlType.Small:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_ZOOM_OUT;
                    break;
                case ControlType.Big:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_ZOOM_IN;
                    break;
                case ControlType.Far:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_FOCUS_FAR;
                    break;
                case ControlType.Near:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_FOCUS_NEAR;
                    break;
                case ControlType.IrisOpen:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_IRIS_OPEN;
                    break;
                case ControlType.IrisClose:
                    ctrlType = DEVICE_PTZCOMMAND.PTZ_IRIS_CLOSE;
                    break;
                default:
                    return;
            }

            var objMonitored = playctrl.videoObj;
            // Nothing is sent while the channel has no monitored object or while its device handle
            // is zero or negative.
            if (objMonitored != null && objMonitored.Model.DevHandle > 0)
            {
                // The channel string must be numeric, or int.Parse throws. A parsed value of "3"
                // gives channel 3, while "0" or "-1" both give 0.
                int deviceChanNo = int.Parse(objMonitored.Model.mapSDK_channel);
                // 获取通道号
                int channel = deviceChanNo > 0 ? deviceChanNo : 0;

                LocalPlayManager.Instance.PTZControl(objMonitored.Model.DevHandle, channel, ctrlType, state, 2);
            }
        }
    }
}
