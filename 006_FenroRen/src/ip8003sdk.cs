/*
 * Managed counterparts of a native device SDK's constants and structures: pan-tilt and lens
 * control codes, preset, configuration and record-control commands, alarm and notification message
 * codes, and sequential-layout structs for marshaling records, channels, face search, time,
 * addresses and alarm data. No methods are defined. Correct interop depends on the field order,
 * the integer widths and the ByValTStr and ByValArray sizes matching the native layouts exactly.
 */
using System;
using System.Runtime.InteropServices;

namespace FenroRen
{
    /// <summary>
    /// The underlying type is a byte, so each code fits a one-byte field. There is no [Flags]
    /// attribute, so the values are meant to be used as separate codes.
    /// </summary>
    public enum ControlType : byte
    {
        //云台控制方向
        Reset = 0x0,   //復位
        Left = 0x01,   //云台左移
        Right = 0x02,   // 云台右移
        Up = 0x04,   //云台上移
        Down = 0x8,   //云台下移
        LeftUp = 0xC,   //左上方运动
        leftdown = 0xE,     //左下方
        RightUp = 0x16,  //右上方
        RightDown = 0x18,// 右下方运动
        Far = 0x10,       //远焦距
        Near = 0x20,    //近焦距
        Big = 0x21,     //焦距变大(倍率变大)
        Small = 0x22,     // 焦距变小(倍率变小)
        Plus = 0x23,            // 焦点前调
        Minus = 0x24,     // 焦点后调
        IrisAuto = 0x25,     // 自动调节光圈
        IrisOpen = 0x26,     // 光圈扩大
        IrisClose = 0x27,    // 光圈缩小
    }

    /// <summary>
    /// Preset operations numbered 0x10–0x12.
    /// </summary>
    public enum DEVICE_PRESETCOMMAND : int
    {
        SET_PRESET = 0x10,  // 设置预置点
        CLE_PRESET = 0x11,  //清除预置点
        GOTO_PRESET = 0x12  //转入预置点
    }

    /// <summary>
    /// The command codes are grouped by thousands: 1001–1003 for channel configuration, 8001 for
    /// face analysis, and 0 marking an invalid item.
    /// </summary>
    public enum LSDKDevCONFIG : int
    {
        INVALID_CONFIGVALUE	    = 0,          //非法配置项

        GET_DEVCHANNELCFG = 1001,   //获取 DEVCHANNELCFG 结构

        GET_IPCHANNELCFG = 1002,   //获取 IPCHANNELCFG 结构
        SET_IPCHANNELCFG = 1003,//设置 IPCHANNELCFG 结构

        ANALYSIS_IMAGE_FCSEARCH = 8001,//开启人脸匹配分析

    }

    public enum DEVICE_RECORD_TYPE : int
    {
        RECORD_ALL = 0,		//全部录像
        RECORD_TIMING = 1,	//定时录像
        RECORD_ALARM = 2,		//报警录像
    }

    /// <summary>
    /// Pan and tilt commands use 0x20–0x28, and zoom, focus and iris commands use 0x30–0x35.
    /// </summary>
    public enum DEVICE_PTZCOMMAND : int
    {
        //PTZ 云台控制命令
        PTZ_TILT_UP = 0x20,			//云台上仰
        PTZ_TILT_DOWN = 0x21,			//云台下俯
        PTZ_PAN_LEFT = 0x22,			//云台左转
        PTZ_PAN_RIGHT = 0x23,			//云台右转
        PTZ_UP_LEFT = 0x24,			//云台上仰和左转
        PTZ_UP_RIGHT = 0x25,			//云台上仰和右转
        PTZ_DOWN_LEFT = 0x26,			//云台下俯和左转
        PTZ_DOWN_RIGHT = 0x27,			//云台下俯和右转
        PTZ_PAN_AUTO = 0x28,			//云台左右自动扫描

        PTZ_ZOOM_IN = 0x30,			//焦距以速度SS变大(倍率变大)
        PTZ_ZOOM_OUT = 0x31,			//焦距以速度SS变小(倍率变小)
        PTZ_FOCUS_NEAR = 0x32,			//焦点以速度SS前调
        PTZ_FOCUS_FAR = 0x33,			//焦点以速度SS后调
        PTZ_IRIS_OPEN = 0x34,			//光圈以速度SS扩大
        PTZ_IRIS_CLOSE = 0x35			//光圈以速度SS缩小
    }

