/*
 * Shows a monitored object's name on a board panel, with optional brushes, a background image and
 * tooltip text. Two properties are derived. Setting ObjId looks the object up through
 * ObjCfgManager and stores its Name in ObjName. Setting BackgroundImagePath loads the file into an
 * ImageBrush stored in BackgroundImageBrush. Both derived properties expose only getters, so they
 * change only through these callbacks.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FenroRen.ObjM.ExtendBusinessInterface;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;

namespace ElvaDor.Board
{
    /// <summary>
    /// 设备面板：显示所绑定监控对象的名称
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DeviceBoardPanel : UserControl, IConfiguration
    {
        public static readonly DependencyProperty ObjIdProperty = DependencyProperty.Register(
            "ObjId", typeof(string), typeof(DeviceBoardPanel), new PropertyMetadata(null, OnObjIdChanged));

        /// <summary>
        /// The getter is public, but the value is written only by OnObjIdChanged through SetValue,
        /// so bindings should read it rather than write it.
        /// </summary>
        public static readonly DependencyProperty ObjNameProperty = DependencyProperty.Register(
            "ObjName", typeof(string), typeof(DeviceBoardPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty BackgroundBrushProperty = DependencyProperty.Register(
            "BackgroundBrush", typeof(Brush), typeof(DeviceBoardPanel), new PropertyMetadata(null));

        /// <summary>
        /// ForegroundBrush defaults to white, while the other brushes default to null.
        /// </summary>
        public static readonly DependencyProperty ForegroundBrushProperty = DependencyProperty.Register(
            "ForegroundBrush", typeof(Brush), typeof(DeviceBoardPanel), new PropertyMetadata(Brushes.White));

        public static readonly DependencyProperty BackgroundImageBrushProperty = DependencyProperty.Register(
            "BackgroundImageBrush", typeof(Brush), typeof(DeviceBoardPanel), new PropertyMetadata(null));

        public static readonly DependencyProperty BackgroundImagePathProperty = DependencyProperty.Register(
            "BackgroundImagePath", typeof(string), typeof(DeviceBoardPanel), new PropertyMetadata(null, OnBackgroundImagePathChanged));

        public static readonly DependencyProperty ToolTipTextProperty = DependencyProperty.Register(
            "ToolTipText", typeof(string), typeof(DeviceBoardPanel), new PropertyMetadata(null));

        public DeviceBoardPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 监控对象Id；设置后显示该对象的名称
        /// </summary>
        public string ObjId
        {
            get { return (string)GetValue(ObjIdProperty); }
            set { SetValue(ObjIdProperty, value); }
        }

        public string ObjName
        {
            get { return (string)GetValue(ObjNameProperty); }
        }

        public Brush BackgroundBrush
        {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        public Brush ForegroundBrush
        {
            get { return (Brush)GetValue(ForegroundBrushProperty); }
            set { SetValue(ForegroundBrushProperty, value); }
        }

        public Brush BackgroundImageBrush
        {
            get { return (Brush)GetValue(BackgroundImageBrushProperty); }
        }

        /// <summary>
        /// 背景图片；文件不存在时不显示背景图
        /// </summary>
        public string BackgroundImagePath
        {
            get { return (string)GetValue(BackgroundImagePathProperty); }
            set { SetValue(BackgroundImagePathProperty, value); }
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Reads the new value back from panel.ObjId rather than from e.NewValue; both hold the
        /// same value when the callback runs.
        /// </summary>
        private static void OnObjIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DeviceBoardPanel panel = (DeviceBoardPanel)d;
            // A null or empty Id skips the lookup. If FindWorthObj returns null, the name becomes
            // null as well.
            ObjMonitoredVM obj = string.IsNullOrEmpty(panel.ObjId) ? null : ObjCfgManager.Instance.FindWorthObj(panel.ObjId);
            panel.SetValue(ObjNameProperty, obj == null ? null : obj.Name);
        }

        private static void OnBackgroundImagePathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DeviceBoardPanel panel = (DeviceBoardPanel)d;
            string path = panel.BackgroundImagePath;
            Brush brush = null;
            // A blank path or a missing file gives a null brush, which clears any earlier
            // background image.
            if (!string.IsNullOrWhiteSpace(path) && File.Exists(path))
            {
                // Path.GetFullPath turns a relative path into an absolute one against the current
                // working directory, as the absolute Uri requires. For example, img\bg.png becomes
                // a full path under that directory.
                brush = new ImageBrush(new BitmapImage(new Uri(Path.GetFullPath(path), UriKind.Absolute)));
            }
            panel.SetValue(BackgroundImageBrushProperty, brush);
        }
    }
}
