/*
 * Static holder of the server endpoint and relative REST path pieces. IP and port are read from
 * stored properties when the class is first used, with empty defaults, and can be replaced later.
 * The two address properties are rebuilt on every read, so they always reflect the current IP and
 * port.
 */
using ICSharpCode.Core;

namespace FenroRen.CFG
{
    /// <summary>
    /// 服务器地址与资源路径。地址取程序设置（登录界面读写的 LoginIpAddress、LoginPort），
    /// 登录时给出的地址替换它；资源路径都以"/"结尾，接在服务器地址之后。
    /// </summary>
    public static class ParamManager
    {
        /// <summary>
        /// 服务器IP
        /// </summary>
        public static string SERVER_IP { get; set; } = PropertyService.Get("LoginIpAddress", "");

        /// <summary>
        /// 服务器端口
        /// </summary>
        public static string SERVER_PORT { get; set; } = PropertyService.Get("LoginPort", "");

        /// <summary>
        /// REST 基地址，例如 http://127.0.0.1:8080/
        /// </summary>
        public static string SERVER_ADDR
        {
            get { return string.Format("http://{0}:{1}/", SERVER_IP, SERVER_PORT); }
        }

        /// <summary>
        /// 推送通道地址，与 REST 同一服务器
        /// </summary>
        public static string WEBSOCKET_ADDR
        {
            get { return string.Format("ws://{0}:{1}/websocket", SERVER_IP, SERVER_PORT); }
        }

        /// <summary>
        /// 资源根路径，下列资源（IJsResouce.ResouceURI）接在其后
        /// </summary>
        public const string RESOURCE = "resource/";
        public const string SERVER_RESOURCE = "server/";
        public const string SERVER_RESOURCE_EXTEND = "serverExtend/";
        public const string GATEWAY_RESOURCE = "gateway/";
        public const string OBJROUTER_RESOURCE = "objRouter/";
        public const string VIDEOROUTER_RESOURCE = "videoRouter/";
        public const string VIDEORECORD_RESOURCE = "videoRecord/";
        public const string ONVIF_VIDEO_ROUTER = "onvifVideoRouter/";
        public const string TEMPLATE_RESOURCE = "template/";
        public const string USERPARAM_RESOURCE = "userParam/";
        public const string USEROBJCONFIG_RESOURCE = "userObjConfig/";
        public const string ALARMMETECFGCACHE = "alarmMeteCfgCache/";
        public const string DEVICEALARMCFGCACHE = "deviceAlarmCfgCache/";

        /// <summary>
        /// 以下路径直接接在服务器地址之后
        /// </summary>
        public const string OBJ_RESOURCE = "objs/";
        public const string METE_RESOURCE = "Mete/";
        /// <summary>
        /// HISTORYDATA_RESOURCE and HISALARM_RESOURCE are both history/, so they are told apart
        /// only by the segments the caller puts around them.
        /// </summary>
        public const string HISTORYDATA_RESOURCE = "history/";
        public const string ALARM_RESOURCE = "alarm/";
        public const string HISALARM_RESOURCE = "history/";
        public const string ALARM_CONFIRM = "confirm/";
        public const string ALARM_SYNC = "sync/";
        /// <summary>
        /// Already includes the alarm/ prefix; joining it after ALARM_RESOURCE would repeat alarm/.
        /// </summary>
        public const string ALARM_CONSTSTS = "alarm/constSts/";
        public const string ALARMCFG_RESOURCE = "alarmcfg/";
        public const string ALARMCFG_DEVICE_RESOURCE = "alarmcfg/device/";
        public const string PERMISSION_RESOURCE = "Permission/";
        public const string USERGROUP_RESOURCE = "UserGroup/";
        public const string FILE_RESOURCE = "files/";
    }
}
