/*
 * A templated ContentControl that shows page content inside the template part "PageScrollViewer",
 * with a collapsible page-tools panel and three face/track buttons. OnApplyTemplate finds the
 * named template parts and hooks their handlers. When IsViewboxEnabled is true, the scroll
 * viewer's content is wrapped in a Viewbox, and the mouse wheel resizes that Viewbox between
 * ViewboxMinHeight and ViewboxMaxHeight. Left-button dragging pans the scroll viewer; the down,
 * move and up handlers share lastDragPoint as their state. Viewbox wrapping needs the template to
 * be applied first, so property changes made before that are picked up in OnApplyTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace EasyControlLibrary
{
    public class ContainerContentControl : ContentControl
    {
        #region DependencyProperty

        /// <summary>
        /// Content for the page-tools panel. If it is non-null when the template is applied, the
        /// SP_PageTools panel is made visible.
        /// </summary>
        public static readonly DependencyProperty PageToolsProperty =
            DependencyProperty.Register("PageTools", typeof(object), typeof(ContainerContentControl),
            new PropertyMetadata(null));

        /// <summary>
        /// Flipped by both show/hide buttons; the default true means the panel starts expanded.
        /// </summary>
        public static readonly DependencyProperty IsPageToolsVisibleProperty =
            DependencyProperty.Register("IsPageToolsVisible", typeof(bool), typeof(ContainerContentControl),
            new PropertyMetadata(true));

        /// <summary>
        /// Stored on this control; the wheel handler below sets the inner scroll viewer's own
        /// visibility to Auto directly, whatever these values are.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
            DependencyProperty.Register("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ContainerContentControl),
            new PropertyMetadata(ScrollBarVisibility.Auto));

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
            DependencyProperty.Register("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ContainerContentControl),
            new PropertyMetadata(ScrollBarVisibility.Auto));

        /// <summary>
        /// Panning also requires IsViewboxEnabled to be true; see the mouse-down filter.
        /// </summary>
        public static readonly DependencyProperty IsDragableProperty =
            DependencyProperty.Register("IsDragable", typeof(bool), typeof(ContainerContentControl),
            new PropertyMetadata(true));

        /// <summary>
        /// The change callback wraps or unwraps the scroll viewer content in a Viewbox each time
        /// this value changes.
        /// </summary>
        public static readonly DependencyProperty IsViewboxEnabledProperty =
            DependencyProperty.Register("IsViewboxEnabled", typeof(bool), typeof(ContainerContentControl),
            new FrameworkPropertyMetadata(false, OnIsViewboxEnabledPropertyChanged));

        /// <summary>
        /// Upper limit for the Viewbox height when zooming in with the wheel.
        /// </summary>
        public static readonly DependencyProperty ViewboxMaxHeightProperty =
            DependencyProperty.Register("ViewboxMaxHeight", typeof(double), typeof(ContainerContentControl),
            new PropertyMetadata(15000.0));

        /// <summary>
        /// Lower limit for wheel zoom-out. It is also copied into the Viewbox MinHeight when the
        /// Viewbox is created.
        /// </summary>
        public static readonly DependencyProperty ViewboxMinHeightProperty =
            DependencyProperty.Register("ViewboxMinHeight", typeof(double), typeof(ContainerContentControl),
            new PropertyMetadata(800.0));

        public static readonly DependencyProperty StepLengthProperty =
            DependencyProperty.Register("StepLength", typeof(double), typeof(ContainerContentControl),
            new PropertyMetadata(0.5));

        public static readonly DependencyProperty btnShowPicProperty =
            DependencyProperty.Register("btnShowPic", typeof(string), typeof(ContainerContentControl),
            new PropertyMetadata(">"));

        public static readonly DependencyProperty btnVisiableProperty =
            DependencyProperty.Register("btnVisiable", typeof(Visibility), typeof(ContainerContentControl),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty btnLeftVisiableProperty =
            DependencyProperty.Register("btnLeftVisiable", typeof(Visibility), typeof(ContainerContentControl),
            new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty SP_FaceBtnsVisiableProperty =
            DependencyProperty.Register("SP_FaceBtnsVisiable", typeof(Visibility), typeof(ContainerContentControl),
            new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Makes WPF look up the theme style keyed by this type. That style supplies the template
        /// with the part names read in OnApplyTemplate.
        /// </summary>
        static ContainerContentControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ContainerContentControl), new FrameworkPropertyMetadata(typeof(ContainerContentControl)));
        }

        public string btnShowPic
        {
            get { return (string)GetValue(btnShowPicProperty); }
            set { SetValue(btnShowPicProperty, value); }
        }

        /// <summary>
        /// 用于初始化图示显示的内容，图标在右侧
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("隐藏后显示可点击的那个小图标显示的内容，用于初始化图示显示的内容，图标在右侧")]
        public Visibility btnVisiable
        {
            get
            {
                return (Visibility)GetValue(btnVisiableProperty);
            }
            set
            {
                SetValue(btnVisiableProperty, value);
            }
        }

        /// <summary>
        /// 用于初始化图示显示的内容,图标在左侧
        /// </summary>       
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("隐藏后显示可点击的那个小图标显示的内容，图标在左侧")]
        public Visibility btnLeftVisiable
        {
            get
            {
                return (Visibility)GetValue(btnLeftVisiableProperty);
            }
            set
            {
                SetValue(btnLeftVisiableProperty, value);
            }
        }

        /// <summary>
        /// 人脸buttom呈现
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("人脸buttom呈现")]
        public Visibility SP_FaceBtnsVisiable
        {
            get
            {
                return (Visibility)this.GetValue(SP_FaceBtnsVisiableProperty);
            }
            set
            {
                base.SetValue(SP_FaceBtnsVisiableProperty, value);
            }
        }

        #endregion DependencyProperty

        #region PageTool-Styles

        /// <summary>
        /// 属性-页面工具栏
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("页面工具栏内容")]
        public object PageTools
        {
            get { return GetValue(PageToolsProperty); }
            set { SetValue(PageToolsProperty, value); }
        }

        /// <summary>
        /// 属性-页面工具栏是否展开
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("当页面工具栏有内容时，展开或隐藏工具栏")]
        public bool IsPageToolsVisible
        {
            get { return (bool)GetValue(IsPageToolsVisibleProperty); }
            set { SetValue(IsPageToolsVisibleProperty, value); }
        }

        #endregion PageTool-Styles

        #region Behavior-properties

        /// <summary>
        /// 属性-控制水平滚动条是否可见
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("页面内容水平滚动条可见值，默认为自动")]
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        /// <summary>
        /// 属性-控制竖直滚动条是否可见
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("页面内容垂直滚动条可见值，默认为自动")]
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        /// <summary>
        /// 属性-当带滚动条时，是否启用鼠标拖拽
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("页面有滚动条显示时是否允许鼠标拖拽页面内容-默认为允许")]
        public bool IsDragable
        {
            get { return (bool)GetValue(IsDragableProperty); }
            set { SetValue(IsDragableProperty, value); }
        }

        /// <summary>
        /// 属性-是否启用鼠标滚动缩放
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("页面内容是否可根据鼠标滚轮进行缩放，默认为否")]
        public bool IsViewboxEnabled
        {
            get { return (bool)GetValue(IsViewboxEnabledProperty); }
            set { SetValue(IsViewboxEnabledProperty, value); }
        }

        /// <summary>
        /// 属性-缩放时能缩放到的最大高度
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("当页面允许缩放时，内容能缩放至的最大高度,默认值10000.0")]
        public double ViewboxMaxHeight
        {
            get { return (double)GetValue(ViewboxMaxHeightProperty); }
            set { SetValue(ViewboxMaxHeightProperty, value); }
        }

        /// <summary>
        /// 属性-缩放时能缩放到的最小高度
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("当页面允许缩放时，内容能缩放至的最小高度,默认值100.0")]
        public double ViewboxMinHeight
        {
            get { return (double)GetValue(ViewboxMinHeightProperty); }
            set { SetValue(ViewboxMinHeightProperty, value); }
        }

        /// <summary>
        /// 属性-缩放步长系数
        /// </summary>
        [System.ComponentModel.Category("Properties"), System.ComponentModel.Description("缩放步长系数默认0.5，越大缩放强度愈大")]
        public double StepLength
        {
            get { return (double)GetValue(StepLengthProperty); }
            set { SetValue(StepLengthProperty, value); }
        }

        #endregion Behavior-properties

        //设置匹配ScrollViewer容器
        public MultitouchScrollViewer rootScrollViewer;

        //设置Viewbox用于缩放
        public Viewbox rootViewbox;

        /// <summary>
        /// Before the template exists, rootScrollViewer is null and both branches return at once.
        /// OnApplyTemplate then applies the current value.
        /// </summary>
        private static void OnIsViewboxEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ContainerContentControl control = d as ContainerContentControl;
            if (control != null)
            {
                if (control.IsViewboxEnabled)
                {
                    control.AddViewbox2ScrollRoot();
                }
                else
                {
                    control.RemoveViewboxFromScrollRoot();
                }
            }
        }

        /// <summary>
        /// Moves the current scroll viewer content into a new Viewbox, subscribes the wheel zoom
        /// and turns on touch manipulation.
        /// </summary>
        private void AddViewbox2ScrollRoot()
        {
            if (rootScrollViewer == null)
            {
                return;
            }

            rootViewbox = new Viewbox();
            // The value is copied once. Changing ViewboxMinHeight later still clamps the wheel
            // zoom, but it does not update this MinHeight.
            rootViewbox.MinHeight = ViewboxMinHeight;
            UIElement oldContent = rootScrollViewer.Content as UIElement;
            // The content is detached first because a UIElement can have only one parent;
            // assigning it as the Viewbox child while it is still in the scroll viewer would fail.
            rootScrollViewer.Content = null;
            rootViewbox.Child = oldContent;
            rootScrollViewer.Content = rootViewbox;
            rootScrollViewer.PreviewMouseWheel += rootScrollViewer_PreviewMouseWheel;
            // Lets touch manipulation events reach the scroll viewer.
            rootScrollViewer.IsManipulationEnabled = true;
        }

        /// <summary>
        /// Wheel zoom: the Viewbox scales its child uniformly, so changing its Height zooms the
        /// content. With ActualHeight 1000 and Delta 120 the new height is 1000 × 1.12 = 1120,
        /// capped at ViewboxMaxHeight. With Delta −120 it is 1000 × 0.88 = 880, floored at
        /// ViewboxMinHeight (800 by default). Delta 0 leaves the height unchanged.
        /// </summary>
        private void rootScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

            // The rendered height is the base, so successive notches compound: two +120 notches
            // from 1000 give 1120 and then 1254.4.
            double oldTmpHeight = rootViewbox.ActualHeight;
            if (e.Delta > 0)
            {
                // Dividing by 1000.0 keeps the arithmetic in double; integer division would give 0
                // for any |Delta| below 1000.
                double newTmpHeight = oldTmpHeight * (1 + e.Delta / 1000.0);
                rootViewbox.Height = newTmpHeight > ViewboxMaxHeight ? ViewboxMaxHeight : newTmpHeight; //设置缩放倍数
            }
            if (e.Delta < 0)
            {
                double newTmpHeight = oldTmpHeight * (1 + e.Delta / 1000.0);
                rootViewbox.Height = newTmpHeight < ViewboxMinHeight ? ViewboxMinHeight : newTmpHeight;
            }
            // Marks the event handled so the scroll viewer does not also scroll for the same wheel
            // turn.
            e.Handled = true;
        }

        /// <summary>
        /// Reverses AddViewbox2ScrollRoot. If the content is not a Viewbox, it returns without
        /// changing anything, so calling it twice is harmless.
        /// </summary>
        private void RemoveViewboxFromScrollRoot()
        {
            if (rootScrollViewer == null)
            {
                return;
            }

            UIElement rootContent = rootScrollViewer.Content as UIElement;
            Viewbox vb = rootContent as Viewbox;
            if (vb == null)
            {
                return;
            }
            // Once unsubscribed, the wheel scrolls normally again instead of zooming.
            rootScrollViewer.PreviewMouseWheel -= rootScrollViewer_PreviewMouseWheel;
            UIElement realContent = vb.Child;
            // The child is detached from the Viewbox before it is given back to the scroll viewer,
            // for the same single-parent reason as when wrapping.
            vb.Child = null;
            rootScrollViewer.Content = realContent;
        }

        /// <summary>
        /// Each part is looked up by name with "as", so a missing part or one of another type
        /// leaves its field null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The drag handlers are hooked here because the scroll viewer only exists once the
            // template is applied.
            rootScrollViewer = GetTemplateChild("PageScrollViewer") as MultitouchScrollViewer;
            if (rootScrollViewer != null)
            {
                rootScrollViewer.PreviewMouseLeftButtonDown += rootScrollViewer_PreviewMouseLeftButtonDown;
                rootScrollViewer.MouseMove += rootScrollViewer_MouseMove;
                rootScrollViewer.PreviewMouseLeftButtonUp += rootScrollViewer_PreviewMouseLeftButtonUp;
                // Applies an IsViewboxEnabled value that was set before the template existed,
                // because the change callback could not wrap anything then.
                if (IsViewboxEnabled)
                {
                    AddViewbox2ScrollRoot();
                }
            }

            spPageTools = GetTemplateChild("SP_PageTools") as StackPanel;

            btnShowPageTools = GetTemplateChild("Btn_ShowPageTools") as Button;
            // Shows the tools panel at template time only when tools content has been assigned.
            if (PageTools != null)
            {
                spPageTools.Visibility = Visibility.Visible;
            }
            if (btnShowPageTools != null)
            {
                btnShowPageTools.Click += btnShowPageTools_Click;
            }

            // This left-side button toggles the same IsPageToolsVisible flag as the right-side
            // one.
            btnShowPageToolsLeftHide = GetTemplateChild("Btn_ShowPageToolsLeftHide") as Button;
            if (btnShowPageToolsLeftHide != null)
            {
                btnShowPageToolsLeftHide.Click += btnShowPageToolsLeft_Click;
            }

            //截取人脸
            btnShowFaceCapture = GetTemplateChild("Btn_ShowfaceRecogn") as Button;
            if (btnShowFaceCapture != null)
            {
                btnShowFaceCapture.Click += btnShowFaceCapture_Click;
            }
            //人脸对比
            btnShowFaceCompari = GetTemplateChild("Btn_ShowfaceCompare") as Button;
            if (btnShowFaceCompari != null)
            {
                btnShowFaceCompari.Click += btnShowFaceCompari_Click;
            }

            btnShowTrack = GetTemplateChild("Btn_ShowTrack") as Button;
            if (btnShowTrack != null)
            {
                btnShowTrack.Click += btnShowTrack_Click;
            }

            // These borders are the highlight backgrounds that the three click handlers switch
            // between.
            Border_Btn_ShowfaceRecogn = GetTemplateChild("Border_Btn_ShowfaceRecogn") as Border;
            Border_Btn_ShowfaceCompare = GetTemplateChild("Border_Btn_ShowfaceCompare") as Border;
            Border_Btn_ShowTrack = GetTemplateChild("Border_Btn_ShowTrack") as Border;
        }

        /// <summary>
        /// Raised with the clicked button as sender and the original click arguments.
        /// </summary>
        public event EventHandler ShowFaceCaptureEvent;

        public event EventHandler ShowFaceCompariEvent;

        public event EventHandler ShowTrackEvent;

        /// <summary>
        /// Brush color for whichever of the three borders is currently selected.
        /// </summary>
        private Color background
        {
            get;
            set;
        } = (Color)ColorConverter.ConvertFromString("#FF004240");

        /// <summary>
        /// Highlighting happens only when ShowFaceCaptureEvent has a subscriber. The clicked
        /// button's border gets the highlight, and the other two become transparent, so at most one
        /// is highlighted.
        /// </summary>
        private void btnShowFaceCapture_Click(object sender, RoutedEventArgs e)
        {
            if (ShowFaceCaptureEvent != null)
            {
                Border_Btn_ShowfaceRecogn.Background = new SolidColorBrush(background);
                Border_Btn_ShowfaceCompare.Background = new SolidColorBrush(Colors.Transparent);
                Border_Btn_ShowTrack.Background = new SolidColorBrush(Colors.Transparent);
                ShowFaceCaptureEvent(sender, e);
            }
        }

        /// <summary>
        /// Same pattern as the capture button, for face compare.
        /// </summary>
        private void btnShowFaceCompari_Click(object sender, RoutedEventArgs e)
        {
            if (ShowFaceCompariEvent != null)
            {
                Border_Btn_ShowfaceCompare.Background = new SolidColorBrush(background);
                Border_Btn_ShowfaceRecogn.Background = new SolidColorBrush(Colors.Transparent);
                Border_Btn_ShowTrack.Background = new SolidColorBrush(Colors.Transparent);
                ShowFaceCompariEvent(sender, e);
            }
        }

        /// <summary>
        /// Same pattern, for the track button.
        /// </summary>
        private void btnShowTrack_Click(object sender, RoutedEventArgs e)
        {
            if (ShowTrackEvent != null)
            {
                Border_Btn_ShowfaceCompare.Background = new SolidColorBrush(Colors.Transparent);
                Border_Btn_ShowfaceRecogn.Background = new SolidColorBrush(Colors.Transparent);
                Border_Btn_ShowTrack.Background = new SolidColorBrush(background);
                ShowTrackEvent(sender, e);
            }
        }

        private Button btnShowPageTools; //用于收回或者呼出右侧功能面板

        private Button btnShowPageToolsLeftHide; // 用于呼出右侧收回的面板

        /// <summary>
        /// The tools panel whose Visibility is set in OnApplyTemplate when PageTools is non-null.
        /// </summary>
        private StackPanel spPageTools;

        private Button btnShowFaceCapture; //点击呼出截取人脸页面

        private Button btnShowFaceCompari;  //人脸对比button

        private Button btnShowTrack;  //点击呼出轨迹布控

        private Border Border_Btn_ShowfaceRecogn;

        private Border Border_Btn_ShowfaceCompare;

        private Border Border_Btn_ShowTrack;

        private string _disPlayPicture_close = ">"; //折叠
        private string _disPlayPicture_open = "<";//打开

        //文字折叠展示
        public string DisPlayPicture_close
        {
            get
            {
                return _disPlayPicture_close;
            }

            set
            {
                _disPlayPicture_close = value;
            }
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it can be set in XAML but cannot be
        /// a binding target.
        /// </summary>
        public string DisPlayPicture_open
        {
            get
            {
                return _disPlayPicture_open;
            }

            set
            {
                _disPlayPicture_open = value;
            }
        }

        /// <summary>
        /// Right-side button: after toggling, it shows the close glyph while the panel is visible
        /// and the open glyph while it is hidden. For example, visible true and a click gives false
        /// and content "&lt;".
        /// </summary>
        private void btnShowPageTools_Click(object sender, RoutedEventArgs e)
        {
            IsPageToolsVisible = !IsPageToolsVisible;
            btnShowPageTools.Content = IsPageToolsVisible ? DisPlayPicture_close : DisPlayPicture_open;
        }

        /// <summary>
        /// Left-side button with the mirrored mapping: once the panel is visible it shows "&lt;",
        /// once hidden it shows "&gt;".
        /// </summary>
        private void btnShowPageToolsLeft_Click(object sender, RoutedEventArgs e)
        {
            IsPageToolsVisible = !IsPageToolsVisible;
            btnShowPageToolsLeftHide.Content = IsPageToolsVisible ? DisPlayPicture_open : DisPlayPicture_close;
        }

        /// <summary>
        /// Non-null only while a drag is in progress. BeginDragByMouse sets it, MouseMove updates
        /// it and button-up clears it.
        /// </summary>
        private Point? lastDragPoint;

        /// <summary>
        /// Starts a drag only if at least one scroll bar is not Disabled, both IsDragable and
        /// IsViewboxEnabled are true, and the press did not land on one of the filtered element
        /// types or on a button.
        /// </summary>
        private void rootScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (rootScrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled
             && rootScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled)
            {
                return;
            }
            if (!IsDragable || !IsViewboxEnabled)
            {
                return;
            }

            #region 特别过滤

            //1.特别过滤
            Type originalSourceType = e.OriginalSource.GetType();
            // Exact type comparison, so subclasses are not filtered here. A LabelEx, for example,
            // does not match typeof(Label).
            if (originalSourceType == typeof(Image) || originalSourceType == typeof(Label)
                || originalSourceType == typeof(Border) || originalSourceType == typeof(Ellipse)
                || originalSourceType == typeof(TextBlock))
            {
                return;
            }

            //2.1.特别过滤Button
            FrameworkElement originalSource = e.OriginalSource as FrameworkElement;
            // If the pressed element is part of a control template, such as the text inside a
            // Button, the check moves one level up to the control that owns the template, so a
            // press on a button's inner parts counts as a press on the button.
            if (originalSource.TemplatedParent is FrameworkElement)//若是ButtonText的时候需要找到Button对象，使其无法对view进行拖拽
            {
                FrameworkElement elem = originalSource.TemplatedParent as FrameworkElement;
                if (elem != null)
                {
                    originalSource = elem;
                }
            }
            // Catches Button, ToggleButton, RepeatButton and any other ButtonBase subclass, so
            // clicking a button never starts a pan.
            if (originalSource.GetType().IsSubclassOf(typeof(ButtonBase)))
            {
                return;
            }

            #endregion 特别过滤

            BeginDragByMouse(e);
        }

        /// <summary>
        /// Presses outside the viewport area, such as on the scroll bars, start no drag. Capturing
        /// the mouse keeps move and up events coming even after the pointer leaves the scroll
        /// viewer.
        /// </summary>
        private void BeginDragByMouse(MouseButtonEventArgs e)
        {
            Point pshow = e.GetPosition(rootScrollViewer);
            if (pshow.X <= rootScrollViewer.ViewportWidth && pshow.Y < rootScrollViewer.ViewportHeight)
            {
                rootScrollViewer.Cursor = Cursors.ScrollAll;
                lastDragPoint = pshow;
                Mouse.Capture(rootScrollViewer);
            }
        }

        /// <summary>
        /// The offset moves opposite to the pointer, so the content follows the pointer. From
        /// (100,50) to (110,45), xChange is 10 and yChange is −5, so the horizontal offset drops by
        /// 10 and the vertical offset rises by 5.
        /// </summary>
        private void rootScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                //将内容放置到鼠标移动的位相反方向，相当于拖动内容到x+1,y+1为例
                Point p = e.GetPosition(rootScrollViewer);
                double xChange = p.X - lastDragPoint.Value.X;
                double yChange = p.Y - lastDragPoint.Value.Y;
                // The anchor is updated on every move, so each step applies only the delta since
                // the previous move.
                lastDragPoint = p;
                rootScrollViewer.ScrollToHorizontalOffset(rootScrollViewer.HorizontalOffset - xChange);
                rootScrollViewer.ScrollToVerticalOffset(rootScrollViewer.VerticalOffset - yChange);
            }
        }

        /// <summary>
        /// Only marks the release handled when a drag was active, so a plain click's release still
        /// reaches the content.
        /// </summary>
        private void rootScrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (lastDragPoint.HasValue)
            {
                rootScrollViewer.Cursor = Cursors.Arrow;
                rootScrollViewer.ReleaseMouseCapture();
                lastDragPoint = null;
                e.Handled = true;
            }
        }
    }
}
