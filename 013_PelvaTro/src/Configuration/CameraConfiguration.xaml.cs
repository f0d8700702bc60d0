/*
 * Camera tile for a configuration drawing, plus the template class that creates and sets up these
 * tiles. The control holds one monitored-object id in the ObjId dependency property. Each change
 * of that id looks the object up through ObjCfgManager, caches it in objVM, writes its name into
 * the title and shows its online state in the status indicator. The pager moves through the list
 * given to SetObjs by changing ObjId. Both the pager and the button raise OnClick so the host can
 * react. The template creates a fresh control per tile and binds ObjId to the option's DevId.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using ElvaDor.Ctrls;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using DynamicDraw.ComponentsInterface;
using FenroRen.ObjM.ExtendBusinessInterface;
using ElvaDor;
using PelvaTro.Ctrl;

namespace PelvaTro.Configuration
{
    /// <summary>
    /// CameraConfiguration.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class CameraConfiguration : UserControl, IConfiguration
    {
        /// <summary>
        /// Object found by the last OnObjChanged call and returned by GetObj. It is null until an
        /// id resolves, and becomes null again when a lookup finds nothing.
        /// </summary>
        private ObjMonitoredVM objVM = null;
        /// <summary>
        /// Raised by the button and after a pager move. The sender is this control and the args are
        /// the original routed args.
        /// </summary>
        public event EventHandler OnClick;

        public CameraConfiguration()
        {
            InitializeComponent();
            // Both pager directions go through OnSinglePagerChanged, so next and previous behave
            // the same way.
            ctrlSinglePager.PrevPageClick += new RoutedEventHandler(ctrlSinglePager_PrevPageClick);
            ctrlSinglePager.NextPageClick += new RoutedEventHandler(ctrlSinglePager_NextPageClick); 
        }

        //--------------------------------------------------跳转---------------------------------------------------------
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (OnClick != null)
                OnClick(this, e);
        }
        //--------------------------------------------------翻页---------------------------------------------------------
        // 下一页
        void ctrlSinglePager_NextPageClick(object sender, RoutedEventArgs e)
        {
            OnSinglePagerChanged(e);
        }


        // 上一页
        void ctrlSinglePager_PrevPageClick(object sender, RoutedEventArgs e)
        {
            OnSinglePagerChanged(e);
        }


        private void OnSinglePagerChanged(RoutedEventArgs e)
        {
            // The pager passes the newly selected item as OriginalSource. Anything that is not an
            // ObjMonitoredVM is ignored, and OnClick is not raised.
            ObjMonitoredVM obj = e.OriginalSource as ObjMonitoredVM;
            if (obj != null)
            {
                // Setting ObjId runs OnObjIdChangedCallback before OnClick fires, so handlers
                // already see the new object through GetObj.
                this.ObjId = obj.Id;
                if (OnClick != null)
                    OnClick(this, e);
            }
        }

        /// <summary>
        /// 设备改变时改变模板
        /// </summary>
        public void OnObjChanged()
        {
            // When nothing is found, objVM is cleared but the title and status keep their previous
            // values.
            this.objVM = ObjCfgManager.Instance.FindWorthObj(this.ObjId);
            if (this.objVM != null)
            {
                this.OnLineStateChanged(objVM.Model.ObjState);
                this.Title = this.objVM.Name;
            }
        }

        /// <summary>
        /// WPF calls this only when the ObjId value actually changes, so assigning the current id
        /// again does not repeat the lookup.
        /// </summary>
        private static void OnObjIdChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            CameraConfiguration ctrl = dObj as CameraConfiguration;
            if (ctrl != null && e.NewValue != null)
            {
                ctrl.OnObjChanged();
            }
        }

        /// <summary>
        /// 设置PEC设备
        /// </summary>
        /// <param name="objPEVMs"></param>
        public void SetObjs(List<ObjMonitoredVM> objPEVMs)
        {
            // A null or empty list changes nothing. The first item becomes the shown object before
            // the pager receives the whole list.
            if (objPEVMs != null && objPEVMs.Count > 0)
            {
                this.ObjId = objPEVMs[0].Id;
                ctrlSinglePager.SetItems(objPEVMs);
            }
        }

        public ObjMonitoredVM GetObj()
        {
            return this.objVM;
        }

        /// <summary>
        /// 使用该方法进行标题的修改
        /// </summary>
        public string Title
        {
            get
            {
                return this.TitleText;
            }
            set
            {
                this.TitleText = value;
            }
        }

        public string TitleText
        {
            get { return (string)GetValue(TitleTextProperty); }
            set { SetValue(TitleTextProperty, value); }
        }

        /// <summary>
        /// Default title, used until an object name or the option's StaticText replaces it.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(
           "TitleText", typeof(string), typeof(CameraConfiguration),
           new PropertyMetadata("摄像机"));

      
        /// <summary>
        /// Starts as an empty string. The callback ties every later id change to OnObjChanged.
        /// </summary>
        public static readonly DependencyProperty ObjIdProperty =
            DependencyProperty.Register(
           "ObjId", typeof(string), typeof(CameraConfiguration),
           new PropertyMetadata(string.Empty, OnObjIdChangedCallback));


        public string ObjId
        {
            get { return (string)GetValue(ObjIdProperty); }
            set { SetValue(ObjIdProperty, value); }
        }

        /// <summary>
        /// 上下线处理函数
        /// </summary>
        /// <param name="onlineState"></param>
        public void OnLineStateChanged(OBJSTATE onlineState)
        {
            // Only ONLINE counts as online; every other state shows offline.
            this.statusIndicatorBox.Status = (onlineState == OBJSTATE.ONLINE) ? DeviceStatus.OnLine : DeviceStatus.OffLine;
        }
    }
    /// <summary>
    /// 摄像机
    /// </summary>
    public class CameraConfigurationTemple : DeviceCtrlBase<DeviceBaseOpt, CameraConfiguration>
    {
        /// <summary>
        /// Registers the template id, display name and icon file name. New tiles start at 100 by
        /// 100.
        /// </summary>
        public CameraConfigurationTemple() : base("CameraConfigurationTemple", "摄像机", "curl.png")
        {           
            this.DefaultSize = new Size(100, 100);
        }
        public override string BusinessName
        {
            get
            {
                return "通用";
            }
        }
        public override string Catalog
        {
            get
            {
                return "通用控件";
            }
        }
        public override string CtrlName
        {
            get
            {
                return "摄像机";
            }
        }
        public override ImageSource Image
        {
            get
            {
                // A new BitmapImage is built from the pack URI in the SolteVan assembly on every
                // read.
                return new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/pe/camera_72.png", UriKind.Absolute));                
            }
        }
        public override string TemplateId
        {
            get
            {
                return "CameraConfigurationTemple";
            }
        }
        /// <summary>
        /// Each placed tile gets its own control instance.
        /// </summary>
        protected override FrameworkElement ElementCloneImpl()
        {
            return new CameraConfiguration();
        }

        protected override void SetOpt(DeviceBaseOpt opt, FrameworkElement element, Border border)
        {           
            var binding = new Binding();
            binding.Source = opt;
            binding.Path = new System.Windows.PropertyPath("DevId");
            // Because ObjId is bound to the option's DevId, editing the device id later re-targets
            // the control through the ObjId callback. If the binding delivers a new id right away,
            // OnObjChanged runs here and sets the title to the object name.
            element.SetBinding(CameraConfiguration.ObjIdProperty, binding);

            // This runs after the binding, so a non-empty StaticText replaces the object name set
            // just above. A later DevId change writes the object name back again.
            if (!string.IsNullOrEmpty(opt.StaticText))
                ((CameraConfiguration)element).TitleText = opt.StaticText;
            ((CameraConfiguration)element).ToolTip = opt.ToolTip;
        }
    }
}
