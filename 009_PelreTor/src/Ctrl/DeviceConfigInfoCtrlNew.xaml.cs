/*
 * Edits a device's basic configuration through three sub-editors: base info, gateway and router.
 * BindData must run first. It stores the relation (or a clone of it when editing), hides every
 * sub-editor and gives it a placeholder context, then shows and binds the editors that match the
 * objects in ObjRelation.Property. Validate then checks the visible children of wpDeviceProperty.
 * ResetConfigs rebuilds Property from those children's data contexts and keeps the replaced
 * objects in OldProperty. Focus events from the sub-editors fill the tips area with the focused
 * field's display name and description.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.JsObj;
using FenroRen.Template.Model;
using SolteVan.Ctrl;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using SolteVan.Helper;
using FenroRen.ObjM.JsObj;
using PelreTor.Manager;

#endregion

namespace PelreTor.Ctrl
{
    /// <summary>
    ///     设备配置基本信息修改
    /// </summary>
    public partial class DeviceConfigInfoCtrlNew
    {
        #region 变量

        public static readonly DependencyProperty OrientationProperty
            = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DeviceConfigInfoCtrlNew),
                new PropertyMetadata(Orientation.Vertical));

        public Orientation Orientation
        {
            get
            {
                return (Orientation) GetValue(OrientationProperty);
            }
            set
            {
                SetValue(OrientationProperty, value);
            }
        }

        /// <summary>
        /// Defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty TemplateVisibleProperty
          = DependencyProperty.Register("TemplateVisible", typeof(Visibility), typeof(DeviceConfigInfoCtrlNew),
              new PropertyMetadata(Visibility.Visible));

        public Visibility TemplateVisible
        {
            get
            {
                return (Visibility)GetValue(TemplateVisibleProperty);
            }
            set
            {
                SetValue(TemplateVisibleProperty, value);
            }
        }

        /// <summary>
        /// Set only by BindData. ResetConfigs and SetAllControlCollapsed dereference it, so
        /// BindData must be called before either of them.
        /// </summary>
        public ObjRelation ObjRelation { get; set; }

        #endregion

        #region 初始化

        public DeviceConfigInfoCtrlNew()
        {
            InitializeComponent();
            // Init must follow InitializeComponent, because the named child controls it wires up
            // exist only after the XAML is loaded.
            Init();
        }

        /// <summary>
        ///     初始化
        /// </summary>
        private void Init()
        {
            // The tips border is kept only when the application language is Chinese.
            if (!IsFitAppLang.IsChinese)
            {
                brdTips.Visibility = Visibility.Collapsed;
            }
            // All three sub-editors share one focus handler, so the description area follows
            // whichever field last got focus.
            ctrlDeviceBaseInfoEasy.CtrlGotFocus += Ctrl_CtrlGotFocus;
            ctrlGatewayInfoCtrlNew.CtrlGotFocus += Ctrl_CtrlGotFocus;
            ctrlRouterInfoNew.CtrlGotFocus += Ctrl_CtrlGotFocus;
            ctrlDeviceBaseInfoEasy.DeviceTypeChange += cbtSelectDeviceType_SelectionChanged;
            // A change of IP in the gateway editor checks that a device type has been picked.
            ctrlGatewayInfoCtrlNew.ipchange += deviceCatalogSetFcous;
        }

        private void Ctrl_CtrlGotFocus(object sender, RoutedEventArgs e)
        {
            var uc = sender as UserControl;
            // The focused control's Tag is taken as a field name on the type of the sub-editor's
            // DataContext. Without a Tag, or with no bound context, nothing is shown.
            var ct = e.Source as Control;
            if (uc.DataContext != null && ct.Tag != null)
            {
                var dispAttr = ObjModelEx.GetFieldAttribute(uc.DataContext.GetType(), ct.Tag.ToString());
                if (dispAttr != null)
                {
                    ShowInfo(dispAttr);
                }
            }
        }
        /// <summary>
        /// 选择设备类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void cbtSelectDeviceType_SelectionChanged(object sender, CustomEventArgs e)
        {
        }   

        #endregion

        #region 数据验证

        /// <summary>
        ///     设备配置信息验证
        /// </summary>
        /// <returns></returns>
        public bool Validate()
        {
            // The flag starts true and is only ever cleared. After a failure the loop goes on, so
            // every visible validator's Validate is called. Empty panels, or panels with no
            // visible validators, give true.
            var isValidate = true;
            //循环验证控件
            foreach (var childCtrl in wpDeviceProperty.Children)
            {
                // 只验证显示，并且实现IConfigValidator接口的控件
                if (((Control)childCtrl).Visibility == Visibility.Visible && childCtrl is IConfigValidator)
                {
                    // Hidden children are skipped entirely, matching ResetConfigs, which also
                    // collects only visible children.
                    if (!((IConfigValidator)childCtrl).Validate())
                        isValidate = false;
                }      
            }
            return isValidate;
        }
        #endregion          

        #region 绑定模型

        /// <summary>
        ///     设置Model中的属性
        /// </summary>
        public void ResetConfigs()
        {

            // The old Property list is copied into a fresh OldProperty before it is cleared.
            // Property is then refilled in panel order, with visible children only.
            ObjRelation.OldProperty = new List<object>();
            ObjRelation.OldProperty.AddRange(ObjRelation.Property);
            ObjRelation.Property.Clear();
            foreach (var child in wpDeviceProperty.Children)
            {
                var displayCtrl = (Control)child;
                var objJs = displayCtrl.DataContext;
                // 只设置可见的属性
                if (displayCtrl.Visibility == Visibility.Visible)
                {
                    // Each visible context first removes its counterpart from OldProperty. For
                    // example, old Property [A id 5, B id 7] and one visible context with id 5
                    // give OldProperty [B] and Property [that context].
                    RemoveTempProperty(objJs);
                    ObjRelation.Property.Add(objJs);
                }
            }
        }

        private void RemoveTempProperty(object dataContext)
        {
            // Only IJsResouce contexts are matched by ObjInstanceId. Other contexts are added
            // without changing OldProperty.
            var source = dataContext as FenroRen.ObjM.JsObj.IJsResouce;
            if (source != null)
            {
                var objData = source;
                if (objData != null)
                {
                    foreach (var objOld in this.ObjRelation.OldProperty)
                    {
                        if (objOld is IJsResouce)
                        {
                            var objJs = (IJsResouce)objOld;
                            // 删除因为显示控件的原因添加的属性
                            if (objJs.ObjInstanceId == objData.ObjInstanceId)
                            {
                                ObjRelation.OldProperty.Remove(objOld);
                                // The break ends the enumeration right after the removal, which
                                // keeps the foreach from continuing over a modified list. Only the
                                // first match is removed.
                                break;
                            }
                        }
                    }
                }
            }
           
        }


        public void ShowInfo(DisplayAttribute dispAttr)
        {
            // A null attribute leaves the previous name and description on screen.
            if (dispAttr != null)
            {
                tbkName.Text = dispAttr.DisplayName;
                tbkValue.Text = dispAttr.Description;
            }
        }

        #endregion

        #region 显示控件

        public void BindData(ObjRelation objRelation, bool isNew = false)
        {
            // 缓存已经修改，避免每次重新绑定控件是，修改的数据丢失，否则会死循环的
            if (isNew)
            {
                // When adding, the caller's relation is used directly. When editing, the control
                // works on the object returned by Clone() instead.
                this.ObjRelation = objRelation;
            }
            else
            {
                var clone = objRelation.Clone() as ObjRelation;                
                this.ObjRelation = clone;
            }        
            // This must come after the assignment, because it reads this.ObjRelation.Monitored.Id
            // for the placeholder contexts.
            SetAllControlCollapsed();
            // This is passed the caller's objRelation parameter, not the clone held in
            // ObjRelation.
            SetRouterVisible(objRelation, isNew);//设置路由器是否显示
            // The null check comes after the two calls above, which already read Monitored.
            if (ObjRelation == null || ObjRelation.Property == null) return;

            foreach (var obj in ObjRelation.Property)
            {
                if (obj is TemplateOption)
                {
                    var templateOption = obj as TemplateOption;
                    // TemplateOption objects are bound only when editing. The base-info editor is
                    // shown, its tree is refreshed from the option and the option becomes its
                    // context.
                    if (!isNew)
                    {
                        //构建设备类型下拉列表                           
                        if (templateOption.ObjMonitored.Template.Type == TEMPLATETYPE.IT_Office)
                        {
                            ctrlDeviceBaseInfoEasy.Visibility = Visibility.Visible;
                            ctrlDeviceBaseInfoEasy.RefreshTreeData((TemplateOption)obj);
                            ctrlDeviceBaseInfoEasy.DataContext = obj;
                        }
                        else
                        {
                            ctrlDeviceBaseInfoEasy.Visibility = Visibility.Visible;
                            ctrlDeviceBaseInfoEasy.RefreshTreeData((TemplateOption)obj);
                            ctrlDeviceBaseInfoEasy.DataContext = obj;
                        }

                    }
                }
                else if (obj is JsGatewayInfo)
                {
                    // The channel-number label and box are shown only when adding a device whose
                    // catalog passes the check with 22. Otherwise they are hidden again.
                    if (isNew && configInfo.Instance.checkCameraCatalog(this.ObjRelation.Monitored.Template.Catalog, 22))
                    {
                        // 如果控制器类型是视频编码设备，并且从添加的时候，就添加高级属性
                        ctrlDeviceBaseInfoEasy.tbkChannelNumber.Visibility = Visibility.Visible;
                        ctrlDeviceBaseInfoEasy.txtChannelNumber_NVR.Visibility = Visibility.Visible;
                    } else
                    {
                        ctrlDeviceBaseInfoEasy.tbkChannelNumber.Visibility = Visibility.Collapsed;
                        ctrlDeviceBaseInfoEasy.txtChannelNumber_NVR.Visibility = Visibility.Collapsed;
                    }

                    ctrlGatewayInfoCtrlNew.Visibility = Visibility.Visible;            
                    // The gateway editor is made visible and bound to the gateway object, which is
                    // cast to JsGatewayInfoEx.
                    ctrlGatewayInfoCtrlNew.BindData((JsGatewayInfoEx)obj);
                }
                else if (obj is JsRouter && isNew)
                {
                    // Router objects are bound one by one only when adding. When editing, the
                    // router editor instead receives the whole relation after the loop.
                    ctrlRouterInfoNew.BindData_1((JsRouter)obj);
                }
            }

            if (!isNew)
            {
                // This gets the caller's objRelation, not the clone held in ObjRelation.
                ctrlRouterInfoNew.BindData(objRelation);
            }        

        }
        /// <summary>
        /// 如果摄像头焦点在ipaddress,进行设备类型判断
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void deviceCatalogSetFcous(object sender, IpaddressChangeEventArgs e)
        {
            // When no device type is chosen, a localized tip is shown and focus moves to the type
            // selector. Otherwise the IP change is ignored here.
            if (ctrlDeviceBaseInfoEasy.cbtSelectDeviceType.SelectedItem == null)
            {
                UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_ChoseDeviceType"));
                ctrlDeviceBaseInfoEasy.cbtSelectDeviceType.Focus();
            }
            
        }
           

        /// <summary>
        /// 设置路由器是否显示
        /// </summary>
        /// <param name="objRelation"></param>
        /// <param name="isNew"></param>
        private void SetRouterVisible(ObjRelation objRelation,bool isNew)
        {
            // When adding, the router editor is collapsed first and shown only if the catalog
            // passes the check with 26. A null relation leaves its visibility untouched.
            if (isNew)
            {
                if ((object)objRelation != null)
                {

                    ctrlRouterInfoNew.Visibility = Visibility.Collapsed;
                    // 路由器添加时要把，路由器显示出来  
                    if (configInfo.Instance.checkCameraCatalog(objRelation.Monitored.Template.Catalog, 26))
                    {
                        ctrlRouterInfoNew.Visibility = Visibility.Visible;
                    }

                }
            }
            else {
                // When editing, this branch can only show the editor. Hiding relies on
                // SetAllControlCollapsed having run just before.
                if (configInfo.Instance.checkCameraCatalog(objRelation.Monitored.Template.Catalog, 26))
                {
                    ctrlRouterInfoNew.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// 隐藏所有控件
        /// </summary>
        private void SetAllControlCollapsed()
        {
            //基本信息
            ctrlDeviceBaseInfoEasy.tbkChannelNumber.Visibility = Visibility.Collapsed;
            ctrlDeviceBaseInfoEasy.txtChannelNumber_NVR.Visibility = Visibility.Collapsed;
            // 控制器类型
            ctrlGatewayInfoCtrlNew.DataContext = new JsGatewayInfo { ObjInstanceId = ObjRelation.Monitored.Id };
            ctrlGatewayInfoCtrlNew.Visibility = Visibility.Collapsed;
            // 照相端-路由器类型
            ctrlRouterInfoNew.DataContext = new JsRouter { objId = ObjRelation.Monitored.Id, gatewayId = ObjRelation.Monitored.Id };
            ctrlRouterInfoNew.Visibility = Visibility.Collapsed;

        }
        #endregion
    }
}
