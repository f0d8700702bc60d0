/*
 * Registers the device panel as an extension template in the designer, with its name, display
 * text, icon and a 150x150 default size. ElementCloneImpl creates a fresh DeviceBoardPanel, and
 * SetOpt copies a DeviceBoardCtrlOpt onto such a panel, turning the colors into solid brushes.
 */
using ElvaDor.Ctrls;
using CyroRio.ComponentsInterface;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElvaDor.Board
{
    public class DeviceBoardCtrlTemplate : DeviceCtrlBase<DeviceBoardCtrlOpt, DeviceBoardPanel>, ICtrlTemplate
    {
        public override ImageSource Image
        {
            get
            {
                // A new BitmapImage is built on every get.
                return (ImageSource)new BitmapImage(new Uri("pack://application:,,,/ElvaDor;component/images/devicePanel.png",
                    UriKind.Absolute));
            }
        }

        public CtrlTemplateType CtrlTemplateType
        {
            get
            {
                return CtrlTemplateType.ExtendTemplate;
            }
        }

        public DeviceBoardCtrlTemplate()
            : base(nameof(DeviceBoardCtrlTemplate), "设备面板", "devicePanel.png")
        {
            this.DefaultSize = new Size(150.0, 150.0);
        }

        protected override void SetOpt(DeviceBoardCtrlOpt opt, FrameworkElement element, Border border)
        {
            // With no options, the element keeps its current settings.
            if (opt == null)
                return;
            // A direct cast, so the element must be a DeviceBoardPanel such as the one
            // ElementCloneImpl creates; any other type throws InvalidCastException.
            DeviceBoardPanel deviceBoardPanel = (DeviceBoardPanel)element;
            deviceBoardPanel.ObjId = opt.DevId;
            // Each call creates new brushes from the option colors.
            deviceBoardPanel.BackgroundBrush = (Brush)new SolidColorBrush(opt.Background);
            deviceBoardPanel.ForegroundBrush = (Brush)new SolidColorBrush(opt.Foreground);
            deviceBoardPanel.BackgroundImagePath = opt.BackgroundFilePath;
            // An empty tooltip is normalized to null, so the panel never receives an empty string.
            if (!string.IsNullOrEmpty(opt.ToolTip))
                deviceBoardPanel.ToolTipText = opt.ToolTip;
            else
                deviceBoardPanel.ToolTipText = null;
        }

        protected override FrameworkElement ElementCloneImpl()
        {
            return (FrameworkElement)new DeviceBoardPanel();
        }
    }
}