    /// <summary>
    /// The Record array is marshaled inline with exactly 32 entries; when passing the struct to
    /// native code the array must have that length, or marshaling fails.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_RECORD_GROUP
    {
        public UInt32 dwSize;
        public UInt32 dwPosition;
        public UInt32 dwDevSize;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public DEVICE_RECORD[] Record;
    }

    /// <summary>
    /// ByValTStr sizes count the ANSI terminator, so chFileName holds at most 127 characters and
    /// each time string at most 31.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_RECORD
    {
        public UInt32 dwFileSize;			// 文件尺寸
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string chFileName;			// 文件名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string chBeginTime;		// 开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string chEndTime;			// 结束时间

        //错误信息
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 252)]
        public byte[] chContext;			// 在文件搜索失败时,这个域存着详细的错误信息
    }

    /// <summary>
    /// Search filter: file and stream type as integers, plus the start and end of the time range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_RECORD_CONTEXT
    {
        public Int32 nFileType;
        public Int32 nStreamType;
        public SDK_TIME stBeginTime;
        public SDK_TIME stEndTime;
    }

    /// <summary>
    /// Playback control codes 1–8; the last two are queries that take no parameter.
    /// </summary>
    public enum DEVICE_RECORD_CONTROLCODE : int
    {
        //以下是 Record 控制命令
        kRCC_PLAY = 1,//开始播放
        kRCC_PAUSE = 2,//暂停播放
        kRCC_FAST = 3,//快放命令
        kRCC_SLOW = 4,//慢放命令
        kRCC_NORMAL = 5,//正常播放
        kRCC_SEEK = 6,//跳到某一帧，从0 开始,跳转到该帧
        kRCC_PLAYTIME = 7,//查询已播放时间(无参数)
        kRCC_TOTALTIME = 8,//查询已播放总时间(无参数)
    }

    /// <summary>
    /// Seek request, with the offset given in seconds or in bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct RECORD_CONTROL_SEEK
    {
        public UInt32 dwSize;
        public UInt32 nOffsetTime;	//偏移量，以秒为单位
        public UInt32 nOffsetByte;	//从文件的这个位置开始播放
        public UInt32 nRes;
    }

    /// <summary>
    /// The 64 inline entries equal SDK_MAX_CHANNUM in CHANNELCntCfg.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVCHANNELCFG
    {
        public UInt32 dwSize;
        public UInt32 dwDeviceChanNum;						//通道数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public CHANNEL_INFO[] struChanInfo;	//通道信息

    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct CHANNEL_INFO
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
        public string chChanName;	//通道名称
        public Int32 iChanIndex;	//通道索引
        /// <summary>
        /// Int32 rather than bool, so the field keeps the native 4-byte size.
        /// </summary>
        public Int32 bEnable;		//通道是否使能；true:通道使能，false：通道不使能
    }

    /// <summary>
    /// Analog and IP channels, 32 of each, make up the total of 64. Both share the value 32, so
    /// converting 32 back to a name cannot tell which of the two was meant.
    /// </summary>
    public enum CHANNELCntCfg : int
    {
        SDK_MAX_ANALOG_CHANNUM = 32,//模拟通道数
        SDK_MAX_IP_CHANNEL = 32,//数字通道数
        SDK_MAX_CHANNUM = 64,//支持总通道数
    }

    public enum HUMAN_AGE_GROUP_ENUM : int
    {
        ENUM_AGE_GROUP_INFANT = 1,       //婴幼儿(00-3)
        ENUM_AGE_GROUP_CHILD = 2,           //少儿(04-12)
        ENUM_AGE_GROUP_YOUNGSTER = 3,      //少年(13-17)
        ENUM_AGE_GROUP_ADOLESCENT = 4,     //青年(18-24)
        ENUM_AGE_GROUP_YOUTH = 5,            //青壮(25-29)
        ENUM_AGE_GROUP_PRIME = 6,            //盛年(30-34)
        ENUM_AGE_GROUP_MIDLIFE = 7,         //壮年(35-40)
        ENUM_AGE_GROUP_MIDAGE = 8,          //中年(41-55)
        ENUM_AGE_GROUP_OLD = 9,             //老年(56- )
    }

    #region LCSDK_SearchPicByPicFile 相关辅助结构体
    /// <summary>
    /// The IntPtr buffers point to memory the caller supplies along with its size. The times use
    /// the SDK_TIME layout with six UInt16 fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ABILITY_FCSEARCH_INPUT
    {
        public UInt32 dwSize;	//结构大小

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public UInt32[] dwChan;	//查询图片所在的通道号列表，置为 0xFFFFFFFF 表示全部通道

        public SDK_TIME struStartTime;	//查询开始时间，Year=0xFFFF,Month=0xFFFF,
        //Day=0xFFFF,Hour=0xFFFF,Minute=0xFFFF,
        //Second=0xFFFF 表示无效值
        public SDK_TIME struStopTime;	//查询结束时间，Year=0xFFFF,Month=0xFFFF,
        //Day=0xFFFF,Hour=0xFFFF,Minute=0xFFFF,
        //Second=0xFFFF 表示无效值
        public Int32 iSimilarity;	//搜索相似度,0~100, 0表示全查找, 100表示完全匹配
        public IntPtr lpModeData;	//特征描述信息缓冲区，如果设备支持可以指定待匹配图片特征信息由客户端计算
        public UInt32 dwModeBufferSize;	//特征描述信息缓冲区大小
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string sSearchID;	//查询唯一编号指针，QueryNextBothImageInfoList 使用，首次查询时为NULL。
        public UInt32 dwSearchPosition;	//接下来要搜索的记录位置,QueryNextBothImageInfoList 使用
        public UInt32 dwMaxResults;	//本次最大返回数量，QueryNextBothImageInfoList 使用
        public IntPtr lpInBuffer;	//查询图片缓冲区
        public UInt32 dwInBufferSize;	//查询图片缓冲区(lpInBuffer) 的大小, 极大值为 1M,
        public UInt32 dwRecvTimeOut;		//查询超时时间。
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string byRes;		//保留信息
    }

    /// <summary>
    /// The caller supplies lpOutBuffer and its size, and dwReturnedXMLSize reports how much XML was
    /// written.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct ABILITY_FCSEARCH_OUTPUT
    {
        public UInt32 dwSize;	//结构大小
        public IntPtr lpOutBuffer;	//配置信息输出缓冲区
        public UInt32 dwOutBufferSize;	//配置信息缓冲区大小
        public UInt32  dwReturnedXMLSize;	//返回的XML 数据长度
    }


    #endregion

    /// <summary>
    /// Each code carries an EnumDisplayName attribute with its display label. The notification
    /// codes are written in hex, and the trailing comments give them in decimal.
    /// </summary>
    public enum MESSAGE : int
    {
        [TelsaFen.Common.EnumDisplayName("未知")]
        kUNKNOW = 0,

        //-- 黑白名单
        [TelsaFen.Common.EnumDisplayName("黑名单")]
        kSNAP_MATCH_ALARM = 8193,

        //////////////////////////// -- ref SDK Common DevCapability.h ALARM_EVENT_TYPE begining

        [TelsaFen.Common.EnumDisplayName("视频丢失报警")]
        kALARM_COMM_VIDEOLOST = 45001,

        [TelsaFen.Common.EnumDisplayName("移动侦测报警")]
        kALARM_COMM_MOTION = 45002,

        [TelsaFen.Common.EnumDisplayName("视频遮挡报警")]
        kALARM_COMM_SHELTER = 45003,

        //////////////////////////// -- ref SDK Common DevCapability.h ALARM_EVENT_TYPE end


        //异常事件

        [TelsaFen.Common.EnumDisplayName("断线告警")]
        kNOTIFY_DISCONNECT = 0x40001,//262145,

        [TelsaFen.Common.EnumDisplayName("重连通知")]
        kNOTIFY_AUTORECONNECT = 0x40002//262146

    }

    /// <summary>
    /// Playback flow modes numbered 1 and 2.
    /// </summary>
    public enum PlayBackModel : int
    {
        Asynchronous = 1, //播放下载录像文件时server返回数据速度快于client播放速度；返回数据超出设备支持的最大缓存时，server会停止返回数据。
        Synchronous = 2,	//播放下载录像文件时server返回数据速度等于client播放速度；采用同步播放后，设备带宽可以比异步模式下降低很多。
    }

    /// <summary>
    /// Result codes where 0 means success and -1 means failure.
    /// </summary>
    public enum RET : int
    {
        Succ = 0,
        fail = -1,
    }

    /// <summary>
    /// Six UInt16 fields, so the struct is 12 bytes with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SDK_TIME
    {
        public UInt16 dwYear;      //年
        public UInt16 dwMonth;      //月
        public UInt16 dwDay;        //日
        public UInt16 dwHour;      //时
        public UInt16 dwMinute;      //分
        public UInt16 dwSecond;      //秒
    }

    /// <summary>
    /// Region indices and a national area code, each an unsigned integer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DVR_AREAINFOCFG
    {
        public UInt16 wNationalityID;	//国家索引，用于查询时赋值，值为NVS中定义的值，该值由系统提供，程序中不需要赋值
        public UInt16 wProvinceID;		//洲(省)索引，用于查询时赋值，值为NVS中定义的值，该值由系统提供，程序中不需要赋值
        public UInt16 wCityID;			//市(州)索引，用于查询时赋值，值为NVS中定义的值，该值由系统提供，程序中不需要赋值
        public UInt16 wCountyID;		//县(区)索引，用于查询时赋值，值为NVS中定义的值，该值由系统提供，程序中不需要赋值
        public UInt32 dwCode;         //国标地区编码，客户端可以直接通过该编码进行所属地区设置 eg:gb+2260
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SDK_IPADDR
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)]
        public string sIpV4;                    // IP v4
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string byIPv6;                  // IP v6
    };

    /// <summary>
    /// Each valid-flag byte marks whether the field of the same name can be used. With default
    /// packing the UInt64 is aligned to 8 bytes, so 4 padding bytes follow the eight flag bytes and
    /// it starts at offset 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_ALARMER_INFO
    {
        public UInt32 dwSize;
        public Byte byVersionValid;       //字段版本是否有效
        public Byte bySerialValid;        //字段序列号可用标志
        public Byte byDeviceNameValid;    //字段发送名可用标志
        public Byte byMacAddrValid;       //字段Mac地址可用标志
        public Byte byDeviceIPValid;      //字段发送IP可用标志
        public Byte bySocketIPValid;      //字段接收IP可用标志
        public Byte byLinkPortValid;      //字段端口可用标志
        public Byte byRes;
        public UInt64 dwDeviceVersion;   //当有版本可用时,有效版本值
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 48)]
        public string chSerialNumber;          //序列号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string chDeviceName;            //设备名称
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] chMacAddr;               //Mac 地址
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string chDeviceIP;              //设备IP
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string chSocketIP;              //本端Socket IP
        public UInt16 wLinkPort;          //本端端口
        public Byte byIpProtocol;         //Ip协议,0-IPV4，1-IPV6
        public Byte byRes2;
    };

    /// <summary>
    /// byChannel is a fixed 64-byte array, one byte per possible channel, alongside the alarm type
    /// and a channel count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct DEVICE_ALARM_COMM
    {
        public UInt32 dwSize;
        public UInt32 dwAlarmType;
        public UInt32 dwChannelCount;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public byte[] byChannel;
    };

    /// <summary>
    /// Alarm setup parameters. dwSize is a signed int, and byRes1 is a reserved 5-character ANSI
    /// field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SETUPALARM_PARAM
    {
        public int dwSize;                     //结构体大小
        public byte byLevel;                   //布防优先级: 0-一等级(高), 1-二等级(中等), 2-三等级(低)
        public byte byFaceAlarmDetection;      //1-表示人脸侦测 2012-08-15支持FTP上传图片
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 5)]
        public string byRes1;                  //预留，置为0
    };

}
