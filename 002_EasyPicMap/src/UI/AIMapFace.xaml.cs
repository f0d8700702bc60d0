/*
 * Face map control. The area tree drives the map view model, and callers draw a person's track
 * onto that model's canvas one segment at a time. Each segment call switches to the UI thread.
 * Every line and point drawn is kept in trackElements, so ClearTrack removes only those and leaves
 * the device labels in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using EasyPicMap.Model;
using FenroRen.Cache;
using FenroRen.ObjM.VM;
using IsFitDomain.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;

namespace EasyPicMap.UI
{
    /// <summary>
    /// 人脸地图：区域树、地图和以图搜图面板；轨迹窗口用它的地图画人员轨迹
    /// </summary>
    public partial class AIMapFace : UserControl
    {
        private readonly AIMapFaceVM vm = new AIMapFaceVM();

        /// <summary>
        /// 画在地图上的轨迹线和点
        /// </summary>
        private readonly List<UIElement> trackElements = new List<UIElement>();

        public AIMapFace()
        {
            InitializeComponent();
            this.DataContext = vm;
            // 区域树的选中变化（从树冒泡上来）交给地图的 SelectionChangedCmd
            this.EditmapTreeCtrl.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler((sender, e) =>
            {
                // Only events raised by a VirtualTreeView are forwarded; other Selector controls
                // inside EditmapTreeCtrl also bubble this event and are ignored.
                VirtualTreeView tree = e.OriginalSource as VirtualTreeView;
                if (tree != null)
                {
                    vm.SelectionChangedCmd.Execute(new ExCommandParameter { Sender = tree, Args = e, Parameter = tree.SelectedItem });
                }
            }));
        }

        /// <summary>
        /// 显示放着该设备的地图
        /// </summary>
        public void ShowDeviceMap(string deviceId)
        {
            vm.ShowDeviceMap(deviceId);
        }

        /// <summary>
        /// 清除轨迹（可在非界面线程调用）
        /// </summary>
        public void ClearTrack()
        {
            // Invoke is synchronous, so the track is gone by the time the call returns.
            this.Dispatcher.Invoke(new Action(() =>
            {
                foreach (UIElement element in trackElements)
                {
                    vm.Canvas1.Children.Remove(element);
                }
                trackElements.Clear();
            }));
        }

        /// <summary>
        /// 画轨迹的第 i 段（共 count 个点）：last 到 next 两个设备在地图上的位置；设备不在当前地图上的段不画（可在非界面线程调用）
        /// </summary>
        public void CreateTrack(int i, int count, DrawPanel last, DrawPanel next)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                Point from, to;
                // If either end is missing from the current map, the whole segment is skipped and
                // Pos is left unchanged on both panels.
                if (!vm.FindDevicePoint(last.DeviceId, out from) || !vm.FindDevicePoint(next.DeviceId, out to))
                {
                    return;
                }
                last.Pos = from;
                next.Pos = to;
                // Segments are numbered from 1, and only segment 1 draws its start point. Example
                // with count 4: segments 1, 2 and 3 draw a green start point, two red points and a
                // blue final point.
                if (i == 1)
                {
                    AddTrackPoint(last, Brushes.Green);
                }
                // The line is added before its end point, and later canvas children render on top,
                // so the point covers the line end.
                AddTrackElement(new Line { X1 = from.X, Y1 = from.Y, X2 = to.X, Y2 = to.Y, Stroke = Brushes.Red, StrokeThickness = 2 });
                AddTrackPoint(next, i == count - 1 ? Brushes.Blue : Brushes.Red);
            }));
        }

        /// <summary>
        /// 轨迹点：序号，提示抓拍时间
        /// </summary>
        private void AddTrackPoint(DrawPanel panel, Brush brush)
        {
            Border point = new Border
            {
                Width = 20,
                Height = 20,
                CornerRadius = new CornerRadius(10),
                Background = brush,
                ToolTip = panel.TipText,
                Child = new TextBlock { Text = (panel.seq + 1).ToString(), Foreground = Brushes.White, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center }
            };
            // The point is offset by half its 20-pixel size so the circle is centred on the device
            // position.
            Canvas.SetLeft(point, panel.Pos.X - 10);
            Canvas.SetTop(point, panel.Pos.Y - 10);
            AddTrackElement(point);
        }

        private void AddTrackElement(UIElement element)
        {
            vm.Canvas1.Children.Add(element);
            // If the view model reloads the map, LoadDeviceItems clears the whole canvas, these
            // elements included. trackElements still lists them, and removing a child that is not
            // there does nothing.
            trackElements.Add(element);
        }

        /// <summary>
        /// 添加过滤设备：从设备树勾选，录像机通道进入列表
        /// </summary>
        private void EditPanelAI_AddListDeviceEvent(object sender, EventArgs e)
        {
            CustomSelectWindow selectWindow = new CustomSelectWindow(DataSourceCache.Devices) { Owner = Application.Current.MainWindow };
            if (selectWindow.ShowDialog() == true)
            {
                foreach (DataTreeItem item in selectWindow.SelectItems.OfType<DataTreeItem>())
                {
                    ObjMonitoredVM device = item.ObjSource as ObjMonitoredVM;
                    // Only channel devices are added, each one once.
                    if (device != null && device.Model.Template.IsChannel && !this.EditPanelAI.listDevice.Contains(device))
                    {
                        this.EditPanelAI.listDevice.Add(device);
                    }
                }
            }
        }
    }
}
