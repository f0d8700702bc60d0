/*
 * Monitoring-unit tile that shows one monitored object selected by the ObjId dependency property.
 * A change of ObjId looks the object up through ObjCfgManager, keeps it for GetObj, puts its name
 * in the title and sets the status indicator from its state. SetObjs gives the pager a list and
 * selects the first entry. Pager moves update ObjId and then raise OnClick, as the button does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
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
    /// MonitoreUnitConfiguration.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class MonitoreUnitConfiguration : UserControl, IConfiguration
    {
        /// <summary>
        /// Last object resolved by OnObjChanged. It is set to null when the lookup fails.
        /// </summary>
        private ObjMonitoredVM objVM = null;
        public event EventHandler OnClick;

        public MonitoreUnitConfiguration()
        {
            InitializeComponent();
            // Both pager buttons share one handler that takes the selected item from the event.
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
            // The selected item arrives as OriginalSource. Anything other than an ObjMonitoredVM
            // is ignored.
            ObjMonitoredVM obj = e.OriginalSource as ObjMonitoredVM;
            if (obj != null)
            {
                // The ObjId callback refreshes the cached object before OnClick is raised.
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
            // When the lookup returns null, objVM is cleared but the title and indicator keep
            // their values.
            this.objVM = ObjCfgManager.Instance.FindWorthObj(this.ObjId);
            if (this.objVM != null)
            {
                this.OnLineStateChanged(objVM.Model.ObjState);
                this.Title = this.objVM.Name;
            }
        }

        /// <summary>
        /// Called only when the id really changes, so reassigning the same id skips the lookup.
        /// </summary>
        private static void OnObjIdChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            MonitoreUnitConfiguration ctrl = dObj as MonitoreUnitConfiguration;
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
            // Null or empty lists are ignored. The first item is selected before the pager is
            // filled.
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
        /// Default title until an object name replaces it.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(
           "TitleText", typeof(string), typeof(MonitoreUnitConfiguration),
           new PropertyMetadata("监控单元"));


        /// <summary>
        /// Empty-string default. The callback sends later id changes to OnObjChanged.
        /// </summary>
        public static readonly DependencyProperty ObjIdProperty =
            DependencyProperty.Register(
           "ObjId", typeof(string), typeof(MonitoreUnitConfiguration),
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
            // Only ONLINE shows online; any other state shows offline.
            this.statusIndicatorBox.Status = (onlineState == OBJSTATE.ONLINE) ? DeviceStatus.OnLine : DeviceStatus.OffLine;
        }
    }
}
