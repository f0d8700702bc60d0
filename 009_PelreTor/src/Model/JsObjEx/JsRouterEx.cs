/*
 * Extends the base router model so a property grid can edit it. Each override wraps a private
 * backing field and carries display attributes that set its category, label and help text, or hide
 * it. Only param and parentIdInGateway raise PropertyChanged when set, so bound views refresh for
 * those two alone. GatewayName resolves a display name lazily through the configuration manager,
 * and Clone produces a copy through the shared serialization helper.
 */
using System;
using System.ComponentModel;

namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 路由
    /// </summary>
    [DisplayName("路由信息")]
    public class JsRouterEx : FenroRen.ObjM.JsObj.JsRouter, ICloneable, INotifyPropertyChanged
    {
        /// <summary>
        /// Hidden from the property grid; the id is kept on the model but not offered for editing.
        /// </summary>
        [Browsable(false)]
        public override string objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        [Description("摄像机(NVR)接入摄像头的通道号，不可与当前设备下己有通道号重复，必填")]
        [DisplayName("路由参数"), Category("路由参数")]
        public override string param
        {
            get { return _param; }
            set { _param = value; OnPropertyChanged("param"); }
        }

        public override string mapSDK_channel
        {
            get { return _mapSDK_channel; }
            set { _mapSDK_channel = value; }
        }

        [Description("父路由参数，一般由系统生成，也可以修改")]
        [Category("父路由参数"), DisplayName("父路由参数")]
        public override string parentIdInGateway
        {
            get { return _parentIdInGateway; }
            set { _parentIdInGateway = value; OnPropertyChanged("parentIdInGateway"); }
        }

        [Category("路由参数")]
        [Description("路由参数，一般由系统生成，不必配置")]
        [DisplayName("gateway")]
        public override string gatewayId
        {
            get { return _gatewayId; }
            set { _gatewayId = value; }
        }
        public string GatewayName
        {
            get
            {
                // A gatewayId of "0", the field's default, means no gateway, so no lookup is made.
                // Otherwise the name is fetched once and cached, and it is fetched again on a
                // later read only if it came back empty.
                if (string.IsNullOrEmpty(gatewayName) && gatewayId != "0")
                {
                    gatewayName = Manager.ConfigManager.Instance.GetGatewayName(gatewayId);
                }
                return gatewayName;
            }
            set { gatewayName = value; }
        }

        #region INotifyPropertyChanged 成员
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        string _objId;
        string _mapSDK_channel;
        string _param = string.Empty;
        string _parentIdInGateway = string.Empty;
        string _gatewayId = "0";
        string gatewayName = string.Empty;
        #region ICloneable 成员

        public object Clone()
        {
            return TelsaFen.Common.SerializableObject.Clone<JsRouterEx>(this);
        }

        #endregion

    }
}
