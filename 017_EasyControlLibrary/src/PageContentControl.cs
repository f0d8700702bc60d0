/*
 * A WPF content control hosts a page inside a templated scroll viewer. When zooming is enabled it
 * wraps the page in a Viewbox, so the mouse wheel resizes the content between a minimum and a
 * maximum height and a left-button drag pans the view. On template application it finds the scroll
 * viewer and tool panel parts, inserts the Viewbox if needed and hooks the drag handlers; later
 * changes to IsViewboxEnabled add or remove the Viewbox. On first load the stored alarm position
 * string goes to DoAttach, which resets to the full view or scrolls or animates so the given point
 * sits at the viewport centre, and a right click can record a new position string. The fields
 * rootScrollViewer, rootViewbox and alarmPositonParm are shared by most methods, and the
 * positioning code dereferences rootScrollViewer, so it relies on the template having been applied
 * first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using System.ComponentModel;

namespace EasyControlLibrary
{
    /// <summary>
    /// Page host whose visuals come from a template keyed to this type; the scroll viewer and tool
    /// panel are found by part name in OnApplyTemplate, and every later step works on those parts.
    /// </summary>
    public class PageContentControl : ContentControl
    {
        static PageContentControl()
        {
            // Makes WPF resolve the default style by this type, so the template supplying the
            // PageScrollViewer and SP_PageTools parts has to exist in the theme resources for the
            // control to render.
            System.Windows.FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PageContentControl), new FrameworkPropertyMetadata(typeof(PageContentControl)));
        }

        public PageContentControl()
        {
            // Loaded can fire again each time the control re-enters a visual tree, which is why
            // the handler checks HasBeenLoaded before reapplying the alarm position.
            this.Loaded += new RoutedEventHandler(GWPageContentControl_Loaded);
        }

        #region PageTools属性

        /// <summary>
        /// Arbitrary tool bar content; when it is non-null at template application, the
        /// SP_PageTools panel is switched to Visible.
        /// </summary>
        public static readonly DependencyProperty PageToolsProperty =
           DependencyProperty.Register("PageTools",
            typeof(Object), typeof(PageContentControl),
            new PropertyMetadata(null));
        /// <summary>
        /// 页面工具栏内容
        /// </summary>
        [Description("页面工具栏内容")]
        [Category("AlarmCenter Properties")]
        public Object PageTools
        {
            // The CLR wrappers here only forward to GetValue and SetValue; bindings and styles
            // write the dependency property directly and bypass them, so no extra logic belongs in
            // the get or set blocks.
            get
            {
                return GetValue(PageToolsProperty);
            }
            set
            {
                SetValue(PageToolsProperty, value);
            }
        }


        /// <summary>
        /// Defaults to true; btnShowPageTools_Click flips it and updates the button glyph to match.
        /// </summary>
        public static readonly DependencyProperty IsPageToolsVisibleProperty =
           DependencyProperty.Register("IsPageToolsVisible",
            typeof(Boolean), typeof(PageContentControl),
            new PropertyMetadata(true));
        /// <summary>
        /// 当页面工具栏有内容时，展开或隐藏工具栏
        /// </summary>
        [Category("AlarmCenter Properties")]
        [Description("当页面工具栏有内容时，展开或隐藏工具栏")]
        public Boolean IsPageToolsVisible
        {
            get
            {
                return (Boolean)GetValue(IsPageToolsVisibleProperty);
            }
            set
            {
                SetValue(IsPageToolsVisibleProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// 页面是否已经加载过
        /// </summary>
        public bool HasBeenLoaded { get; set; }

        #region 导航等面板显示或隐藏

        /// <summary>
        /// 打开或切换到本页面时，是否显示[导航面板]；默认为自动，勾选为强制显示，不勾选为强制隐藏。  
        /// </summary>
        [Category("AlarmCenter 页面面板显示")]
        [Description("打开或切换到本页面时，是否显示[导航面板]；默认为自动，勾选为强制显示，不勾选为强制隐藏。")]
        public bool? ShowNavigationPad { get; set; }

        /// <summary>
        /// 打开或切换到本页面时，是否显示[设备列表]；默认为自动，勾选为强制显示，不勾选为强制隐藏。
        /// </summary>
        [Category("AlarmCenter 页面面板显示")]
        [Description("打开或切换到本页面时，是否显示[设备列表]；默认为自动，勾选为强制显示，不勾选为强制隐藏。")]
        public bool? ShowEquipListPad { get; set; }

        /// <summary>
        /// 打开或切换到本页面时，是否显示[系统快照]；默认为自动，勾选为强制显示，不勾选为强制隐藏。
        /// </summary>
        [Category("AlarmCenter 页面面板显示")]
        [Description("打开或切换到本页面时，是否显示[系统快照]；默认为自动，勾选为强制显示，不勾选为强制隐藏。")]
        public bool? ShowRealtimeEventPad { get; set; }

        /// <summary>
        /// 打开或切换到本页面时，是否显示[信息面板]；默认为自动，勾选为强制显示，不勾选为强制隐藏。
        /// </summary>
        [Category("AlarmCenter 页面面板显示")]
        [Description("打开或切换到本页面时，是否显示[信息面板]；默认为自动，勾选为强制显示，不勾选为强制隐藏。")]
        public bool? ShowInfoPad { get; set; }
        #endregion

        /// <summary>
        /// 帮助API
        /// </summary>
        public string HelpPath { get; set; }

        /// <summary>
        /// Template part named SP_PageTools; stays null if the template has no element of that name
        /// and type.
        /// </summary>
        private StackPanel spPageTools;
        /// <summary>
        /// Its text is set to "&lt;" while the tools are shown and "&gt;" while they are hidden by
        /// btnShowPageTools_Click.
        /// </summary>
        private Button btnShowPageTools = null;

        /// <summary>
        /// Static, so one value is shared by every instance of the control; both fields start as
        /// empty strings.
        /// </summary>
        public static string ckbAlarmPositonTooltip = string.Empty;
        public static string tbAlarmPositonTooltip = string.Empty;

        /// <summary>
        /// 页面所包含的EquipPage的和页面可报警定位的轴信息，云台信息：Equip_Pages.EPID,axisGuid or cloundGuid
        /// </summary>
        public string EPID_AMID { get; set; }

        #region 标题栏属性

        /// <summary>
        /// 标题文字
        /// </summary>
        public static readonly DependencyProperty HeaderTextProperty =
           DependencyProperty.Register("HeaderText",
            typeof(String), typeof(PageContentControl),
            new PropertyMetadata("页面标题"));
        /// <summary>
        /// 页面标题文字。
        /// </summary>
        [Description("页面标题文字")]
        [Category("AlarmCenter Properties")]
        public String HeaderText
        {
            get
            {
                return (String)GetValue(HeaderTextProperty);
            }
            set
            {
                SetValue(HeaderTextProperty, value);
            }
        }

        /// <summary>
        /// 标题左侧图片属性
        /// </summary>
        public static readonly DependencyProperty HeaderImageProperty =
        DependencyProperty.Register("HeaderImage",
         typeof(ImageSource), typeof(PageContentControl),
         new PropertyMetadata(null));
        /// <summary>
        /// 页面标题图片，默认大小为64×64
        /// </summary>
         [Description("页面标题图片，默认大小为64×64")]
        [Category("AlarmCenter Properties")]
        public ImageSource HeaderImage
        {
            get
            {
                return (ImageSource)GetValue(HeaderImageProperty);
            }
            set
            {
                SetValue(HeaderImageProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// 页面顶部亮光偏移量，默认大小为0.03，即3%
        /// </summary>
        public static readonly DependencyProperty TopLightOffsetProperty =
        DependencyProperty.Register("TopLightOffset",
         typeof(Double), typeof(PageContentControl),
         new PropertyMetadata(0.03));
        /// <summary>
        /// 页面顶部亮光偏移量，默认大小为0.03，即3%
        /// </summary>
         [Category("AlarmCenter Properties")]
         [Description("页面顶部亮光偏移量，默认大小为0.03，即3%")]
        public Double TopLightOffset
        {
            get
            {
                return (Double)GetValue(TopLightOffsetProperty);
            }
            set
            {
                SetValue(TopLightOffsetProperty, value);
            }
        }

        #region ViewBox缩放属性
        /// <summary>
        /// 页面内容水平滚动条可见值
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
           DependencyProperty.Register("HorizontalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(PageContentControl),
            new PropertyMetadata(ScrollBarVisibility.Auto));
        /// <summary>
        /// 页面内容水平滚动条可见值，默认为自动
        /// </summary>
         [Category("AlarmCenter Properties")]
        [Description("页面内容水平滚动条可见值，默认为自动")]
        public ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty);
            }
            set
            {
                SetValue(HorizontalScrollBarVisibilityProperty, value);
            }
        }


        /// <summary>
        /// 页面内容垂直滚动条可见值
        /// </summary>
        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
           DependencyProperty.Register("VerticalScrollBarVisibility",
            typeof(ScrollBarVisibility), typeof(PageContentControl),
            new PropertyMetadata(ScrollBarVisibility.Auto));
        /// <summary>
        /// 页面内容垂直滚动条可见值，默认为自动
        /// </summary>
         [Description("页面内容垂直滚动条可见值，默认为自动")]
        [Category("AlarmCenter Properties")]
        public ScrollBarVisibility VerticalScrollBarVisibility
        {
            get
            {
                return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty);
            }
            set
            {
                SetValue(VerticalScrollBarVisibilityProperty, value);
            }
        }

        /// <summary>
        /// 页面是否允许鼠标进行拖拽
        /// </summary>
        public static readonly DependencyProperty IsDragableProperty =
           DependencyProperty.Register("IsDragable",
           typeof(bool), typeof(PageContentControl),
           new PropertyMetadata(true));
        /// <summary>
        /// 页面有滚动条显示时是否允许鼠标拖拽页面内容-默认为允许
        /// </summary>
         [Category("AlarmCenter Properties")]
         [Description("页面有滚动条显示时是否允许鼠标拖拽页面内容-默认为允许")]
        public bool IsDragable
        {
            get
            {
                return (bool)GetValue(IsDragableProperty);
            }           
            set
            {
                SetValue(IsDragableProperty, value);
            }
        }

        /// <summary>
        /// 页面是否允许使用viewbox控件进行缩放
        /// </summary>
        public static readonly DependencyProperty IsViewboxEnabledProperty =
           DependencyProperty.Register("IsViewboxEnabled",
           typeof(bool), typeof(PageContentControl),
           new FrameworkPropertyMetadata(false,
               new PropertyChangedCallback(OnIsViewboxEnabledPropertyChanged)));

        /// <summary>
        /// 页面内容是否可根据鼠标滚轮进行缩放，默认为否
        /// </summary>
         [Description("页面内容是否可根据鼠标滚轮进行缩放，默认为否")]
        [Category("AlarmCenter Properties")]
        public bool IsViewboxEnabled
        {
            get
            {
                return (bool)GetValue(IsViewboxEnabledProperty);
            }
            set
            {
                SetValue(IsViewboxEnabledProperty, value);
            }
        }

        /// <summary>
        /// 内容能缩放至最大高度
        /// </summary>
        public static readonly DependencyProperty ViewboxMaxHeightProperty =
           DependencyProperty.Register("ViewboxMaxHeight",
           typeof(Double), typeof(PageContentControl),
           new PropertyMetadata(10000.0));
        /// <summary>
        /// 当页面允许缩放时，内容能缩放至的最大高度,默认值10000.0
        /// </summary>
         [Description("当页面允许缩放时，内容能缩放至的最大高度,默认值10000.0")]
        [Category("AlarmCenter Properties")]
        public Double ViewboxMaxHeight
        {
            get
            {
                return (Double)GetValue(ViewboxMaxHeightProperty);
            }
            set
            {
                SetValue(ViewboxMaxHeightProperty, value);
            }
        }

        /// <summary>
        /// 内容能缩放至最小高度
        /// </summary>
        public static readonly DependencyProperty ViewboxMinHeightProperty =
           DependencyProperty.Register("ViewboxMinHeight",
           typeof(Double), typeof(PageContentControl),
           new PropertyMetadata(100.0));
        /// <summary>
        /// 当页面允许缩放时，内容能缩放至的最小高度,默认值100.0
        /// </summary>
         [Category("AlarmCenter Properties")]
        [Description("当页面允许缩放时，内容能缩放至的最小高度,默认值100.0")]
        public Double ViewboxMinHeight
        {
            get
            {
                return (Double)GetValue(ViewboxMinHeightProperty);
            }
            set
            {
                SetValue(ViewboxMinHeightProperty, value);
            }
        }
        #endregion

        #region  AlarmPosition
        /// <summary>
        /// 页面是否可以定位
        /// </summary>
        public static readonly DependencyProperty Alarm2DPositonVisibilityProperty = DependencyProperty.Register("Alarm2DPositonVisibility", typeof(Visibility), typeof(PageContentControl), new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 是否能进行2D页面报警定位
        /// </summary>
         [Category("AlarmCenter Properties")]
         [Description("是否能进行2D页面报警定位")]
        public Visibility Alarm2DPositonVisibility
        {
            // The setter is private, so only this class changes it; InitAlarm2DPositonVisibility
            // makes it Visible when zooming is on, and DoAttach treats Collapsed as "no
            // positioning support" and falls back to the full view.
            get { return (Visibility)GetValue(Alarm2DPositonVisibilityProperty); }
            private set { SetValue(Alarm2DPositonVisibilityProperty, value); }
        }

        /// <summary>
        /// 页面参数
        /// </summary>
        private string alarmPositonParm;
        /// <summary>
        /// 页面定位参数
        /// </summary>
        public static readonly DependencyProperty AlarmPositonParamProperty = DependencyProperty.Register("AlarmPositonParam", typeof(string), typeof(PageContentControl), new PropertyMetadata(null));
        /// <summary>
        /// 报警定位参数
        /// </summary>
         [Category("AlarmCenter Properties")]
         [Description("报警定位参数")]
        public string AlarmPositonParam
        {
            // The setter is private; the right-click handler writes strings of the form
            // EPID_AMID(2D@height,x,y) with the Viewbox, or EPID_AMID(2D@x,y) without it.
            get { return (string)GetValue(AlarmPositonParamProperty); }
            private set { SetValue(AlarmPositonParamProperty, value); }
        }

        public static readonly DependencyProperty StepLengthProperty =
        DependencyProperty.Register("StepLength",
         typeof(Double), typeof(PageContentControl),
         new PropertyMetadata(0.5));
        /// <summary>
        /// 缩放步长系数默认0.5，越大缩放强度愈大
        /// </summary>
         [Description("缩放步长系数默认0.5，越大缩放强度愈大")]
        [Category("AlarmCenter Properties")]
        public Double StepLength
        {
            get
            {
                return (Double)GetValue(StepLengthProperty);
            }
            set
            {
                SetValue(StepLengthProperty, value);
            }
        }

        /// <summary>
        /// 附加报警定位参数
        /// </summary>
        /// <param name="plStr"></param>
        public virtual void DoAttach(string plStr)
        {
            // Stored before any check so the load handler and the storyboard completion handler
            // can re-read the whole string later, including its leading type character.
            this.alarmPositonParm = plStr;
            //仅支持4D报警的画面才请求
            if (this.Alarm2DPositonVisibility == Visibility.Collapsed || string.IsNullOrWhiteSpace(plStr))
            {
                // Without positioning support or without a parameter the page goes to the full
                // view; with the Viewbox active that disables both scroll bars and lets the
                // Viewbox fit the viewport.
                this.SetPageContentViewboxInFullView();
                return;
            }
            //第一个字符，标明是普通报警定位（Real），还是调度回来的跟焦报警定位（Dingwei)
            char control = char.ToUpper(plStr[0]);
            //原来的字符串去掉第一个表示报警定位类型的字符
            plStr = plStr.Substring(1);
            // After the type character is removed, the Viewbox form expects three fields
            // "height,x,y" and the plain form two fields "x,y". Example: "D600,400,300" gives
            // control 'D' and the values 600, 400 and 300.
            if (IsViewboxEnabled)
            {
                string[] values = plStr.Split(',');
                // Any other field count, or a field that does not parse as a double, leaves the
                // view unchanged.
                if (values.Length == 3)
                {
                    double viewHeight;
                    double x;  //坐标位置横坐标
                    double y;  //坐标位置纵坐标

                    if (double.TryParse(values[0], out viewHeight) &&
                        double.TryParse(values[1], out x) &&
                        double.TryParse(values[2], out y))
                    {
                        // Only 'D' moves the view; 'A', 'R' and any other letter pass the parsing
                        // checks but trigger nothing further.
                        switch (control)
                        {
                            case 'A'://非调度位置，从页面全貌视图漫游到报警点
                            case 'R'://实时报警位置
                                break;
                            case 'D'://从当前位置转动到调度过来的报警位置
                                // Stopping first releases any turn still running, so the new
                                // animation reads its From values from the current, unanimated
                                // height and offsets.
                                this.StoryTurn2AlarmPositon.Stop();
                                // Receives the string without its type character, which is the
                                // three-field form that BeginStoryTurn2AlarmPosition parses again.
                                BeginStoryTurn2AlarmPosition(plStr, true);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                string[] values = plStr.Split(',');
                if (values.Length == 2)
                {
                    double x;  //坐标位置横坐标
                    double y;  //坐标位置纵坐标

                    if (double.TryParse(values[0], out x) &&
                        double.TryParse(values[1], out y))
                    {
                        // Scroll bars must be Auto rather than Disabled, because a Disabled scroll
                        // viewer constrains the content to the viewport and leaves nothing to
                        // scroll to.
                        this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        // Centres the point by scrolling to the point minus half the viewport.
                        // Example: x = 900 in a 600-wide viewer gives offset 600, placing x at the
                        // horizontal middle; a negative result is clamped to the start by the
                        // ScrollViewer.
                        this.rootScrollViewer.ScrollToHorizontalOffset(x - this.rootScrollViewer.ActualWidth / 2);
                        this.rootScrollViewer.ScrollToVerticalOffset(y - this.rootScrollViewer.ActualHeight / 2);
                    }
                }
            }

        }


        /// <summary>
        /// 设置缩放属性
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnIsViewboxEnabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of IsViewboxEnabled, including changes made by a style or
            // binding. Before the template is applied rootScrollViewer is null and both helpers
            // return at once, leaving OnApplyTemplate to add the Viewbox.
            PageContentControl page = d as PageContentControl;
            if (page != null)
            {
                if (page.IsViewboxEnabled)
                {
                    page.AddViewbox2ScrollRoot();
                    return;
                }
                page.RemoveViewboxFromScrollRoot();
            }
        }


        #endregion

        #region 模板及加载

        /// <summary>
        /// 获取模板中的滚动控件和工具栏
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The part must be a MultitouchScrollViewer; any other type leaves the field null,
            // which skips the Viewbox, the drag hooks and, through the null checks, the zoom
            // helpers.
            this.rootScrollViewer = GetTemplateChild("PageScrollViewer") as MultitouchScrollViewer;
            // Covers IsViewboxEnabled being set before the template existed, when the change
            // callback had no scroll viewer to work on.
            if (IsViewboxEnabled)
            {
                AddViewbox2ScrollRoot();
            }
            if (this.rootScrollViewer != null)
            {
                // The button events are Preview (tunnelling) events, so the drag can start and end
                // before child elements handle the click.
                rootScrollViewer.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(rootScrollViewer_PreviewMouseLeftButtonDown);
                rootScrollViewer.MouseMove += new MouseEventHandler(rootScrollViewer_MouseMove);
                rootScrollViewer.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(rootScrollViewer_PreviewMouseLeftButtonUp);
            }
            this.spPageTools = GetTemplateChild("SP_PageTools") as StackPanel;
            // The panel is only ever switched to Visible here; nothing in this method hides it
            // when PageTools is null, so that state is left to the template.
            if (this.spPageTools != null && this.PageTools != null)
            {
                this.spPageTools.Visibility = Visibility.Visible;
            }
            base.OnApplyTemplate();
        }

        private void btnShowPageTools_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the tools first and then sets the glyph from the new value: "<" while the
            // tools are shown, ">" while they are hidden.
            IsPageToolsVisible = !IsPageToolsVisible;
            btnShowPageTools.Content = IsPageToolsVisible ? "<" : ">";
        }

        /// <summary>
        /// 页面加载时显示或隐藏各面板
        /// </summary>
        /// <param name="page"></param>
        public static void ShowOrHidePadWhenLoaded(FrameworkElement page)
        {
            // Elements that are not a PageContentControl are ignored. The first call for a page
            // marks it as loaded and subscribes its parent's MouseLeftButtonUp once; the pad
            // settings are applied only when the left button is up.
            PageContentControl pageContent = page as PageContentControl;
            if (pageContent != null)
            {
                if (!pageContent.HasBeenLoaded)
                {
                    pageContent.HasBeenLoaded = true;
                    // Parent is the logical parent. If it is not a UIElement nothing is
                    // subscribed, and because HasBeenLoaded is already true, later calls do not
                    // try again.
                    UIElement parent = page.Parent as UIElement;
                    if (parent != null)
                    {
                        parent.MouseLeftButtonUp += new MouseButtonEventHandler(p_MouseLeftButtonUp);
                    }
                }
                // Skipped while the left button is held down, for example when the page loads in
                // the middle of a press.
                if (Mouse.LeftButton == MouseButtonState.Released)
                {
                    // Arguments go in the order navigation, realtime event, equipment list, info,
                    // which differs from the order in which the properties are declared.
                    ShowOrHidePads(pageContent.ShowNavigationPad, pageContent.ShowRealtimeEventPad, pageContent.ShowEquipListPad, pageContent.ShowInfoPad);
                }
            }
        }

        private static void p_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private static void ShowOrHidePads(bool? naviPad, bool? eventPad, bool? equipPad, bool? infoPad)
        {
        }

        private void GWPageContentControl_Loaded(object sender, RoutedEventArgs e)
        {
            // On the first load HasBeenLoaded is still false, so the stored position is applied;
            // ShowOrHidePadWhenLoaded then sets the flag. In design mode that call is skipped, the
            // flag stays false and DoAttach runs on every load.
            if (!HasBeenLoaded)
            {
                // alarmPositonParm is null unless DoAttach or ReceiveDingWeiParm ran earlier;
                // DoAttach then falls back to the full view.
                DoAttach(alarmPositonParm);
            }
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                ShowOrHidePadWhenLoaded(this);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 初始化2D报警定位
        /// </summary>
        private void InitAlarm2DPositonVisibility()
        {
            // With zooming on, marks the page as supporting 2D positioning and hooks right-click
            // recording on the Viewbox. It dereferences rootViewbox, so it must run after
            // AddViewbox2ScrollRoot.
            if (IsViewboxEnabled)
            {
                this.Alarm2DPositonVisibility = Visibility.Visible;
                this.rootViewbox.PreviewMouseRightButtonDown += new MouseButtonEventHandler(rootViewbox_PreviewMouseRightButtonDown);
                return;
            }
            object pageContent = (this.rootScrollViewer.Content as ContentPresenter).Content;
        }

        /// <summary>
        /// 右键记录报警定位参数
        /// </summary>
        private void rootViewbox_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The point is measured relative to the Viewbox at its current zoom, so the rendered
            // height is stored with it; DoAttach can then restore that height and centre the same
            // coordinates.
            if (IsViewboxEnabled)
            {
                Point pt = e.GetPosition(this.rootViewbox);
                // Example: a rendered height of 600 and a click at (120.5, 80) give
                // "600.00,120.50,80.00".
                string position = string.Format("{0:F2},", this.rootViewbox.ActualHeight) + string.Format("{0:F2},{1:F2}", pt.X, pt.Y);
                this.AlarmPositonParam = string.Format("{0}(2D@{1})", this.EPID_AMID, position);
                this.ckbAlarmPositon.IsChecked = true;
                return;
            }
            // Without a Viewbox the point is taken relative to the page content as a Canvas,
            // giving the two-field form "x,y" that DoAttach's plain branch expects.
            Canvas canvas = (this.rootScrollViewer.Content as ContentPresenter).Content as Canvas;
            Point canvasPt = e.GetPosition(canvas);
            string canvasPosition = string.Format("{0:F2},{1:F2}", canvasPt.X, canvasPt.Y);
            this.AlarmPositonParam = string.Format("{0}(2D@{1})", this.EPID_AMID, canvasPosition);
        }

        #endregion

        #region Viewbox缩放及滚动

        //滚动区域，页面内容容器
        private ContentPresenter contentPres;

        ///全局滚动控件
        private MultitouchScrollViewer rootScrollViewer;

        private Point? lastCenterPositionOnTarget;
        private Point? lastMousePositionOnTarget;
        /// <summary>
        /// Non-null only while a left-button drag is in progress; MouseMove and button-up test its
        /// presence, and it is cleared on release.
        /// </summary>
        private Point? lastDragPoint;

        /// <summary>
        /// 根容器，放置ScrollRootElementName下的Content内容
        /// </summary>
        private Viewbox rootViewbox;

        /// <summary>
        /// 缩放或复位按钮
        /// </summary>
        private Button btnSetViewboxFullOrReal;

        /// <summary>
        /// 报警定位勾选框
        /// </summary>
        private CheckBox ckbAlarmPositon;


        /// <summary>
        /// 进入2D监控页面，加装Viewbox控件
        /// </summary>
        private void AddViewbox2ScrollRoot()
        {
            // Wraps whatever the scroll viewer currently holds in a new Viewbox. MinHeight is
            // copied once, so later changes to ViewboxMinHeight affect only the wheel clamp and
            // not this layout limit.
            if (this.rootScrollViewer == null) return;
            this.rootViewbox = new Viewbox();
            this.rootViewbox.MinHeight = this.ViewboxMinHeight;
            UIElement contentOld = this.rootScrollViewer.Content as UIElement;
            // The content is detached before it is reparented, because a WPF element can have only
            // one logical parent.
            rootScrollViewer.Content = null;
            this.rootViewbox.Child = contentOld;
            this.rootScrollViewer.Content = rootViewbox;

            // Wheel zoom is hooked here, not in OnApplyTemplate, because the handler resizes
            // rootViewbox, which exists only after wrapping.
            rootScrollViewer.PreviewMouseWheel += new MouseWheelEventHandler(rootScrollViewer_PreviewMouseWheel);
            // Enables touch manipulation events on the scroll viewer while the content is
            // zoomable.
            rootScrollViewer.IsManipulationEnabled = true;
        }


        /// <summary>
        /// 移除ViewBox
        /// </summary>
        private void RemoveViewboxFromScrollRoot()
        {
            // Reverses AddViewbox2ScrollRoot: if the scroll viewer holds a Viewbox, its child is
            // detached and becomes the direct content again; any other content is left unchanged.
            if (this.rootScrollViewer == null) return;
            UIElement contentOld = this.rootScrollViewer.Content as UIElement;
            Viewbox viewbox = contentOld as Viewbox;
            if (viewbox == null) return;
            UIElement contentNew = viewbox.Child;
            viewbox.Child = null;
            this.rootScrollViewer.Content = contentNew;
            // The full/real view button is hidden because there is no Viewbox left to toggle.
            if (btnSetViewboxFullOrReal != null)
                btnSetViewboxFullOrReal.Visibility = System.Windows.Visibility.Collapsed;
        }


        private void btnSetViewboxFullOrReal_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 设置初始视图-全景视图
        /// </summary>
        private void SetPageContentViewboxInFullView()
        {

            // Full view: with both bars Disabled the scroll viewer offers only the viewport size,
            // and a NaN height removes any wheel-set height so the Viewbox scales the page to fit
            // it.
            if (this.IsViewboxEnabled && this.rootScrollViewer != null && this.rootViewbox != null)
            {
                this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                this.rootViewbox.Height = double.NaN;
            }
        }

        /// <summary>
        /// 设置真实视图-滚动条自动隐藏的真实视图
        /// </summary>
        private void SetPageContentViewboxInAutoReal()
        {
            // Real view: with Auto bars the scroll viewer measures the Viewbox without size
            // limits, so the content appears at its natural size and can be scrolled.
            if (IsViewboxEnabled && this.rootScrollViewer != null && this.rootViewbox != null)
            {
                this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                this.rootViewbox.Height = double.NaN;
            }
        }

        void rootScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Switches the scroll bars to Auto so content enlarged past the viewport can be
            // scrolled.
            rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // Each wheel step scales the rendered height by 1 + Delta/1000. Example: a 120 notch
            // at height 500 gives 560, and -120 gives 440.
            double currHeight = this.rootViewbox.ActualHeight;
            if (e.Delta > 0)
            {
                double scaleValue = currHeight * (1.0 + e.Delta / 1000.0);
                // Zooming in is capped at ViewboxMaxHeight (10000 by default).
                this.rootViewbox.Height = scaleValue > this.ViewboxMaxHeight ? this.ViewboxMaxHeight : scaleValue;
            }
            if (e.Delta < 0)
            {
                double scaleValue = currHeight * (1.0 + e.Delta / 1000.0);
                // Zooming out is floored at ViewboxMinHeight (100 by default). A Delta of 0
                // matches neither branch and leaves the height as it is.
                this.rootViewbox.Height = scaleValue < this.ViewboxMinHeight ? this.ViewboxMinHeight : scaleValue;
            }
            // Marking the event handled stops the ScrollViewer from also scrolling on the same
            // wheel turn.
            e.Handled = true;
        }

        void rootScrollViewer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In full view both bars are Disabled and there is nothing to pan, so no drag is
            // started.
            if (rootScrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Disabled && rootScrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Disabled)
            {
                return;
            }

            // Dragging needs both IsDragable and an active Viewbox; either being false lets the
            // click through untouched.
            if (IsDragable == false || this.IsViewboxEnabled == false)
            {
                return;
            }


            // A Run is a text content element, not a FrameworkElement, so the cast below would not
            // apply to it.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Documents.Run))
            {
                return;
            }
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            // Parts inside a control template report their owning control as TemplatedParent, so a
            // click on a button's inner border is tested as the button itself.
            FrameworkElement parent = element.TemplatedParent as FrameworkElement;
            if (parent != null)
            {
                element = parent;
            }
            // Clicks on any ButtonBase, such as buttons, check boxes and toggle buttons, are
            // passed through so those controls still receive them.
            if (element.GetType().IsSubclassOf(typeof(ButtonBase)))
            {
                return;
            }

            BeginDragByMouse(e);
        }

        private void BeginDragByMouse(MouseButtonEventArgs e)
        {
            Point pt = e.GetPosition(rootScrollViewer);
            // Points beyond the viewport, where the scroll bars sit, are excluded so the bars can
            // still be dragged in the usual way.
            if (pt.X <= rootScrollViewer.ViewportWidth && pt.Y < rootScrollViewer.ViewportHeight) //make sure we still can use the scrollbar
            {
                this.rootScrollViewer.Cursor = Cursors.ScrollAll;
                this.lastDragPoint = pt;
                // Capturing the mouse keeps MouseMove and button-up arriving even when the pointer
                // leaves the scroll viewer during the drag.
                Mouse.Capture(rootScrollViewer);
            }
        }




        void rootScrollViewer_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.lastDragPoint.HasValue)
            {
                Point posNow = e.GetPosition(rootScrollViewer);
                // Offsets move opposite to the pointer so the content follows the mouse. Example:
                // a 30-pixel drag to the right lowers HorizontalOffset by 30. Storing posNow makes
                // each step relative to the previous event.
                double dX = posNow.X - this.lastDragPoint.Value.X;
                double dY = posNow.Y - this.lastDragPoint.Value.Y;
                this.lastDragPoint = posNow;

                rootScrollViewer.ScrollToHorizontalOffset(rootScrollViewer.HorizontalOffset - dX);
                rootScrollViewer.ScrollToVerticalOffset(rootScrollViewer.VerticalOffset - dY);
            }
        }



        void rootScrollViewer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only finishes a drag started by BeginDragByMouse. Handling the preview event keeps
            // the release from reaching child elements as a click.
            if (this.lastDragPoint.HasValue)
            {
                rootScrollViewer.Cursor = Cursors.Arrow;
                rootScrollViewer.ReleaseMouseCapture();
                this.lastDragPoint = null;
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Milliseconds; turnInterval sets the length of the turn storyboard and of each of its
        /// three animations.
        /// </summary>
        private int turnInterval = 500;
        private int holdInterval = 5000;

        /// <summary>
        /// 待机后转至跟焦至最后的报警位置需要的故事板
        /// </summary>
        private Storyboard StoryTurn2AlarmPositon;
        private DoubleAnimation DaVH1;
        private DoubleAnimation DaXV1;
        private DoubleAnimation DaYV1;


        /// <summary>
        /// 定义Storyboard规则
        /// </summary>
        private void InitStoryTurn2AlarmPosition()
        {
            // Builds the reusable turn storyboard that BeginStoryTurn2AlarmPosition reconfigures.
            // It animates the Viewbox height and two MultitouchScrollViewer properties named
            // SetHorizontalOffset and SetVerticalOffset, because ScrollViewer's own
            // HorizontalOffset and VerticalOffset are read-only.
            this.StoryTurn2AlarmPositon = new Storyboard();
            // With FillBehavior.Stop on the storyboard, the animated values are released when it
            // ends, which is why the Completed handler writes the final values directly.
            StoryTurn2AlarmPositon.FillBehavior = FillBehavior.Stop;
            StoryTurn2AlarmPositon.Duration = new Duration(TimeSpan.FromMilliseconds(turnInterval));
            DaVH1 = new DoubleAnimation();
            DaVH1.Duration = new Duration(TimeSpan.FromMilliseconds(turnInterval));
            DaVH1.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(DaVH1, this.rootViewbox);
            Storyboard.SetTargetProperty(DaVH1, new PropertyPath("Height"));

            DaXV1 = new DoubleAnimation();
            DaXV1.Duration = new Duration(TimeSpan.FromMilliseconds(turnInterval));
            DaXV1.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(DaXV1, this.rootScrollViewer);
            Storyboard.SetTargetProperty(DaXV1, new PropertyPath("SetHorizontalOffset"));

            DaYV1 = new DoubleAnimation();
            DaYV1.Duration = new Duration(TimeSpan.FromMilliseconds(turnInterval));
            DaYV1.FillBehavior = FillBehavior.HoldEnd;
            Storyboard.SetTarget(DaYV1, this.rootScrollViewer);
            Storyboard.SetTargetProperty(DaYV1, new PropertyPath("SetVerticalOffset"));

            this.StoryTurn2AlarmPositon.Children.Add(DaVH1);
            this.StoryTurn2AlarmPositon.Children.Add(DaXV1);
            this.StoryTurn2AlarmPositon.Children.Add(DaYV1);
            // Completion is where the end height and offsets are written as local values.
            this.StoryTurn2AlarmPositon.Completed += new EventHandler(StoryTurn2AlarmPositon_Completed);
        }

        /// <summary>
        /// 跟焦转回报警位置
        /// </summary>
        private void BeginStoryTurn2AlarmPosition(string alarmPositionParam, bool isDingWei = false)
        {
            // Scroll bars must be Auto for the animated offsets to have room to move.
            this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            // Expects the three-field "height,x,y" form without the type character; any other
            // shape or an unparsable field leaves the storyboard unstarted.
            string[] values = alarmPositionParam.Split(',');
            if (values.Length == 3)
            {
                double viewHeight;
                double x;  //坐标位置横坐标
                double y;  //坐标位置纵坐标

                if (double.TryParse(values[0], out viewHeight) &&
                    double.TryParse(values[1], out x) &&
                    double.TryParse(values[2], out y))
                {
                    // Target offsets centre the point. Example: x = 400 in an 800-wide viewer
                    // gives a target offset of 0.
                    double xViewPosition = x - this.rootScrollViewer.ActualWidth / 2;
                    double yViewPosition = y - this.rootScrollViewer.ActualHeight / 2;
                    // From values are read from the current state so the turn starts exactly where
                    // the view is now.
                    DaVH1.From = this.rootViewbox.ActualHeight;
                    DaVH1.To = viewHeight;

                    DaXV1.From = this.rootScrollViewer.HorizontalOffset;
                    DaXV1.To = xViewPosition;
                    DaYV1.From = this.rootScrollViewer.VerticalOffset;
                    DaYV1.To = yViewPosition;
                    this.StoryTurn2AlarmPositon.Begin();
                }
            }
        }

        private void StoryTurn2AlarmPositon_Completed(object sender, EventArgs e)
        {
            // Re-reads the stored parameter, dropping its type character, and recomputes the
            // centred offsets with the viewer's size at completion time.
            string alarmPositionParam = this.alarmPositonParm.Substring(1);
            string[] values = alarmPositionParam.Split(',');

            double viewHeight, x, y;  //坐标位置横坐标
            double.TryParse(values[0], out viewHeight);
            double.TryParse(values[1], out x);
            double.TryParse(values[2], out y);

            double xViewPosition = x - this.rootScrollViewer.ActualWidth / 2;
            double yViewPosition = y - this.rootScrollViewer.ActualHeight / 2;

            // Local values persist after the storyboard releases its animations; the height is
            // taken from the animation target instead of the re-parsed field.
            this.rootViewbox.Height = DaVH1.To.Value;
            this.rootScrollViewer.SetHorizontalOffset = xViewPosition;
            this.rootScrollViewer.SetVerticalOffset = yViewPosition;
        }

        /// <summary>
        /// 接收调度位置参数
        /// </summary>
        /// <param name="plStr"></param>
        private void ReceiveDingWeiParm(string plStr)
        {
            // Uses the same parsing rules as DoAttach, but with a fresh 0.8-second storyboard on
            // each call, and the type character is not used. A missing parameter or one without
            // positioning support leaves the view as it is instead of resetting to the full view.
            this.alarmPositonParm = plStr;
            if (this.Alarm2DPositonVisibility == Visibility.Collapsed || string.IsNullOrWhiteSpace(plStr))
                return;
            char control = char.ToUpper(plStr[0]);
            plStr = plStr.Substring(1);
            if (IsViewboxEnabled)
            {
                string[] values = plStr.Split(',');
                if (values.Length == 3)
                {
                    double viewHeight;
                    double x;  //坐标位置横坐标
                    double y;  //坐标位置纵坐标

                    if (double.TryParse(values[0], out viewHeight) &&
                        double.TryParse(values[1], out x) &&
                        double.TryParse(values[2], out y))
                    {

                        //先将Scrollbar设“自动（必须设为”自动“属性）
                        this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                        Storyboard storyboard = new Storyboard();
                        Duration duration = new Duration(TimeSpan.FromSeconds(0.8));
                        #region Storyboard

                        // The height animation releases the property when it ends; the local
                        // assignment after Begin keeps the final height in place.
                        DoubleAnimation da0 = new DoubleAnimation(this.rootViewbox.ActualHeight, viewHeight, duration, FillBehavior.Stop);
                        Storyboard.SetTarget(da0, this.rootViewbox);
                        Storyboard.SetTargetProperty(da0, new PropertyPath("Height"));
                        storyboard.Children.Add(da0);

                        // Centred offsets are computed from the viewport size at the moment of the
                        // call.
                        double xViewPosition = x - this.rootScrollViewer.ActualWidth / 2;
                        double yViewPosition = y - this.rootScrollViewer.ActualHeight / 2;

                        // The offset animations hold their end values, so the final scroll
                        // position stays without a separate write.
                        DoubleAnimation da1 = new DoubleAnimation(this.rootScrollViewer.HorizontalOffset, xViewPosition, duration, FillBehavior.HoldEnd);
                        Storyboard.SetTarget(da1, this.rootScrollViewer);

                        Storyboard.SetTargetProperty(da1, new PropertyPath("SetHorizontalOffset"));
                        storyboard.Children.Add(da1);

                        DoubleAnimation da2 = new DoubleAnimation(this.rootScrollViewer.VerticalOffset, yViewPosition, duration, FillBehavior.HoldEnd);
                        Storyboard.SetTarget(da2, this.rootScrollViewer);
                        Storyboard.SetTargetProperty(da2, new PropertyPath("SetVerticalOffset"));
                        storyboard.Children.Add(da2);

                        #endregion

                        storyboard.Begin();
                        // Set after Begin: while the animation runs it overrides this local value,
                        // which takes effect once the animation stops.
                        this.rootViewbox.Height = viewHeight;
                    }
                }
            }
            else
            {
                string[] values = plStr.Split(',');
                if (values.Length == 2)
                {
                    double x;  //坐标位置横坐标
                    double y;  //坐标位置纵坐标

                    if (double.TryParse(values[0], out x) &&
                        double.TryParse(values[1], out y))
                    {
                        //先将Scrollbar设“自动（必须设为”自动“属性）
                        this.rootScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                        this.rootScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        // Same centring as DoAttach's plain branch: the point minus half the
                        // viewport, with out-of-range offsets clamped by the ScrollViewer.
                        this.rootScrollViewer.ScrollToHorizontalOffset(x - this.rootScrollViewer.ActualWidth / 2);
                        this.rootScrollViewer.ScrollToVerticalOffset(y - this.rootScrollViewer.ActualHeight / 2);
                    }
                }
            }
        }
    }
}
