/*
 * Hosts one board content control on a diagram and carries its data binding and appearance. The
 * colours and background image are dependency properties, and setting BackgroundImagePath loads
 * the file into BackgroundImageBrush through a property-changed callback. Setting BoardClassName
 * instantiates the named type by reflection and hands it the current DataChannel and MeteInstance,
 * so those two must be assigned first. Online state dims the panel, Close detaches it from the
 * data channel, and IsResize reports false once the panel sits inside a BoardCanvas.
 */
using FenroRen.ObjM.ExtendBusinessInterface;
using FenroRen.ObjM.JsObj;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using System.Windows.Markup;
using System.IO;
using CyroRio.Diagrams.Ctrls;
using TelsaFen.Common;

namespace ElvaDor.Board {
    [DesignTimeVisible(false)]
    public partial class MeteBoardPanel : UserControl, IConfiguration, IResizeable {

        #region DependencyProperty

        /// <summary>
        /// BackgroundBrushProperty
        /// </summary>
        public static readonly DependencyProperty BackgroundBrushProperty =
            DependencyProperty.Register(
                "BackgroundBrush", typeof(Brush),
                typeof(MeteBoardPanel),
                new PropertyMetadata(new SolidColorBrush(Color.FromRgb(0, 60, 90))));

        /// <summary>
        /// BackgroundImageBrushProperty
        /// </summary>
        public static readonly DependencyProperty BackgroundImageBrushProperty =
            DependencyProperty.Register(
                "BackgroundImageBrush", typeof(Brush),
                typeof(MeteBoardPanel),
                new PropertyMetadata(null));

        /// <summary>
        ///  OutBorderBrush
        /// </summary>
        public static readonly DependencyProperty OutBorderBrushProperty =
            DependencyProperty.Register(
                "OutBorderBrush", typeof(Brush),
                typeof(MeteBoardPanel),
                new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// ForegroundBrush
        /// </summary>
        public static readonly DependencyProperty ForegroundBrushProperty =
            DependencyProperty.Register(
                "ForegroundBrush", typeof(Brush),
                typeof(MeteBoardPanel),
                new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// BackgroundImagePathProperty
        /// </summary>
        public static readonly DependencyProperty BackgroundImagePathProperty =
            DependencyProperty.Register(
                "BackgroundImagePath", typeof(string),
                typeof(MeteBoardPanel),
                new PropertyMetadata(
                    string.Empty,
                    OnBackgroundImagePathChangedCallback));

        /// <summary>
        /// BackgroundBrushProperty
        /// </summary>
        public Brush BackgroundBrush {
            get { return (Brush)GetValue(BackgroundBrushProperty); }
            set { SetValue(BackgroundBrushProperty, value); }
        }

        /// <summary>
        /// BackgroundImageBrushProperty
        /// </summary>
        public Brush BackgroundImageBrush {
            get { return (Brush)GetValue(BackgroundImageBrushProperty); }
            set { SetValue(BackgroundImageBrushProperty, value); }
        }

        /// <summary>
        /// OutBorderBrushProperty
        /// </summary>
        public Brush OutBorderBrush {
            get { return (Brush)GetValue(OutBorderBrushProperty); }
            set { SetValue(OutBorderBrushProperty, value); }
        }

        /// <summary>
        /// ForegroundBrush
        /// </summary>
        public Brush ForegroundBrush {
            get { return (Brush)GetValue(ForegroundBrushProperty); }
            set { SetValue(ForegroundBrushProperty, value); }
        }

        /// <summary>
        /// BackgroundImagePathProperty
        /// </summary>
        public string BackgroundImagePath {
            get { return (string)GetValue(BackgroundImagePathProperty); }
            set { SetValue(BackgroundImagePathProperty, value); }
        }

        #endregion
        /// <summary>
        /// 设备电量对象
        /// </summary>
        public GARNOVIA.Common.VMObjBase<FenroRen.ObjM.Model.MeteInstance> MeteInstance { get; set; }
        /// <summary>
        /// 数据管道
        /// </summary>
        public FenroRen.ObjM.Model.DataChannel DataChannel { get; set; }
        /// <summary>
        /// 电量监控虚拟对象
        /// </summary>
        public FenroRen.ObjM.VM.ObjMonitoredVM ObjVM { get; set; }

        private string boardClassName = string.Empty;
        /// <summary>
        /// The content is rebuilt on every set, even when the name is unchanged. An empty or null
        /// name leaves the current content in place but is still stored.
        /// </summary>
        public string BoardClassName {
            get { return boardClassName; }
            set {
                SetBoardContent(value);
                boardClassName = value;
            }
        }

        /// <summary>
        /// Returns whatever SetBoardContent placed in rootContent, which may be the error TextBlock
        /// rather than board content.
        /// </summary>
        internal System.Windows.FrameworkElement ControlContent {
            get {
                return (System.Windows.FrameworkElement)rootContent.Content;
            }
        }

        /// <summary>
        /// Starts true and is turned off when a BoardCanvas parent is found, either on Loaded or on
        /// an IsResize read before loading.
        /// </summary>
        private bool isResize = true;
        /// <summary>
        /// Set in the Loaded handler; until then, IsResize searches for the canvas itself.
        /// </summary>
        private bool hasLoaded = false;
        public MeteBoardPanel() {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MeteBoardPanel_Loaded);
            this.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(MeteBoardPanel_MouseLeftButtonDown);
        }
        private void MeteBoardPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            if (OnClick != null) {
                OnClick(this, new EventArgs());
            }
        }


