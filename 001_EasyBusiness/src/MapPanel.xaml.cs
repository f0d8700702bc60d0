/*
 * Shows one DataTreeItem as a selectable WPF marker on a map. The model passed to the constructor
 * becomes the DataContext and Tag for the XAML bindings. IsSelected is a dependency property whose
 * changes are copied into the model. A left click selects the panel and captures the mouse, and
 * button-up or leave releases the capture. StartAlarm and StopAlarm share one cached storyboard
 * resource. The 5-second timer calls StopAlarm back on the UI thread through the Dispatcher.
 */
using FenroRen.Cache;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Line = System.Windows.Shapes.Line;

namespace EasyBusiness
{
    /// <summary>
    /// Interaction logic for MapPanel.xaml
    /// </summary>
    public partial class MapPanel : StackPanel
    {
        /// <summary>
        /// 当前位置
        /// </summary>
        public Point panelPosCurrent { get; set; }

        /// <summary>
        /// Registered under the name "IsSelected" so bindings and styles use that name. The default
        /// is false, and each change of value runs OnIsSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(MapPanel),
                              new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsSelectedChanged)));
        /// <summary>
        /// 获取或设置一个值，指示是否选中
        /// </summary>
        /// <value>如果选中此元素，则为</value>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectProperty); }
            set { SetValue(IsSelectProperty, value); }
        }

        private Storyboard my_sb;

        private System.Timers.Timer timer;

        #region 修改GPS小图标背景颜色
        /// <summary>
        /// 修改GPS小图标背景颜色
        /// </summary>
        /// <param name="color"></param>
        public void SetGPSTipBackColor(Color color)
        {
            this.Border_myimage.BorderBrush = new SolidColorBrush(color);
        }
        #endregion

        #region 属性
        /// <summary>
        /// Each panel creates its own Line. There is no setter, so callers change its coordinates
        /// and stroke in place.
        /// </summary>
        private Line pathLine = new Line();
        public Line PathLine
        {
            get { return pathLine; }
        }

        /// <summary>
        /// Defaults to 100 until a caller assigns another value.
        /// </summary>
        private int pathLineLength = 100;
        public int PathLineLength
        {
            get { return pathLineLength; }
            set { pathLineLength = value; }
        }

        /// <summary>
        /// 关联摄像头id
        /// </summary>
        private string linkCameraId;
        public string LinkCameraID
        {
            get { return linkCameraId; }
            set { linkCameraId = value; }
        }

        private int rotateAngle;
        public int RotateAngle
        {
            get { return rotateAngle; }
            set { rotateAngle = value; }
        }

        private DataTreeItem m_Model;
        public DataTreeItem Model
        {
            get { return m_Model; }
            // Only the field changes here; DataContext and Tag keep the model given to the
            // constructor, so bindings do not follow a new model.
            set
            {
                if (m_Model != value)
                {
                    m_Model = value;
                }
            }
        }
        #endregion

         #region 父元素
        private System.Object _parent;
        /// <summary>
        /// Declared without override, so it hides FrameworkElement.Parent. Code holding the panel
        /// as a FrameworkElement still gets the WPF logical parent, not this value.
        /// </summary>
        public System.Object Parent
        {
            get { return _parent; }
            set
            {
                if (_parent != value)
                {
                    _parent = value;
                }
            }
        }
        #endregion

        private System.Windows.Point _previousLocation;
        private Transform _previousTransform;

        #region 定时器触发
        /// <summary>
        /// 定时器 响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a pool thread, so the storyboard call is
            // queued to the UI dispatcher. Stopping the timer afterwards makes each start fire
            // once, even though the timer would otherwise repeat.
            this.Dispatcher.BeginInvoke(new Action(StopAlarm));
            timer.Stop(); 
        }
        #endregion

        public MapPanel(DataTreeItem model)
        {
            this.InitializeComponent();            
            m_Model = model;
            //定时关闭 报警延时设置
            timer = new System.Timers.Timer();
            timer.Elapsed += new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
            // Interval in milliseconds, so the alarm is stopped 5 seconds after the timer starts.
            timer.Interval = 5000;
            // Bindings in the XAML read from the model through DataContext, and Tag carries the
            // same object for code that looks it up there.
            this.DataContext = this.m_Model;
            this.Tag = this.m_Model;
        }
        /// <summary>
        /// Leaves the timer, Model and the XAML content unset, so dispose and the alarm methods
        /// depend on the other constructor, and selection reaches no Model.
        /// </summary>
        public MapPanel() { }

        public void CreateContextMenu(ContextMenu menu)
        {
            // A null or empty menu is ignored, so any menu already on the image and grid stays in
            // place.
            if (menu != null && menu.Items.Count>0)
            {
                this.myimage.ContextMenu = menu;
                this.mygrid.ContextMenu = menu;
            }
        }
        
        /// <summary>
        /// 单击选择
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MapPanel ctrl = d as MapPanel;
            // Pushes the new selection state into the bound DataTreeItem; a panel built with the
            // parameterless constructor has no Model to push it to.
            if (ctrl.Model != null)
            {
                // Copies the value every time the property actually changes, including back to
                // false, so the model tracks deselection too.
                ctrl.Model.IsSelected = (bool)e.NewValue;
            }
        }

        #region 报警开始
        /// <summary>
        /// 报警开始
        /// </summary>
        public void StartAlarm()
        {
            if (my_sb == null)
            {
                // The lookup runs once and is cached, so StopAlarm stops the same Storyboard
                // instance that StartAlarm began. FindResource throws if the key is not found.
                my_sb = (Storyboard)this.FindResource("Storyboard1");
            }
            my_sb.Begin();
        }
        #endregion

        #region 报警停止
        /// <summary>
        /// 报警停止
        /// </summary>
        public void StopAlarm()
        {
            if (my_sb == null)
            {
                my_sb = (Storyboard)this.FindResource("Storyboard1");
            }
            my_sb.Stop();
        }
        #endregion

        #region 释放
        public void dispose()
        {
             this.timer.Elapsed -= new System.Timers.ElapsedEventHandler(this.timer_Elapsed);
             this.timer.Dispose();             
        } 
        #endregion

        #region 覆盖一些事件
        /// <summary>
        /// Raised when the mouse cursor moves into this element's bounds.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            // Capture is taken only when the pointer enters with the left button already held. A
            // drag that starts elsewhere then keeps sending its mouse events to this panel.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.CaptureMouse();
            }
            base.OnMouseEnter(e);
        }

        /// <summary>
        ///  Raised when the mouse cursor moves out of this element's bounds.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
                this.ReleaseMouseCapture();
            base.OnMouseLeave(e);
        }
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
                //元素拖动效果
                this.ReleaseMouseCapture();
            base.OnMouseLeftButtonUp(e);
        }
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Selecting an already-selected panel changes nothing, so the callback does not run
            // again. Nothing here clears the selection on other panels.
            IsSelected = true;
            // Capturing here means the button-up still arrives at this panel after the pointer
            // moves off it, and OnMouseLeftButtonUp then releases the capture.
            this.CaptureMouse();
            base.OnMouseLeftButtonDown(e);
        }
        #endregion
    }
}
