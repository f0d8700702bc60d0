/*
 * Re-declares the base server-info properties as plain auto-properties so each one can carry
 * property-grid attributes that group it under connection or function settings, label it and
 * describe it. No validation or change notification is added, and values are stored exactly as
 * set. Clone returns a copy made by the shared serialization helper.
 */
using FenroRen.ObjM.JsObj;
using System;
using System.ComponentModel;
using TelsaFen.Common;
using GARNOVIA.Common;

namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 服务器设备类
    /// </summary>
    [DisplayName("服务器设备信息")]
    public class JsServerInfoEx : JsServerInfo, ICloneable
    {
        #region IServerInfo 核心属性

        [Description("被监控对象在系统中的IP，必填")]
        [Category("连接属性")]
        [DisplayName("IP地址")]
        public override string ip { get; set; }

        [DisplayName("IP地址端口")]
        [Category("连接属性")]
        [Description("被监控对象在系统中的IP的端口，必填")]
        public override int port { get; set; }

        /// <summary>
        /// The heartbeat URL and class name are kept on the model but hidden from the grid, so
        /// users cannot edit them there.
        /// </summary>
        [Browsable(false)]
        public override string heartBeatUrl { get; set; }

        [Browsable(false)]
        public override string className { get; set; }

        [Description("登录用户名")]
        [Category("连接属性")]
        [DisplayName("用户名")]
        public override string userName { get; set; }

        [Description("登录密码")]
        [Category("连接属性")]
        [DisplayName("用户密码")]
        public override string pswd { get; set; }

        #endregion IServerInfo 核心属性

        #region 服务器功能属性

        /// <summary>
        /// The has* capability flags are ints rather than bools, so the grid edits them as numbers.
        /// </summary>
        [Category("功能属性")]
        [DisplayName("转发视频")]
        [Description("是否转发视频")]
        public override int hasVideo { get; set; }

        [DisplayName("数据库")]
        [Category("功能属性")]
        [Description("是否可以访问数据库")]
        public override int hasDb { get; set; }

        [Category("功能属性")]
        [Description("是否具备连接功能")]
        [DisplayName("连接功能")]
        public override int hasData { get; set; }

        /// <summary>
        /// parentId holds the numeric id of the business server that this server belongs to.
        /// </summary>
        [Category("连接属性")]
        [DisplayName("上级节点")]
        [Description("所属业务服务器")]
        public override int parentId { get; set; }

        /// <summary>
        /// rtspPort only matters when the server forwards video; rtmpPort may likewise be left
        /// unset.
        /// </summary>
        [DisplayName("rtsp视频端口")]
        [Description("如果不具备转发功能，可以忽略此字段")]
        [Category("连接属性")]
        public override int rtspPort { get; set; }

        [Category("连接属性")]
        [DisplayName("rtmp端口")]
        [Description("实时消息传输协议端口，如果不配置，可以忽略此字段")]
        public override int rtmpPort { get; set; }

        [Description("消息端口")]
        [Category("连接属性")]
        [DisplayName("消息端口")]
        public override int msgPort { get; set; }

        /// <summary>
        /// 是否保存图片
        /// </summary>
        [Description("是否具备图片服务器功能")]
        [Category("功能属性")]
        [DisplayName("图片存储")]
        public override int hasPic { get; set; }

        [Category("功能属性")]
        [Description("是否具备设备代理服务器功能")]
        [DisplayName("设备代理")]
        public override int hasDp { get; set; }
        #endregion 服务器功能属性
        #region ICloneable 成员

        public object Clone()
        {

            return SerializableObject.Clone<JsServerInfoEx>(this);
        }

        #endregion


    }
}
