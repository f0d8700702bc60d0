/*
 * Low-voltage distribution cabinet tile for a configuration drawing, together with the template
 * that places it. The ObjId dependency property is the only input: every change resolves the
 * object through ObjCfgManager, stores it in objVM, copies its name into the title and passes its
 * state to OnLineStateChanged. SetObjs loads the pager and selects the first object. Each pager
 * step moves ObjId and then raises OnClick, as the button does. The template binds ObjId to the
 * option's DevId and can override the title with the option's static text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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

namespace PelvaTro.Configuration
{
    /// <summary>
    /// ElectricBoxConfiguration.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class ElectricBoxConfiguration : UserControl, IConfiguration
    {
        /// <summary>
        /// Cached result of the last lookup, exposed by GetObj. It is reset to null when a lookup
        /// returns nothing.
        /// </summary>
        private ObjMonitoredVM objVM = null;
        /// <summary>
        /// Host notification for the button and for pager moves. The routed args are passed through
        /// unchanged.
        /// </summary>
        public event EventHandler OnClick;

        public ElectricBoxConfiguration()
        {
            InitializeComponent();
            // Previous and next are wired to one shared routine that reads the chosen item from
            // the event.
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
            // Only an ObjMonitoredVM in OriginalSource counts as a selection. Other sources leave
            // ObjId alone and raise nothing.
            ObjMonitoredVM obj = e.OriginalSource as ObjMonitoredVM;
            if (obj != null)
            {
                // The property callback refreshes objVM and the title first, so OnClick handlers
                // read the new object.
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
            // A failed lookup clears objVM and leaves the title as it was.
            this.objVM = ObjCfgManager.Instance.FindWorthObj(this.ObjId);
            if (this.objVM != null)
            {
                this.OnLineStateChanged(objVM.Model.ObjState);
                this.Title = this.objVM.Name;
            }
        }

        /// <summary>
        /// The dependency property system invokes this only on an actual value change, so
        /// re-setting the same id does nothing.
        /// </summary>
        private static void OnObjIdChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            ElectricBoxConfiguration ctrl = dObj as ElectricBoxConfiguration;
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
            // Nothing happens for null or empty input. Otherwise the first object is selected and
            // the whole list goes to the pager.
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
        /// Default title until a name or StaticText is assigned.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(
           "TitleText", typeof(string), typeof(ElectricBoxConfiguration),
           new PropertyMetadata("低压配电柜"));


        /// <summary>
        /// Empty-string default. The callback connects later id changes to OnObjChanged.
        /// </summary>
        public static readonly DependencyProperty ObjIdProperty =
            DependencyProperty.Register(
           "ObjId", typeof(string), typeof(ElectricBoxConfiguration),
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
        }
    }
    /// <summary>
    /// 低压配电柜
    /// </summary>
    public class ElectricBoxConfigurationTemple : DeviceCtrlBase<DeviceBaseOpt, ElectricBoxConfiguration>
    {
        /// <summary>
        /// Template id, display name and icon file name for the designer. New tiles default to 80
        /// wide and 150 high.
        /// </summary>
        public ElectricBoxConfigurationTemple()
            : base("ElectricBoxConfigurationTemple", "低压配电柜", "curl.png")
        {
            this.DefaultSize = new Size(80, 150);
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
                return "低压配电柜";
            }
        }
        public override ImageSource Image
        {
            get
            {
                // Each read builds a new BitmapImage from a pack URI in the SolteVan assembly.
                return new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/pe/electricBox.png", UriKind.Absolute));               
            }
        }
        public override string TemplateId
        {
            get
            {
                return "ElectricBoxConfigurationTemple";
            }
        }
        protected override FrameworkElement ElementCloneImpl()
        {
            // Returns a new control for every placed element.
            return new ElectricBoxConfiguration();
        }

        protected override void SetOpt(DeviceBaseOpt opt, FrameworkElement element, Border border)
        {           
            var binding = new Binding();
            binding.Source = opt;
            binding.Path = new System.Windows.PropertyPath("DevId");
            // Through this binding, a change to DevId on the option runs OnObjChanged on the
            // control. If DevId already holds an id, the title becomes the object name at this
            // point.
            element.SetBinding(ElectricBoxConfiguration.ObjIdProperty, binding);

            // Applied after the binding, so a non-empty StaticText wins over the object name. An
            // empty one keeps the name or the default title.
            if (!string.IsNullOrEmpty(opt.StaticText))
                ((ElectricBoxConfiguration)element).TitleText = opt.StaticText;
            ((ElectricBoxConfiguration)element).ToolTip = opt.ToolTip;
        }
    }
}
