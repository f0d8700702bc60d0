/*
 * Collects the fixed category names used for templates, grouped by area, gateway, sensor, server
 * and smart device. Area and Server are internal, so only code in this assembly can use them. The
 * Area and Server strings equal the defaults in ConfigDef, and the Gateway strings equal the
 * ConfigDef gateway defaults. Because these are const, their values are compiled into calling
 * code; a caller in another assembly keeps the old text until it is rebuilt.
 */
namespace IsFitDomain.ConstDef
{
    public class TemplateCategoryDef
    {
        /// <summary>
        /// These six names match the CatlogAreaConfig defaults set in ConfigDef.
        /// </summary>
        internal class Area
        {
            public const string 国家 = "国家";
            public const string 省 = "省";
            public const string 市 = "市";
            public const string 区县 = "区县";
            public const string 机房 = "机房";
            public const string 基站 = "基站";
        }

        /// <summary>
        /// The constant names differ from their values: 球机 holds "IPC", 枪机 holds "CCD", and PE_FSU
        /// holds "RTU".
        /// </summary>
        public class Gateway
        {
            public const string FSU = "FSU";
            public const string PE_FSU = "RTU";
            public const string NVR = "NVR";
            public const string 球机 = "IPC";
            public const string 枪机 = "CCD";
        }

        /// <summary>
        /// Sensor category names; the class name Sersor is used as written wherever it is
        /// referenced.
        /// </summary>
        public class Sersor
        {
            public const string 温湿度 = "温湿度";
            public const string 红外 = "红外";
            public const string 灯 = "灯";
            public const string 水浸 = "水浸";
            public const string 烟感 = "烟感";
        }

        /// <summary>
        /// The three names equal the CatlogServerConfig defaults in ConfigDef.
        /// </summary>
        internal class Server
        {
            public const string 业务服务器 = "业务服务器";
            public const string 媒体服务器 = "媒体服务器";
            public const string 连接服务器 = "连接服务器";
        }

        /// <summary>
        /// Device category names; each constant's value is identical to its identifier.
        /// </summary>
        public class SmartDev
        {
            public const string 开关电源 = "开关电源";
            public const string 极早期烟感 = "极早期烟感";
            public const string 低压交流配电 = "低压交流配电";
            public const string 高压配电 = "高压配电";
            public const string 中央空调主机 = "中央空调主机";
            public const string 动环监控 = "动环监控";
            public const string 智能电表 = "智能电表";
            public const string 机房环境 = "机房环境";
            public const string 高压直流电源 = "高压直流电源";
            public const string 低压直流配电 = "低压直流配电";
            public const string 普通空调 = "普通空调";
            public const string 高压直流电源配电 = "高压直流电源配电";
            public const string 机房专用空调 = "机房专用空调";
            public const string 中央空调末端 = "中央空调末端";
            public const string 变压器 = "变压器";
            public const string 智能门禁 = "智能门禁";
            public const string 智能通风换热 = "智能通风换热";
            public const string UPS设备 = "UPS设备";
            public const string UPS配电 = "UPS配电";
            public const string 发电机组 = "发电机组";
            public const string 电池恒温箱 = "电池恒温箱";
            public const string 风光设备 = "风光设备";
            public const string 铅酸电池 = "铅酸电池";
            public const string 变换设备 = "变换设备";
            public const string 锂电池 = "锂电池";
            public const string 电池组 = "电池组";
            public const string 蓄电池组 = "蓄电池组";
        }
    }
}
