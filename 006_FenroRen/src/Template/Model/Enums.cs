/*
 * Enumerations for the template model: data types, function kinds, generation targets, key modes,
 * device kinds, measurement-point kinds, template kinds and transport kinds. Many members carry an
 * EnumDisplayName label from TelsaFen.Common.
 */
using TelsaFen.Common;
namespace FenroRen.Template.Model
{
    public enum DATATYPE
    {
        [EnumDisplayName("枚举型")]
        ENUM_TYPE = 0,
        [EnumDisplayName("浮点型")]
        FLOAT_TYPE = 1,
        [EnumDisplayName("整型")]
        INT_TYPE = 2,
        [EnumDisplayName("字符串")]
        STRING_TYPE = 3,
        /// <summary>
        /// Unlike the DATATYPE members above it, BIT_TYPE has no display label.
        /// </summary>
        BIT_TYPE = 4,
        /// <summary>
        /// 其他类型，配置值不可编辑（009 测点窗口）
        /// </summary>
        OTHER = 5
    }

    public enum FunctionType
    {
        [EnumDisplayName("")]
        BASE = 0,
        [EnumDisplayName("存储功能")]
        STORAGE = 1
    }

    public enum GENERATETYPE
    {
        [EnumDisplayName("网关")]
        GW_ = 0,
        [EnumDisplayName("服务器")]
        SVR_ = 1
    }

    public enum KEYTYPE
    {
        /// <summary>
        /// These values are implicit: ID_IS_KEY_ONLY is 0 and ADDITION_KEY is 1.
        /// </summary>
        ID_IS_KEY_ONLY,
        ADDITION_KEY
    }

    /// <summary>
    /// The values are explicit and sparse, so casting an integer other than 0, 3 or 21–26 yields an
    /// unnamed value.
    /// </summary>
    public enum m_devType
    {
        AREA = 0,
        SERVER = 3,
        CAMERA = 21,
        NVR = 22,
        DECODER = 23,
        FSU = 24,
        ALARM = 25,
        CHANNEL = 26
    }

    public enum METETYPE
    {
        [EnumDisplayName("未知")]
        UNKNOWN = -1,
        [EnumDisplayName("告警")]
        ALARM = 0,
        [EnumDisplayName("采集")]
        PICK = 1,
        [EnumDisplayName("控制")]
        CTRL = 3,
        [EnumDisplayName("配置")]
        CFG = 4,
        [EnumDisplayName("事件")]
        EVENT = 5
    }

    /// <summary>
    /// The values are explicit, so declaration order does not matter: SMART_DEV is 1 and
    /// ORGANIZATION is 5 despite where they are declared.
    /// </summary>
    public enum TEMPLATETYPE
    {
        ENUNKNOWN = -1,
        AREA = 0,
        GATEWAY = 2,
        SERVER = 3,
        SMART_DEV = 1,
        SERSOR = 4,
        MODULE = 6,
        ORGANIZATION = 5,
        /// <summary>
        /// IT 办公设备（009 设备基本信息）
        /// </summary>
        IT_Office = 7,
    }

    public enum TRANSTYPE
    {
        [EnumDisplayName("数据")]
        DATA = 0,
        [EnumDisplayName("流")]
        STREAM = 1
    }
}