        private void MeteBoardPanel_Loaded(object sender, RoutedEventArgs e) {
            // Inside a BoardCanvas the panel is not resizable.
            var board = TelsaFen.Common.VisualDependency.FindVisualParent<BoardCanvas>(this);
            if (board != null) {
                isResize = false;
            }
            hasLoaded = true;
        }

        /// <summary>
        /// Only a file that exists yields a brush; a blank path or a missing file clears
        /// BackgroundImageBrush to null.
        /// </summary>
        public void OnImagePathChanged() {
            if (!string.IsNullOrWhiteSpace(BackgroundImagePath)) {
                if (System.IO.File.Exists(BackgroundImagePath)) {
                    ImageSource imageSource = new BitmapImage(new Uri(BackgroundImagePath, UriKind.Absolute));
                    BackgroundImageBrush = new ImageBrush(imageSource);
                    return;
                }
            }
            BackgroundImageBrush = null;
        }
        public virtual void Close() {
            // Nothing is released when no channel was bound. With a channel, the panel is removed
            // as a player and any video content stops playback.
            if (DataChannel != null) {
                DataChannel.RemovePlayer(this);
                if (ControlContent is ElvaDor.Board.Ctrls.VideoBoard) {
                    (ControlContent as ElvaDor.Board.Ctrls.VideoBoard).StopPlay();
                }
            }
        }

        #region 操作事件
        /// <summary>
        /// Runs on every change of BackgroundImagePath, including the sets made by SetOpt.
        /// </summary>
        private static void OnBackgroundImagePathChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e) {
            var ctrl = dObj as MeteBoardPanel;
            ctrl.OnImagePathChanged();
        }

        private void SetBoardContent(string className) {
            try {
                if (!string.IsNullOrEmpty(className)) {
                    // The class name must be one the reflection helper can resolve. Any exception
                    // during creation or while setting properties lands in the catch below.
                    var obj = ReflexHelper.CreateInstance(className);
                    // Without an instance, the content is still created but gets no channel,
                    // instance, DataContext or foreground.
                    if (MeteInstance != null) {
                        ReflexHelper.SetPropertyValue(obj, "DataChannel", DataChannel);
                        ReflexHelper.SetPropertyValue(obj, "MeteInstance", MeteInstance);
                        if (obj is Control) {
                            var uc = (Control)obj;
                            uc.DataContext = MeteInstance;
                            // The content receives ForegroundBrush as it is at creation time.
                            uc.Foreground = ForegroundBrush;
                        }
                    }

                    rootContent.Content = obj;
                }
            } catch (Exception ex) {
                // On failure the panel shows a red, centred error message in place of the content,
                // so a bad class name stays visible in the diagram.
                Console.WriteLine("Create board instance error:" + ex.Message);
                var tb = new TextBlock();
                tb.FontSize = 30;
                tb.Foreground = new SolidColorBrush() { Color = Colors.Red };
                tb.VerticalAlignment = VerticalAlignment.Center;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                tb.Text = "创建面板控件错误";
                rootContent.Content = tb;
            }
        }
        #endregion

        #region ConfigEntity 配置实体属性

        public string Title { get; set; }
        private string objId = string.Empty;
        public string ObjId {
            get { return objId; }
            set { objId = value; }
        }
        public string meteId = string.Empty;
        public string MeteId {
            get { return meteId; }
            set { meteId = value; }
        }
        #endregion ConfigEntity

        #region 数据管理
        /// <summary>
        /// 数据模型集合
        /// </summary>
        public void SetObjs(List<FenroRen.ObjM.VM.ObjMonitoredVM> objPEVMs) {
        }

        /// <summary>
        /// 在线状态改变
        /// </summary>
        /// <param name="onlineState"></param>
        public void OnLineStateChanged(OBJSTATE onlineState) {
            // Any state other than ONLINE renders the panel at 60% opacity.
            if (onlineState == OBJSTATE.ONLINE) {
                this.Opacity = 1;
            } else {
                this.Opacity = 0.6;
            }
        }
        #endregion

        #region 接口实现

        /// <summary>
        /// Before Loaded, this forces a measure and render pass and checks for a BoardCanvas parent
        /// itself, so the canvas check can take effect before the Loaded handler has run.
        /// </summary>
        public bool IsResize {
            get {
                if (!hasLoaded) {
                    this.InvalidateMeasure();
                    this.InvalidateVisual();
                    var board = TelsaFen.Common.VisualDependency.FindVisualParent<BoardCanvas>(this);
                    if (board != null) {
                        isResize = false;
                    }
                }
                return isResize;
            }
        }
        #endregion

        /// <summary>
        /// Raised from the left button handler, with the panel as sender and empty EventArgs.
        /// </summary>
        public event EventHandler OnClick;
    }
}
