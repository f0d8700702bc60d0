/*
 * Turns a selected video channel in the object model into a device request and hands it to
 * DHSDKHelper. Both PTZControl overloads read the parent gateway's configuration for IP, port and
 * credentials, and take the channel number from the router resource. They forward the request only
 * when the parent's template id is the literal "35". The two-argument overload starts a move and
 * the one-argument overload stops it. Callers should pair them, press first and release second,
 * because the stop relies on state that the start left in DHSDKHelper.
 */
using System;
using FenroRen.ObjM.Model;
using FenroRen.CFG;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;

namespace FenroRen
{
    //专门控制视频路由的类
    public class SDKControlManager
    {
        private static SDKControlManager m_Instance;
        /// <summary>
        /// Created on first access and reused afterwards; the getter does no locking.
        /// </summary>
        public static SDKControlManager Instnce
        {
            get
            {
                if (m_Instance == null) m_Instance = new SDKControlManager();
                return m_Instance;
            }
        }

        //该类包含直接登陆大华设备是的方法
        /// <summary>
        /// 大华摄象头控制
        /// </summary>
        /// <param name="videoChannel">选择的要控制的通道</param>
        public void PTZControl(VideoChannel videoChannel)
        {
            // The parent id keys the gateway configuration and the channel's own id keys its
            // router resource.
            string GateID = videoChannel.ObjVM.Model.Parent.Id;//取父id
            string RouterID = videoChannel.ObjVM.Id;//取当前组件id
            //路径合成
            string ProtocolPath = ParamManager.RESOURCE + ParamManager.GATEWAY_RESOURCE + GateID;
            //获取到网关的信息
            JsGatewayInfo jsGatewayInfo = ObjCfgManager.Instance.GetProtocol<object, JsGatewayInfo>(ProtocolPath);
            // A missing gateway configuration ends the call with no command sent.
            if (jsGatewayInfo != null)
            {
                //保存实时监控需要的相关信息
                NVRDeviceInfo deviceInfo = new NVRDeviceInfo();
                deviceInfo.IP = jsGatewayInfo.ip;
                deviceInfo.Port = jsGatewayInfo.port;
                deviceInfo.UserName = jsGatewayInfo.userName;
                deviceInfo.Password = jsGatewayInfo.pswd;

                //获取对应视频通道
                JsRouter jsRouter = ObjCfgManager.Instance.GetResource<JsRouter>(ParamManager.OBJROUTER_RESOURCE + RouterID);
                if (jsRouter != null)
                {
                    // The router's param is converted to int and reduced by one, e.g. a param of 2
                    // gives channel 1; if the router resource is missing, VideoChannel keeps
                    // whatever NVRDeviceInfo starts with.
                    deviceInfo.VideoChannel = Convert.ToInt32(jsRouter.param) - 1;//注意获取和平台上匹配的视频通道
                }

                if ("35" == videoChannel.ObjVM.Model.Parent.Template.Id)//模板id=35，代表大华摄象头
                {
                    DHSDKHelper.PTZControl(deviceInfo);                    //调用大华实时监控接口
                }
            }
        }

        /// <summary>
        /// 该类包含直接登陆大华设备是的方法
        /// 大华摄象头控制
        /// </summary>
        /// <param name="videoChannel">选择的要控制的通道</param>
        /// <param name="Contrltype">控制方向的枚举</param>
        public void PTZControl(VideoChannel videoChannel, ControlType Contrltype)
        {
            string GateID = videoChannel.ObjVM.Model.Parent.Id;//取父id
            string RouterID = videoChannel.ObjVM.Id;//取当前组件id
            //路径合成
            string ProtocolPath = ParamManager.RESOURCE + ParamManager.GATEWAY_RESOURCE + GateID;
            //获取到网关的信息
            JsGatewayInfo jsGatewayInfo = ObjCfgManager.Instance.GetProtocol<object, JsGatewayInfo>(ProtocolPath);
            if (jsGatewayInfo != null)
            {
                //保存实时监控需要的相关信息
                NVRDeviceInfo deviceInfo = new NVRDeviceInfo();
                deviceInfo.IP = jsGatewayInfo.ip;
                deviceInfo.Port = jsGatewayInfo.port;
                deviceInfo.UserName = jsGatewayInfo.userName;
                deviceInfo.Password = jsGatewayInfo.pswd;

                //获取对应视频通道
                JsRouter jsRouter = ObjCfgManager.Instance.GetResource<JsRouter>(ParamManager.OBJROUTER_RESOURCE + RouterID);
                if (jsRouter != null)
                {
                    deviceInfo.VideoChannel = Convert.ToInt32(jsRouter.param) - 1;//注意获取和平台上匹配的视频通道
                }

                if ("35" == videoChannel.ObjVM.Model.Parent.Template.Id)//模板id=35，代表大华摄象头
                {
                    // Unlike the one-argument overload, this path leaves the device logged in
                    // until the release call.
                    DHSDKHelper.PTZControl(deviceInfo, Contrltype);                    //调用大华实时监控接口
                }
            }
        }
    }
}
